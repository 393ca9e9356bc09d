/*
 * Integrates a light distribution over three nested cones around the nadir, the lower hemisphere
 * and the whole sphere to give the CIE zonal fluxes, each one cumulative. GetCieFluxes does the
 * cone integration through ZonalFlux and reads the hemisphere totals from the distribution's
 * cached integrated fluxes. GetFluxCode and GetCIELuminousFluxesForUTE both ask for fluxes per
 * 1000 lamp lm and derive their results from them.
 */
using System;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE
{
    /// <summary>
    /// CIE zonal fluxes and the flux code of a light distribution.
    /// </summary>
    internal class CieMethod : ICieMethod
    {
        // Half angles of the cones with the solid angles pi/2, pi and 3 pi/2 (cos = 0.75, 0.5, 0.25).
        private static readonly double Cone1InDeg = Math.Acos(0.75).ToDegree();
        /// <summary>
        /// acos(0.5) is exactly 60 degrees, so no computation is needed.
        /// </summary>
        private static readonly double Cone2InDeg = 60.0;
        private static readonly double Cone3InDeg = Math.Acos(0.25).ToDegree();

        public CieFluxes GetCieFluxes(ILightDistributionCalculator ldc, bool normalized)
        {
            var integrated = ldc.IntegratedFluxes;
            var fc1 = ZonalFlux.Get(ldc, 0.0, Cone1InDeg);
            // Each cone includes the ones inside it, so Fc2 already holds Fc1.
            var fc2 = fc1 + ZonalFlux.Get(ldc, Cone1InDeg, Cone2InDeg);
            var fc3 = fc2 + ZonalFlux.Get(ldc, Cone2InDeg, Cone3InDeg);
            // Per 1000 lamp lm, or scaled to the lamp flux.
            var factor = normalized ? 1.0 : ldc.TotalFlux / Std.ReferenceFlux;

            // Fc4 is all flux below the horizon; Fc adds the flux above it.
            return new CieFluxes
            {
                Fc1 = fc1 * factor,
                Fc2 = fc2 * factor,
                Fc3 = fc3 * factor,
                Fc4 = integrated.NormalizedBelow * factor,
                Fc = (integrated.NormalizedBelow + integrated.NormalizedAbove) * factor
            };
        }

        public FluxCode GetFluxCode(IPhotometryData data, double flux)
        {
            var ldc = data.Calculations;
            // Any flux within 1e-9 of zero counts as "not given".
            if (flux.IsZero())
            {
                flux = ldc.TotalFlux;
            }

            return GetCieFluxes(ldc, true).GetFluxCode(flux, data.IsAbsolutePhotometry);
        }

        public double[] GetCIELuminousFluxesForUTE(IPhotometryData data)
        {
            var fluxes = GetCieFluxes(data.Calculations, true);
            // Rescales so the four lower zones add up to 1000. For a cos^2 downlight with Fc4 =
            // 800, the factor is 1.25. The shares come out near 578, 297, 109 and 16, since the
            // zone fractions are 1 - cos^3 of each cone edge. Each share is rounded on its own, so
            // their sum need not be exactly 1000.
            var perMille = Std.ReferenceFlux / fluxes.Fc4;

            return new[]
            {
                Math.Round(fluxes.Fc1 * perMille, MidpointRounding.AwayFromZero),
                Math.Round((fluxes.Fc2 - fluxes.Fc1) * perMille, MidpointRounding.AwayFromZero),
                Math.Round((fluxes.Fc3 - fluxes.Fc2) * perMille, MidpointRounding.AwayFromZero),
                Math.Round((fluxes.Fc4 - fluxes.Fc3) * perMille, MidpointRounding.AwayFromZero)
            };
        }
    }
}
