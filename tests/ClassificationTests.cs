/*
 * Checks the analytics calculators made by the Analytics Module against distributions from the
 * Photometry test helper: CIE flux code and zones, UTE and NEMA classes, CIE user maintenance
 * tables, and whether factory calls reuse instances. Expected values follow from closed-form
 * integrals of the test distributions.
 */
using System;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Xunit;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class ClassificationTests
    {
        [Fact]
        public void FluxCodeOfALambertianDownlight()
        {
            var data = Photometry.CosinePower(1, lor: 0.8);

            // For a cosine distribution a cone of half angle t holds sin² t of the downward flux:
            // cos 41.4° is 0.75, giving 0.4375, then 0.75, 0.9375 and 1, in percent 44 75 94 100;
            // the final 80 is lor 0.8 in percent.
            Assert.Equal("44 75 94 100 80", Module.CreateCieCalculator().GetFluxCode(data, 0.0).ToString());
            // The zones hold 7/16, 5/16, 3/16 and 1/16 of the downward flux, in whole per mille.
            var zones = Module.CreateCieCalculator().GetCIELuminousFluxesForUTE(data);
            double[] exact = { 437.5, 312.5, 187.5, 62.5 };
            for (var i = 0; i < 4; i++)
            {
                // The exact values end in .5, so rounding may go either way; tolerance 0.51
                // accepts both while the next assert demands a whole number.
                Assert.Equal(exact[i], zones[i], 0.51);
                Assert.Equal(Math.Round(zones[i]), zones[i]);
            }
        }

        [Fact]
        public void UteClassOfALambertianDownlight()
        {
            Assert.True(Module.CreateUteCalculator().TryGetUTEClass(Photometry.CosinePower(1, lor: 0.8), out var classification));
            Assert.Equal("0.80E", classification);
        }

        [Fact]
        public void UteClassBranches()
        {
            var ute = Module.CreateUteCalculator();
            // A narrow beam matches one class on the first zone alone.
            Assert.True(ute.TryGetUTEClass(Photometry.CosinePower(10, lor: 0.7), out var single));
            Assert.Equal("0.70A", single);
            // Light only upwards is the indirect notation.
            Assert.True(ute.TryGetUTEClass(Photometry.Uplight(lor: 0.6), out var indirect));
            Assert.Equal("0.60T", indirect);
            // Light both ways adds the indirect part.
            Assert.True(ute.TryGetUTEClass(Photometry.Create(g => g < 90 ? 600.0 / Math.PI * Math.Cos(g * Math.PI / 180.0) : 100.0 / Math.PI * -Math.Cos(g * Math.PI / 180.0)), out var both));
            Assert.Equal("0.60E+0.10T", both);
            // Downward light only beyond 60 degrees matches no class: the notation is empty.
            Assert.True(ute.TryGetUTEClass(Photometry.Create(g => g > 60 ? 100.0 : 0.0), out var unmatched));
            // Succeeds with an empty notation, unlike null data, which fails and gives "-".
            Assert.Equal("", unmatched);
            Assert.False(ute.TryGetUTEClass(null, out var none));
            Assert.Equal("-", none);
        }

        [Theory]
        [InlineData(200, OutdoorLuminaireClassificationNEMA.BeamType1)]
        [InlineData(50, OutdoorLuminaireClassificationNEMA.BeamType3)]
        [InlineData(10, OutdoorLuminaireClassificationNEMA.BeamType5)]
        [InlineData(1, OutdoorLuminaireClassificationNEMA.BeamType7)]
        public void NemaBeamTypeFollowsTheFieldAngle(double n, OutdoorLuminaireClassificationNEMA expected)
        {
            // If intensity goes as cos^n gamma, the 10 % field angle is 2 arccos(0.1^(1/n)): about
            // 17° for n = 200 and 75° for n = 10, so the beam type rises as n falls.
            Assert.True(Module.CreateNemaCalculator().TryGetOutdoorNEMAClassification(Photometry.CosinePower(n), out var classification));
            Assert.Equal(expected, classification);
        }

        [Fact]
        public void NemaWithoutDataIsUndefined()
        {
            Assert.False(Module.CreateNemaCalculator().TryGetOutdoorNEMAClassification(null, out var classification));
            Assert.Equal(OutdoorLuminaireClassificationNEMA.Undefined, classification);
        }

        [Fact]
        public void CieMaintenanceInterpolatesTheUserTables()
        {
            int[] hours = { 0, 10000, 20000 };
            double[] values = { 1.0, 0.9, 0.8 };

            // 15000 h lies midway between 10000 and 20000, giving 0.85; 5000 h midway between 0
            // and 10000 gives 0.95.
            Assert.Equal(0.85, Module.CreateCieMfIndoorCalculator().GetUserDefinedLlmf(hours, values, 3, 15000, false), 9);
            Assert.Equal(0.95, Module.CreateCieMfOutdoorCalculator().GetUserDefinedLsf(hours, values, 3, 5000, false), 9);
        }

        [Fact]
        public void CieMaintenanceTableEnds()
        {
            var mf = Module.CreateCieMfIndoorCalculator();
            int[] hours = { 1000, 10000 };
            double[] values = { 0.95, 0.9 };

            Assert.Equal(0.95, mf.GetUserDefinedLlmf(hours, values, 2, 500, false));
            // Past the last hour, immediate replacement keeps the last LLMF and otherwise gives 0;
            // a count of 0 gives 1; LSF gives 1 with replacement and 0 without.
            Assert.Equal(0.9, mf.GetUserDefinedLlmf(hours, values, 2, 20000, true));
            Assert.Equal(0.0, mf.GetUserDefinedLlmf(hours, values, 2, 20000, false));
            Assert.Equal(1.0, mf.GetUserDefinedLlmf(hours, values, 0, 20000, false));
            Assert.Equal(0.0, mf.GetUserDefinedLsf(hours, values, 2, 20000, false));
            Assert.Equal(1.0, mf.GetUserDefinedLsf(hours, values, 2, 20000, true));
            // A value array shorter than the hour array throws even though count is 1.
            Assert.Throws<ArgumentException>(() => mf.GetUserDefinedLlmf(hours, new[] { 1.0 }, 1, 500, false));
        }

        [Fact]
        public void StatelessCalculatorsAreCached()
        {
            Assert.Same(Module.CreateDinCalculator(), Module.CreateDinCalculator());
            Assert.Same(Module.CreateCibseCalculator(), Module.CreateCibseCalculator());
            Assert.Same(Module.CreateLiTGCalculator(), Module.CreateLiTGCalculator());
            Assert.Same(Module.CreateCenCodeCalculator(), Module.CreateCenCodeCalculator());
            Assert.Same(Module.CreateBugRatingCalculator(), Module.CreateBugRatingCalculator());
            Assert.Same(Module.CreateRoadwayLcsCalculator(), Module.CreateRoadwayLcsCalculator());
            // Energy efficiency is bound to its photometry data, so each call builds a new
            // instance, while the stateless methods above come back as the same one.
            Assert.NotSame(Module.CreateEnergyEfficiencyCalculator(Photometry.CosinePower(1)), Module.CreateEnergyEfficiencyCalculator(Photometry.CosinePower(1)));
        }
    }
}
