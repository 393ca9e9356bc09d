/*
 * Contracts of the utilization calculation: settable parameter sets for room and field
 * arrangement, read-only counterparts that also answer derived questions, luminaire positions and
 * a grid result. Operations that can fail return IEither with the result on the left and an error
 * text on the right, read through Case.
 */
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;
using Landeno.PhotometrySuite.ErrorHandling.Public;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  /// <summary>
  /// Room sizes in m, reflectances from 0 to 1.
  /// </summary>
  public interface IRoomParams
  {
    /// <summary>
    /// Settable inputs; IRoom below exposes the same nine values read-only, plus further members.
    /// </summary>
    double Length { get; set; }
    double Width { get; set; }
    double Height { get; set; }
    double WorkplaneHeight { get; set; }
    double SuspensionHeight { get; set; }
    double ReflectionCeiling { get; set; }
    double ReflectionWalls { get; set; }
    double ReflectionWorkplane { get; set; }
    double ReflectionFrieze { get; set; }
  }

  public interface IRoom
  {
    double Length { get; }
    double Width { get; }
    double Height { get; }
    double WorkplaneHeight { get; }
    double SuspensionHeight { get; }
    double ReflectionCeiling { get; }
    double ReflectionWalls { get; }
    double ReflectionWorkplane { get; }
    double ReflectionFrieze { get; }
    /// <summary>
    /// Area and HeightBetweenWpAndSuspension have no counterpart in IRoomParams.
    /// </summary>
    double Area { get; }
    double HeightBetweenWpAndSuspension { get; }

    double GetCie52RoomIndex();

    double GetSuspensionRatio();
  }

  /// <summary>
  /// Sizes in m; the luminaire's rotation in degrees.
  /// </summary>
  public interface IFieldArrangementParams
  {
    double ArrangementLength { get; set; }
    double ArrangementWidth { get; set; }
    int LuminaireCountInLength { get; set; }
    int LuminaireCountInWidth { get; set; }
    double LuminaireLength { get; set; }
    double LuminaireWidth { get; set; }
    double LuminaireRotationInDegree { get; set; }
  }

  /// <summary>
  /// A luminaire's place in room coordinates (m).
  /// </summary>
  public struct LuminairePosition
  {
    /// <summary>
    /// A default LuminairePosition holds the default Vector3D.
    /// </summary>
    public LuminairePosition( Vector3D position )
    {
      Position = position;
    }

    public Vector3D Position { get; }
  }

  public interface IArrangement
  {
    IList<LuminairePosition> LuminairePositions { get; }

    int LuminaireCount { get; }
  }

  /// <summary>
  /// Read-only mirror of IFieldArrangementParams, with the positions from IArrangement.
  /// </summary>
  public interface IFieldArrangement : IArrangement
  {
    double ArrangementLength { get; }
    double ArrangementWidth { get; }
    int LuminaireCountInLength { get; }
    int LuminaireCountInWidth { get; }
    double LuminaireLength { get; }
    double LuminaireWidth { get; }
    double LuminaireRotationInDegree { get; }

    /// <summary>
    /// The room height less the tallest luminaire (FluxCodeLeo.Height in m).
    /// </summary>
    IEither<double, string> GetLeoHeight( double roomHeight, IList<FluxCodeLeo> fluxCodeLeos );

    /// <summary>
    /// The room height less the tallest light emitting object (its Height in mm).
    /// </summary>
    IEither<double, string> GetLeoHeight( double roomHeight, IList<IPhotometryData> photometryData );
  }

  /// <summary>
  /// Selects the axes for DoesArrangementFitInRoom, whose default is XandY.
  /// </summary>
  public enum Border
  {
    XandY,
    Xonly,
    Yonly
  }

  public interface IUtilizationGridResult
  {
    IFieldArrangement Arrangement { get; }

    double IlluminanceNewValue { get; }

    double IlluminanceMaintenanceValue { get; }
  }

  public interface IUtilizationCalculator
  {
    /// <summary>
    /// Left is the grid result, right an error text; GetSuggestedArrangementForIlluminance returns
    /// the same shape, its chosen arrangement in the result's Arrangement.
    /// </summary>
    IEither<IUtilizationGridResult, string> GetIlluminanceForExistingArrangement( double maintenanceFactor );

    IEither<IUtilizationGridResult, string> GetSuggestedArrangementForIlluminance( double targetIlluminance, double maintenanceFactor );

    /// <summary>
    /// Returns a plain bool with no error text, unlike the two methods above.
    /// </summary>
    bool DoesArrangementFitInRoom( IRoom room, IFieldArrangement arrangement, Border border = Border.XandY );
  }
}
