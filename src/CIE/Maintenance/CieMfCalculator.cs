/*
 * Looks up a factor for a given burning time from caller-supplied arrays of burning times and
 * factors. Both methods check that the two arrays have equal length and return 1.0 when nValues is
 * zero. They clamp burning times outside the first and the nValues-th entries, and pass everything
 * in between to the shared ValueTable's GetValueFromParams.
 */
using System;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Maintenance
{
    internal class CieMfCalculator : ICieMfCalculator
    {
        /// <summary>
        /// This table is created with empty arrays, and every lookup here passes its own arrays
        /// explicitly.
        /// </summary>
        protected readonly IValueTable ValueTable = Landeno.PhotometrySuite.Core.Module.CreateValueTable(new double[0], new double[0], new double[0]);

        public double GetUserDefinedLlmf(int[] burningTimes, double[] pValues, int nValues, int burningTime,
            bool immediateLampReplacement)
        {
            if (burningTimes.Length != pValues.Length)
            {
                throw new ArgumentException("Array sizes must be equal!");
            }
            if (nValues == 0)
            {
                return 1.0;
            }
            // Before the first entry the first factor is returned as is; for example, burningTime
            // 500 against burningTimes[0] = 1000 yields pValues[0].
            if (burningTime < burningTimes[0])
            {
                return pValues[0];
            }
            // The upper bound is entry nValues - 1, not the array end.
            if (burningTime > burningTimes[nValues - 1])
            {
                // After the last entry the last factor holds only with immediate replacement,
                // otherwise the result is 0.
                return immediateLampReplacement ? pValues[nValues - 1] : 0.0;
            }
            return ValueTable.GetValueFromParams(burningTimes, pValues, nValues, burningTime);
        }

        public double GetUserDefinedLsf(int[] burningTimes, double[] pValues, int nValues, int burningTime,
            bool immediateLampReplacement)
        {
            if (burningTimes.Length != pValues.Length)
            {
                throw new ArgumentException("Array sizes must be equal!");
            }
            // With immediate replacement this factor is 1 whatever the table holds, and this is
            // tested before the empty-table case.
            if (immediateLampReplacement)
            {
                return 1.0;
            }
            if (nValues == 0)
            {
                return 1.0;
            }
            if (burningTime < burningTimes[0])
            {
                return pValues[0];
            }
            if (burningTime > burningTimes[nValues - 1])
            {
                return 0.0;
            }
            return ValueTable.GetValueFromParams(burningTimes, pValues, nValues, burningTime);
        }
    }
}
