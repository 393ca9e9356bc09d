using System.Collections.Generic;
using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.JIEG.Maintenance
{
    /// <summary>
    /// Maintenance factors of floodlights from luminaire maintenance tables: a factor by operating
    /// hours and environment, times factors for the stain quality, the beam angle and the distance.
    /// </summary>
    internal class JiegMfCalculatorForOutdoor : IJiegMfCalculatorForOutdoor
    {
        // Operating hours at the end of a 3-month cleaning interval (8760 h a year / 4).
        internal const double HoursOf3MonthInterval = 2190.0;

        // Light on the areas I to V towards X: factor by operating hours, a column per Environment.
        private static readonly List<LmfTableRow> ItoVToXTable = new List<LmfTableRow>
        {
            new LmfTableRow(0.0, new[] { 1.00, 1.00, 1.00 }),
            new LmfTableRow(2190.0, new[] { 0.96, 0.93, 0.88 }),
            new LmfTableRow(4380.0, new[] { 0.93, 0.88, 0.80 })
        };

        // Light on the areas I to V towards V2 or above X: as above, for the steeper view.
        private static readonly List<LmfTableRow> ItoVToV2orVaboveXTable = new List<LmfTableRow>
        {
            new LmfTableRow(0.0, new[] { 1.00, 1.00, 1.00 }),
            new LmfTableRow(2190.0, new[] { 0.95, 0.91, 0.85 }),
            new LmfTableRow(4380.0, new[] { 0.91, 0.85, 0.76 })
        };

        // Indirect light: factor by operating hours, a column per Environment.
        private static readonly List<LmfTableRow> IndirectTable = new List<LmfTableRow>
        {
            new LmfTableRow(0.0, new[] { 1.00, 1.00, 1.00 }),
            new LmfTableRow(2190.0, new[] { 0.93, 0.88, 0.80 })
        };

        // Factor by stain quality (good, poor).
        internal static readonly double[] StainFactors = { 1.00, 0.95 };

        // Factor by beam angle (narrow, medium, wide): dirt on the cover scatters a narrow beam most.
        private static readonly double[] BeamAngleFactors = { 0.94, 0.97, 1.00 };

        // Factor by vertical distance to the mid-wall (up to 10 m, over 10 m).
        private static readonly double[] VerticalDistanceFactors = { 1.00, 0.97 };

        public double GetMfFor3MonthsIntervalItoVToX(PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, Quality stain)
        {
            return GetMf(ItoVToXTable, beamAngle, distV1, envt, HoursOf3MonthInterval) * StainFactors[(int)stain];
        }

        public double GetMfFor3MonthsIntervalItoVToV2orVaboveX(PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, Quality stain)
        {
            return GetMf(ItoVToV2orVaboveXTable, beamAngle, distV1, envt, HoursOf3MonthInterval) * StainFactors[(int)stain];
        }

        public double GetMfFor6MonthsIntervalItoVToX(PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, double timeH)
        {
            return GetMf(ItoVToXTable, beamAngle, distV1, envt, timeH);
        }

        public double GetMfFor6MonthsIntervalItoVToV2orVaboveX(PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, double timeH)
        {
            return GetMf(ItoVToV2orVaboveXTable, beamAngle, distV1, envt, timeH);
        }

        public double GetMfFor3MonthsIntervalForIndirect(Environment envt, Quality stain)
        {
            return IndirectTable.GetLmf(HoursOf3MonthInterval, (int)envt) * StainFactors[(int)stain];
        }

        private static double GetMf(List<LmfTableRow> table, PhotometryBeamAngle beamAngle, MidwallDistanceVertical1 distV1, Environment envt, double timeH)
        {
            return table.GetLmf(timeH, (int)envt) * BeamAngleFactors[(int)beamAngle] * VerticalDistanceFactors[(int)distV1];
        }
    }
}
