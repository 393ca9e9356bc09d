/*
 * Collects room inputs in a mutable parameter object and turns them into an immutable room only
 * after validation, returning an error message instead when a size or reflectance is out of range.
 * The room derives its area and the height between workplane and suspended luminaires from those
 * inputs. From these it also derives the CIE 52 room index and the suspension ratio. The
 * arrangement calculator tests that ratio for zero to choose its formula.
 */
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.ErrorHandling.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    internal class RoomParams : IRoomParams
    {
        public double Length { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double WorkplaneHeight { get; set; }
        public double SuspensionHeight { get; set; }
        public double ReflectionCeiling { get; set; }
        public double ReflectionWalls { get; set; }
        public double ReflectionWorkplane { get; set; }
        /// <summary>
        /// Unset values stay 0. A suspension height of 0 gives a suspension ratio of 0.
        /// </summary>
        public double ReflectionFrieze { get; set; }
    }

    /// <summary>
    /// A validated room; sizes in m.
    /// </summary>
    internal class Room : IRoom
    {
        private Room(IRoomParams p)
        {
            Length = p.Length;
            Width = p.Width;
            Height = p.Height;
            WorkplaneHeight = p.WorkplaneHeight;
            SuspensionHeight = p.SuspensionHeight;
            ReflectionCeiling = p.ReflectionCeiling;
            ReflectionWalls = p.ReflectionWalls;
            ReflectionWorkplane = p.ReflectionWorkplane;
            ReflectionFrieze = p.ReflectionFrieze;
        }

        public double Length { get; }
        public double Width { get; }
        public double Height { get; }
        public double WorkplaneHeight { get; }
        public double SuspensionHeight { get; }
        public double ReflectionCeiling { get; }
        public double ReflectionWalls { get; }
        public double ReflectionWorkplane { get; }
        public double ReflectionFrieze { get; }

        public double Area => Length * Width;

        /// <summary>
        /// For example, 3 - 0.85 - 0 = 2.15 m.
        /// </summary>
        public double HeightBetweenWpAndSuspension => Height - WorkplaneHeight - SuspensionHeight;

        public static IEither<IRoom, string> Create(IRoomParams p)
        {
            // Only the first failing check is reported. The height check keeps
            // HeightBetweenWpAndSuspension above 0, which keeps the room index denominator
            // positive.
            var error = p.Length <= 0 ? "Room length must be greater than zero."
                : p.Width <= 0 ? "Room width must be greater than zero."
                : p.Height <= 0 ? "Room height must be greater than zero."
                : p.WorkplaneHeight + p.SuspensionHeight >= p.Height ? "Workplane height plus suspension height must be below the room height."
                : !IsReflectance(p.ReflectionCeiling) ? "Ceiling reflectance must lie between 0 and 1."
                : !IsReflectance(p.ReflectionWalls) ? "Wall reflectance must lie between 0 and 1."
                : !IsReflectance(p.ReflectionWorkplane) ? "Workplane reflectance must lie between 0 and 1."
                : !IsReflectance(p.ReflectionFrieze) ? "Frieze reflectance must lie between 0 and 1."
                : null;

            return error == null
                ? Either.Left<IRoom, string>(new Room(p))
                : Either.Right<IRoom, string>(error);
        }

        public double GetCie52RoomIndex()
        {
            // For example, 10 * 8 / (18 * 2.15), about 2.07.
            return Length * Width / ((Length + Width) * HeightBetweenWpAndSuspension);
        }

        public double GetSuspensionRatio()
        {
            // For example, a 0.5 m suspension in a 3 m room with a 0.85 m workplane gives 0.5 /
            // 2.15, about 0.23.
            return SuspensionHeight / (SuspensionHeight + HeightBetweenWpAndSuspension);
        }

        private static bool IsReflectance(double value)
        {
            // Both bounds are inclusive. NaN fails both comparisons and is rejected.
            return value >= 0.0 && value <= 1.0;
        }
    }
}
