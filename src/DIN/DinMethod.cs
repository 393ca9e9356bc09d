using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.DIN
{
  /// <summary>
  /// No member of IDinMethod is named yet, so the method holds none.
  /// </summary>
  class DinMethod : IDinMethod
  {
  }
}
