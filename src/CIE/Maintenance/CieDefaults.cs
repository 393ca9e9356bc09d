/*
 * Holds default maintenance constants: a standard burning time and two factors of 1.0.
 */
namespace Landeno.PhotometrySuite.Analytics.CIE.Maintenance
{
    internal class CieDefaults
    {
        public const int StandardBurningHours = 1000;
        public const double SurvivalFactor = 1.0;
        public const double LumenMaintenanceFactor = 1.0;
    }
}
