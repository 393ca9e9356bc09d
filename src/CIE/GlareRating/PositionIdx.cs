using System;
using Landeno.PhotometrySuite.Core.MathFunctions;

namespace Landeno.PhotometrySuite.Analytics.CIE.GlareRating
{
    /// <summary>
    /// The Luckiesh-Guth position index of a source at height H above and T beside the line of
    /// sight, at the distance R along it.
    /// </summary>
    internal static class PositionIdx
    {
        // The largest H/R and T/R that the CIE tables give.
        private const double MaxHOverR = 1.9;
        private const double MaxTOverR = 3.0;

        /// <summary>
        /// Sets isInRange to false outside the range of the CIE tables.
        /// </summary>
        public static double Get(double hOverR, double tOverR, ref bool isInRange)
        {
            if (hOverR > MaxHOverR || tOverR > MaxTOverR)
            {
                isInRange = false;
            }

            var t = Math.Atan2(tOverR, hOverR).ToDegree();
            var s = Math.Atan(Math.Sqrt(hOverR * hOverR + tOverR * tOverR)).ToDegree();
            var lnP = (35.2 - 0.31889 * t - 1.22 * Math.Exp(-2.0 * t / 9.0)) * 1e-3 * s
                      + (21.0 + 0.26667 * t - 0.002963 * t * t) * 1e-5 * s * s;
            return Math.Exp(lnP);
        }
    }
}
