using System.Collections.Generic;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;

namespace Landeno.PhotometrySuite.Analytics.JIEG.Maintenance
{
    /// <summary>
    /// Maintenance factors of indoor luminaires: a factor by operating hours and environment, times
    /// factors for the distances, the wall height and whether the luminaire's light goes upwards.
    /// </summary>
    internal class JiegMfCalculatorForIndoor : IJiegMfCalculatorForIndoor
    {
        // Indoor luminaires: factor by operating hours, a column per Environment.
        private static readonly List<LmfTableRow> IndoorTable = new List<LmfTableRow>
        {
            new LmfTableRow(0.0, new[] { 1.00, 1.00, 1.00 }),
            new LmfTableRow(2190.0, new[] { 0.97, 0.94, 0.90 }),
            new LmfTableRow(4380.0, new[] { 0.94, 0.89, 0.82 })
        };

        // Factor by horizontal distance to the mid-wall (up to 5 m, over 5 m).
        private static readonly double[] HorizontalDistanceFactors = { 1.00, 0.98 };

        // Factor by wall height (up to 5 m, over 5 m).
        private static readonly double[] WallHeightFactors = { 1.00, 0.97 };

        // Factor for a luminaire closed on top and for one whose light goes upwards, whose open top
        // gathers dust.
        private static readonly double[] LuminaireTopFactors = { 1.00, 0.95 };

        public double GetMfFor3MonthsIntervalOutdoor(PhotometryDataInfo info, MidwallDistanceHorizontal2 dist2, MidwallDistanceVertical2 wallHeight, Environment envt, Quality stain)
        {
            return GetMf(info, dist2, wallHeight, envt, JiegMfCalculatorForOutdoor.HoursOf3MonthInterval)
                   * JiegMfCalculatorForOutdoor.StainFactors[(int)stain];
        }

        public double GetMfFor6MonthsIntervalOutdoor(PhotometryDataInfo info, MidwallDistanceHorizontal2 dist2, MidwallDistanceVertical2 wallHeight, Environment envt, double timeH)
        {
            return GetMf(info, dist2, wallHeight, envt, timeH);
        }

        private static double GetMf(PhotometryDataInfo info, MidwallDistanceHorizontal2 dist2, MidwallDistanceVertical2 wallHeight, Environment envt, double timeH)
        {
            var goesUpwards = !info.PhotometryData.Calculations.IntegratedFluxes.NormalizedAbove.IsZero();
            return IndoorTable.GetLmf(timeH, (int)envt)
                   * HorizontalDistanceFactors[(int)dist2]
                   * WallHeightFactors[(int)wallHeight]
                   * LuminaireTopFactors[goesUpwards ? 1 : 0];
        }
    }
}
