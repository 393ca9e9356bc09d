/*
 * Tests UGR table results: the values per view direction, the fitted standard table with its
 * correction summand, lookups by reflectance and room size, and the position index. Flux and area
 * scaling are checked through the logarithmic form of UGR, which turns a constant factor on every
 * term into a constant shift of every value.
 */
using System;
using System.Linq;
using Landeno.PhotometrySuite.Analytics.CIE.GlareRating;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires;
using Landeno.PhotometrySuite.Analytics.Public;
using Xunit;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class UgrTests
    {
        [Theory]
        [InlineData(UgrShr.Low)]
        [InlineData(UgrShr.High)]
        public void UgrTableOfADownlight(UgrShr shr)
        {
            var results = Module.CreateUgrCalculator(Photometry.CosinePower(1, lampFlux: 3000.0), shr, 3000.0, 2.0).GetUgrTableResults();

            foreach (var direction in new[] { ViewDirection.Crosswise, ViewDirection.Endwise })
            {
                // The 95 values are 19 room rows with a stride of 5 reflectance columns. X4H with
                // Y8H is row 6 + 4 = 10 and C70W50F20 is column 0, so the lookup below reads index
                // 50.
                Assert.Equal(95, results.UgrValues[direction].Length);
                Assert.All(results.UgrValues[direction], value => Assert.InRange(value, 10.0, 30.0));
                Assert.Matches("^(BK[0-9]{2}|----)$", results.GetStdTableValueAsString(direction));
            }

            // X4H is the seventh room size; Y8H its fifth.
            Assert.Equal(results.UgrValues[ViewDirection.Crosswise][(6 + 4) * 5],
                results.GetUgrValue(Reflection.C70W50F20, RoomSizeX.X4H, RoomSizeY.Y8H, ViewDirection.Crosswise));
        }

        [Fact]
        public void TwiceTheFluxReadsEightLogTwoHigher()
        {
            var data = Photometry.CosinePower(1, lampFlux: 3000.0);
            var single = Module.CreateUgrCalculator(data, UgrShr.Low, 3000.0).GetUgrTableResults();
            var twice = Module.CreateUgrCalculator(data, UgrShr.Low, 6000.0).GetUgrTableResults();

            // In UGR = 8·log10(0.25/Lb · ΣL²ω/p²), doubling the flux doubles every luminance L and
            // the background Lb, so the sum over Lb doubles and every value rises by 8·log10 2 ≈
            // 2.41.
            AssertShiftedBy(8.0 * Math.Log10(2.0), single, twice);
        }

        [Fact]
        public void FourTimesTheAreaReadsEightLogFourLower()
        {
            // The same intensities from four times the luminous area: every luminaire's term falls
            // to a quarter, in each room size and each cell of the fitted table alike.
            var small = Module.CreateUgrCalculator(Photometry.CosinePower(1, lampFlux: 3000.0), UgrShr.Low, 3000.0).GetUgrTableResults();
            // 1200 mm instead of 600 mm quadruples the area: L² falls to 1/16 while ω grows
            // fourfold, and 8·log10 4 ≈ 4.82.
            var large = Module.CreateUgrCalculator(Photometry.CosinePower(1, lampFlux: 3000.0, size: 1200.0), UgrShr.Low, 3000.0).GetUgrTableResults();

            AssertShiftedBy(-8.0 * Math.Log10(4.0), small, large);
        }

        /// <summary>
        /// Every value and the correction summand of the fitted table move by step; the fitted table
        /// stays.
        /// </summary>
        private static void AssertShiftedBy(double step, IUgrTableResults from, IUgrTableResults to)
        {
            foreach (var direction in new[] { ViewDirection.Crosswise, ViewDirection.Endwise })
            {
                Assert.All(from.UgrValues[direction].Zip(to.UgrValues[direction]), pair => Assert.Equal(pair.First + step, pair.Second, 9));
                // A constant shift leaves the best-fitting standard table unchanged; only the
                // summand takes it up.
                Assert.Equal(from.StdTableIndicies[direction], to.StdTableIndicies[direction]);
                Assert.Equal(from.CorrectionSummands[direction] + step, to.CorrectionSummands[direction], 9);
            }
        }

        [Fact]
        public void RoomSizesOutsideTheTableAreRejected()
        {
            var results = Module.CreateUgrCalculator(Photometry.CosinePower(1), UgrShr.Low, 0.0).GetUgrTableResults();

            // X8H has no Y2H row and X12H has no Y3H row, so both lookups throw. Below, X8H with
            // Y4H is row 12 and C30W30F20 is column 4, which gives index 64.
            Assert.Throws<ArgumentOutOfRangeException>(() => results.GetUgrValue(Reflection.C70W50F20, RoomSizeX.X8H, RoomSizeY.Y2H, ViewDirection.Endwise));
            Assert.Throws<ArgumentOutOfRangeException>(() => results.GetUgrValue(Reflection.C30W30F20, RoomSizeX.X12H, RoomSizeY.Y3H, ViewDirection.Crosswise));
            // The larger rooms start at Y4H: X8H with Y4H is their first row.
            Assert.Equal(results.UgrValues[ViewDirection.Endwise][12 * 5 + 4],
                results.GetUgrValue(Reflection.C30W30F20, RoomSizeX.X8H, RoomSizeY.Y4H, ViewDirection.Endwise));
        }

        [Fact]
        public void PositionIndexGrowsOffAxisAndFlagsTheTableRange()
        {
            var flag = true;
            // At (0, 0) the index is exactly 1; it grows with the first argument and grows further
            // when the second is added.
            Assert.Equal(1.0, PositionIdx.Get(0.0, 0.0, ref flag), 12);
            var above = PositionIdx.Get(0.5, 0.0, ref flag);
            var aside = PositionIdx.Get(0.5, 1.0, ref flag);
            Assert.True(flag);
            Assert.True(above > 1.0);
            Assert.True(aside > above);

            // Arguments beyond the table range clear the flag, and it is set back to true so that
            // the second case is tested on its own.
            PositionIdx.Get(2.0, 0.0, ref flag);
            Assert.False(flag);
            flag = true;
            PositionIdx.Get(0.5, 3.5, ref flag);
            Assert.False(flag);
        }
    }
}
