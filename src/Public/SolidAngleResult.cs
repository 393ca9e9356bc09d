/*
 * Read-only result giving a solid-angle type with its luminous flux and its fraction. ToString
 * prints the fraction as a percentage with one decimal, so 0.25 shows as 25.0 percent.
 */
namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct SolidAngleResult
  {
    public SolidAngleResult( SolidAngleType solidAngleType, double flux, double fraction ) : this()
    {
      SolidAngleType = solidAngleType;
      LuminousFlux = flux;
      Fraction = fraction;
    }

    public SolidAngleType SolidAngleType { get; }

    public double Fraction { get; }

    public double LuminousFlux { get; }

    public override string ToString()
    {
      return string.Format( "SolidAngleType {0}, {1:F2} lm, Fraction {2:P1}", SolidAngleType.ToString(), LuminousFlux, Fraction );
    }
  }
}
