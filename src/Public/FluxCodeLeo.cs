/*
 * Describes a luminaire for the utilization calculator as an immutable value. It holds the three
 * dimensions, the flux and a flux code, and has a one-line text form.
 */
using System.Diagnostics;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  [DebuggerStepThrough]
  public struct FluxCodeLeo
  {
    public FluxCodeLeo( double length, double width, double height, double flux, FluxCode code )
    {
      Length = length;
      Width = width;
      Height = height;
      Flux = flux;
      FluxCode = code;
    }
    public double Length { get; }
    public double Width { get; }
    public double Height { get; }
    public double Flux { get; }
    public FluxCode FluxCode { get; }

    public override string ToString()
    {
      return string.Format( "{0:f2} x {1:f2} x {2:f2} > {3:f0} lm > {4}", Length, Width, Height, Flux, FluxCode );
    }
  }
}
