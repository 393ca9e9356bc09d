using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.EU
{
  /// <summary>
  /// No member of ICenCodeMethod is named yet, so the method holds none.
  /// </summary>
  class CenCodeMethod : ICenCodeMethod
  {
  }
}
