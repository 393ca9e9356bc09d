/*
 * Computes emergency-lighting spacing distances from luminaire photometry. For a mounting height
 * it searches for the largest luminaire-to-luminaire or wall-to-luminaire distance at which floor
 * illuminance on the centre line stays above the input minimum and within the allowed diversity.
 * For escape routes it also checks a line at a quarter of the route width. Photometry is
 * registered through AddPhotometryData. Each public calculation first runs
 * CheckLeosForSubdividing, which splits long luminaires into point sources, then calls
 * CalculateDistance, which grows a trial distance in shrinking steps and tests each one with
 * CheckDistance. Point illuminance sums every registered entry by the inverse-square law. A
 * separate grid path sizes anti-panic distances by bisecting a four-luminaire grid.
 */
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core;
using Landeno.PhotometrySuite.Core.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.DataInterface.Enums;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Analytics.LG12
{
    /// <summary>
    /// Mutable state is shared across calls: the photometry list, rewritten in place by
    /// CheckLeosForSubdividing, and _isEscapeRoute, which each public calculation sets before
    /// searching. Overlapping calls on one instance would share both.
    /// </summary>
    internal class EmergencySpacingTableMethod : IEmergencySpacingTableMethod
    {
        #region Descendants
        /// <summary>
        /// Search cursor for CalculateDistance. Continue advances by Step while Step is above
        /// MIN_STEP. DecStep falls back to the last distance before the failing one and divides
        /// Step by ten, so the search ends at the last passing distance.
        /// </summary>
        private struct Distance
        {
            #region Constants
            /// <summary>
            /// Lower bound on the step. Starting from 1.0 and dividing by ten, the steps run 1,
            /// 0.1, 0.01 and so on until Continue stops.
            /// </summary>
            const double MIN_STEP = 0.001;
            #endregion

            #region DataMembers
            private double Step { get; set; }
            public double CurrentDistance { get; set; }
            private double PrevDistance { get; set; }
            #endregion

            #region Design
            public Distance(double startStep) : this()
            {
                Step = startStep;
                CurrentDistance = 0d;
                PrevDistance = 0d;
            }
            #endregion

            #region Methods
            /// <summary>
            /// PrevDistance is saved before advancing, so DecStep can undo exactly one step. Step
            /// only shrinks in DecStep, so the loop can only end right after a failed check has
            /// been rolled back.
            /// </summary>
            public bool Continue() // checks if a certain step is bigger than the MIN_STEP and tries finding best distance
            {
                var result = Step > MIN_STEP;
                if (result)
                {
                    PrevDistance = CurrentDistance;
                    CurrentDistance += Step;
                }
                return result;
            }

            /// <summary>
            /// The distance restored here is either the start value 0 or the last distance that
            /// passed CheckDistance, so finer steps resume from a known-good point.
            /// </summary>
            public void DecStep() // refines accuracy by decreasing factor by 10. eg: step of 0.1 -> 0.01
            {
                Step /= 10;
                CurrentDistance = PrevDistance;
            }
            #endregion
        }

        /// <summary>
        /// Tracks the running minimum and maximum of the illuminance samples of one trial distance.
        /// UpdateAndTest fails as soon as Min/Max drops below 1/Limit. For example, with Limit 40,
        /// a minimum of 0.5 and a maximum of 25 give 0.02 &lt; 0.025, so the test fails.
        /// </summary>
        private struct Diversity
        {
            #region DataMembers
            private double Min { get; set; }
            private double Max { get; set; }
            private double Limit { get; set; }
            #endregion

            #region Design
            public Diversity(double limit) : this()
            {
                Limit = limit;
                // The extreme start values make the first sample set both Min and Max, giving a
                // ratio of 1.
                Max = double.MinValue;
                Min = double.MaxValue;
            }
            #endregion

            #region Methods
            // return false if Difference between minimum value and maximum is higher than MaxDiversity
            public bool UpdateAndTest(double illuminance)
            {
                Min = Math.Min(illuminance, Min);
                Max = Math.Max(illuminance, Max);
                // If every sample so far is 0, Min/Max is NaN, the comparison is false and the
                // test passes. CheckDistance tests EMinCenterLine before calling this.
                if (Min / Max < 1d / Limit)
                {
                    return false;
                }

                return true;
            }
            #endregion
        }
        #endregion

        #region DataMembers
        // Mounting heights of the spacing table in m.
        private static readonly double[] TableHeights = { 2.0, 2.5, 3.0, 4.0, 5.0, 6.0 };
        /// <summary>
        /// Set to true by CalculateEntry and the escape-route CalculateDistance, and to false by
        /// CalculateAntiPanicDistances. CheckDistance reads it to decide whether the quarter-width
        /// row is also tested.
        /// </summary>
        private bool _isEscapeRoute;
        /// <summary>
        /// Each entry contributes to every illuminance point, and their contributions are summed.
        /// The list is empty until AddPhotometryData is called, and TryGetSpacingTable refuses to
        /// work while it is empty.
        /// </summary>
        private readonly List<PhotometryDataInfo> _photometryDataInfos = new List<PhotometryDataInfo>();
        #endregion

        #region Properties
        public SpacingTableInputParams InputParams { get; }
        #endregion

        #region Design
        public EmergencySpacingTableMethod(SpacingTableInputParams inputParams)
        {
            _isEscapeRoute = false;
            InputParams = inputParams;
        }

        /// <summary>
        /// Convenience constructors that register photometry after the base constructor has set
        /// InputParams.
        /// </summary>
        public EmergencySpacingTableMethod(SpacingTableInputParams inputParams, IPhotometryData photometryData)
            : this(inputParams) => AddPhotometryData(photometryData);

        public EmergencySpacingTableMethod(SpacingTableInputParams inputParams, IList<IPhotometryData> photometryDataList)
            : this(inputParams) => AddPhotometryData(photometryDataList);
        #endregion

        #region Methods
        public void AddPhotometryData(IPhotometryData photometryData)
        {
            // A null single entry is skipped rather than stored.
            if (photometryData != null)
            {
                _photometryDataInfos.Add(new PhotometryDataInfo(photometryData));
            }
        }

        /// <summary>
        /// Every item is added as given, without the null check of the single-item overload.
        /// </summary>
        public void AddPhotometryData(IList<IPhotometryData> photometryDataList)
        {
            foreach (var item in photometryDataList)
            {
                _photometryDataInfos.Add(new PhotometryDataInfo(item));
            }
        }

        public bool TryGetSpacingTable(out List<SpacingTableEntry> spacingTable)
        {
            spacingTable = new List<SpacingTableEntry>();
            // With no photometry the out list stays empty and false is returned.
            if (!_photometryDataInfos.Any())
            {
                return false;
            }

            // One entry per table height, in TableHeights order, so a successful table has six
            // entries.
            spacingTable.AddRange(TableHeights.Select(CalculateEntry));
            return true;
        }

        /// <summary>
        /// The table's heights for the high diversity, then for the low one. InputParams stay as
        /// they are.
        /// </summary>
        public bool TryGetSpacingTable(out List<SpacingTableEntry> spacingTable, long highDiversity, long lowDiversity)
        {
            spacingTable = new List<SpacingTableEntry>();
            // Two passes: six entries for the high diversity, then six for the low one, twelve in
            // all.
            foreach (var diversity in new[] { highDiversity, lowDiversity })
            {
                var inputParams = InputParams;
                inputParams.MaxDiversity = diversity;
                // The helper instance gets its own list holding the same photometry entries, so
                // its subdivision results are written to that list.
                var method = new EmergencySpacingTableMethod(inputParams);
                method._photometryDataInfos.AddRange(_photometryDataInfos);
                if (!method.TryGetSpacingTable(out var table))
                {
                    // The helper fails only when no photometry is registered. That already shows
                    // on the first pass, so spacingTable is left empty.
                    return false;
                }

                spacingTable.AddRange(table);
            }

            return true;
        }

        public SpacingTableEntry CalculateEntry(double lightPointHeight)
        {
            SpacingTableEntry entry = default(SpacingTableEntry);
            // Selects escape-route mode, so every distance below is also checked at a quarter of
            // the route width.
            _isEscapeRoute = true;
            // Subdivision counts depend on the height, so they must be refreshed before any
            // distance for this height is searched.
            CheckLeosForSubdividing(lightPointHeight);

            // A negative angle makes GetIlluminance drop that luminaire, so -1 models a wall on
            // that side. It also switches CheckDistance to 20 samples over the full span.
            entry.DistanceAxialAxial = CalculateDistance(lightPointHeight, 90, 270); // axial
            entry.DistanceAxialWall = CalculateDistance(lightPointHeight, 90, -1); // wall
            // The angle difference 270 - 0 exceeds 180, so this pair is sampled over the whole
            // span instead of half of it.
            entry.DistanceTransverseAxial = CalculateDistance(lightPointHeight, 0, 270); // axial
            entry.DistanceTransverseTransverse = CalculateDistance(lightPointHeight, 0, 180); // transverse
            entry.DistanceWallTransverse = CalculateDistance(lightPointHeight, 0, -1); // wall

            return entry;
        }

        public SpacingEscapeRoute CalculateDistance(double lightPointHeight, double cAngleInDeg)
        {
            _isEscapeRoute = true;
            SpacingEscapeRoute escapeRoute = default(SpacingEscapeRoute);
            CheckLeosForSubdividing(lightPointHeight);

            // The C-plane opposite the requested one, for example 90 → 270 and 270 → 450 → 90.
            double gamma = NormalizeAngle(cAngleInDeg + 180);
            // The wall distance uses only the luminaire facing back along the opposite plane.
            escapeRoute.DistanceWallToLuminaire = CalculateDistance(lightPointHeight, gamma, -1); // Wall to Lum.
            // The left luminaire is seen in the requested plane and the right one in the opposite
            // plane, with sampling over half the span.
            escapeRoute.DistanceLuminaireToLuminaire = CalculateDistance(lightPointHeight, cAngleInDeg, gamma); // Lum. to Lum. 

            return escapeRoute;
        }

        public SpacingAntiPanic CalculateAntiPanicDistances(double lightPointHeight, double cAngleInDeg)
        {
            // Anti-panic mode skips the quarter-width row in CheckDistance.
            _isEscapeRoute = false;
            SpacingAntiPanic antiPanic = default(SpacingAntiPanic);
            CheckLeosForSubdividing(lightPointHeight);

            double sBorderTransverse1, sBorderAxial1,
                    stBorder1, stTransverse1,
                    saBorder1, saAxial1;

            // Three wall distances are taken along the diagonal (+135), opposite (+180) and
            // perpendicular (+90) planes.
            double deg = NormalizeAngle(cAngleInDeg + 135);
            sBorderTransverse1 = CalculateDistance(lightPointHeight, deg, -1d); // Wall1
            deg = NormalizeAngle(cAngleInDeg + 180);
            stBorder1 = CalculateDistance(lightPointHeight, deg, -1d); // Wall
            deg = NormalizeAngle(cAngleInDeg + 90);
            sBorderAxial1 = CalculateDistance(lightPointHeight, deg, -1d); // Wall2

            // 0.785398 rad is about 45°, so the diagonal distance is projected onto one side. A
            // diagonal of 4.0 m gives about 2.83 m.
            double inBetween = Math.Sin(0.785398) * sBorderTransverse1;
            // If the projected diagonal is shorter than the straight wall distance, it bounds both
            // border values. Otherwise the straight transverse and perpendicular results are used.
            if (inBetween < stBorder1)
            {
                antiPanic.DistanceBorderTransverse = inBetween;
                antiPanic.DistanceBorderAxial = inBetween;
            }
            else
            {
                antiPanic.DistanceBorderTransverse = stBorder1;
                antiPanic.DistanceBorderAxial = sBorderAxial1;
            }

            deg = NormalizeAngle(cAngleInDeg + 180);
            // Straight luminaire pair in the requested plane and its opposite.
            stTransverse1 = CalculateDistance(lightPointHeight, cAngleInDeg, deg); //Lum. to Lum. Transverse
            deg = NormalizeAngle(cAngleInDeg + 45);
            double deg2 = NormalizeAngle(cAngleInDeg + 135);
            // Diagonal pair (+45 and +135), projected by sin 45° and compared with the straight
            // result. The smaller one is kept.
            sBorderTransverse1 = CalculateDistance(lightPointHeight, deg, deg2); // Lum. to Lum. Diagonal

            inBetween = Math.Sin(0.785398) * sBorderTransverse1;
            antiPanic.DistanceTransverseTransverse = inBetween < stTransverse1 ? inBetween : stTransverse1;

            deg = NormalizeAngle(cAngleInDeg + 90);
            deg2 = NormalizeAngle(cAngleInDeg + 270);
            // Axial pair (+90 and +270). The next pair (+225 and +135) gives a diagonal that is
            // projected and compared in the same way.
            saAxial1 = CalculateDistance(lightPointHeight, deg, deg2); // Lum. to Lum. Axial
            deg = NormalizeAngle(cAngleInDeg + 225);
            deg2 = NormalizeAngle(cAngleInDeg + 135);
            saBorder1 = CalculateDistance(lightPointHeight, deg, deg2); // Lum. to Lum. Transverse

            inBetween = Math.Sin(0.785398) * saBorder1;
            antiPanic.DistanceAxialAxial = inBetween < saAxial1 ? inBetween : saAxial1;

            return antiPanic;
        }

        public SpacingAntiPanic CalculateAntiPanicDistancesAlternativeLuminaireLuminaireDistances(double lightPointHeight)
        {
            // The analytic anti-panic result is the base. Only its axial and transverse
            // luminaire-luminaire distances are replaced by the grid search below.
            var antiPanic = CalculateAntiPanicDistances(lightPointHeight, 0);
            bool thresholdMet = false;
            bool firstTry = true;
            double[] aboveTarget = null, belowTarget = null;
            // The first pass starts with a 50 m × 50 m area and 500 points per side, about ten
            // points per metre.
            double xDim = 50, yDim = 50;
            int countX = 500, countY = 500;
            // Only the first registered photometry entry is used here. First throws if none is
            // registered.
            var photometryData = _photometryDataInfos.First().PhotometryData;
            var lightDistribution = photometryData.Calculations;
            // Relative photometry is scaled by its total flux over the reference flux; absolute
            // photometry is used as is.
            double normIntensDiv = photometryData.IsAbsolutePhotometry ? 1.0 : lightDistribution.IntegratedFluxes.Sum / Std.ReferenceFlux;

            while (!thresholdMet)
            {
                // Each pass rebuilds the four corner luminaires and their grids for the current
                // area size and point counts.
                var coordSys = SetupCoordinateSystems(countX, countY, xDim, yDim, lightPointHeight);
                var grids = SetupCalculationGrids(countX, countY, xDim, yDim);
                CreateIlluminanceGrid(grids[0], coordSys[0], lightDistribution, normIntensDiv);

                Parallel.Invoke(() => CreateIlluminanceGrid(grids[0], coordSys[0], lightDistribution, normIntensDiv),
                                () => CreateIlluminanceGrid(grids[1], coordSys[1], lightDistribution, normIntensDiv),
                                () => CreateIlluminanceGrid(grids[2], coordSys[2], lightDistribution, normIntensDiv),
                                () => CreateIlluminanceGrid(grids[3], coordSys[3], lightDistribution, normIntensDiv));

                // The first pass only sets the area from the passing boundary points. thresholdMet
                // stays false, so at least one bisection pass follows.
                if (firstTry)
                {
                    CalculationBoundaryIsWithinThreshold(grids, countX, countY, ref xDim, ref yDim);
                    firstTry = false;
                }
                else
                {
                    bool isEveryValueAboveThreshold = IsEachValueAboveThreshold(grids);
                    thresholdMet = SuccessiveApproximation(isEveryValueAboveThreshold, ref aboveTarget, ref belowTarget, ref xDim, ref yDim);
                    // Point counts follow the new area, at about ten points per metre.
                    countX = xDim.ToInt() * 10;
                    countY = yDim.ToInt() * 10;
                }
            }

            // A margin of 2 % of the larger passing size is taken off both results. For example,
            // belowTarget {10.0, 8.0} gives d = 0.2, a transverse distance of 9.8 and an axial
            // distance of 7.8. belowTarget is set here because the loop only ends once it exists.
            double d = belowTarget[0] > belowTarget[1] ? belowTarget[0] * 0.02 : belowTarget[1] * 0.02;
            antiPanic.DistanceAxialAxial = Math.Round(belowTarget[1] - d, 1, MidpointRounding.AwayFromZero);
            antiPanic.DistanceTransverseTransverse = Math.Round(belowTarget[0] - d, 1, MidpointRounding.AwayFromZero);
            return antiPanic;
        }

        // The coordinate system for upward calculations. The upper right corner coincides with the center of the measurement room.
        internal CoordSys3D[] SetupCoordinateSystems(int xCount, int yCount, double xLength, double yLength, double lightPointHeight)
        {
            // Points per metre, so 2.0/stepX is two grid spacings. For example, xLength 50 with
            // xCount 500 gives stepX 10, p1.X = 0.2 and p2.X = 49.8.
            double stepX = xCount / xLength, stepY = yCount / yLength;

            Vector3D xAxis = new Vector3D(-90, 1, 0);
            // All four systems share these axes, with Z pointing down. Only their origins differ,
            // one near each corner of the area at the light-point height.
            Vector3D zAxis = new Vector3D(0, 0, -1);

            Vector3D p1 = Vector3D.Zero;
            p1.X = 2.0 / stepX;
            p1.Y = 2.0 / stepY;
            p1.Z = lightPointHeight;

            Vector3D p2 = Vector3D.Zero;
            p2.X = xLength - 2.0 / stepX;
            p2.Y = 2.0 / stepY;
            p2.Z = lightPointHeight;

            Vector3D p3 = Vector3D.Zero;
            p3.X = 2.0 / stepX;
            // The upper two corners are inset by one grid spacing in y; the lower ones by two.
            p3.Y = yLength - 1.0 / stepY;
            p3.Z = lightPointHeight;

            Vector3D p4 = Vector3D.Zero;
            p4.X = xLength - 2.0 / stepX;
            p4.Y = yLength - 1.0 / stepY;
            p4.Z = lightPointHeight;

            var coordSys1 = new CoordSys3D(p1, xAxis, xAxis % zAxis, zAxis);
            var coordSys2 = new CoordSys3D(p2, xAxis, xAxis % zAxis, zAxis);
            var coordSys3 = new CoordSys3D(p3, xAxis, xAxis % zAxis, zAxis);
            var coordSys4 = new CoordSys3D(p4, xAxis, xAxis % zAxis, zAxis);

            return new CoordSys3D[] { coordSys1, coordSys2, coordSys3, coordSys4 };
        }

        // Creates the calculation grids. One for each quadrant. Essentially it's one grid with four times the count of grid points.
        // This is necessary due to how the luminaire's coordinate system works.
        internal ICalculationGrid[] SetupCalculationGrids(int xCount, int yCount, double xLength, double yLength)
        {
            // Four grids over the same points, one per luminaire, so values at the same index can
            // be added.
            var grid = Core.Module.CreateCalculationGrid(xLength, yLength, xCount, yCount);
            var grid2 = grid.DeepCopy();
            var grid3 = grid.DeepCopy();
            var grid4 = grid.DeepCopy();

            return new ICalculationGrid[] { grid, grid2, grid3, grid4 };
        }

        internal bool IsEachValueAboveThreshold(ICalculationGrid[] calculationGrids)
        {
            // At each point the four luminaire values are added and compared with EMinCenterLine.
            // The first point below it fails the whole grid.
            for (int i = 0; i < calculationGrids[0].Values.Length; ++i)
            {
                double sum = calculationGrids[0].Values[i] + calculationGrids[1].Values[i] + calculationGrids[2].Values[i] + calculationGrids[3].Values[i];
                if (sum < this.InputParams.EMinCenterLine)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Derives the starting area from the first pass by counting passing points along two
        /// edges, converting the counts to metres and doubling them.
        /// </summary>
        internal void CalculationBoundaryIsWithinThreshold(ICalculationGrid[] calculationGrids, int xCount, int yCount, ref double xLength, ref double yLength)
        {
            List<double> sums = new List<double>();
            var distX = calculationGrids.First().DistanceInX;
            var distY = calculationGrids.First().DistanceInY;

            List<double> passingX = new List<double>();
            List<double> passingY = new List<double>();

            for (int i = 0; i < calculationGrids[0].Values.Length; ++i)
            {
                double sum = calculationGrids[0].Values[i] + calculationGrids[1].Values[i] + calculationGrids[2].Values[i] + calculationGrids[3].Values[i];
                sums.Add(sum);
            }

            // The first xCount sums are tested for the x count.
            for (int i = 0; i < xCount; ++i)
            {
                if (sums[i] >= this.InputParams.EMinCenterLine)
                {
                    passingX.Add(sums[i]);
                }
            }
            // Every xCount-th sum, starting at index 0, is tested for the y count.
            for (int i = 0; i < sums.Count; i += xCount)
            {
                if (sums[i] >= this.InputParams.EMinCenterLine)
                {
                    passingY.Add(sums[i]);
                }
            }

            // The passing count times the grid spacing, rounded to 0.1 m and doubled. For example,
            // 37 points at 0.1 m give 3.7, and so 7.4.
            xLength = Math.Round(passingX.Count * distX, 1, MidpointRounding.AwayFromZero) * 2;
            yLength = Math.Round(passingY.Count * distY, 1, MidpointRounding.AwayFromZero) * 2;
        }

        /// <summary>
        /// Bisection between the smallest failing size (aboveTarget) and the largest passing size
        /// (belowTarget). It returns true once both brackets are 0.1 m wide or less.
        /// </summary>
        internal bool SuccessiveApproximation(bool allValuesAboveThreshold, ref double[] aboveTarget, ref double[] belowTarget, ref double xLength, ref double yLength)
        {
            if (!allValuesAboveThreshold)
            {
                // A failing size becomes the upper bound. Without a passing size yet the area is
                // halved; otherwise it moves to the midpoint. For example, above 20 and below 10
                // give 15.
                aboveTarget = new double[] { xLength, yLength };
                if (belowTarget == null)
                {
                    xLength = xLength / 2.0;
                    yLength = yLength / 2.0;
                }
                else
                {
                    xLength = Math.Round(aboveTarget[0] - (aboveTarget[0] - belowTarget[0]) / 2, 1, MidpointRounding.AwayFromZero);
                    yLength = Math.Round(aboveTarget[1] - (aboveTarget[1] - belowTarget[1]) / 2, 1, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // A passing size becomes the lower bound. Without a failing size yet, the upper
                // bound is set to double and the size stays unchanged, so the next pass moves
                // halfway toward that doubled bound.
                belowTarget = new double[] { xLength, yLength };
                if (aboveTarget == null)
                {
                    aboveTarget = new double[] { 2 * xLength, 2 * yLength };
                }
                else
                {
                    xLength = Math.Round(aboveTarget[0] - (aboveTarget[0] - xLength) / 2, 1, MidpointRounding.AwayFromZero);
                    yLength = Math.Round(aboveTarget[1] - (aboveTarget[1] - yLength) / 2, 1, MidpointRounding.AwayFromZero);
                }
            }

            // break if the two values are condensed enough
            if (belowTarget == null)
            {
                // Until some size has passed, the search cannot stop.
                return false;
            }

            var xDif = Math.Round(aboveTarget[0] - belowTarget[0], 1);
            var yDif = Math.Round(aboveTarget[1] - belowTarget[1], 1);

            // Both brackets must be within 0.1 m before the result is accepted.
            return xDif <= 0.1 && yDif <= 0.1;
        }

        /// <summary>
        /// Estimates the distance between two LEOs with current LIP height
        /// </summary>
        /// <param name="lightPointHeight">Distance from ground to center of the LightEmittingObject</param>
        /// <param name="cAngleLeoLeftInDeg">C-Angle of first LEO</param>
        /// <param name="cAngleLeoRightInDeg">C-Angle of second LEO</param>
        /// <returns>Distance between the two LEOs in meters</returns>
        private double CalculateDistance(double lightPointHeight, double cAngleLeoLeftInDeg, double cAngleLeoRightInDeg)
        {
            // For example, if distances up to 2.37 pass: 1 and 2 pass and 3 fails, so the search
            // falls back to 2; 2.1 to 2.3 pass and 2.4 fails, so it falls back to 2.3; then finer
            // steps continue from there. If even the first step fails, the search continues from
            // 0.
            Distance distance = new Distance(startStep: 1.0);

            while (distance.Continue())
            {
                if (!CheckDistance(lightPointHeight, distance.CurrentDistance, cAngleLeoLeftInDeg, cAngleLeoRightInDeg))
                {
                    distance.DecStep();
                }
            }

            return distance.CurrentDistance;
        }

        private bool CheckDistance(double lightPointHeight, double distanceBetweenLeos, double cAngleLeoLeftInDeg, double cAngleLeoRightInDeg)
        {
            Diversity diversity = new Diversity(InputParams.MaxDiversity);

            // Normal pairs are sampled at 11 points over half the span.
            uint stepCount = 10; // the amount of steps to check between each LuminaireLightingObject, scale on the smaller scale;
            double spanDivisor = 2; // scales stepCount on the bigger scale;
            // A wall (negative angle) or a wide angle pair samples 21 points over the full span
            // instead. For example, a distance of 6 gives points 0, 0.3, … 6.0 here, and 0, 0.3, …
            // 3.0 otherwise.
            if (cAngleLeoRightInDeg - cAngleLeoLeftInDeg > 180 || cAngleLeoLeftInDeg < 0 || cAngleLeoRightInDeg < 0)
            {
                stepCount = 20;
                spanDivisor = 1;
            }

            for (uint i = 0; i <= stepCount; i++)
            {
                double calcPointPosX = distanceBetweenLeos * i / (stepCount * spanDivisor);
                // if Calculation should be evaluated on another plane, or rather height, set calcPointPosY appropriatly here
                double calcPointPosY = 0;
                double illuminance = GetIlluminance(lightPointHeight, distanceBetweenLeos, calcPointPosX, calcPointPosY, cAngleLeoLeftInDeg, cAngleLeoRightInDeg);

                // Any centre-line point below the minimum rejects the distance, as does a
                // diversity failure after the running min/max update.
                if (illuminance < InputParams.EMinCenterLine)
                {
                    return false;
                }

                if (!diversity.UpdateAndTest(illuminance))
                {
                    return false;
                }
            }

            // Anti-panic checks end after the centre line.
            if (!_isEscapeRoute)
            {
                return true;
            }
            for (uint i = 0; i <= stepCount; i++)
            {
                double calcPointPosX = distanceBetweenLeos * i / (stepCount * spanDivisor);
                // if Calculation should be evaluated on another plane, or rather height, set calcPointPosY appropriatly here
                double calcPointPosY = InputParams.EscapeRouteWidth / 4.0;
                double illuminance = GetIlluminance(lightPointHeight, distanceBetweenLeos, calcPointPosX, calcPointPosY, cAngleLeoLeftInDeg, cAngleLeoRightInDeg);

                if (illuminance < InputParams.EMinHalfWidth)
                {
                    return false;
                }
            }

            return true;
        }

        // sets up PhotometryDataInfos and calculates NumSubdivisions
        private void CheckLeosForSubdividing(double lightPointHeight)
        {
            // A luminaire is split when its longest side exceeds 20 % of the height. For example,
            // 1500 mm at 3 m gives 1.5 > 0.6, floor(2.5) = 2 subdivisions, and so three parts.
            for (int i = 0; i < _photometryDataInfos.Count; i++)
            {
                var info = _photometryDataInfos[i];
                double maxDimension = Math.Max(info.Leo.Length, info.Leo.Width);
                // When length and width are equal, X is chosen.
                info.IdxMaxDimension = maxDimension.Equals(info.Leo.Length)
                                        ? PhotometryDataInfo.Dimension.X
                                        : PhotometryDataInfo.Dimension.Y;

                maxDimension /= 1000.0; // convert from mm to m
                double threshold = lightPointHeight * 0.2;
                // A threshold of zero or less, from a height of zero or less, gives no
                // subdivision.
                if (maxDimension > threshold && threshold > 0)
                {
                    info.NumSubdivisions = (int)Math.Floor(maxDimension / threshold);
                }
                else
                {
                    info.NumSubdivisions = 0;
                }

                // The updated entry is stored back so later illuminance calls read the new counts.
                _photometryDataInfos[i] = info;
            }
        }

        private double GetIlluminance(double lightPointHeight, double distanceBetweenLeos, double calcPointPosX, double calcPointPosY, double cAngleLeoLeftInDeg, double cAngleLeoRightInDeg)
        {
            // The left luminaire sits at the origin and the right one at the trial distance on x,
            // both at the height. Calculation points lie on the floor plane z = 0.
            Vector3D lightPointPositionLeft = new Vector3D(0, 0, lightPointHeight);
            Vector3D lightPointPositionRight = new Vector3D(distanceBetweenLeos, 0, lightPointHeight);
            Vector3D calcPoint = new Vector3D(calcPointPosX, calcPointPosY, 0);

            // A negative C-angle means no luminaire on that side, so it adds nothing.
            double illuminanceLeft = cAngleLeoLeftInDeg < 0 ? 0 : GetIlluminance(lightPointPositionLeft, calcPoint, cAngleLeoLeftInDeg);
            double illuminanceRight = cAngleLeoRightInDeg < 0 ? 0 : GetIlluminance(lightPointPositionRight, calcPoint, cAngleLeoRightInDeg);

            return illuminanceLeft + illuminanceRight;
        }

        private double GetIlluminance(Vector3D lightPointPosition, Vector3D calcPoint, double cAngleInDeg)
        {
            double illuminance = 0;

            foreach (var info in _photometryDataInfos)
            {
                // Entries without subdivisions are treated as one point source; otherwise their
                // flux is spread over several points.
                if (info.NumSubdivisions == 0)
                {
                    illuminance += CalculateIlluminance(info, lightPointPosition, calcPoint, cAngleInDeg);
                }
                else
                {
                    illuminance += CalculateIlluminanceSubdivided(info, lightPointPosition, calcPoint, cAngleInDeg);
                }
            }

            return illuminance;
        }

        private double CalculateIlluminance(PhotometryDataInfo photometryDataInfo, Vector3D lightPointPosition, Vector3D calcPoint, double cAngleInDeg)
        {
            CalcGAngleAndDistance(lightPointPosition, calcPoint, out double gAngleInRad, out double distance);
            double offsetInRad = GetAzimuthOffsetInRad(lightPointPosition, calcPoint);
            // The luminaire's C-angle is turned by the horizontal angle toward the point.
            cAngleInDeg = NormalizeAngle(cAngleInDeg + offsetInRad.ToDegree());

            double luminaireFlux = photometryDataInfo.PhotometryData.Calculations.IntegratedFluxes.Sum;

            return PhotometryInverseSquareLaw(photometryDataInfo, distance, cAngleInDeg, gAngleInRad, luminaireFlux);
        }

        private double CalculateIlluminanceSubdivided(PhotometryDataInfo photometryDataInfo, Vector3D lightPointPosition, Vector3D calcPoint, double cAngleInDeg)
        {
            double offsetInRad = GetAzimuthOffsetInRad(lightPointPosition, calcPoint);
            // Angle used to lay the subdivision points along the luminaire's long side.
            double rotateToLeoCoordSystemInRad = NormalizeAngle(cAngleInDeg + offsetInRad.ToDegree()).ToRadian();

            double maxDimension = photometryDataInfo.IdxMaxDimension == PhotometryDataInfo.Dimension.X ? photometryDataInfo.Leo.Length
                                                                                                        : photometryDataInfo.Leo.Width;
            maxDimension /= 1000.0; // convert from mm to m

            // offset of the luminaire's first end from its own light point, along the longest side
            double startPosition = -(maxDimension / 2.0);
            // NumSubdivisions + 1 equal parts, each carrying an equal share of the flux. Part
            // centres lie at -L/2 + step/2 + i·step. For example, L = 1.5 m with 2 subdivisions
            // gives a step of 0.5 and centres at -0.5, 0 and 0.5.
            double stepSize = maxDimension / (photometryDataInfo.NumSubdivisions + 1);
            double luminaireFluxPart = photometryDataInfo.PhotometryData.Calculations.IntegratedFluxes.Sum / (photometryDataInfo.NumSubdivisions + 1);
            double illuminance = 0;

            for (uint i = 0; i <= photometryDataInfo.NumSubdivisions; i++)
            {
                double advanceDistance = i == 0 ? stepSize / 2.0 : stepSize;
                startPosition += advanceDistance;
                var mySubdivision = new Vector3D(lightPointPosition);

                // conversion from polar form of height from start point
                // and apply to correct coordinate, depending on which side the data is rotated
                var x = Math.Cos(rotateToLeoCoordSystemInRad) * startPosition;
                // The offset along the long side is projected with the rotation angle. x and y are
                // swapped when the long side is Y.
                var y = -Math.Sin(rotateToLeoCoordSystemInRad) * startPosition;
                if (photometryDataInfo.IdxMaxDimension == PhotometryDataInfo.Dimension.X)
                {
                    mySubdivision[0] += x;
                    mySubdivision[1] += y;
                }
                else
                {
                    mySubdivision[0] += y;
                    mySubdivision[1] += x;
                }

                CalcGAngleAndDistance(mySubdivision, calcPoint, out double gAngleInRad, out double distance);
                double xChange = Math.Abs(calcPoint.X - mySubdivision.X);
                // Each part's own azimuth offset, from its lateral shift against the luminaire
                // centre, is added to the C-angle.
                double azimuthOffset = Math.Atan2(Math.Abs(mySubdivision.Y - lightPointPosition.Y), xChange).ToDegree();
                double partCAngleInDeg = NormalizeAngle(azimuthOffset + cAngleInDeg);

                illuminance += PhotometryInverseSquareLaw(photometryDataInfo, distance, partCAngleInDeg, gAngleInRad, luminaireFluxPart);
            }

            return illuminance;
        }

        // calculates horizontal distance to calculation point on given plane and vertical component
        private void CalcGAngleAndDistance(Vector3D lightPointPosition, Vector3D calcPointPosition, out double gAngleInRad, out double distanceLeoCalcPoint)
        {
            // Vector from LEO to calcPoint
            Vector3D deltaLeoToCalc = calcPointPosition - lightPointPosition;
            distanceLeoCalcPoint = deltaLeoToCalc.GetLength();
            // The gamma angle is measured from the vertical. Because points lie at z = 0, the
            // height over the distance is its cosine. For example, height 3 and distance 5 give
            // acos 0.6 ≈ 53.13°.
            gAngleInRad = Math.Acos(lightPointPosition.Z / distanceLeoCalcPoint);
        }

        // calculates horizontal angle offset to calculation point on given plane
        private double GetAzimuthOffsetInRad(Vector3D lightPointPosition, Vector3D calcPointPosition)
        {
            // Absolute values fold the result into 0…π/2, so it does not depend on which side of
            // the luminaire the point lies.
            return Math.Atan2(Math.Abs(lightPointPosition.Y - calcPointPosition.Y), Math.Abs(lightPointPosition.X - calcPointPosition.X));
        }

        /// <summary>
        /// Shifts by whole turns until the angle lies in [-360, 360]. For example, 450 → 90, and
        /// 720 → 360, since 360 is not above the bound.
        /// </summary>
        private double NormalizeAngle(double angleInDeg)
        {
            // normalize for angles between -360 and +360
            while (angleInDeg > 360)
            {
                angleInDeg -= 360;
            }
            while (angleInDeg < -360)
            {
                angleInDeg += 360;
            }

            return angleInDeg;
        }

        private double PhotometryInverseSquareLaw(PhotometryDataInfo photometryDataInfo, double distanceLeoCalcPoint, double cAngleInDeg, double gAngleInRad, double luminaireFlux)
        {
            // Illuminance is intensity at (C, γ), scaled by the flux, divided by the squared
            // distance and multiplied by cos γ for the horizontal receiving surface.
            return photometryDataInfo.PhotometryData.Calculations.GetIntensity(InterpolationType.Linear, cAngleInDeg, gAngleInRad.ToDegree(), true)
                   * luminaireFlux / Std.ReferenceFlux // conversion to candela
                   / (distanceLeoCalcPoint * distanceLeoCalcPoint)
                   * Math.Cos(gAngleInRad);
        }

        // creates grid for upward calculations
        private void CreateIlluminanceGrid(ICalculationGrid grid, CoordSys3D leoCoordSys, ILightDistributionCalculator lightDistribution, double intensityFactor)
        {
            // Each grid value is I·intensityFactor·cos/r² for the direction from the point to the
            // luminaire origin.
            for (int i = 0; i < grid.Points.Length; ++i)
            {
                var pointToLeo = leoCoordSys.Origin - grid.Points[i];
                var r = pointToLeo.GetLength();
                var normalized = Vector3D.Normalize(pointToLeo);
                var normalToCenter = normalized * Vector3D.ZAxis / normalized.GetLength(); // Skalar for normalToCenter*zAxis           
                var illuminationValue = CalculateIntensityValue(normalized, lightDistribution, leoCoordSys) * intensityFactor * normalToCenter / (r * r);

                grid.Values[i] = illuminationValue;
            }
        }

        // calculates intensity direction in for the given LightDistribution
        private double CalculateIntensityValue(Vector3D normalizedDirection, ILightDistributionCalculator calc, CoordSys3D leoCoordSys, bool considerRotation = true)
        {
            Vector3D direction = normalizedDirection;
            if (considerRotation)
            {
                // The direction is turned into the luminaire's own axes before the angles are
                // read.
                direction = leoCoordSys.TransformIntoMyCoordSys(normalizedDirection);
            }

            double phi;
            // Negative-y directions are mapped into the range [π, 2π), so phi covers 0 to 2π.
            if (direction.Y < 0.0)
            {
                phi = Math.Atan2(direction.Y, direction.X);
                // transformation from [-pi,pi] to [0,2*pi]
                while (phi < 0.0) phi += 2.0 * Math.PI;
            }
            else
            {
                phi = Math.Atan2(direction.Y, direction.X);
            }
            // Z is brought back inside [-1, 1] before Acos.
            if (direction.Z < -1 || direction.Z > 1)
                ClampZ(ref direction);
            // Theta is measured from straight down: Z = -1 gives 0.
            var theta = Math.Acos(-direction.Z);

            return calc.GetIntensity
            (
              type: InterpolationType.Linear,
              cAngleInDeg: phi.ToDegree(),
              gAngleInDeg: theta.ToDegree(),
              checkLimits: false
            );
        }

        /// <summary>
        /// Called only when Z lies outside [-1, 1].
        /// </summary>
        private static void ClampZ(ref Vector3D v)
        {
            if (v.Z > 1.0) v.Z = 1.0;
            if (v.Z < 1.0) v.Z = -1.0;
        }
        #endregion
    }
}
