/*
 * Stores a CIE flux code as five ratios, built either from raw ratio values or from absolute
 * partial fluxes.
 */
using Landeno.PhotometrySuite.Core.MathFunctions;
using System;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct FluxCode
  {
    public FluxCode( CieFluxes cie, double flux, bool isAbsolute )
      : this( cie.Fc1, cie.Fc2, cie.Fc3, cie.Fc4, cie.Fc, flux, isAbsolute )
    {
    }

    /// <summary>
    /// Order matters: Fc1 to Fc3 are divided by the unscaled Fc4 before Fc4 itself is divided by
    /// Fc. For example, fc1 300, fc4 600, fc 800 and flux 1 give Fc1 0.5 and Fc4 0.75. Fc becomes
    /// 1.0 when isAbsolute is set; otherwise it is its share of flux × Std.ReferenceFlux, capped at
    /// 1.0.
    /// </summary>
    public FluxCode( double fc1, double fc2, double fc3, double fc4, double fc, double flux, bool isAbsolute )
    {
      Fc = fc * flux;
      Fc1 = fc1 * flux;
      Fc2 = fc2 * flux;
      Fc3 = fc3 * flux;
      Fc4 = fc4 * flux;

      Fc1 = GetPart( Fc1, Fc4 );
      Fc2 = GetPart( Fc2, Fc4 );
      Fc3 = GetPart( Fc3, Fc4 );
      Fc4 = GetPart( Fc4, Fc );

      Fc = isAbsolute ? 1.0 : GetPart( Fc, flux * Std.ReferenceFlux );

      if ( Fc > 1.0 )
      {
        Fc = 1.0;
      }
    }

    public FluxCode( double fc1, double fc2, double fc3, double fc4, double fc )
    {
      Fc = fc;
      Fc1 = fc1;
      Fc2 = fc2;
      Fc3 = fc3;
      Fc4 = fc4;
    }

    public double Fc1 { get; set; }

    public double Fc2 { get; set; }

    public double Fc3 { get; set; }

    public double Fc4 { get; set; }

    public double Fc { get; set; }

    /// <summary>
    /// Shows each ratio as a whole-number percentage.
    /// </summary>
    public override string ToString()
    {
      return string.Format( "{0:f0} {1:f0} {2:f0} {3:f0} {4:f0}",
                          Fc1 * 100, Fc2 * 100, Fc3 * 100, Fc4 * 100, Fc * 100 );
    }

    /// <summary>
    /// A 0/0 division yields NaN, which double.Equals matches and which is returned as 0. A nonzero
    /// value divided by zero stays infinite.
    /// </summary>
    double GetPart( double fcX, double fc )
    {
      fcX /= fc;

      if ( !fcX.Equals( Double.NaN ) )
      {
        return fcX;
      }

      return 0.0;
    }
  }
}
