/*
 * Stores one luminaire arrangement with its new and maintained illuminance, taken from an
 * IlluminanceResultPair. It formats them as a one-line summary that includes the luminaire
 * spacing.
 */
using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Utilization
{
    internal class UtilizationGridResult : IUtilizationGridResult
    {
        public UtilizationGridResult(IFieldArrangement arrangement, IlluminanceResultPair results)
        {
            Arrangement = arrangement;
            IlluminanceNewValue = results.NewValue;
            IlluminanceMaintenanceValue = results.MaintenanceValue;
        }

        public IFieldArrangement Arrangement { get; }
        public double IlluminanceNewValue { get; }
        public double IlluminanceMaintenanceValue { get; }

        public override string ToString()
        {
            var arrangement = Arrangement;
            // Spacing along each axis is the extent divided by the luminaire count; for example, a
            // width of 6 with 3 luminaires gives dy = 2.
            var dy = arrangement.ArrangementWidth / arrangement.LuminaireCountInWidth;
            var dx = arrangement.ArrangementLength / arrangement.LuminaireCountInLength;
            // A result reads like "#6 (3x2) > 500 lx > Distance: [2.00 3.00]"; only the maintained
            // illuminance appears in it.
            var s = string.Format("#{0} ({1}x{2}) > ", arrangement.LuminaireCount, arrangement.LuminaireCountInLength, arrangement.LuminaireCountInWidth);
            s += string.Format("{0:F0} lx > Distance: [{1:F2} {2:F2}]", IlluminanceMaintenanceValue, dx, dy);
            return s;
        }
    }
}
