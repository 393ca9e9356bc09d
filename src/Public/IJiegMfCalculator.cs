/*
 * Contracts for the two JIEG maintenance-factor calculators that Module caches. The indoor
 * interface works from photometry data info plus horizontal and vertical distances. The outdoor
 * interface works from a beam angle and a vertical distance. The 3-month variants take a Quality
 * value, and the 6-month variants take a double timeH.
 */
using System;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public interface IJiegMfCalculatorForIndoor
  {
    double GetMfFor3MonthsIntervalOutdoor( PhotometryDataInfo info, MidwallDistanceHorizontal2 dist2, MidwallDistanceVertical2 wallHeight, Environment envt, Quality stain );

    double GetMfFor6MonthsIntervalOutdoor( PhotometryDataInfo info, MidwallDistanceHorizontal2 dist2, MidwallDistanceVertical2 wallHeight, Environment envt, double timeH );
  }

  public interface IJiegMfCalculatorForOutdoor
  {
    double GetMfFor3MonthsIntervalItoVToX( PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, Quality stain );

    double GetMfFor3MonthsIntervalItoVToV2orVaboveX( PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, Quality stain );

    double GetMfFor6MonthsIntervalItoVToX( PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, double timeH );

    double GetMfFor6MonthsIntervalItoVToV2orVaboveX( PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, double timeH );

    double GetMfFor3MonthsIntervalForIndirect( Environment envt, Quality stain );
  }
}
