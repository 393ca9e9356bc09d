/*
 * Tests the emergency spacing table method, which takes spacing input parameters and one or more
 * photometries. TryGetSpacingTable reports success and fills a list of entries, each carrying five
 * spacing distances. The tests check the table's size and positivity, and how spacings respond to
 * diversity, body size and the required minimum illuminance.
 */
using System.Collections.Generic;
using System.Linq;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.Public;
using Xunit;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class EmergencySpacingTests
    {
        /// <summary>
        /// Lambertian with lor 0.8 gives I0 = 800/π ≈ 255 cd/klm, so the 200 lm lamp yields about
        /// 51 cd at nadir.
        /// </summary>
        private static readonly IPhotometryData Downlight = Photometry.CosinePower(1, lor: 0.8, lampFlux: 200.0);

        private static SpacingTableInputParams Params(double eMinCenterLine = 1.0)
        {
            return new SpacingTableInputParams { EMinCenterLine = eMinCenterLine, EMinHalfWidth = 0.5, MaxDiversity = 40, EscapeRouteWidth = 2.0 };
        }

        private static double[] Distances(SpacingTableEntry e)
        {
            return new[] { e.DistanceAxialAxial, e.DistanceAxialWall, e.DistanceTransverseAxial, e.DistanceTransverseTransverse, e.DistanceWallTransverse };
        }

        [Fact]
        public void SpacingTableOfADownlight()
        {
            Assert.True(Module.CreateEmergencySpacingTableMethod(Params(), Downlight).TryGetSpacingTable(out var table));

            Assert.Equal(6, table.Count);
            Assert.All(table, entry => Assert.All(Distances(entry), d => Assert.True(d > 0.0)));
            // The entries are not copies of one row: the last reaches further than the first.
            Assert.True(table[5].DistanceAxialAxial > table[0].DistanceAxialAxial);
            Assert.StartsWith("AA  ", table[0].ToString());
        }

        [Fact]
        public void HighAndLowDiversityTables()
        {
            var inputParams = Params();
            var method = Module.CreateEmergencySpacingTableMethod(inputParams, new List<IPhotometryData> { Downlight });
            // Asking for diversities 40 and 5 returns six entries per value, those for 40 first;
            // the stricter diversity must never allow a longer spacing.
            Assert.True(method.TryGetSpacingTable(out var table, 40, 5));

            Assert.Equal(12, table.Count);
            for (var i = 0; i < 6; i++)
            {
                Assert.All(Distances(table[i + 6]).Zip(Distances(table[i])), pair => Assert.True(pair.First <= pair.Second));
            }
            // The second diversity does not overwrite the stored input parameters, so MaxDiversity
            // stays 40.
            Assert.Equal(40, ((LG12.EmergencySpacingTableMethod)method).InputParams.MaxDiversity);
        }

        [Fact]
        public void ASquareBodySpacesLikeAPointSource()
        {
            // A 10 mm body behaves as a point source; the default 600 mm square body must give
            // spacings within 5% of it.
            Module.CreateEmergencySpacingTableMethod(Params(), Photometry.CosinePower(1.5, lampFlux: 200.0, size: 10.0)).TryGetSpacingTable(out var point);
            Module.CreateEmergencySpacingTableMethod(Params(), Photometry.CosinePower(1.5, lampFlux: 200.0)).TryGetSpacingTable(out var square);

            Assert.All(Distances(square[0]).Zip(Distances(point[0])), pair => Assert.InRange(pair.First, 0.95 * pair.Second, 1.05 * pair.Second));
        }

        [Fact]
        public void NoDataGivesNoTable()
        {
            Assert.False(Module.CreateEmergencySpacingTableMethod(Params()).TryGetSpacingTable(out var table));
            // On failure the out table is empty, not null.
            Assert.Empty(table);
        }

        [Fact]
        public void StricterMinimumNeverLengthensASpacing()
        {
            Module.CreateEmergencySpacingTableMethod(Params(1.0), Downlight).TryGetSpacingTable(out var loose);
            // Raising EMinCenterLine from 1 to 2 must shorten or keep every distance of every
            // entry.
            Module.CreateEmergencySpacingTableMethod(Params(2.0), Downlight).TryGetSpacingTable(out var strict);

            for (var i = 0; i < loose.Count; i++)
            {
                Assert.All(Distances(strict[i]).Zip(Distances(loose[i])), pair => Assert.True(pair.First <= pair.Second));
            }
        }
    }
}
