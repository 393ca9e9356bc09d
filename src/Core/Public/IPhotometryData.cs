using Landeno.PhotometrySuite.Core.DataInterface;
using Landeno.PhotometrySuite.Core.DataInterface.Enums;
using Landeno.PhotometrySuite.Core.MathFunctions;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Core.Public
{
  public interface IPhotometryData
  {
    IPhotometryReadModel ReadModel { get; }

    ILightDistributionCalculator Calculations { get; }

    bool IsAbsolutePhotometry { get; }
  }

  public interface IPhotometryReadModel
  {
    IList<ILightEmittingObject> Leos { get; }
  }

  /// <summary>
  /// Luminous sizes in mm; Length runs along C0-C180.
  /// </summary>
  public interface ILightEmittingObjectImmutable
  {
    double Length { get; }

    double Width { get; }

    double Height { get; }
  }

  public interface ILightEmittingObject : ILightEmittingObjectImmutable
  {
    IPhotometry Photometry { get; }

    /// <summary>
    /// The area in mm² seen from the direction (C, gamma).
    /// </summary>
    double GetProjectedArea( double cAngleInDeg, double gAngleInDeg );
  }

  public interface ILightDistribution
  {
    /// <summary>
    /// The lamp flux (lm) that the cd/klm values refer to.
    /// </summary>
    double TotalFlux { get; }
  }

  public interface IPhotometry : ILightDistribution
  {
    ILightDistribution LightDistribution { get; }
  }

  public interface ILightDistributionCalculator : ILightDistribution
  {
    IntegratedFluxes IntegratedFluxes { get; }

    CgAngles GetCgOfMaxIntensity();

    /// <summary>
    /// The IES field angle (10 % of the maximum) in the plane of the C-planes c and c + 180; false
    /// where the intensity does not fall that far on a side.
    /// </summary>
    bool TryGetFieldAngleForCPlane( double cAngleInDeg, ref double fieldAngleInDeg, LdcType type );

    /// <summary>
    /// cd/klm. With checkLimits the angles are first brought into range.
    /// </summary>
    double GetIntensity( InterpolationType type, double cAngleInDeg, double gAngleInDeg, bool checkLimits );

    /// <summary>
    /// cd/m² for the given lamp flux; 0 where the projected area is 0.
    /// </summary>
    double GetLuminance( ILightEmittingObject leo, InterpolationType type, double cAngleInDeg, double gAngleInDeg, double flux );
  }

  /// <summary>
  /// Below and Above are lm per 1000 lamp lm in the lower and upper hemisphere; Sum is the
  /// luminaire's flux in lm.
  /// </summary>
  public struct IntegratedFluxes
  {
    public IntegratedFluxes( double normalizedBelow, double normalizedAbove, double sum )
    {
      NormalizedBelow = normalizedBelow;
      NormalizedAbove = normalizedAbove;
      Sum = sum;
    }

    public double NormalizedBelow { get; }

    public double NormalizedAbove { get; }

    public double Sum { get; }
  }

  /// <summary>
  /// A direction in degrees.
  /// </summary>
  public struct CgAngles
  {
    public CgAngles( double c, double g )
    {
      C = c;
      G = g;
    }

    public double C { get; }

    public double G { get; }
  }

  public interface IValueTable
  {
    /// <summary>
    /// Linear interpolation over the first count points.
    /// </summary>
    double GetValueFromParams( int[] xValues, double[] yValues, int count, int x );
  }

  public interface ICalculationGrid
  {
    Vector3D[] Points { get; }

    double[] Values { get; }

    double DistanceInX { get; }

    double DistanceInY { get; }

    ICalculationGrid DeepCopy();
  }
}
