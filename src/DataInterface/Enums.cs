namespace Landeno.PhotometrySuite.Analytics.DataInterface
{
  /// <summary>
  /// Spacing-to-height ratio of the UGR tables: Low is 1.00, High is 0.25.
  /// </summary>
  public enum UgrShr
  {
    Low,
    High
  }

  public enum OutdoorLuminaireClassificationNEMA
  {
    Undefined,
    BeamType1,
    BeamType2,
    BeamType3,
    BeamType4,
    BeamType5,
    BeamType6,
    BeamType7
  }
}
