/*
 * Computes ceiling, wall and workplane utilization factors for a room from its room index,
 * suspension ratio, three reflectances and the flux fractions passed in at construction.
 * CalculateUtilizationFactors derives geometric terms from an exponential expression in the room
 * index. It gets a direct ratio from CalculateDirectRatios, which interpolates GmTable columns
 * against RiTable and weights the rows by the flux fractions. It then combines reflectance terms
 * into the quotients u2/u1, u3/u1 and u4/u1. A negative direct ratio makes all three outputs 0;
 * otherwise each output is floored at 1e-6.
 */
using System;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    internal class UtilizationFactor
    {
        private readonly FluxCode _fluxes;

        /// <summary>
        /// Room-index breakpoints in ascending order; the linear search in CalculateDirectRatios
        /// depends on this order.
        /// </summary>
        private static readonly double[] RiTable =
        {
            0.6, 0.8, 1, 1.25, 1.5,
            2, 2.5, 3, 4, 5, 10, 20
        };

        /// <summary>
        /// Four coefficient rows, one column per RiTable entry; after interpolation the rows are
        /// weighted by Fc1, Fc2, Fc3 and 1, in that order.
        /// </summary>
        private static readonly int[,] GmTable = {
                { 943, 752, 636, 510, 429, 338, 301, 282, 256, 245, 222, 186 }, 
                { -318, -33, 120, 238, 274, 263, 190, 118, -5, -95, -279, -311 },
                { 145, 82, 89, 131, 202, 343, 469, 562, 682, 745, 780, 651 }, 
                { -27, -16, -15, -16, -18, -14, -2, 16, 61, 108, 297, 499 },
            };

        /// <summary>
        /// Index of the last column of RiTable and GmTable (12 entries), used for clamping at the
        /// upper end.
        /// </summary>
        private const int LastRiIdx = 11;

        public UtilizationFactor(FluxCode fluxes)
        {
            _fluxes = fluxes;
        }

        public void CalculateUtilizationFactors(double suspensionRatio, double roomIndex, double rhoCeiling,
            double rhoWall, double rhoWorkplane, out double uFCeiling, out double uFWall, out double uFWorkplane)
        {
            var kr = roomIndex;
            var hcGeo = (1.0 - suspensionRatio) * kr;
            // A zero suspension ratio would divide by zero here, so w is set to 999 instead.
            var w = suspensionRatio.IsZero() ? 999.0 : (1.0 - suspensionRatio) * kr / suspensionRatio;

            var p = 0.026 + 0.503 * Math.Exp(-1.35 / kr) + 0.470 * Math.Exp(-0.595 / kr);
            // When suspensionRatio is 1, hcGeo is 0, the exponents become negative infinity and
            // pHt evaluates to 0.026, as long as kr is positive.
            var pHt = 0.026 + 0.503 * Math.Exp(-1.35 / hcGeo) + 0.470 * Math.Exp(-0.595 / hcGeo);
            var pW = suspensionRatio.IsZero() ? 1.0 : 0.026 + 0.503 * Math.Exp(-1.35 / w) + 0.470 * Math.Exp(-0.595 / w);
            var fd = CalculateDirectRatios(kr);
            // A negative weighted direct ratio ends the calculation with all three factors at
            // zero.
            if (fd < 0)
            {
                uFCeiling = 0;
                uFWall = 0;
                uFWorkplane = 0;
                return;
            }

            var r10 = 1.0 - rhoCeiling + (2.0 - 2.0 * rhoWall) / w;
            var r2 = (1.0 - rhoWall) * 2.0 / kr;
            var r11 = 1.0 - rhoWorkplane;
            var r1 = -((rhoWall - rhoCeiling) * pHt - rhoWall * p);
            var r4 = (p - 1.0) * rhoWall;
            var r13 = (rhoWall - rhoCeiling) * pW - rhoWall;
            var r6 = r2 - r4;
            var r7 = 1.0 - (1.0 - p) * rhoWorkplane;
            var fa = _fluxes.Fc4 * _fluxes.Fc;
            var u1 = r10 * (r6 - r4 * r7) - r2 * (r13 + r1 * r7) + r11 * (r13 * r4 + r1 * r6);
            var u2 = _fluxes.Fc * (r6 - r4 * r7) - r2 * (fa - fd * r7) + r11 * (fa * r4 - fd * r6);
            var u3 = r10 * (fa - fd * r7) - _fluxes.Fc * (r13 + r1 * r7) + r11 * (r13 * fd + r1 * fa);
            var u4 = r10 * (r6 * fd - r4 * fa) - r2 * (r13 * fd + r1 * fa) + _fluxes.Fc * (r13 * r4 + r1 * r6);
            // The floor keeps each factor strictly positive even when a quotient is zero or
            // negative.
            uFCeiling = Math.Max(u2 / u1, 0.000001);
            uFWall = Math.Max(u3 / u1, 0.000001);
            uFWorkplane = Math.Max(u4 / u1, 0.000001);
        }

        private double CalculateDirectRatios(double kr)
        {
            double gmk, gmw, gmf, gmfW;

            if (kr <= RiTable[0])
            {
                gmk = GmTable[0, 0];
                gmw = GmTable[1, 0];
                gmf = GmTable[2, 0];
                gmfW = GmTable[3, 0];
            }
            else if (kr >= RiTable[LastRiIdx])
            {
                gmk = GmTable[0, LastRiIdx];
                gmw = GmTable[1, LastRiIdx];
                gmf = GmTable[2, LastRiIdx];
                gmfW = GmTable[3, LastRiIdx];
            }
            else
            {
                // Finds the segment containing kr; for example, kr = 1.1 stops at i = 2 (between 1
                // and 1.25), fact = 0.4, and gmk = 636 + 0.4 * (510 - 636) = 585.6.
                var i = 0;
                while (kr >= RiTable[i + 1])
                {
                    i++;
                }
                var fact = (kr - RiTable[i]) / (RiTable[i + 1] - RiTable[i]);
                gmk = GmTable[0, i] + fact * (GmTable[0, i + 1] - GmTable[0, i]);
                gmw = GmTable[1, i] + fact * (GmTable[1, i + 1] - GmTable[1, i]);
                gmf = GmTable[2, i] + fact * (GmTable[2, i + 1] - GmTable[2, i]);
                gmfW = GmTable[3, i] + fact * (GmTable[3, i + 1] - GmTable[3, i]);
            }

            // The interpolated coefficients are weighted by the flux fractions, scaled by Fc4 * Fc
            // and divided by Std.ReferenceFlux.
            var gmk1 = _fluxes.Fc4 * _fluxes.Fc * (_fluxes.Fc1 * gmk + _fluxes.Fc2 * gmw + _fluxes.Fc3 * gmf + gmfW) / Std.ReferenceFlux;
            // Below the first breakpoint the clamped value is also scaled down linearly; for
            // example, kr = 0.3 halves it.
            if (kr < RiTable[0])
            {
                gmk1 *= kr / RiTable[0];
            }
            return gmk1;
        }
    }
}
