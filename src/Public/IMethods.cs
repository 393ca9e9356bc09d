using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires;
using Landeno.PhotometrySuite.Core.Public;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public interface IDinMethod
  {
  }

  public interface ICibseMethod
  {
  }

  public interface ILiTGMethod
  {
  }

  public interface ICenCodeMethod
  {
  }

  public interface IBugRatingMethod
  {
  }

  public interface IRoadwayLateralMethod
  {
  }

  public interface IEnergyEfficiencyMethod
  {
  }

  public interface ICieMethod
  {
    /// <summary>
    /// Cumulative downward fluxes Fc1 to Fc4 in the cones of half angle 41.4, 60, 75.5 and 90
    /// degrees and Fc over the whole sphere; lm per 1000 lamp lm when normalized, else lm.
    /// </summary>
    CieFluxes GetCieFluxes( ILightDistributionCalculator ldc, bool normalized );

    /// <summary>
    /// A zero flux takes the distribution's total flux.
    /// </summary>
    FluxCode GetFluxCode( IPhotometryData data, double flux );

    /// <summary>
    /// The four zones 0-41.4, 41.4-60, 60-75.5 and 75.5-90 degrees in whole per mille of the
    /// downward flux.
    /// </summary>
    double[] GetCIELuminousFluxesForUTE( IPhotometryData data );
  }

  public interface IUteMethod
  {
    bool TryGetUTEClass( IPhotometryData data, out string classification );
  }

  public interface INemaMethod
  {
    bool TryGetOutdoorNEMAClassification( IPhotometryData data, out OutdoorLuminaireClassificationNEMA classification );
  }

  public interface IUgrMethod
  {
    IUgrTableResults GetUgrTableResults();
  }

  public interface IUgrTableResults
  {
    double ReferenceFlux { get; }

    IDictionary<ViewDirection, double[]> UgrValues { get; }

    IDictionary<ViewDirection, double[]> Variations { get; }

    IDictionary<ViewDirection, int> StdTableIndicies { get; }

    IDictionary<ViewDirection, double> CorrectionSummands { get; }

    string GetStdTableValueAsString( ViewDirection direction );

    string GetCorrectionSummandAsString( ViewDirection direction );

    string GetCorrectionSummandsForVariationsAsString( ViewDirection direction, int idx );

    double GetUgrValue( Reflection reflections, RoomSizeX roomSizeX, RoomSizeY roomSizeY, ViewDirection viewDirection );

    void GetCorrectionSummandsForVariations( ViewDirection direction, LuminaireDistance distance, out double leftValue, out double rightValue );
  }

  public interface ICieMfCalculator
  {
    double GetUserDefinedLlmf( int[] burningTimes, double[] pValues, int nValues, int burningTime, bool immediateLampReplacement );

    double GetUserDefinedLsf( int[] burningTimes, double[] pValues, int nValues, int burningTime, bool immediateLampReplacement );
  }

  public interface ICieMfCalculatorForIndoor : ICieMfCalculator
  {
  }

  public interface ICieMfCalculatorForOutdoor : ICieMfCalculator
  {
  }

  /// <summary>
  /// No member is named anywhere yet.
  /// </summary>
  public enum SolidAngleType
  {
  }
}
