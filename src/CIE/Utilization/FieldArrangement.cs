/*
 * Holds the editable inputs of a luminaire grid and builds a regular grid from them. Create checks
 * the sizes and counts, then returns either the grid or an error message. The grid places its
 * luminaire centres in the constructor and places them again on every Layout call, which the
 * arrangement calculator uses while it searches for a count. GetLeoHeight subtracts the tallest
 * light emitting object from the room height and returns an error when no positive height is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;
using Landeno.PhotometrySuite.ErrorHandling.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    internal class FieldArrangementParams : IFieldArrangementParams
    {
        /// <summary>
        /// Every value starts at 0, so Create rejects these parameters until the lengths and counts
        /// are set.
        /// </summary>
        public FieldArrangementParams()
        {
        }

        /// <summary>
        /// The arrangement covers the room.
        /// </summary>
        public FieldArrangementParams(IRoomParams p)
        {
            // Counts, luminaire size and rotation stay at 0 here.
            ArrangementLength = p.Length;
            ArrangementWidth = p.Width;
        }

        public double ArrangementLength { get; set; }
        public double ArrangementWidth { get; set; }
        public int LuminaireCountInLength { get; set; }
        public int LuminaireCountInWidth { get; set; }
        public double LuminaireLength { get; set; }
        public double LuminaireWidth { get; set; }
        public double LuminaireRotationInDegree { get; set; }
    }

    /// <summary>
    /// A regular grid of luminaires over the arrangement's area, in room coordinates (m).
    /// </summary>
    internal class FieldArrangement : IFieldArrangement
    {
        private FieldArrangement(IFieldArrangementParams p, int countInLength, int countInWidth)
        {
            ArrangementLength = p.ArrangementLength;
            ArrangementWidth = p.ArrangementWidth;
            LuminaireLength = p.LuminaireLength;
            LuminaireWidth = p.LuminaireWidth;
            LuminaireRotationInDegree = p.LuminaireRotationInDegree;
            // Create has already ensured both counts are at least 1, so the divisions in Layout
            // are by nonzero values.
            Layout(countInLength, countInWidth);
        }

        public double ArrangementLength { get; }
        public double ArrangementWidth { get; }
        public int LuminaireCountInLength { get; private set; }
        public int LuminaireCountInWidth { get; private set; }
        public double LuminaireLength { get; }
        public double LuminaireWidth { get; }
        public double LuminaireRotationInDegree { get; }
        public IList<LuminairePosition> LuminairePositions { get; private set; }
        /// <summary>
        /// Derived from the current counts, so it follows any later Layout.
        /// </summary>
        public int LuminaireCount => LuminaireCountInLength * LuminaireCountInWidth;

        public static IEither<IFieldArrangement, string> Create(IFieldArrangementParams p)
        {
            return Create(p, p.LuminaireCountInLength, p.LuminaireCountInWidth);
        }

        public static IEither<IFieldArrangement, string> Create(IFieldArrangementParams p, int countInLength, int countInWidth)
        {
            // Only the first failing check is reported, in the order length, width, count in
            // length, count in width.
            var error = p.ArrangementLength <= 0 ? "Arrangement length must be greater than zero."
                : p.ArrangementWidth <= 0 ? "Arrangement width must be greater than zero."
                : countInLength < 1 ? "Luminaire count in length must be at least 1."
                : countInWidth < 1 ? "Luminaire count in width must be at least 1."
                : null;

            return error == null
                ? Either.Left<IFieldArrangement, string>(new FieldArrangement(p, countInLength, countInWidth))
                : Either.Right<IFieldArrangement, string>(error);
        }

        public IEither<double, string> GetLeoHeight(double roomHeight, IList<FluxCodeLeo> fluxCodeLeos)
        {
            // Heights here are taken as metres. Enumerable.Max throws on an empty list.
            return GetLeoHeight(roomHeight, fluxCodeLeos.Max(leo => leo.Height));
        }

        /// <summary>
        /// Leo heights are in mm, so 50 mm becomes 0.05 m before subtraction.
        /// </summary>
        public IEither<double, string> GetLeoHeight(double roomHeight, IList<IPhotometryData> photometryData)
        {
            // Light emitting objects are sized in mm.
            return GetLeoHeight(roomHeight, photometryData.SelectMany(data => data.ReadModel.Leos).Max(leo => leo.Height) / 1000.0);
        }

        /// <summary>
        /// Lays the grid out again with other counts.
        /// </summary>
        internal void Layout(int countInLength, int countInWidth)
        {
            LuminaireCountInLength = countInLength;
            LuminaireCountInWidth = countInWidth;
            // Each luminaire sits in the middle of its cell. For a length of 10 m with 4
            // luminaires, dx = 2.5 and x = 1.25, 3.75, 6.25, 8.75, leaving half a spacing to each
            // wall.
            var dx = ArrangementLength / countInLength;
            var dy = ArrangementWidth / countInWidth;
            // The list is replaced, not updated. Positions run along the length first, then row by
            // row across the width.
            LuminairePositions = new List<LuminairePosition>(countInLength * countInWidth);
            for (var j = 0; j < countInWidth; j++)
            {
                for (var i = 0; i < countInLength; i++)
                {
                    // Positions carry no height; z is always 0.
                    LuminairePositions.Add(new LuminairePosition(new Vector3D((i + 0.5) * dx, (j + 0.5) * dy, 0.0)));
                }
            }
        }

        private static IEither<double, string> GetLeoHeight(double roomHeight, double tallestLuminaire)
        {
            // A luminaire exactly as tall as the room leaves 0, which counts as not fitting.
            var height = roomHeight - tallestLuminaire;
            return height > 0
                ? Either.Left<double, string>(height)
                : Either.Right<double, string>("The luminaires do not fit below the room height.");
        }
    }
}
