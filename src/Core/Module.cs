using Landeno.PhotometrySuite.Core.Public;
using System;

namespace Landeno.PhotometrySuite.Core
{
  /// <summary>
  /// Static factory of the core: photometry data, its calculator, value tables and grids.
  /// </summary>
  public static class Module
  {
    /// <summary>
    /// The arrays stand for a table of the caller's own; every calculator of this library hands its
    /// points to GetValueFromParams instead.
    /// </summary>
    public static IValueTable CreateValueTable( double[] xValues, double[] yValues, double[] values )
    {
      return new ValueTable();
    }

    /// <summary>
    /// The calculator of the given distribution (a photometry of this core is its own calculator).
    /// </summary>
    public static ILightDistributionCalculator CreateLightDistribution( ILightDistribution lightDistribution )
    {
      var calculator = lightDistribution as ILightDistributionCalculator;
      if ( calculator == null )
      {
        throw new ArgumentException( "The light distribution was not created by this core.", nameof( lightDistribution ) );
      }

      return calculator;
    }

    /// <summary>
    /// xCount * yCount points on z = 0, row by row with x running fastest; point (i, j) lies at
    /// ((i + 0.5) dx, (j + 0.5) dy).
    /// </summary>
    public static ICalculationGrid CreateCalculationGrid( double xLength, double yLength, int xCount, int yCount )
    {
      return new CalculationGrid( xLength, yLength, xCount, yCount );
    }

    /// <summary>
    /// Hands in a measured distribution: intensities[c, g] in cd/klm of the lamp flux (lm), C
    /// ascending in [0, 360) (one C-plane is rotationally symmetric), gamma ascending in [0, 180],
    /// and the luminous sizes in mm. The data holds one light emitting object.
    /// </summary>
    public static IPhotometryData CreatePhotometryData( double lampFlux, double[] cAngles, double[] gAngles, double[,] intensities,
                                                        double length, double width, double height, bool isAbsolutePhotometry = false )
    {
      if ( cAngles.Length == 0 || gAngles.Length == 0 || intensities.GetLength( 0 ) != cAngles.Length || intensities.GetLength( 1 ) != gAngles.Length )
      {
        throw new ArgumentException( "The intensities must hold one row per C-plane and one column per gamma angle." );
      }

      var distribution = new MeasuredLightDistribution( lampFlux, cAngles, gAngles, intensities );
      var leo = new LightEmittingObject( distribution, length, width, height );
      return new PhotometryData( leo, distribution, isAbsolutePhotometry );
    }
  }
}
