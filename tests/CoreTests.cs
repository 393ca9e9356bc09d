/*
 * Checks core photometry calculations against synthetic distributions whose expected numbers come
 * straight from their formulas. It covers how flux splits at the horizon, the field angle,
 * bilinear intensity lookup with C-plane wrap-around, and the projected area of a box body.
 */
using System;
using Landeno.PhotometrySuite.Core.DataInterface;
using Landeno.PhotometrySuite.Core.DataInterface.Enums;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Xunit;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class CoreTests
    {
        [Fact]
        public void IntegratedFluxesSplitTheSphereAtTheHorizon()
        {
            // 1000/(4π) cd/klm over the whole sphere integrates to 1000 lm per klm, split evenly
            // at the horizon; a 2000 lm lamp makes the absolute sum 2000.
            var uniform = Photometry.Create(g => 1000.0 / (4.0 * Math.PI), lampFlux: 2000.0).Calculations.IntegratedFluxes;
            Assert.Equal(500.0, uniform.NormalizedBelow, 0.5);
            Assert.Equal(500.0, uniform.NormalizedAbove, 0.5);
            Assert.Equal(2000.0, uniform.Sum, 1.0);

            // n = 1 and lor = 1 give I0 = 1000·2/(2π) = 1000/π, and π·I0 = 1000 lm below with
            // nothing above.
            var lambertian = Photometry.CosinePower(1, lor: 1.0).Calculations.IntegratedFluxes;
            Assert.Equal(1000.0, lambertian.NormalizedBelow, 0.5);
            Assert.Equal(0.0, lambertian.NormalizedAbove, 1e-9);
        }

        [Fact]
        public void FieldAngleIsWhereTheIntensityFallsToTenPercent()
        {
            const double n = 10;
            var fieldAngle = 0.0;
            Assert.True(Photometry.CosinePower(n).Calculations.TryGetFieldAngleForCPlane(0.0, ref fieldAngle, LdcType.IesManualType));
            // cos^10 γ = 0.1 at γ ≈ 37.4°, so the expected field angle is about 74.8°.
            Assert.Equal(2.0 * Math.Acos(Math.Pow(0.1, 1.0 / n)).ToDegree(), fieldAngle, 0.5);

            // A uniform distribution never falls that far.
            Assert.False(Photometry.Create(g => 100.0).Calculations.TryGetFieldAngleForCPlane(0.0, ref fieldAngle, LdcType.IesManualType));
        }

        [Fact]
        public void IntensityIsBilinearAndWrapsRound360()
        {
            var gAngles = new[] { 0.0, 10.0, 90.0 };
            var intensities = new double[,] { { 100.0, 300.0, 0.0 }, { 200.0, 400.0, 0.0 } };
            var ldc = Core.Module.CreatePhotometryData(1000.0, new[] { 0.0, 270.0 }, gAngles, intensities, 100, 100, 0).Calculations;

            Assert.Equal(150.0, ldc.GetIntensity(InterpolationType.Linear, 135.0, 0.0, false), 9);
            Assert.Equal(150.0, ldc.GetIntensity(InterpolationType.Linear, 315.0, 0.0, false), 9);
            // -45 wraps to 315; at gamma 5 the two planes read 200 and 300, halfway between their
            // gamma 0 and 10 rows, and those average to 250.
            Assert.Equal(250.0, ldc.GetIntensity(InterpolationType.Linear, -45.0, 5.0, false), 9);
            // Outside the gamma data there is no light, unless the limits bring gamma back in.
            Assert.Equal(0.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, -5.0, false));
            // Both results match gamma clamped into 0–90: -5 reads the 100 at gamma 0, and 120
            // reads the 0 at gamma 90.
            Assert.Equal(100.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, -5.0, true), 9);
            Assert.Equal(0.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, 120.0, true));
        }

        [Fact]
        public void ProjectedAreaOfABox()
        {
            var leo = Core.Module.CreatePhotometryData(1000.0, new[] { 0.0 }, new[] { 0.0 }, new double[1, 1], 1000.0, 500.0, 200.0).ReadModel.Leos[0];

            // The body is 1000 × 500 × 200 mm: from below or above it shows 1000 × 500, sideways
            // in C 0 it shows 500 × 200, and sideways in C 90 it shows 1000 × 200.
            Assert.Equal(500_000.0, leo.GetProjectedArea(0.0, 0.0), 6);
            Assert.Equal(500_000.0, leo.GetProjectedArea(0.0, 180.0), 6);
            Assert.Equal(100_000.0, leo.GetProjectedArea(0.0, 90.0), 6);
            Assert.Equal(200_000.0, leo.GetProjectedArea(90.0, 90.0), 6);
        }
    }
}
