using System;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    /// <summary>
    /// Rotationally symmetric distributions in cd/klm, tabulated every degree of gamma.
    /// </summary>
    internal static class Photometry
    {
        public static IPhotometryData Create(Func<double, double> intensityOfGammaInDeg, double lampFlux = 1000.0,
            double length = 600.0, double width = 600.0, double height = 0.0)
        {
            var gAngles = new double[181];
            var intensities = new double[1, 181];
            for (var g = 0; g <= 180; g++)
            {
                gAngles[g] = g;
                intensities[0, g] = intensityOfGammaInDeg(g);
            }

            return Core.Module.CreatePhotometryData(lampFlux, new[] { 0.0 }, gAngles, intensities, length, width, height);
        }

        /// <summary>
        /// I = I0 cos^n(gamma) below the horizon, I0 chosen so that the light output ratio is lor.
        /// </summary>
        public static IPhotometryData CosinePower(double n, double lor = 0.8, double lampFlux = 1000.0, double size = 600.0)
        {
            return Create(g => g < 90 ? lor * 1000.0 * (n + 1) / (2.0 * Math.PI) * Math.Pow(Math.Cos(g * Math.PI / 180.0), n) : 0.0, lampFlux, size, size);
        }

        /// <summary>
        /// The Lambertian downlight I = I0 cos(gamma) turned upside down.
        /// </summary>
        public static IPhotometryData Uplight(double lor = 0.8)
        {
            return Create(g => g > 90 ? -lor * 1000.0 / Math.PI * Math.Cos(g * Math.PI / 180.0) : 0.0);
        }
    }
}
