/*
 * Computes illuminance on a room's workplane from luminaire photometry, and checks whether a
 * luminaire grid fits inside the room. UtilizationCalculator validates its inputs. Once the
 * arrangement has supplied a mounting height, it turns each light distribution or flux-code record
 * into a UtilizationLeo. It then runs ArrangementCalculator through RunForArrangement or
 * RunForSuggestion and wraps GetResults in a grid result. Input problems found in the calculation
 * methods come back as the Right side of an Either carrying a message, not as exceptions.
 * UtilizationCalcMethod holds stateless interreflection math: direct workplane flux from zonal
 * fluxes, total workplane flux from a small surface-exchange matrix system with or without
 * suspension, and effective floor-cavity reflectance.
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
    /// <summary>
    /// Holds either photometry data or flux-code records, never both. The first two constructors
    /// fill LightDistributions and leave _fcLeos empty. The third fills _fcLeos and leaves
    /// LightDistributions null. Both calculation methods branch on whether _fcLeos has entries.
    /// </summary>
    internal class UtilizationCalculator : IUtilizationCalculator
    {
        /// <summary>
        /// Stays empty unless the FluxCodeLeo constructor is used, and that emptiness is what sends
        /// the calculation methods down the photometry path.
        /// </summary>
        private readonly List<FluxCodeLeo> _fcLeos = new List<FluxCodeLeo>();

        public UtilizationCalculator(IRoom room, IFieldArrangement arrangement, IPhotometryData data)
        {
            if (room == null)
            {
                throw new ArgumentNullException(nameof(room));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (arrangement == null)
            {
                throw new ArgumentNullException(nameof(arrangement));
            }

            // double.Equals treats NaN as equal to NaN, so this check rejects both a zero and a
            // NaN total, which an == comparison would not do for NaN.
            var flux = data.Calculations.IntegratedFluxes.Sum;
            if (flux.Equals(0.0) || flux.Equals(double.NaN))
            {
                throw new ArgumentException(
                    "Luminous flux is zero! Not possible to run a calculation.");
            }

            Room = room;
            Arrangement = arrangement;
            LightDistributions = new List<IPhotometryData> { data };
        }

        public UtilizationCalculator(IRoom room, IFieldArrangement arrangement, IList<IPhotometryData> data)
        {
            if (room == null)
            {
                throw new ArgumentNullException(nameof(room));
            }

            // An empty list is reported as out of range. Every entry is then checked for zero or
            // NaN flux, and one bad distribution rejects the whole list.
            if (!data.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(data));
            }

            if (arrangement == null)
            {
                throw new ArgumentNullException(nameof(arrangement));
            }

            foreach (var d in data)
            {
                var flux = d.Calculations.IntegratedFluxes.Sum;
                if (flux.Equals(0.0) || flux.Equals(double.NaN))
                {
                    throw new ArgumentException(
                        "Luminous flux is zero! Not possible to run a calculation.");
                }
            }

            Room = room;
            Arrangement = arrangement;
            LightDistributions = data;
        }

        public UtilizationCalculator(IRoom room, IFieldArrangement arrangement, IList<FluxCodeLeo> fcLeos)
        {
            if (room == null)
            {
                throw new ArgumentNullException(nameof(room));
            }

            // Only emptiness is checked here; flux-code records get no zero-flux test like the
            // photometry constructors apply.
            if (!fcLeos.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(fcLeos));
            }

            if (arrangement == null)
            {
                throw new ArgumentNullException(nameof(arrangement));
            }

            Room = room;
            Arrangement = arrangement;
            // Copies the records into the calculator's own list, so later adds or removes on the
            // caller's list do not affect it.
            _fcLeos.AddRange(fcLeos);
        }

        public IRoom Room { get; }

        public IFieldArrangement Arrangement { get; }

        public IList<IPhotometryData> LightDistributions { get; }

        /// <summary>
        /// Returns Left with the grid result for the arrangement as given, or Right with a message.
        /// A non-positive maintenance factor fails first. Otherwise GetLeoHeight supplies the
        /// luminaire height, and any error it returns is passed through unchanged as Right.
        /// </summary>
        public IEither<IUtilizationGridResult, string> GetIlluminanceForExistingArrangement(double maintenanceFactor)
        {
            if (maintenanceFactor <= 0)
            {
                return Either.Right<IUtilizationGridResult, string>(
                    "Maintenance factor should not be negative or zero.");
            }

            return _fcLeos.Any()
                ? Arrangement.GetLeoHeight(Room.Height, _fcLeos)
                    .Case(
                        res =>
                        {
                            // Every flux-code record gets the same maintenance factor and the
                            // single height returned by GetLeoHeight.
                            var utilizationLeos = _fcLeos
                                .Select(fcLeo => new UtilizationLeo(maintenanceFactor, res, fcLeo))
                                .ToList();
                            // A new ArrangementCalculator is built on each call, so nothing
                            // computed by an earlier call is reused.
                            var calculator = new ArrangementCalculator(Room, Arrangement, utilizationLeos);
                            calculator.RunForArrangement();
                            return Either.Left<IUtilizationGridResult, string>(
                                new UtilizationGridResult(Arrangement, calculator.GetResults()));
                        },
                        Either.Right<IUtilizationGridResult, string>)
                : Arrangement.GetLeoHeight(Room.Height, LightDistributions).Case(
                    res =>
                    {
                        // Only the first LEO of each distribution is used, together with its
                        // photometry's total flux; a distribution holding several LEOs contributes
                        // just that one.
                        var utilizationLeos = LightDistributions.Select(ld =>
                                new UtilizationLeo(maintenanceFactor, ld.ReadModel.Leos[0].Photometry.TotalFlux,
                                    res,
                                    ld.ReadModel.Leos[0].Photometry))
                            .ToList();
                        var calculator = new ArrangementCalculator(Room, Arrangement, utilizationLeos);
                        calculator.RunForArrangement();
                        return Either.Left<IUtilizationGridResult, string>(
                            new UtilizationGridResult(Arrangement, calculator.GetResults()));
                    }, Either.Right<IUtilizationGridResult, string>);
        }

        /// <summary>
        /// Follows the same flow as GetIlluminanceForExistingArrangement, but the target is handed
        /// to RunForSuggestion instead of evaluating the arrangement as given. Both inputs must be
        /// strictly positive, and a target of 0 returns its message before the maintenance factor
        /// is examined.
        /// </summary>
        public IEither<IUtilizationGridResult, string> GetSuggestedArrangementForIlluminance(double targetIlluminance,
            double maintenanceFactor)
        {
            if (targetIlluminance <= 0)
            {
                return Either.Right<IUtilizationGridResult, string>(
                    "Target illuminance should not be negative or zero.");
            }

            if (maintenanceFactor <= 0)
            {
                return Either.Right<IUtilizationGridResult, string>(
                    "Maintenance factor should not be negative or zero.");
            }

            return _fcLeos.Any()
                ? Arrangement.GetLeoHeight(Room.Height, _fcLeos)
                    .Case(
                        res =>
                        {
                            var utilizationLeos = _fcLeos
                                .Select(fcLeo => new UtilizationLeo(maintenanceFactor, res, fcLeo))
                                .ToList();
                            var calculator = new ArrangementCalculator(Room, Arrangement, utilizationLeos);
                            calculator.RunForSuggestion(targetIlluminance);
                            return Either.Left<IUtilizationGridResult, string>(
                                new UtilizationGridResult(Arrangement, calculator.GetResults()));
                        },
                        Either.Right<IUtilizationGridResult, string>)
                : Arrangement.GetLeoHeight(Room.Height, LightDistributions).Case(
                    res =>
                    {
                        // Same first-LEO rule as the existing-arrangement method: one LEO and its
                        // total flux per distribution.
                        var utilizationLeos = LightDistributions.Select(ld =>
                                new UtilizationLeo(maintenanceFactor, ld.ReadModel.Leos[0].Photometry.TotalFlux,
                                    res,
                                    ld.ReadModel.Leos[0].Photometry))
                            .ToList();
                        var calculator = new ArrangementCalculator(Room, Arrangement, utilizationLeos);
                        calculator.RunForSuggestion(targetIlluminance);
                        return Either.Left<IUtilizationGridResult, string>(
                            new UtilizationGridResult(Arrangement, calculator.GetResults()));
                    }, Either.Right<IUtilizationGridResult, string>);
        }

        /// <summary>
        /// Tests only the luminaires nearest the x = 0 and y = 0 edges: the smallest X and smallest
        /// Y positions must each lie at least half a luminaire from zero. Example: xMin 0.3 with
        /// length 0.6 gives 0.3 − 0.3 = 0 and fits, while length 1.0 gives −0.2 and fails.
        /// </summary>
        public bool DoesArrangementFitInRoom(IRoom room, IFieldArrangement arrangement,
            Border border = Border.XandY)
        {
            var luminaireWidth = arrangement.LuminaireWidth;
            var luminaireLength = arrangement.LuminaireLength;
            // A zero width is treated as a square luminaire whose width equals its length.
            if (arrangement.LuminaireWidth.Equals(0))
            {
                luminaireWidth = luminaireLength;
            }

            // Only an exact 90-degree rotation swaps the footprint; any other angle keeps the
            // unrotated dimensions.
            if (arrangement.LuminaireRotationInDegree.Equals(90.0))
            {
                var tempWidth = luminaireWidth;
                luminaireWidth = luminaireLength;
                luminaireLength = tempWidth;
            }

            var xMin = arrangement.LuminairePositions.Min(p => p.Position.X);
            var yMin = arrangement.LuminairePositions.Min(p => p.Position.Y);
            // X is checked against the luminaire length and Y against its width; the default XandY
            // requires both to pass.
            if (border == Border.Xonly)
            {
                return DoesArrangementFitImpl(xMin, luminaireLength);
            }

            if (border == Border.Yonly)
            {
                return DoesArrangementFitImpl(yMin, luminaireWidth);
            }

            return DoesArrangementFitImpl(xMin, luminaireLength) && DoesArrangementFitImpl(yMin, luminaireWidth);
        }

        /// <summary>
        /// True when pos ≥ length / 2, so a luminaire centred at pos reaches no lower than zero;
        /// touching zero exactly counts as fitting.
        /// </summary>
        private bool DoesArrangementFitImpl(double pos, double length)
        {
            var luminaireHalfLength = length / 2.0;
            return pos - luminaireHalfLength >= 0;
        }
    }

    /// <summary>
    /// Static routines over a box-shaped room with ceiling, walls and workplane, plus a separate
    /// frieze band in the suspended case. They read room geometry and reflectances and keep no
    /// state.
    /// </summary>
    internal static class UtilizationCalcMethod
    {
        /* Taken from IEC 60734-1. Pg.165 */
        private static readonly MatrixMxN SinvMatrix = new MatrixMxN(new[]
        {
            -0.848826363156775200, 1.9098593171027440, -2.5464790894703255, 1.3262911924324612,
            11.8835690841948520,
            -24.191551349968090, 22.069485442076154, -7.4272306776217825, -35.6507072525845600,
            61.115498147287810, -45.836623610465860, 12.732395447351628, 27.1624436210168060,
            -40.74366543152521, 27.162443621016806, -6.790610905254201
        }, 4, 4);

        private const double Sfactor = 18.84955592153876;

        /// <summary>
        /// Sums the direct flux on the workplane over every luminaire. Each position splits the
        /// workplane into four rectangles meeting below it, one toward each room corner. Each
        /// rectangle's sides, divided by ll, feed CalculateY, and that 1×4 row times SinvMatrix
        /// times the 4×1 zonal fluxes gives one contribution. Returns 0 when luminaireCount differs
        /// from the position count or all four zonal fluxes are zero.
        /// </summary>
        public static double GetDirectFluxOnWorkplane(IRoom room, IArrangement arrangement, CieFluxes cie,
            int luminaireCount)
        {
            var luminairePositions = arrangement.LuminairePositions;

            if (luminaireCount != luminairePositions.Count)
            {
                return 0.0;
            }

            if (cie.Fc1.IsZero() && cie.Fc2.IsZero() && cie.Fc3.IsZero() && cie.Fc4.IsZero())
            {
                return 0.0;
            }

            var ll = room.HeightBetweenWpAndSuspension;

            var fc = new MatrixMxN(new[] {cie.Fc1, cie.Fc2, cie.Fc3, cie.Fc4}, 4, 1);
            var dX = 0.0;
            var dY = 0.0;
            var totalResult = 0.0;

            // Example: a 4 × 3 room with ll = 2 and a luminaire at (1, 2) gives the (dX, dY) pairs
            // (0.5, 1), (1.5, 1), (0.5, 0.5) and (1.5, 0.5).
            for (var lampPos = 0; lampPos < luminaireCount; lampPos++)
            {
                var x = luminairePositions[lampPos].Position.X;
                var y = luminairePositions[lampPos].Position.Y;

                for (var virtualLampPos = 0; virtualLampPos < 4; virtualLampPos++)
                {
                    switch (virtualLampPos)
                    {
                        case 0: //bottom left
                            dX = x / ll;
                            dY = y / ll;
                            break;
                        case 1: //bottom right
                            dX = (room.Length - x) / ll;
                            dY = y / ll;
                            break;
                        case 2: //top left
                            dX = x / ll;
                            dY = (room.Width - y) / ll;
                            break;
                        case 3: //top right
                            dX = (room.Length - x) / ll;
                            dY = (room.Width - y) / ll;
                            break;
                    }

                    // A luminaire on a room edge gives dX or dY of 0 for two rectangles;
                    // CalculateY returns all zeros there, so those rectangles add nothing.
                    var xValues = CalculateY(dX, dY);
                    var result = xValues * SinvMatrix * fc;
                    totalResult = totalResult + result[0, 0];
                }
            }

            return totalResult;
        }

        /// <summary>
        /// Solves the three-surface interreflection system (ceiling, walls, workplane, in the order
        /// of the reflectance diagonal) and returns the workplane entry. Initial flux densities are
        /// luminaireCount·Fc, luminaireCount·Fc4 and df4, each divided by room area. The system
        /// matrix is L·(M − G·P/Area): G holds the exchange terms, P the reflectances, and M
        /// carries 2 divided by the CIE 52 room index for the walls. Its inverse times the initial
        /// densities gives the total flux per surface.
        /// </summary>
        public static double GetTotalFluxOnWpWhenSuspensionIsZero(IRoom room, CieFluxes cie, double df4,
            int luminaireCount)
        {
            var room52 = room.GetCie52RoomIndex();
            /* Transposed from literature - note that matrices are typed column wise in IEC 60734 */
            var fMatrixLm = new[]
            {
                luminaireCount * cie.Fc / room.Area, luminaireCount * cie.Fc4 / room.Area, df4 / room.Area
            };
            var lMatrix = new[]
            {
                1.0, 1.0, 1.0,
                0.0, 1.0, 1.0,
                0.0, 0.0, 1.0
            };
            var pMatrix = new[]
            {
                room.ReflectionCeiling, 0.0, 0.0,
                0.0, room.ReflectionWalls, 0.0,
                0.0, 0.0, room.ReflectionWorkplane
            };
            var m = new[]
            {
                1.0, 0.0, 0.0,
                0.0, 2.0 / room52, 0.0,
                0.0, 0.0, 1.0
            };
            var fMatrix = new MatrixMxN(fMatrixLm, 3, 1);
            var lMatrixNew = new MatrixMxN(lMatrix, 3, 3);
            var pMatrixNew = new MatrixMxN(pMatrix, 3, 3);
            var mNew = new MatrixMxN(m, 3, 3);

            // One exchange term between the two horizontal planes, HeightBetweenWpAndSuspension
            // apart; the other G entries are built from it and the room area.
            var gIJ = GetGij(room.Length, room.Width, room.HeightBetweenWpAndSuspension);

            var gijNew = new MatrixMxN(new[]
            {
                0.0, room.Area - gIJ, gIJ,
                room.Area - gIJ, 2 * (room.Area / room52 - room.Area + gIJ), room.Area - gIJ,
                gIJ, room.Area - gIJ, 0.0
            }, 3, 3) * pMatrixNew;

            // Multiply and Subtract change their receivers in place, so after these two lines mNew
            // already holds M − G·P/Area.
            gijNew.Multiply(1.0 / room.Area);
            mNew.Subtract(gijNew);

            var result = (lMatrixNew * mNew);

            // Copied into a Matrix3X3 to use its GetInverse, then copied back element by element
            // into a MatrixMxN so it can multiply the 3×1 flux vector.
            var gijMatrix = new Matrix3X3(result[0, 0], result[0, 1], result[0, 2],
                result[1, 0], result[1, 1], result[1, 2],
                result[2, 0], result[2, 1], result[2, 2]);

            var inversedGIJ = gijMatrix.GetInverse();

            var totalFlux = new MatrixMxN(new[]
                {inversedGIJ[0, 0], inversedGIJ[0, 1], inversedGIJ[0, 2], inversedGIJ[1, 0], inversedGIJ[1, 1], inversedGIJ[1, 2], inversedGIJ[2, 0], inversedGIJ[2, 1], inversedGIJ[2, 2]}, 3, 3) * fMatrix;

            // Index [2, 0] is the workplane row of the 3×1 result.
            return totalFlux[2, 0];
        }

        /// <summary>
        /// Four-surface version with a separate frieze. P adds ReflectionFrieze, M adds 2d/(RCI·(1
        /// − d)) using the suspension ratio d, and G comes from GetGMatrix. Example: d = 0.2 and
        /// RCI = 1.5 give 0.4 / 1.2 ≈ 0.333 for that M entry. The 3×4 and 4×3 index matrices fold
        /// four surfaces back into three, so the inverted system and the flux vector match the
        /// zero-suspension case.
        /// </summary>
        public static double GetTotalFluxOnWpWhenSuspensionIsNotZero(IRoom room, CieFluxes cie, double df4, int luminaireCount)
        {
            var room52 = room.GetCie52RoomIndex();
            var d = room.GetSuspensionRatio();

            /* Transposed from literature - note that matrices are typed column wise in IEC 60734 */
            var fMatrixLm = new[]
            {
                luminaireCount * cie.Fc / room.Area, luminaireCount * cie.Fc4 / room.Area,
                df4 / room.Area
            };
            var lMatrix = new[]
            {
                1.0, 1.0, 1.0, 1.0,
                0.0, 0.0, 1.0, 1.0,
                0.0, 0.0, 0.0, 1.0
            };
            // The first two rows both map to the first column, so the ceiling and frieze terms
            // merge into one entry in the right-hand product.
            var lTransposed = new[]
            {
                1.0, 0.0, 0.0,
                1.0, 0.0, 0.0,
                0.0, 1.0, 0.0,
                0.0, 0.0, 1.0
            };
            var pMatrix = new[]
            {
                room.ReflectionCeiling, 0.0, 0.0, 0.0,
                0.0, room.ReflectionFrieze, 0.0, 0.0,
                0.0, 0.0, room.ReflectionWalls, 0.0,
                0.0, 0.0, 0.0, room.ReflectionWorkplane
            };
            var mMatrix = new[]
            {
                1.0, 0.0, 0.0, 0.0,
                0.0, 2.0 * d / (room52 * (1.0 - d)), 0.0, 0.0,
                0.0, 0.0, 2.0 / room52, 0.0,
                0.0, 0.0, 0.0, 1.0
            };

            var fMatrix = new MatrixMxN(fMatrixLm, 3, 1);
            var lMatrixFrieze = new MatrixMxN(lMatrix, 3, 4);
            var lMatrixNew = new MatrixMxN(lTransposed, 4, 3);
            var pMatrixNew = new MatrixMxN(pMatrix, 4, 4);
            var mNew = new MatrixMxN(mMatrix, 4, 4);
            var gMatrix = GetGMatrix(room) * pMatrixNew;

            gMatrix.Multiply(1.0 / room.Area);
            mNew.Subtract(gMatrix);

            // A (3×4)·(4×4)·(4×3) product yields the 3×3 matrix that is inverted below.
            var result = (lMatrixFrieze * mNew) * lMatrixNew;

            var gijMatrix = new Matrix3X3(result[0, 0], result[0, 1], result[0, 2],
                result[1, 0], result[1, 1], result[1, 2],
                result[2, 0], result[2, 1], result[2, 2]);

            var inversedGIJ = gijMatrix.GetInverse();

            var totalFlux = new MatrixMxN(new[]
                {inversedGIJ[0, 0], inversedGIJ[0, 1], inversedGIJ[0, 2], inversedGIJ[1, 0], inversedGIJ[1, 1], inversedGIJ[1, 2], inversedGIJ[2, 0], inversedGIJ[2, 1], inversedGIJ[2, 2]}, 3, 3) * fMatrix;

            return totalFlux[2, 0];
        }

        /// <summary>
        /// Returns the effective reflectance of the cavity between floor and workplane. aRatio is
        /// the view factor between two parallel a × b rectangles a distance hwp apart, and sfc/sw
        /// is floor area over cavity wall area. The closed form combines these with
        /// ReflectionWorkplane and, for the cavity walls, ReflectionWalls.
        /// </summary>
        public static double GetEffectiveFloorCavityReflectance(IRoom room)
        {
            var hwp = room.WorkplaneHeight;
            // A zero height would make x and y infinite. Using 1 mm keeps them finite and drives
            // aRatio close to 1.
            if (hwp.Equals(0))
            {
                hwp = 0.001; //workplane is on the floor-height
            }

            var rhoc = room.ReflectionWalls;
            var rhowp = room.ReflectionWorkplane;
            var a = room.Length;
            var b = room.Width;
            var x = a / hwp;
            var y = b / hwp;
            // Example: a 4 × 3 room with hwp 0.8 gives sfc = 12 and sw = 2·0.8·7 = 11.2, so sfc/sw
            // ≈ 1.07.
            var sfc = b * a; //floor area
            var sw = 2 * hwp * (b + a); //wall area
            var a1 = 1 / (Math.PI * x * y) *
                     Math.Log((1 + x * x) * (1 + y * y) / (1 + x * x + y * y));
            var a2 = 2 / (Math.PI * x) * Math.Sqrt(1 + x * x) * Math.Atan(y / Math.Sqrt(1 + x * x));
            var a3 = 2 / (Math.PI * y) * Math.Sqrt(1 + y * y) * Math.Atan(x / Math.Sqrt(1 + y * y));
            var a4 = 2 / (Math.PI * x) * Math.Atan(y);
            var a5 = 2 / (Math.PI * y) * Math.Atan(x);
            var aRatio = a1 + a2 + a3 - a4 - a5;

            var rhofc = (rhowp * rhoc * aRatio * (2 * sfc / sw * (1 - aRatio) - aRatio) +
                         rhowp * aRatio * aRatio + rhoc * sfc / sw * (1 - aRatio) * (1 - aRatio)) /
                        (1 - rhowp * rhoc * sfc / sw * (1 - aRatio) * (1 - aRatio) -
                         rhoc * (1 - 2 * sfc / sw * (1 - aRatio)));

            return rhofc;
        }

        /// <summary>
        /// Builds the 4×4 exchange matrix for the suspended case from three GetGij calls: at the
        /// workplane-to-suspension height, at the suspension height, and at their sum. The other
        /// entries are differences of these and room area, with pairs set equal. gIJ34 uses d and
        /// the room index in the same form as the frieze entry of M.
        /// </summary>
        private static MatrixMxN GetGMatrix(IRoom room)
        {
            var room52 = room.GetCie52RoomIndex();
            var d = room.GetSuspensionRatio();

            var gIJhwp = GetGij(room.Length, room.Width, room.HeightBetweenWpAndSuspension);
            var gIJlW = GetGij(room.Length, room.Width, room.SuspensionHeight);
            var gIJhwpW = GetGij(room.Length, room.Width,
                room.HeightBetweenWpAndSuspension + room.SuspensionHeight);

            var gIJ14 = gIJhwpW;
            var gIJ21 = 0.0;
            var gIJ41 = gIJ21;
            var gIJ22 = room.Area - gIJlW;
            var gIJ33 = gIJ22;
            var gIJ32 = gIJlW - gIJhwpW;
            var gIJ23 = gIJ32;
            var gIJ34 = 2.0 * (d / (1.0 - d) / room52 * room.Area - room.Area + gIJlW);
            var gIJ12 = room.Area + gIJhwpW - gIJlW - gIJhwp;
            var gIJ13 = gIJ12;
            var gIJ31 = gIJhwp - gIJhwpW;
            var gIJ43 = gIJ31;
            var gIJ24 = 2.0 * (room.Area / room52 - room.Area + gIJhwp);
            var gIJ42 = room.Area - gIJhwp;
            var gIJ44 = gIJ42;

            // Each value's position in this array, not its variable name, decides where it lands.
            // The matrix is multiplied by P positionally, so reordering entries changes the
            // result.
            return new MatrixMxN(new[]
            {
                gIJ21, gIJ22, gIJ32, gIJhwpW,
                gIJ33, gIJ34, gIJ12, gIJ31,
                gIJ23, gIJ13, gIJ24, gIJ42,
                gIJ14, gIJ43, gIJ44, gIJ41
            }, 4, 4);
        }

        /// <summary>
        /// Builds the 1×4 row of geometric terms for a rectangle with normalised sides dX and dY,
        /// the luminaire lying over one corner; if either side is zero, every term is zero.
        /// result[2] and result[3] reuse result[0] and result[1], so the assignment order matters.
        /// </summary>
        private static MatrixMxN CalculateY(double dX, double dY)
        {
            var x2 = dX * dX;
            var y2 = dY * dY;
            var xy = dX * dY;
            var jota1 = 1.0 + x2 + y2;
            var jota1Sqrt = Math.Sqrt(jota1);
            var jota2 = 1.0 + x2;
            var jota2Sqrt = Math.Sqrt(jota2);
            var jota3 = 1.0 + y2;
            var jota3Sqrt = Math.Sqrt(jota3);
            var jota4 = Math.Atan(dY / jota2Sqrt);
            var jota5 = Math.Atan(dX / jota3Sqrt);

            var result = new MatrixMxN(1, 4);

            result[0] = Math.Atan(xy / jota1Sqrt);
            result[1] = 0.5 * (dX / jota2Sqrt * jota4 + dY / jota3Sqrt * jota5);
            result[2] = 1.0 / 3.0 * (result[0] + (1.0 / jota2 + 1.0 / jota3) * dX * dY / jota1Sqrt);
            result[3] = 0.25 * (2.0 * result[1] + dX / (2.0 * jota2 * jota2Sqrt) * jota4 +
                                dY / (2.0 * jota3 * jota3Sqrt) * jota5 +
                                0.5 * (1.0 / jota2 + 1.0 / jota3) * xy / jota1);
            return result;
        }

        /// <summary>
        /// Closed-form exchange term for two parallel dA × dB rectangles dH apart. It is in area
        /// units because of the leading 2·dA·dB factor, which is why callers subtract it from
        /// room.Area. dH must be positive: at zero, h2 times an infinite logarithm gives NaN.
        /// GetTotalFluxOnWpWhenSuspensionIsZero never calls it with SuspensionHeight.
        /// </summary>
        private static double GetGij(double dA, double dB, double dH)
        {
            var x2 = dA * dA;
            var y2 = dB * dB;
            var h2 = dH * dH;
            var sq1 = Math.Sqrt(x2 + h2);
            var sq2 = Math.Sqrt(y2 + h2);

            return 2.0 * dA * dB / Math.PI *
                   (sq2 / dB * Math.Atan(dA / sq2) + sq1 / dA * Math.Atan(dB / sq1) -
                    dH / dB * Math.Atan(dA / dH) - dH / dA * Math.Atan(dB / dH) +
                    h2 / (2.0 * dA * dB) *
                    Math.Log((x2 + h2) * (y2 + h2) / ((x2 + y2 + h2) * h2)));
        }
    }
}
