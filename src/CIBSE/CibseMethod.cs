using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.CIBSE
{
  /// <summary>
  /// No member of ICibseMethod is named yet, so the method holds none.
  /// </summary>
  class CibseMethod : ICibseMethod
  {
  }
}
