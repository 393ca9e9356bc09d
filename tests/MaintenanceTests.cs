/*
 * Tests the JIEG maintenance-factor calculators for indoor and outdoor use. Every factor must lie
 * in (0, 1], and each changed parameter must change the value. A dirtier environment or more hours
 * must never raise a factor. The dirt checks compare neighbouring Environment values, so they rely
 * on the enum listing environments from least to most soiling.
 */
using System;
using System.Linq;
using Landeno.PhotometrySuite.Analytics.Public;
using Xunit;
using Environment = Landeno.PhotometrySuite.Analytics.Public.Environment;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class MaintenanceTests
    {
        private static readonly PhotometryDataInfo Downlight = new PhotometryDataInfo(Photometry.CosinePower(1));

        private static void AllDiffer(params double[] factors)
        {
            // With double.Epsilon as the lower bound a factor must be strictly positive; 1 itself
            // is allowed.
            Assert.All(factors, f => Assert.InRange(f, double.Epsilon, 1.0));
            // Distinct compares exactly, so no two factors may be exactly equal.
            Assert.Equal(factors.Length, factors.Distinct().Count());
        }

        [Fact]
        public void JiegIndoorFactorsDependOnEveryParameter()
        {
            var jieg = Module.CreateJiegMfIndoorCalculator();
            var mid = MidwallDistanceHorizontal2.UpTo5m;
            var wall = MidwallDistanceVertical2.UpTo5m;

            // Each call after the first changes one thing against another call: the quality, then
            // the interval together with environment and hours, then the horizontal distance, the
            // vertical distance, and finally an uplight in place of the downlight.
            AllDiffer(
                jieg.GetMfFor3MonthsIntervalOutdoor(Downlight, mid, wall, Environment.Normal, Quality.Good),
                jieg.GetMfFor3MonthsIntervalOutdoor(Downlight, mid, wall, Environment.Normal, Quality.Poor),
                jieg.GetMfFor6MonthsIntervalOutdoor(Downlight, mid, wall, Environment.Dirty, 4380.0),
                jieg.GetMfFor6MonthsIntervalOutdoor(Downlight, MidwallDistanceHorizontal2.Over5m, wall, Environment.Dirty, 4380.0),
                jieg.GetMfFor6MonthsIntervalOutdoor(Downlight, mid, MidwallDistanceVertical2.Over5m, Environment.Dirty, 4380.0),
                jieg.GetMfFor6MonthsIntervalOutdoor(new PhotometryDataInfo(Photometry.Uplight()), mid, wall, Environment.Dirty, 4380.0));
        }

        [Fact]
        public void JiegOutdoorFactorsDependOnEveryParameter()
        {
            var jieg = Module.CreateJiegMfOutdoorCalculator();
            var beam = PhotometryBeamAngle.Medium;
            var near = MidwallDistanceVertical1.UpTo10m;

            // Quality, method variant, beam, distance and interval are each varied against another
            // call; the indirect factor takes only environment and quality.
            AllDiffer(
                jieg.GetMfFor3MonthsIntervalItoVToX(beam, near, Environment.Normal, Quality.Good),
                jieg.GetMfFor3MonthsIntervalItoVToX(beam, near, Environment.Normal, Quality.Poor),
                jieg.GetMfFor3MonthsIntervalItoVToV2orVaboveX(beam, near, Environment.Normal, Quality.Good),
                jieg.GetMfFor6MonthsIntervalItoVToX(PhotometryBeamAngle.Narrow, near, Environment.Clean, 3000.0),
                jieg.GetMfFor6MonthsIntervalItoVToX(beam, MidwallDistanceVertical1.Over10m, Environment.Clean, 3000.0),
                jieg.GetMfFor6MonthsIntervalItoVToV2orVaboveX(beam, near, Environment.Clean, 3000.0),
                jieg.GetMfFor3MonthsIntervalForIndirect(Environment.Dirty, Quality.Good));
        }

        [Fact]
        public void DirtAndTimeNeverRaiseAJiegFactor()
        {
            var indoor = Module.CreateJiegMfIndoorCalculator();
            var outdoor = Module.CreateJiegMfOutdoorCalculator();
            // Enum.GetValues returns the values sorted by their underlying numbers, so neighbours
            // in this array are neighbours in that order.
            var environments = (Environment[])Enum.GetValues(typeof(Environment));
            // 2190 and 4380 are a quarter and a half of the 8760 hours of a year, with points on
            // either side of them.
            double[] hours = { 0.0, 1000.0, 2190.0, 4000.0, 4380.0, 9000.0 };

            foreach (var beam in (PhotometryBeamAngle[])Enum.GetValues(typeof(PhotometryBeamAngle)))
            {
                // Each delegate fixes every argument except environment and hours, so the two
                // loops below each vary one of those at a time.
                Func<Environment, double, double>[] factors =
                {
                    (e, h) => indoor.GetMfFor6MonthsIntervalOutdoor(Downlight, MidwallDistanceHorizontal2.UpTo5m, MidwallDistanceVertical2.Over5m, e, h),
                    (e, h) => outdoor.GetMfFor6MonthsIntervalItoVToX(beam, MidwallDistanceVertical1.UpTo10m, e, h),
                    (e, h) => outdoor.GetMfFor6MonthsIntervalItoVToV2orVaboveX(beam, MidwallDistanceVertical1.Over10m, e, h)
                };
                foreach (var factor in factors)
                {
                    // Comparing each value with its predecessor makes the whole sequence
                    // non-increasing.
                    for (var e = 1; e < environments.Length; e++)
                    {
                        Assert.All(hours, h => Assert.True(factor(environments[e], h) <= factor(environments[e - 1], h)));
                    }
                    for (var h = 1; h < hours.Length; h++)
                    {
                        Assert.All(environments, e => Assert.True(factor(e, hours[h]) <= factor(e, hours[h - 1])));
                    }
                }
            }

            // The indirect factor has no beam or hours argument, so it is checked once, outside
            // the beam loop.
            for (var e = 1; e < environments.Length; e++)
            {
                Assert.True(outdoor.GetMfFor3MonthsIntervalForIndirect(environments[e], Quality.Poor) <= outdoor.GetMfFor3MonthsIntervalForIndirect(environments[e - 1], Quality.Poor));
            }
        }
    }
}
