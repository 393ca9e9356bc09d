/*
 * Holds the five CIE flux values as absolute amounts and converts them to and from the ratio form
 * kept in FluxCode.
 */
using System.Diagnostics;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  [DebuggerStepThrough]
  public struct CieFluxes
  {
    public double Fc { get; set; }

    public double Fc1 { get; set; }

    public double Fc2 { get; set; }

    public double Fc3 { get; set; }

    public double Fc4 { get; set; }

    /// <summary>
    /// Lists the four partial values first and the total Fc last.
    /// </summary>
    public override string ToString()
    {
      return string.Format( "{0}, {1}, {2}, {3}, {4} [lm]",
                          Fc1, Fc2, Fc3, Fc4, Fc );
    }

    public FluxCode GetFluxCode( double flux, bool isAbsolute )
    {
      return new FluxCode( this, flux, isAbsolute );
    }

    /// <summary>
    /// Reverses the FluxCode ratios. The flux is the total times the maintenance factor; Fc scales
    /// it, Fc4 is a share of Fc, and Fc1 to Fc3 are shares of Fc4. For example, 1000 × 0.8 with Fc
    /// 0.5, Fc4 0.9 and Fc1 0.4 gives Fc 400, Fc4 360 and Fc1 144.
    /// </summary>
    public static CieFluxes GetFromFluxCode( FluxCode fluxCode, double totalFlux, double maintenanceFactor )
    {
      var flux = totalFlux * maintenanceFactor;

      return new CieFluxes
      {
        Fc = flux * fluxCode.Fc,
        Fc1 = flux * fluxCode.Fc1 * fluxCode.Fc4 * fluxCode.Fc,
        Fc2 = flux * fluxCode.Fc2 * fluxCode.Fc4 * fluxCode.Fc,
        Fc3 = flux * fluxCode.Fc3 * fluxCode.Fc4 * fluxCode.Fc,
        Fc4 = flux * fluxCode.Fc4 * fluxCode.Fc
      };
    }
  }
}
