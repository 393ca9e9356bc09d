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
            var uniform = Photometry.Create(g => 1000.0 / (4.0 * Math.PI), lampFlux: 2000.0).Calculations.IntegratedFluxes;
            Assert.Equal(500.0, uniform.NormalizedBelow, 0.5);
            Assert.Equal(500.0, uniform.NormalizedAbove, 0.5);
            Assert.Equal(2000.0, uniform.Sum, 1.0);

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
            Assert.Equal(250.0, ldc.GetIntensity(InterpolationType.Linear, -45.0, 5.0, false), 9);
            // Outside the gamma data there is no light, unless the limits bring gamma back in.
            Assert.Equal(0.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, -5.0, false));
            Assert.Equal(100.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, -5.0, true), 9);
            Assert.Equal(0.0, ldc.GetIntensity(InterpolationType.Linear, 0.0, 120.0, true));
        }

        [Fact]
        public void ProjectedAreaOfABox()
        {
            var leo = Core.Module.CreatePhotometryData(1000.0, new[] { 0.0 }, new[] { 0.0 }, new double[1, 1], 1000.0, 500.0, 200.0).ReadModel.Leos[0];

            Assert.Equal(500_000.0, leo.GetProjectedArea(0.0, 0.0), 6);
            Assert.Equal(500_000.0, leo.GetProjectedArea(0.0, 180.0), 6);
            Assert.Equal(100_000.0, leo.GetProjectedArea(0.0, 90.0), 6);
            Assert.Equal(200_000.0, leo.GetProjectedArea(90.0, 90.0), 6);
        }

        [Fact]
        public void MatrixTimesItsInverseIsTheIdentity()
        {
            var m = new Matrix3X3(2, 1, 0, 1, 3, 1, 0, 1, 4);
            var inverse = m.GetInverse();
            var a = new MatrixMxN(new[] { m[0, 0], m[0, 1], m[0, 2], m[1, 0], m[1, 1], m[1, 2], m[2, 0], m[2, 1], m[2, 2] }, 3, 3);
            var b = new MatrixMxN(new[] { inverse[0, 0], inverse[0, 1], inverse[0, 2], inverse[1, 0], inverse[1, 1], inverse[1, 2], inverse[2, 0], inverse[2, 1], inverse[2, 2] }, 3, 3);
            var product = a * b;
            for (var r = 0; r < 3; r++)
            {
                for (var c = 0; c < 3; c++)
                {
                    Assert.Equal(r == c ? 1.0 : 0.0, product[r, c], 12);
                }
            }
        }
    }
}
