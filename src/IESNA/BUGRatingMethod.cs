using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.IESNA
{
  /// <summary>
  /// No member of IBugRatingMethod is named yet, so the method holds none.
  /// </summary>
  class BUGRatingMethod : IBugRatingMethod
  {
  }
}
