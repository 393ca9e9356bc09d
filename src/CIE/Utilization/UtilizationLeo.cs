/*
 * Holds a luminaire's total flux, height and maintenance factor together with two scaled sets of
 * CIE flux fractions. One set is for the new condition and one is multiplied by the maintenance
 * factor. The first constructor derives them from a light distribution through the CIE calculator,
 * normalising to Std.ReferenceFlux and rescaling by the total flux. The second takes them from a
 * FluxCodeLeo via CieFluxes.GetFromFluxCode, with factor 1 for new and the maintenance factor for
 * maintained.
 */
using System;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    [System.Diagnostics.DebuggerDisplay("PHI {TotalLuminousFlux}[lm], S {Height}[m], MF {MaintenanceFactor}")]
    internal class UtilizationLeo
    {
        public UtilizationLeo(double maintenance, double totalFlux, double height, ILightDistribution ld)
        {
            Height = height;
            LightDistribution = ld;
            MaintenanceFactor = maintenance;
            TotalLuminousFlux = totalFlux;
            // Must run after the properties above are set, because it reads LightDistribution,
            // TotalLuminousFlux and MaintenanceFactor.
            CalculateStandardFluxes();
        }

        public UtilizationLeo(double maintenance, double height, FluxCodeLeo fcLeo)
        {
            Height = height;
            // On this path LightDistribution stays null and FluxCodeLeo is set; the first
            // constructor leaves FluxCodeLeo null.
            LightDistribution = null;
            MaintenanceFactor = maintenance;
            TotalLuminousFlux = fcLeo.Flux;
            FluxCodeLeo = fcLeo;
            FluxesNew = CieFluxes.GetFromFluxCode(fcLeo.FluxCode, TotalLuminousFlux, 1.0);
            FluxesMultipliedWithMf = CieFluxes.GetFromFluxCode(fcLeo.FluxCode, TotalLuminousFlux, maintenance);
        }

        public double Height { get; set; }
        public double MaintenanceFactor { get; }
        public double TotalLuminousFlux { get; }
        public CieFluxes FluxesNew { get; private set; }
        public CieFluxes FluxesMultipliedWithMf { get; private set; }
        public FluxCodeLeo? FluxCodeLeo { get; }
        public ILightDistribution LightDistribution { get; }

        private void CalculateStandardFluxes()
        {
            // Without a distribution no fluxes can be derived, so the constructor fails instead of
            // leaving both flux sets null.
            if (LightDistribution == null)
            {
                throw new ArgumentNullException(nameof(LightDistribution));
            }

            var ldc = Landeno.PhotometrySuite.Core.Module.CreateLightDistribution(LightDistribution);
            var cieCalculator = Module.CreateCieCalculator();
            var cieFluxes = cieCalculator.GetCieFluxes(ldc, true);
            // Per-reference values are rescaled to this luminaire; for example, a total flux of
            // twice the reference with MF 0.8 gives a factor of 1.6.
            var mfFactor = TotalLuminousFlux * MaintenanceFactor / Std.ReferenceFlux;
            FluxesMultipliedWithMf = new CieFluxes
            {
                Fc = cieFluxes.Fc * mfFactor,
                Fc1 = cieFluxes.Fc1 * mfFactor,
                Fc2 = cieFluxes.Fc2 * mfFactor,
                Fc3 = cieFluxes.Fc3 * mfFactor,
                Fc4 = cieFluxes.Fc4 * mfFactor
            };
            // The same scaling without the maintenance factor gives the new-condition set.
            var factor = TotalLuminousFlux / Std.ReferenceFlux;
            FluxesNew = new CieFluxes
            {
                Fc = cieFluxes.Fc * factor,
                Fc1 = cieFluxes.Fc1 * factor,
                Fc2 = cieFluxes.Fc2 * factor,
                Fc3 = cieFluxes.Fc3 * factor,
                Fc4 = cieFluxes.Fc4 * factor
            };
        }
    }
}
