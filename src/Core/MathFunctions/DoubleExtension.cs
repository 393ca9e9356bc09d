/*
 * Double helpers: a tolerance test for zero, degree and radian conversion, and rounding to int.
 */
using System;

namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  public static class DoubleExtension
  {
    public static bool IsZero( this double value, double tolerance = 1e-9 )
    {
      return Math.Abs( value ) < tolerance;
    }

    public static double ToDegree( this double angleInRad )
    {
      return angleInRad * 180.0 / Math.PI;
    }

    public static double ToRadian( this double angleInDeg )
    {
      return angleInDeg * Math.PI / 180.0;
    }

    /// <summary>
    /// The nearest whole number.
    /// </summary>
    public static int ToInt( this double value )
    {
      // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
      return (int)Math.Round( value, MidpointRounding.AwayFromZero );
    }
  }
}
