namespace Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires
{
  public enum ViewDirection
  {
    Crosswise,
    Endwise
  }

  /// <summary>
  /// Ceiling, walls and floor reflectance in percent, in the order of the UGR table's rows.
  /// </summary>
  public enum Reflection
  {
    C70W50F20,
    C70W30F20,
    C50W50F20,
    C50W30F20,
    C30W30F20
  }

  /// <summary>
  /// The room length in units of the height; the value is the first room of that length in the
  /// UGR table.
  /// </summary>
  public enum RoomSizeX
  {
    X2H = 0,
    X4H = 6,
    X8H = 12,
    X12H = 16
  }

  public enum RoomSizeY
  {
    Y2H,
    Y3H,
    Y4H,
    Y6H,
    Y8H
  }

  /// <summary>
  /// Luminaire spacing in units of the height.
  /// </summary>
  public enum LuminaireDistance
  {
    Distance1H,
    Distance1Point5H,
    Distance2H
  }
}
