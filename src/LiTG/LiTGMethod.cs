using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.LiTG
{
  /// <summary>
  /// No member of ILiTGMethod is named yet, so the method holds none.
  /// </summary>
  class LiTGMethod : ILiTGMethod
  {
  }
}
