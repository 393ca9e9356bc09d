using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.EU
{
  /// <summary>
  /// Bound to the photometry data it is made for; no member of IEnergyEfficiencyMethod is named
  /// yet, so the method holds none.
  /// </summary>
  class EnergyEfficencyMethod : IEnergyEfficiencyMethod
  {
    readonly IPhotometryData _data;

    public EnergyEfficencyMethod( IPhotometryData data )
    {
      _data = data;
    }
  }
}
