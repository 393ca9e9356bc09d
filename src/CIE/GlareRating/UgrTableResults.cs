/*
 * Holds one UGR table result: corrected values per room size and reflectance set, spread figures
 * per spacing, and the matched standard-table index and offset, each keyed by view direction. It
 * also formats these for display. UgrCalculation fills every array and dictionary in place after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;

namespace Landeno.PhotometrySuite.Analytics.CIE.GlareRating
{
    class UgrTableResults : IUgrTableResults
    {
        #region private members

        private readonly UgrTableSize _ugrTableSize;

        #endregion
        #region public methods

        /// <summary>
        /// Variations gets six slots, a max/min pair for each of three spacings. The table index
        /// and offset start at 0 until the calculation overwrites them.
        /// </summary>
        public UgrTableResults(double referenceFlux)
        {
            ReferenceFlux = referenceFlux;
            Variations = new Dictionary<ViewDirection, double[]>()
            {
                {ViewDirection.Crosswise, new double[6]},
                {ViewDirection.Endwise, new double[6]}
            };
            StdTableIndicies = new Dictionary<ViewDirection, int>()
            {
                {ViewDirection.Crosswise, 0},
                {ViewDirection.Endwise, 0}
            };
            CorrectionSummands = new Dictionary<ViewDirection, double>()
            {
                {ViewDirection.Crosswise, 0.0},
                {ViewDirection.Endwise, 0.0}
            };
            UgrValues = new Dictionary<ViewDirection, double[]>()
            {
                {ViewDirection.Crosswise, new double[_ugrTableSize.CountOfUgrEntries]},               
                {ViewDirection.Endwise, new double[_ugrTableSize.CountOfUgrEntries]}
            };
        }

        #endregion
        #region public members

        public double ReferenceFlux { get; }
        public IDictionary<ViewDirection, double[]> UgrValues { get; }
        public IDictionary<ViewDirection, double[]> Variations { get; }
        public IDictionary<ViewDirection, int> StdTableIndicies { get; }
        public IDictionary<ViewDirection, double> CorrectionSummands { get; }

        #endregion
        #region public methods

        /// <summary>
        /// -1 means no standard table matched. Otherwise the index is zero-padded to two digits, so
        /// 3 becomes "BK03".
        /// </summary>
        public string GetStdTableValueAsString(ViewDirection direction)
        {
            var idx = StdTableIndicies[direction];
            if (idx != -1)
            {
                return $"BK{idx:00}";
            }

            return "----";
        }

        /// <summary>
        /// An offset of zero prints as "----", the same as no match.
        /// </summary>
        public string GetCorrectionSummandAsString(ViewDirection direction)
        {
            var summand = CorrectionSummands[direction];
            return summand.IsZero() ? "----" : summand.ToString("F1", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats the max/min pair of one spacing; only positive values get a plus sign. Example:
        /// 1.23 and -0.87 give "+1.2 / -0.9".
        /// </summary>
        public string GetCorrectionSummandsForVariationsAsString(ViewDirection direction, int idx)
        {
            var leftSummand = Variations[direction][idx * 2];
            var rightSummand = Variations[direction][idx * 2 + 1];
            var leftIsPositive = leftSummand > 0;
            var rightIsPositive = rightSummand > 0;
            var left = string.Format(CultureInfo.InvariantCulture, leftIsPositive ? "+{0:F1}" : "{0:F1}", leftSummand);
            var right = string.Format(CultureInfo.InvariantCulture, rightIsPositive ? "+{0:F1}" : "{0:F1}", rightSummand);
            return left + " / " + right;
        }

        /// <summary>
        /// The storage row is the room-size X value plus the Y value, scaled by CountOfReflections
        /// and offset by the reflectance index.
        /// </summary>
        public double GetUgrValue(Reflection reflections, RoomSizeX roomSizeX, RoomSizeY roomSizeY, ViewDirection viewDirection)
        {
            var indexOfReflections = (int)reflections;
            var indexOfRoomsizeY = (int)roomSizeY;
            var indexOfRoomsizeX = (int)roomSizeX;

            // Rejects a Y value above 4, and a Y value below 2 when X is 12 or more, because the
            // downward shift below would make Y negative.
            if ((indexOfRoomsizeX >= 12 && indexOfRoomsizeY < 2) || indexOfRoomsizeY > 4)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (indexOfRoomsizeX >= 12)
                indexOfRoomsizeY -= 2;
            // Example: X value 12 and Y value 3 become row 12 + 1 = 13, so the entry is 13 ·
            // CountOfReflections plus the reflectance index.
            var index = indexOfRoomsizeX * _ugrTableSize.CountOfReflections + indexOfRoomsizeY * _ugrTableSize.CountOfReflections + indexOfReflections;
            return UgrValues[viewDirection][index];
        }

        /// <summary>
        /// The LuminaireDistance value picks the spacing; slot distance · 2 holds the max term and
        /// the next slot the min term.
        /// </summary>
        public void GetCorrectionSummandsForVariations(ViewDirection direction, LuminaireDistance distance, out double leftValue, out double rightValue)
        {
            leftValue = Variations[direction][(int)distance * 2];
            rightValue = Variations[direction][(int)distance * 2 + 1];
        }

        #endregion
    }
}
