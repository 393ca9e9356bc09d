namespace Landeno.PhotometrySuite.Analytics.Public
{
  /// <summary>
  /// How dirty the air round the luminaire is.
  /// </summary>
  public enum Environment
  {
    Clean,
    Normal,
    Dirty
  }

  /// <summary>
  /// How well the luminaire resists stains.
  /// </summary>
  public enum Quality
  {
    Good,
    Poor
  }

  public enum PhotometryBeamAngle
  {
    Narrow,
    Medium,
    Wide
  }

  public enum MidwallDistanceVertical1
  {
    UpTo10m,
    Over10m
  }

  public enum MidwallDistanceVertical2
  {
    UpTo5m,
    Over5m
  }

  public enum MidwallDistanceHorizontal2
  {
    UpTo5m,
    Over5m
  }
}
