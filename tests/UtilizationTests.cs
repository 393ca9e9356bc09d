/*
 * Tests the utilization calculator for a 10 × 10 × 3 m room with a 0.85 m workplane. The
 * calculator is fed a room and a field arrangement built from the same room parameters. Module
 * calls return IEither values: Left unwraps a success and fails the test on an error text, and
 * Right returns that text. The tests cover the illuminance of a given layout, equivalent inputs,
 * the suggested layout, validation messages, frieze and floor cavity behaviour, and per-border fit
 * checks.
 */
using System.Collections.Generic;
using Landeno.PhotometrySuite.Analytics.CIE.Utilization;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.Public;
using Xunit;

namespace Landeno.PhotometrySuite.Analytics.Tests
{
    public class UtilizationTests
    {
        /// <summary>
        /// lor 0.8 of a 5000 lm lamp leaves 4000 lm per luminaire.
        /// </summary>
        private static readonly IPhotometryData Downlight = Photometry.CosinePower(1, lor: 0.8, lampFlux: 5000.0);

        private static IRoomParams RoomParams(double suspension = 0.0)
        {
            var p = Module.CreateRoomParameters();
            p.Length = 10.0;
            p.Width = 10.0;
            p.Height = 3.0;
            p.WorkplaneHeight = 0.85;
            p.SuspensionHeight = suspension;
            p.ReflectionCeiling = 0.7;
            p.ReflectionWalls = 0.5;
            p.ReflectionWorkplane = 0.2;
            p.ReflectionFrieze = 0.5;
            return p;
        }

        private static T Left<T>(ErrorHandling.Public.IEither<T, string> either)
        {
            // The error branch throws, so an unexpected error fails the test and carries the
            // library's message.
            return either.Case(value => value, error => throw new Xunit.Sdk.XunitException(error));
        }

        private static string Right<T>(ErrorHandling.Public.IEither<T, string> either)
        {
            // A success maps to null, which no expected error text equals.
            return either.Case(value => null, error => error);
        }

        private static IUtilizationCalculator Calculator(IList<IPhotometryData> data, IRoomParams p = null)
        {
            // A fresh default is built on each call; the parameters are mutable and several tests
            // change them.
            p = p ?? RoomParams();
            var arrangement = Left(Module.CreateFieldArrangement(Module.CreateFieldArrangementParameters(p), 4, 4));
            return Module.CreateUtilizationCalculator(Left(Module.CreateRoom(p)), arrangement, data);
        }

        private static IUtilizationGridResult Existing(IRoomParams p = null)
        {
            return Left(Calculator(new[] { Downlight }, p).GetIlluminanceForExistingArrangement(0.8));
        }

        [Fact]
        public void IlluminanceOfAnExistingArrangement()
        {
            var result = Existing();

            // 16 luminaires of 4000 lm on 100 m², of which a direct luminaire brings most down.
            Assert.InRange(result.IlluminanceNewValue, 0.6 * 640.0, 640.0);
            // The maintenance value is the new value times the 0.8 passed in.
            Assert.Equal(0.8 * result.IlluminanceNewValue, result.IlluminanceMaintenanceValue, 9);
            Assert.Equal(16, result.Arrangement.LuminaireCount);
        }

        [Fact]
        public void FluxCodeInputAndSeveralDistributionsGiveTheSameIlluminance()
        {
            var single = Existing();
            var p = RoomParams();
            var arrangement = Left(Module.CreateFieldArrangement(Module.CreateFieldArrangementParameters(p), 4, 4));
            // The flux code comes from the same downlight, and the FluxCodeLeo repeats its 0.6 m
            // body, zero height and 5000 lm lamp, so both inputs must agree.
            var code = Module.CreateCieCalculator().GetFluxCode(Downlight, 0.0);
            var fromCode = Left(Module.CreateUtilizationCalculator(Left(Module.CreateRoom(p)), arrangement,
                new List<FluxCodeLeo> { new FluxCodeLeo(0.6, 0.6, 0.0, 5000.0, code) }).GetIlluminanceForExistingArrangement(0.8));
            // Two distributions add at every position, which doubles the illuminance.
            var two = Left(Calculator(new[] { Downlight, Downlight }).GetIlluminanceForExistingArrangement(0.8));

            Assert.Equal(single.IlluminanceNewValue, fromCode.IlluminanceNewValue, 6);
            Assert.Equal(2.0 * single.IlluminanceMaintenanceValue, two.IlluminanceMaintenanceValue, 6);
        }

        [Fact]
        public void SuggestionIsTheSmallestLayoutThatReachesTheTarget()
        {
            // The suggestion must reach 500 lx maintained with a square grid.
            var result = Left(Calculator(new[] { Downlight }).GetSuggestedArrangementForIlluminance(500.0, 0.8));
            var arrangement = result.Arrangement;

            Assert.True(result.IlluminanceMaintenanceValue >= 500.0);
            Assert.Equal(arrangement.LuminaireCountInLength, arrangement.LuminaireCountInWidth);
            var smaller = Left(Module.CreateFieldArrangement(Module.CreateFieldArrangementParameters(RoomParams()),
                arrangement.LuminaireCountInLength - 1, arrangement.LuminaireCountInWidth - 1));
            var smallerResult = Left(Module.CreateUtilizationCalculator(Left(Module.CreateRoom(RoomParams())), smaller, Downlight)
                .GetIlluminanceForExistingArrangement(0.8));
            // One row and one column fewer must fall short, so the next smaller square grid does
            // not suffice.
            Assert.True(smallerResult.IlluminanceMaintenanceValue < 500.0);
        }

        [Fact]
        public void InvalidValuesReturnTheirErrorText()
        {
            var calculator = Calculator(new[] { Downlight });
            Assert.Equal("Maintenance factor should not be negative or zero.", Right(calculator.GetIlluminanceForExistingArrangement(0.0)));
            Assert.Equal("Target illuminance should not be negative or zero.", Right(calculator.GetSuggestedArrangementForIlluminance(0.0, 0.8)));

            var p = RoomParams();
            p.Width = 0.0;
            Assert.Equal("Room width must be greater than zero.", Right(Module.CreateRoom(p)));
            // 0.85 + 2.2 = 3.05 m, which exceeds the 3 m room height.
            p = RoomParams(suspension: 2.2);
            Assert.Equal("Workplane height plus suspension height must be below the room height.", Right(Module.CreateRoom(p)));
            p = RoomParams();
            p.ReflectionWalls = 1.2;
            Assert.Equal("Wall reflectance must lie between 0 and 1.", Right(Module.CreateRoom(p)));

            var fp = Module.CreateFieldArrangementParameters(RoomParams());
            // Called without counts, the arrangement is refused for its count; with 2 × 2 below,
            // the zero length is the error reported.
            Assert.Equal("Luminaire count in length must be at least 1.", Right(Module.CreateFieldArrangement(fp)));
            fp.ArrangementLength = 0.0;
            Assert.Equal("Arrangement length must be greater than zero.", Right(Module.CreateFieldArrangement(fp, 2, 2)));

            var arrangement = Left(Module.CreateFieldArrangement(Module.CreateFieldArrangementParameters(RoomParams()), 2, 2));
            // The FluxCodeLeo's 3.0 against the 3.0 passed to GetLeoHeight leaves no room for the
            // luminaires below.
            Assert.Equal("The luminaires do not fit below the room height.",
                Right(arrangement.GetLeoHeight(3.0, new List<FluxCodeLeo> { new FluxCodeLeo(0.6, 0.6, 3.0, 1000.0, default(FluxCode)) })));
        }

        [Fact]
        public void FriezeCountsOnlyWithASuspension()
        {
            var p = RoomParams();
            var hanging = RoomParams(suspension: 0.5);
            var baseline = Existing(p).IlluminanceNewValue;
            var hangingBaseline = Existing(hanging).IlluminanceNewValue;
            p.ReflectionFrieze = 0.1;
            hanging.ReflectionFrieze = 0.1;

            // Without suspension the frieze reflectance changes nothing to nine decimals; with a
            // 0.5 m suspension, lowering it from 0.5 to 0.1 moves the illuminance.
            Assert.Equal(baseline, Existing(p).IlluminanceNewValue, 9);
            Assert.NotEqual(hangingBaseline, Existing(hanging).IlluminanceNewValue, 3);
        }

        [Fact]
        public void FloorCavityOnTheFloorHasTheFloorReflectance()
        {
            var p = RoomParams();
            p.WorkplaneHeight = 0.0;
            // With the workplane on the floor the cavity has no depth, so the effective
            // reflectance is the 0.2 workplane value; at 0.85 m it differs.
            Assert.Equal(0.2, UtilizationCalcMethod.GetEffectiveFloorCavityReflectance(Left(Module.CreateRoom(p))), 3);
            Assert.NotEqual(0.2, UtilizationCalcMethod.GetEffectiveFloorCavityReflectance(Left(Module.CreateRoom(RoomParams()))), 3);
        }

        [Fact]
        public void FitCheckPerBorder()
        {
            var p = Module.CreateFieldArrangementParameters(RoomParams());
            // A 3.0 × 0.6 m luminaire in a 4 × 4 grid over 10 m: the 2.5 m spacing puts the first
            // centre 1.25 m from each wall. Half the length, 1.5 m, crosses the X wall; half the
            // width, 0.3 m, fits in Y.
            p.LuminaireLength = 3.0;
            p.LuminaireWidth = 0.6;
            var room = Left(Module.CreateRoom(RoomParams()));
            // The first luminaire stands 1.25 m from each wall.
            var arrangement = Left(Module.CreateFieldArrangement(p, 4, 4));
            // DoesArrangementFitInRoom takes room and arrangement as arguments, so the rotated
            // grid can be checked with this same calculator.
            var calculator = Module.CreateUtilizationCalculator(room, arrangement, Downlight);

            Assert.False(calculator.DoesArrangementFitInRoom(room, arrangement, Border.Xonly));
            Assert.True(calculator.DoesArrangementFitInRoom(room, arrangement, Border.Yonly));
            // Without a border argument both directions are checked, so the X overlap makes the
            // whole check fail.
            Assert.False(calculator.DoesArrangementFitInRoom(room, arrangement));
            // Turning the luminaire by 90° swaps length and width, so the outcomes per border swap
            // too.
            p.LuminaireRotationInDegree = 90.0;
            var rotated = Left(Module.CreateFieldArrangement(p, 4, 4));
            Assert.True(calculator.DoesArrangementFitInRoom(room, rotated, Border.Xonly));
            Assert.False(calculator.DoesArrangementFitInRoom(room, rotated, Border.Yonly));
        }
    }
}
