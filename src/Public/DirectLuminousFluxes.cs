/*
 * Pairs a workplane flux array with a ceiling flux array, storing the given array references as
 * they are.
 */
namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct DirectLuminousFluxes
  {
    public DirectLuminousFluxes( double[] workplane, double[] ceiling ) : this()
    {
      ValuesForWorkplane = workplane;
      ValuesForCeiling = ceiling;
    }

    public double[] ValuesForWorkplane { get; }

    public double[] ValuesForCeiling { get; }
  }
}
