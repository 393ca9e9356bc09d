using System;
using System.Collections.Generic;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    /// <summary>
    /// New and maintained illuminance on the workplane, summed over the luminaires.
    /// </summary>
    internal struct IlluminanceResultPair
    {
        public IlluminanceResultPair(double newValue, double maintenanceValue)
        {
            NewValue = newValue;
            MaintenanceValue = maintenanceValue;
        }

        public double NewValue { get; }
        public double MaintenanceValue { get; }
    }

    /// <summary>
    /// Illuminance of a field arrangement by the utilization method of IEC 60734.
    /// </summary>
    internal class ArrangementCalculator
    {
        // The most luminaires in length that a suggestion tries.
        private const int MaxCountInLength = 100;

        private readonly IRoom _room;
        private readonly IFieldArrangement _arrangement;
        private readonly List<UtilizationLeo> _leos;
        private IlluminanceResultPair _results;

        public ArrangementCalculator(IRoom room, IFieldArrangement arrangement, List<UtilizationLeo> leos)
        {
            // The workplane takes the reflectance of the cavity below it.
            _room = new FloorCavityRoom(room);
            _arrangement = arrangement;
            _leos = leos;
        }

        public void RunForArrangement()
        {
            _results = Calculate();
        }

        /// <summary>
        /// Lays the arrangement out with 1, 2, ... luminaires in length, and in width as many as keep
        /// the spacing about square, until the maintained value reaches the target.
        /// </summary>
        public void RunForSuggestion(double target)
        {
            var field = (FieldArrangement)_arrangement;
            for (var n = 1; n <= MaxCountInLength; n++)
            {
                var countInWidth = Math.Max(1, (n * field.ArrangementWidth / field.ArrangementLength).ToInt());
                field.Layout(n, countInWidth);
                _results = Calculate();
                if (_results.MaintenanceValue >= target)
                {
                    return;
                }
            }
        }

        public IlluminanceResultPair GetResults()
        {
            return _results;
        }

        private IlluminanceResultPair Calculate()
        {
            double newValue = 0.0, maintenanceValue = 0.0;
            foreach (var leo in _leos)
            {
                newValue += GetIlluminance(leo.FluxesNew);
                maintenanceValue += GetIlluminance(leo.FluxesMultipliedWithMf);
            }

            return new IlluminanceResultPair(newValue, maintenanceValue);
        }

        private double GetIlluminance(CieFluxes fluxes)
        {
            var count = _arrangement.LuminaireCount;
            var df4 = UtilizationCalcMethod.GetDirectFluxOnWorkplane(_room, _arrangement, fluxes, count);
            return _room.GetSuspensionRatio().IsZero()
                ? UtilizationCalcMethod.GetTotalFluxOnWpWhenSuspensionIsZero(_room, fluxes, df4, count)
                : UtilizationCalcMethod.GetTotalFluxOnWpWhenSuspensionIsNotZero(_room, fluxes, df4, count);
        }
    }

    /// <summary>
    /// The room seen from above the workplane: the workplane takes the effective reflectance of the
    /// cavity below it.
    /// </summary>
    internal class FloorCavityRoom : IRoom
    {
        private readonly IRoom _room;

        public FloorCavityRoom(IRoom room)
        {
            _room = room;
            ReflectionWorkplane = UtilizationCalcMethod.GetEffectiveFloorCavityReflectance(room);
        }

        public double Length => _room.Length;
        public double Width => _room.Width;
        public double Height => _room.Height;
        public double WorkplaneHeight => _room.WorkplaneHeight;
        public double SuspensionHeight => _room.SuspensionHeight;
        public double ReflectionCeiling => _room.ReflectionCeiling;
        public double ReflectionWalls => _room.ReflectionWalls;
        public double ReflectionWorkplane { get; }
        public double ReflectionFrieze => _room.ReflectionFrieze;
        public double Area => _room.Area;
        public double HeightBetweenWpAndSuspension => _room.HeightBetweenWpAndSuspension;

        public double GetCie52RoomIndex()
        {
            return _room.GetCie52RoomIndex();
        }

        public double GetSuspensionRatio()
        {
            return _room.GetSuspensionRatio();
        }
    }
}
