/*
 * Plain value types for the emergency spacing-table calculation. They cover the input parameters,
 * spacing results for escape routes and for anti-panic areas, and a table entry combining axial,
 * transverse and wall distances. Every member is a settable property with no validation.
 */
namespace Landeno.PhotometrySuite.Analytics.Public
{
  /// <summary>
  /// Input handed to the spacing-table method factories in Module. MaxDiversity is a whole number,
  /// unlike the other three values.
  /// </summary>
  public struct SpacingTableInputParams
  {
    public double EMinCenterLine { get; set; }
    public double EMinHalfWidth { get; set; }
    public long MaxDiversity { get; set; }
    public double EscapeRouteWidth { get; set; }
  }

  /// <summary>
  /// Two distances along an escape route: between neighbouring luminaires, and from a wall to a
  /// luminaire.
  /// </summary>
  public struct SpacingEscapeRoute
  {
    public SpacingEscapeRoute( double distanceLuminaireToLuminaire, double distanceWallToLuminaire )
    {
      DistanceLuminaireToLuminaire = distanceLuminaireToLuminaire;
      DistanceWallToLuminaire = distanceWallToLuminaire;
    }
    public double DistanceLuminaireToLuminaire { get; set; }
    public double DistanceWallToLuminaire { get; set; }
  }

  public struct SpacingAntiPanic
  {
    public SpacingAntiPanic( double distanceAxialAxial, double distanceBorderAxial,
                             double distanceBorderTransverse, double distanceTransverseTransverse )
    {
      DistanceAxialAxial = distanceAxialAxial;
      DistanceBorderAxial = distanceBorderAxial;
      DistanceBorderTransverse = distanceBorderTransverse;
      DistanceTransverseTransverse = distanceTransverseTransverse;
    }

    public double DistanceAxialAxial { get; set; }  // AA
    public double DistanceBorderAxial { get; set; } // BA
    public double DistanceBorderTransverse { get; set; }    // BT
    public double DistanceTransverseTransverse { get; set; }    // TT
  }

  /// <summary>
  /// One row of the table produced by IEmergencySpacingTableMethod.TryGetSpacingTable.
  /// </summary>
  public struct SpacingTableEntry
  {
    public SpacingTableEntry( double distanceAxialAxial, double distanceAxialWall, double distanceTransverseAxial,
                              double distanceTransverseTransverse, double distanceWallTransverse )
    {
      DistanceAxialAxial = distanceAxialAxial;
      DistanceAxialWall = distanceAxialWall;
      DistanceTransverseAxial = distanceTransverseAxial;
      DistanceTransverseTransverse = distanceTransverseTransverse;
      DistanceWallTransverse = distanceWallTransverse;
    }

    public double DistanceAxialAxial { get; set; }
    public double DistanceAxialWall { get; set; }
    public double DistanceTransverseAxial { get; set; }
    public double DistanceTransverseTransverse { get; set; }
    public double DistanceWallTransverse { get; set; }

    /// <summary>
    /// Prints each distance with one decimal after its two-letter label, so 12.34 shows as 12.3.
    /// Each entry ends with a newline, so joined entries appear one per line.
    /// </summary>
    public override string ToString()
    {
      return string.Format( "AA  {0:f1}  AW  {1:f1}  TA  {2:f1}  TT  {3:f1}   WT  {4:f1}\n",
                              DistanceAxialAxial, DistanceAxialWall, DistanceTransverseAxial,
                              DistanceTransverseTransverse, DistanceWallTransverse );
    }
  }
}
