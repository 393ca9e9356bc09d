using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.IESNA
{
  /// <summary>
  /// No member of IRoadwayLateralMethod is named yet, so the method holds none.
  /// </summary>
  class RoadwayLateralMethod : IRoadwayLateralMethod
  {
  }
}
