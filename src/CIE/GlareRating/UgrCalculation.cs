/*
 * Computes a UGR table for the first light-emitting object of a photometry data set. Glare terms
 * are evaluated over a square grid of luminaire positions, summed per room size, and turned into
 * three results: corrected UGR values, spread figures for three grid spacings, and a best match
 * against built-in standard tables. The constructor sizes the grid from the largest room dimension
 * and the spacing. GetUgrTableResults then fills both luminance grids and runs the later steps in
 * a fixed order, since each of them reads the grids or the uncorrected values. Crosswise and
 * endwise results are kept side by side in arrays or dictionaries keyed by ViewDirection.
 */
using System;
using System.Collections.Generic;
using Landeno.PhotometrySuite.Analytics.CIE.Utilization;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.DataInterface.Enums;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.GlareRating
{
    class UgrCalculation : IUgrMethod
    {     
        #region private members
        /// <summary>
        /// Spacing factor; multiplied by _height it gives the grid pitch between neighbouring
        /// luminaire positions.
        /// </summary>
        private readonly double _shr;
        private readonly double _flux;
        private readonly double _height;
        /// <summary>
        /// Side length of the square luminaire grid; it is always even, so the grid splits into two
        /// mirrored halves around its centre column.
        /// </summary>
        private readonly int _luminaireCount;
        /// <summary>
        /// Row-major grid of _luminaireCount by _luminaireCount glare terms. The row index steps
        /// away from the observer and the column index is the lateral position, mirrored about the
        /// centre.
        /// </summary>
        private readonly double[] _luminancesForEndwise;
        private readonly double[] _luminancesForCrosswise;
        private readonly ILightDistribution _ld;
        private readonly IPhotometryData _data;
        private readonly ILightEmittingObject _leo;
        /// <summary>
        /// Uncorrected UGR per room size, repeated across every reflectance slot so it lines up
        /// with the layout of the final UgrValues arrays.
        /// </summary>
        private readonly Dictionary<ViewDirection, double[]> _uncorrectedUgrValues;
        /// <summary>
        /// Supplies the counts of room sizes, reflectance sets and table entries that size and walk
        /// the result arrays.
        /// </summary>
        private readonly UgrTableSize _ugrTableSize;
        #endregion
        #region public methods

        /// <summary>
        /// The grid must be large enough for the largest room dimension. The luminance arrays are
        /// allocated here but filled only when GetUgrTableResults runs.
        /// </summary>
        public UgrCalculation(IPhotometryData data, UgrShr shr, double flux, double height = 2.0)
        {          
            _data = data;
            _ld = data.ReadModel.Leos[0].Photometry.LightDistribution;
            _leo = data.ReadModel.Leos[0];
            // UgrShr.Low maps to 1.00; every other value maps to 0.25.
            _shr = shr == UgrShr.Low ? 1.00 : 0.25;
            _height = height;
            // Scans both columns of the first CountOfDimensions room sizes for the largest
            // dimension, which bounds the grid extent.
            var maxd = 0.0;
            for (var i = 0; i < _ugrTableSize.CountOfDimensions; i++)
            {
                if (Dimensions[i, 0] > maxd)
                    maxd = Dimensions[i, 0];
                if (Dimensions[i, 1] > maxd)
                    maxd = Dimensions[i, 1];
            }
            // A zero flux argument falls back to the total flux of the light distribution, which
            // then becomes the results' ReferenceFlux.
            _flux = flux.IsZero() ? _ld.TotalFlux : flux;
            // Example: with maxd 12, spacing factor 0.25 and height 2.0, the pitch is 0.5 and
            // floor(24) * 2 gives a 48 by 48 grid. With spacing factor 1.00 the same inputs give
            // 12.
            _luminaireCount = Convert.ToInt32(Math.Floor(maxd / (_shr * _height)) * 2.0);
            _luminancesForEndwise = new double[_luminaireCount * _luminaireCount];
            _luminancesForCrosswise = new double[_luminaireCount * _luminaireCount];    
            _uncorrectedUgrValues = new Dictionary<ViewDirection, double[]>()
            {
                {ViewDirection.Crosswise, new double[_ugrTableSize.CountOfUgrEntries]},
                {ViewDirection.Endwise, new double[_ugrTableSize.CountOfUgrEntries]}
            };
        }

        /// <summary>
        /// Chains to the main constructor first, then replaces the default reflectance sets. Each
        /// row must keep three columns and there must be at least CountOfReflections rows.
        /// </summary>
        public UgrCalculation(IPhotometryData data, UgrShr shr, double flux, double[,] reflections, double height = 2.0)
            : this(data, shr, flux, height)
        {
            Reflections = reflections;
        }

        /// <summary>
        /// One more than the 15 rows of _standardTables. The search visits CountOfStdTables - 1
        /// rows and rejects tables whose spread exceeds CountOfStdTables - 2.
        /// </summary>
        private readonly int CountOfStdTables = 16;
        /// <summary>
        /// Only the length is read here: it sets how many grid spacings CalculateStandardVariations
        /// evaluates, with two result slots for each.
        /// </summary>
        public double[] DistanceFactor { get; } = { 1.0, 1.5, 2.0 };
        /// <summary>
        /// Room sizes as (X, Y) multiples of _height. Row order fixes the position of each room
        /// size in the UGR arrays. The first six rows supply the sizes used on both axes of the 6×6
        /// correction table.
        /// </summary>
        public int[,] Dimensions { get; } = {
            { 2, 2 }, { 2, 3 }, { 2, 4 }, { 2, 6 }, { 2, 8 }, { 2, 12 },
            { 4, 2 }, { 4, 3 }, { 4, 4 }, { 4, 6 }, { 4, 8 }, { 4, 12 },
            { 8, 4 }, { 8, 6 }, { 8, 8 }, { 8, 12 }, { 12, 4 }, { 12, 6 }, { 12, 8 } };
        /// <summary>
        /// Each row is passed in column order to CalculateUtilizationFactors; the third column also
        /// scales the wall utilization term.
        /// </summary>
        public double[,] Reflections { get; } = {
            { 0.7, 0.5, 0.2 }, { 0.7, 0.3, 0.2 }, { 0.5, 0.5, 0.2 }, { 0.5, 0.3, 0.2 }, { 0.3, 0.3, 0.2 } };
    
        /// <summary>
        /// Fifteen reference rows of 36 entries each, compared entry by entry with a 6×6 table laid
        /// out as l * 6 + k.
        /// </summary>
        private readonly double[,] _standardTables = {
            { 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 },         
            { 19.0, 19.4, 19.5, 19.5, 19.5, 19.5, 19.3, 19.7, 19.9, 19.9, 19.9, 19.9, 19.4, 19.8, 19.9, 20.0, 20.0, 20.0, 19.4, 19.8, 19.9, 20.0, 20.0, 20.0, 19.4, 19.8, 19.9, 20.0, 20.0, 20.0, 19.4, 19.8, 19.9, 20.0, 20.0, 20.0 },
            { 18.0, 18.5, 18.7, 18.8, 18.8, 18.8, 18.7, 19.2, 19.5, 19.6, 19.6, 19.6, 18.8, 19.4, 19.7, 19.8, 19.9, 19.9, 18.9, 19.5, 19.8, 19.9, 20.0, 20.0, 18.9, 19.5, 19.8, 20.0, 20.0, 20.0, 18.9, 19.5, 19.8, 20.0, 20.0, 20.0 },
            { 17.0, 17.6, 17.9, 18.0, 18.0, 18.0, 17.9, 18.6, 18.9, 19.1, 19.1, 19.2, 18.2, 18.9, 19.3, 19.5, 19.6, 19.6, 18.4, 19.1, 19.5, 19.8, 19.8, 19.9, 18.4, 19.1, 19.6, 19.8, 19.9, 19.9, 18.5, 19.2, 19.6, 19.9, 19.9, 20.0 },
            { 16.0, 16.6, 17.0, 17.1, 17.2, 17.2, 17.2, 17.9, 18.4, 18.6, 18.7, 18.7, 17.6, 18.4, 18.9, 19.2, 19.2, 19.3, 17.9, 18.7, 19.2, 19.6, 19.7, 19.7, 18.0, 18.8, 19.3, 19.7, 19.8, 19.9, 18.0, 18.8, 19.4, 19.8, 19.8, 20.0 },
            { 15.0, 15.7, 16.1, 16.3, 16.3, 16.3, 16.5, 17.3, 17.8, 18.0, 18.1, 18.2, 17.0, 17.8, 18.4, 18.8, 18.9, 18.9, 17.4, 18.3, 18.9, 19.3, 19.5, 19.6, 17.5, 18.4, 19.1, 19.5, 19.7, 19.8, 17.6, 18.5, 19.2, 19.6, 19.8, 20.0 },
            { 14.0, 14.7, 15.2, 15.4, 15.5, 15.5, 15.7, 16.5, 17.1, 17.4, 17.5, 17.6, 16.4, 17.3, 17.9, 18.3, 18.4, 18.5, 16.9, 17.8, 18.5, 19.0, 19.2, 19.4, 17.1, 18.0, 18.8, 19.3, 19.5, 19.7, 17.2, 18.2, 18.9, 19.5, 19.8, 20.0 },
            { 13.0, 13.8, 14.3, 14.6, 14.6, 14.6, 14.9, 15.8, 16.4, 16.8, 16.9, 17.0, 15.7, 16.7, 17.4, 17.8, 18.0, 18.1, 16.4, 17.4, 18.2, 18.7, 19.0, 19.1, 16.6, 17.7, 18.5, 19.1, 19.4, 19.6, 16.8, 17.9, 18.7, 19.4, 19.7, 20.0 },
            { 12.0, 12.8, 13.4, 13.7, 13.7, 13.8, 14.1, 15.0, 15.7, 16.1, 16.3, 16.3, 15.0, 16.0, 16.8, 17.3, 17.5, 17.6, 15.9, 16.9, 17.8, 18.4, 18.7, 18.9, 16.2, 17.3, 18.2, 18.9, 19.2, 19.5, 16.5, 17.6, 18.5, 19.3, 19.6, 20.0 },
            { 11.0, 11.9, 12.5, 12.8, 12.9, 12.9, 13.3, 14.3, 15.0, 15.4, 15.6, 15.7, 14.4, 15.4, 16.2, 16.8, 17.0, 17.1, 15.3, 16.4, 17.3, 18.0, 18.4, 18.6, 15.8, 16.9, 17.8, 18.6, 19.0, 19.3, 16.1, 17.3, 18.3, 19.1, 19.6, 20.0 },
            { 10.0, 10.9, 11.5, 11.9, 12.0, 12.0, 12.5, 13.5, 14.2, 14.8, 14.9, 15.0, 13.7, 14.7, 15.6, 16.2, 16.5, 16.6, 14.8, 15.9, 16.9, 17.7, 18.0, 18.3, 15.3, 16.5, 17.5, 18.4, 18.8, 19.2, 15.8, 17.0, 18.1, 19.0, 19.5, 20.0 },
            {  9.0,  9.9, 10.6, 11.0, 11.1, 11.1, 11.6, 12.7, 13.5, 14.0, 14.2, 14.3, 12.9, 14.0, 14.9, 15.6, 15.9, 16.1, 14.2, 15.4, 16.4, 17.2, 17.6, 18.0, 14.9, 16.1, 17.1, 18.1, 18.5, 19.0, 15.5, 16.7, 17.8, 18.9, 19.4, 20.0 },
            {  8.0,  8.9,  9.6, 10.1, 10.2, 10.2, 10.8, 11.8, 12.7, 13.2, 13.5, 13.6, 12.2, 13.3, 14.2, 15.0, 15.3, 15.5, 13.7, 14.9, 15.9, 16.8, 17.2, 17.6, 14.4, 15.7, 16.8, 17.7, 18.3, 18.8, 15.2, 16.5, 17.6, 18.7, 19.4, 20.0 },
            { 11.9, 13.0, 13.6, 14.1, 14.3, 14.4, 13.4, 14.7, 15.4, 16.1, 16.5, 16.7, 14.0, 15.4, 16.2, 17.1, 17.5, 17.9, 14.4, 15.9, 16.8, 17.9, 18.4, 19.0, 14.6, 16.0, 17.0, 18.1, 18.8, 19.5, 14.7, 16.2, 17.1, 18.4, 19.1, 20.0 },
            { 12.7, 13.6, 14.1, 14.5, 14.6, 14.7, 14.3, 15.4, 15.9, 16.5, 16.7, 16.9, 15.0, 16.1, 16.8, 17.5, 17.8, 18.0, 15.5, 16.7, 17.4, 18.3, 18.7, 19.1, 15.7, 16.9, 17.7, 18.6, 19.1, 19.6, 15.8, 17.1, 17.8, 18.8, 19.4, 20.0 }
        };

        #endregion

        #region public methods

        /// <summary>
        /// The order matters: luminances feed every later step, and the uncorrected values must
        /// exist before the corrected ones are derived. Each call recomputes all grids and returns
        /// a new result object.
        /// </summary>
        public IUgrTableResults GetUgrTableResults()
        {          
            var ugrResults = new UgrTableResults(_flux);            
            CalculateLuminanceValues();
            CalculateUncorrectedUgrResults();
            CalculateCorrectedUgrResults(ugrResults);
            CalculateStandardVariations(ugrResults);
            CalculateCorrectionSummands(ugrResults);
            return ugrResults;            
        }

        #endregion

        #region private methods

        /// <summary>
        /// Fills both grids one half-column pair at a time. Each computed term is written to the
        /// cell on the right of centre (ci) and to its mirror on the left (ci2), so only half of
        /// the positions are evaluated.
        /// </summary>
        private void CalculateLuminanceValues()
        {
            var distance = _shr * _height;
            var lum2 = _luminaireCount / 2.0;
            // yi walks the lateral offset from the centre outwards, and xi walks the distance
            // along the line of sight.
            for (var yi = 0.0; yi < lum2; yi++)
            {
                var row1 = _shr + yi * distance;
                for (var xi = 0.0; xi < _luminaireCount; xi++)
                {
                    var row2 = _shr + xi * distance;
                    // Example: with 48 positions per side, xi 2 and yi 0 give ci = 96 + 24 = 120
                    // and ci2 = 96 + 23 = 119, the two columns next to the centre of row 2.
                    var ci = (int)(_luminaireCount * xi + (lum2 + yi));
                    var ci2 = (int)(_luminaireCount * xi + (lum2 - 1.0 - yi));
                    var isInRange = true;
                    // The height over the forward distance, paired with the lateral-to-forward
                    // ratio row1 / row2 as the two lookup arguments for the position index.
                    var cosAlpha = _height / row2;
                    // Outside the range of the position index, both mirrored cells are zeroed, so
                    // they add nothing to the sums.
                    var positionIndex = PositionIdx.Get(cosAlpha, row1 / row2, ref isInRange);
                    if (isInRange)
                    {
                        // Distance squared from the observer to the luminaire, with _height as the
                        // vertical offset.
                        var distSquared = row2 * row2 + row1 * row1 + _height * _height;
                        var tanVerticalAngle = Math.Sqrt(row2 * row2 + row1 * row1) / _height;
                        var verticalAngle = Math.Atan(tanVerticalAngle).ToDegree();
                        // The plane angle comes from the lateral-to-forward ratio. Crosswise uses
                        // 360 minus it and the angle itself for the two sides; endwise turns the
                        // same pair by 90 degrees.
                        var planeAngle = Math.Atan(row1 / row2).ToDegree();
                        _luminancesForCrosswise[ci] = GetDirectLuminance(360.0 - planeAngle, verticalAngle, distSquared, positionIndex);
                        _luminancesForCrosswise[ci2] = GetDirectLuminance(planeAngle, verticalAngle, distSquared, positionIndex);
                        _luminancesForEndwise[ci] = GetDirectLuminance(90.0 - planeAngle, verticalAngle, distSquared, positionIndex);
                        _luminancesForEndwise[ci2] = GetDirectLuminance(90.0 + planeAngle, verticalAngle, distSquared, positionIndex);
                    }
                    else
                    {
                        _luminancesForEndwise[ci2] = 0.0;
                        _luminancesForEndwise[ci] = 0.0;
                        _luminancesForCrosswise[ci2] = 0.0;
                        _luminancesForCrosswise[ci] = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// Builds 6×6 crosswise and endwise tables from the first six room sizes, with the same
        /// summing as CalculateUncorrectedUgrResults. It then asks for the closest standard table
        /// and stores its index, plus a flux-adjusted offset, or -1 and 0.0 when no table fits.
        /// </summary>
        private void CalculateCorrectionSummands(UgrTableResults ugrResults)
        {
            var table = new double[36];
            var endTable = new double[36];
            // Equals 100 / (π · pitch²). Example: pitch 0.5 gives about 127.3.
            var norm = 1.0 / Math.Pow(_shr * _height, 2.0) * 1000.0 / (Math.PI * 10.0);
            var distance = 1.0 / (_shr * _height);
            var distance2 = distance * 2.0;
            // lum2 is the centre column. Cells lum2 + m and lum2 - 1 - m are the mirrored pair at
            // lateral step m.
            int lum2 = _luminaireCount / 2;
            for (var k = 0; k < 6; k++)
            {
                // k picks the lateral extent and l the forward extent, both taken from the Y
                // column of the first six rows, so the table covers every pairing of those sizes.
                var endDist = Dimensions[k, 1] * distance;
                for (var l = 0; l < 6; l++)
                {
                    var crossDist = Dimensions[l, 1] * distance2;
                    var endwiseValue = 0.0;
                    var crosswiseValue = 0.0;
                    for (var m = 0; m < endDist; m++)
                    {
                        for (var n = 0; n < crossDist; n++)
                        {
                            var ci = _luminaireCount * n + lum2 + m;
                            var ciNegative = _luminaireCount * n + lum2 - 1 - m;
                            endwiseValue += _luminancesForEndwise[ciNegative] + _luminancesForEndwise[ci];
                            crosswiseValue += _luminancesForCrosswise[ciNegative] + _luminancesForCrosswise[ci];
                        }
                    }

                    // An all-zero sum stays 0 instead of going through Log10, which would return
                    // negative infinity.
                    if (!endwiseValue.IsZero())
                        endwiseValue = 8.0 * Math.Log10(endwiseValue * _shr / norm);
                    if (!crosswiseValue.IsZero())
                        crosswiseValue = 8.0 * Math.Log10(crosswiseValue * _shr / norm);

                    // The storage order l * 6 + k matches the layout of each _standardTables row.
                    table[l * 6 + k] = crosswiseValue;

                    endTable[l * 6 + k] = endwiseValue;
                }
            }

            // Both directions are matched independently and may land on different standard tables.
            if (GetStdTableIndexAndCorrectionAddend(table, out var crossIndex, out var crossAddend))
            {
                var crossCorrectionSummand = crossAddend;
                // Adds 8·log10 of the flux ratio. Example: a reference flux twice
                // Std.ReferenceFlux adds about 2.41.
                crossCorrectionSummand += 8.0 * Math.Log10(ugrResults.ReferenceFlux / Std.ReferenceFlux);
                ugrResults.StdTableIndicies[ViewDirection.Crosswise] = crossIndex;
                ugrResults.CorrectionSummands[ViewDirection.Crosswise] = crossCorrectionSummand;
            }
            else
            {
                // -1 marks no match; GetStdTableValueAsString prints it as "----".
                ugrResults.StdTableIndicies[ViewDirection.Crosswise] = -1;
                ugrResults.CorrectionSummands[ViewDirection.Crosswise] = 0.0;
            }

            if (GetStdTableIndexAndCorrectionAddend(endTable, out var endIndex, out var endAddend))
            {
                var endCorrectionSummand = endAddend;
                endCorrectionSummand += 8.0 * Math.Log10(ugrResults.ReferenceFlux / Std.ReferenceFlux);
                ugrResults.StdTableIndicies[ViewDirection.Endwise] = endIndex;
                ugrResults.CorrectionSummands[ViewDirection.Endwise] = endCorrectionSummand;

            }
            else
            {
                ugrResults.StdTableIndicies[ViewDirection.Endwise] = -1;
                ugrResults.CorrectionSummands[ViewDirection.Endwise] = 0.0;
            }
        }

        /// <summary>
        /// For each of three spacings, with k = 4, 6 or 8 grid steps, it places a lattice of
        /// luminaires every k cells at each of the k × k/2 possible offsets. It records
        /// 8·log10(max/average) and 8·log10(min/average) of the lattice sums.
        /// </summary>
        private void CalculateStandardVariations(UgrTableResults results)
        {
            for (var i = 0; i < DistanceFactor.Length; i++)
            {
                var k = i * 2 + 4;
                // Example: with 48 positions per side and k = 4, l is 12 and each offset sums (l -
                // 1)² = 121 cells. When l is 1 or less, no cells are summed and the variations
                // fall back to 0.
                var l = _luminaireCount / k;
                // Number of lattice offsets: 8, 18 or 32 for k = 4, 6 or 8.
                var m = k * (k / 2);
                var cross = new double[m];
                var end = new double[m];
                for (var j = 0; j < m; j++)
                {
                    cross[j] = 0.0;
                    end[j] = 0.0;
                }

                var n = 0;

                for (var i1 = 0; i1 < k; i1++)
                {
                    for (var i2 = 0; i2 < k / 2; i2++)
                    {
                        for (var i3 = 0; i3 < l - 1; i3++)
                        {
                            for (var i4 = 0; i4 < l - 1; i4++)
                            {
                                // m2 is the column and m3 the row. Both step by k from the offset
                                // (i2, i1), so each offset reads a distinct sub-lattice.
                                var m2 = i2 + i3 * k;
                                var m3 = i1 + i4 * k;
                                cross[n] += _luminancesForCrosswise[m3 * _luminaireCount + m2];
                                end[n] += _luminancesForEndwise[m3 * _luminaireCount + m2];
                            }
                        }

                        n++;
                    }
                }

                double maxCross = double.NegativeInfinity, maxEnd = double.NegativeInfinity;
                double minCross = double.PositiveInfinity, minEnd = double.PositiveInfinity;
                double averageCross = 0.0, averageEnd = 0.0;
                for (var j = 0; j < m; j++)
                {
                    averageCross += cross[j];
                    if (cross[j] > maxCross)
                        maxCross = cross[j];
                    if (cross[j] < minCross)
                        minCross = cross[j];
                    averageEnd += end[j];
                    if (end[j] > maxEnd)
                        maxEnd = end[j];
                    if (end[j] < minEnd)
                        minEnd = end[j];
                }

                averageCross /= m;
                averageEnd /= m;
                // A zero extreme is replaced by double.Epsilon, so the log ratio stays finite
                // instead of becoming negative infinity.
                if (maxCross.IsZero())
                {
                    maxCross = double.Epsilon;
                }

                if (minCross.IsZero())
                {
                    minCross = double.Epsilon;
                }

                if (maxEnd.IsZero())
                {
                    maxEnd = double.Epsilon;
                }

                if (minEnd.IsZero())
                {
                    minEnd = double.Epsilon;
                }

                // Each spacing writes two adjacent slots: i * 2 holds the max term and i * 2 + 1
                // the min term.
                var j1 = i * 2;
                if (!averageCross.IsZero())
                {
                    results.Variations[ViewDirection.Crosswise][j1] = 8.0 * Math.Log10(maxCross / averageCross);    
                    results.Variations[ViewDirection.Crosswise][j1 + 1] = 8.0 * Math.Log10(minCross / averageCross);    
                }
                else
                {
                    results.Variations[ViewDirection.Crosswise][j1] = 0.0;
                    results.Variations[ViewDirection.Crosswise][j1 + 1] = 0.0;
                }

                if (!averageEnd.IsZero())
                {
                    results.Variations[ViewDirection.Endwise][j1] = 8.0 * Math.Log10(maxEnd / averageEnd);
                    results.Variations[ViewDirection.Endwise][j1 + 1] = 8.0 * Math.Log10(minEnd / averageEnd);   
                }
                else
                {
                    results.Variations[ViewDirection.Endwise][j1] = 0.0;
                    results.Variations[ViewDirection.Endwise][j1 + 1] = 0.0;
                }
            }
        }

        /// <summary>
        /// Turns each uncorrected value into one value per reflectance set. It subtracts 8·log10 of
        /// a wall utilization term, built from utilization factors with and without reflections,
        /// and adds the flux correction.
        /// </summary>
        private void CalculateCorrectedUgrResults(UgrTableResults results)
        {
            // The flux code is computed once and shared by every room size and reflectance set.
            var ufCore = Module.CreateCieCalculator().GetFluxCode(_data, 0.0);          
            var utilizationFactor = new UtilizationFactor(ufCore);
            for (var i = 0; i < _ugrTableSize.CountOfDimensions; i++)
            {
                var roomSizeX = Dimensions[i, 0] * _height;
                var roomSizeY = Dimensions[i, 1] * _height;
                // Room index X·Y / ((X + Y)·H). Example: height 2 with sizes 2 and 4 gives 4·8 /
                // 12 / 2 ≈ 1.33.
                double roomIndex = roomSizeX * roomSizeY / (roomSizeX + roomSizeY) / _height;
                for (var j = 0; j < _ugrTableSize.CountOfReflections; j++)
                {
                    utilizationFactor.CalculateUtilizationFactors(0.0, roomIndex, Reflections[j, 0], Reflections[j, 1], Reflections[j, 2], out var _, out var _, out var utilizationFactorWithWall);
                    // Same room index with all reflectances zero; this supplies the no-reflection
                    // baseline for the wall term.
                    utilizationFactor.CalculateUtilizationFactors(0.0, roomIndex, 0.0, 0.0, 0.0, out var _, out var _, out var utilizationFactorWithoutWall);
                    // Only the third output of each call is used. A wall term of zero makes the
                    // entry positive infinity, and a negative one makes it NaN.
                    var wallUtilization = 5.0 * (1.0 + Reflections[j, 2]) * utilizationFactorWithWall - 5.0 * utilizationFactorWithoutWall;
                    
                    var idx = i * _ugrTableSize.CountOfReflections + j;
                    results.UgrValues[ViewDirection.Endwise][idx] = _uncorrectedUgrValues[ViewDirection.Endwise][idx] - 8.0 * Math.Log10(wallUtilization);
                    results.UgrValues[ViewDirection.Crosswise][idx] = _uncorrectedUgrValues[ViewDirection.Crosswise][idx] - 8.0 * Math.Log10(wallUtilization);

                    // Same flux correction as the standard-table offsets. A reference flux equal
                    // to Std.ReferenceFlux adds 0.
                    results.UgrValues[ViewDirection.Endwise][idx] += 8.0 * Math.Log10(results.ReferenceFlux / Std.ReferenceFlux);
                    results.UgrValues[ViewDirection.Crosswise][idx] += 8.0 * Math.Log10(results.ReferenceFlux / Std.ReferenceFlux);
                }               
            }
        }

        /// <summary>
        /// For every room size, sums the mirrored grid cells inside the room's lateral and forward
        /// extent. It converts each sum with 8·log10(sum · spacing factor / norm) and copies the
        /// result into every reflectance slot of that room size.
        /// </summary>
        private void CalculateUncorrectedUgrResults()
        {
            var norm = 1.0 / Math.Pow(_shr * _height, 2.0) * 1000.0 / (Math.PI * 10.0);
            var distance = 1.0 / (_shr * _height);
            var distance2 = distance * 2.0;
            var k = _luminaireCount / 2;
            for (var i = 0; i < _ugrTableSize.CountOfDimensions; i++)
            {
                var endwiseValue = 0.0;
                var crosswiseValue = 0.0;
                // Example: spacing factor 0.25 and height 2 give distance 2. Room size (2, 4) then
                // gives 4 columns on each side and 16 rows, which is 128 cells summed.
                var endDist = (int)(Dimensions[i, 0] * distance);
                var crossDist = (int)(Dimensions[i, 1] * distance2);
                for (var l = 0; l < endDist; l++)
                {
                    for (var m = 0; m < crossDist; m++)
                    {
                        var ci = _luminaireCount * m + k + l;
                        var ciNegative = _luminaireCount * m + k - 1 - l;
                        endwiseValue += _luminancesForEndwise[ciNegative] + _luminancesForEndwise[ci];
                        crosswiseValue += _luminancesForCrosswise[ciNegative] + _luminancesForCrosswise[ci];
                    }
                }

                // A zero sum is stored as 0 rather than as the negative infinity Log10 would
                // return.
                if (!endwiseValue.IsZero())
                    endwiseValue = 8.0 * Math.Log10(endwiseValue * _shr / norm);
                if (!crosswiseValue.IsZero())
                    crosswiseValue = 8.0 * Math.Log10(crosswiseValue * _shr / norm);

                for (var j = 0; j < _ugrTableSize.CountOfReflections; j++)
                {
                    var idx = i * _ugrTableSize.CountOfReflections + j;
                    _uncorrectedUgrValues[ViewDirection.Crosswise][idx] = crosswiseValue;

                    _uncorrectedUgrValues[ViewDirection.Endwise][idx] = endwiseValue;
                }
            }
        }

        /// <summary>
        /// Compares a 6×6 table with one standard row. The offset is the midpoint of the smallest
        /// and largest difference, and the error is half their range, which is the largest
        /// deviation left after the offset is applied.
        /// </summary>
        private void CalculateError(double[] table, int stdTableIndex, out double correctionFactor, out double error)
        {
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;
            for (var i = 0; i < 6; i++)
            {
                for (var j = 0; j < 6; j++)
                {
                    var k = i * 6 + j;
                    var difference = table[k] - _standardTables[stdTableIndex, k];
                    if (difference > max)
                        max = difference;
                    if (difference < min)
                        min = difference;
                }
            }

            // Example: differences from -0.4 to 1.0 give offset 0.3 and error 0.7.
            correctionFactor = (min + max) / 2.0;     
            error = Math.Abs((max - min) / 2.0);
        }

        /// <summary>
        /// Returns true only when some standard row fits within an error below 1.0. The row index
        /// and its offset come back through the out parameters; the offset is 0 when the spread
        /// test fails.
        /// </summary>
        private bool GetStdTableIndexAndCorrectionAddend(double[] table, out int stdTableIdx, out double correctionSummand)
        {
            double max = double.NegativeInfinity, min = double.PositiveInfinity;
            stdTableIdx = 0;
            for (var i = 0; i < 6; i++)
            {
                for (var j = 0; j < 6; j++)
                {
                    stdTableIdx = i * 6 + j;
                    if (table[stdTableIdx] > max)
                        max = table[stdTableIdx];
                    if (table[stdTableIdx] < min)
                        min = table[stdTableIdx];
                }
            }

            correctionSummand = 0.0;
            // A table whose value spread exceeds 14 cannot match any row closely, so the search is
            // skipped.
            if (Math.Floor(Math.Abs(max - min)) > CountOfStdTables - 2)
            {
                return false;
            }

            min = double.PositiveInfinity;
            // Keeps the first row with the smallest error; a later row with an equal error does
            // not replace it.
            for (var i = 0; i < CountOfStdTables - 1; i++)
            {
                CalculateError(table, i, out var correction, out var error);
                if (error < min)
                {
                    stdTableIdx = i;
                    correctionSummand = correction;
                    min = error;
                }
            }

            return min < 1.0;
        }

        /// <summary>
        /// Returns L² · ω / p², the per-luminaire glare term. L is the luminance at
        /// Std.ReferenceFlux, ω the projected area over distance squared, and p the position index.
        /// </summary>
        private double GetDirectLuminance(double planeAngle, double verticalAngle, double squaredDistance, double positionIndex)
        {
            var luminance = _data.Calculations.GetLuminance(_leo, InterpolationType.Linear, planeAngle, verticalAngle, Std.ReferenceFlux);
            // The projected area is divided by 1,000,000 before it is divided by the squared
            // distance.
            var projectedArea = _leo.GetProjectedArea(planeAngle, verticalAngle) / 1_000_000.0 / squaredDistance;
            return luminance * luminance * projectedArea / (positionIndex * positionIndex);
        }

        #endregion
    }
}
