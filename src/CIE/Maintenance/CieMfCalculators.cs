/*
 * Separate indoor and outdoor types over the shared CieMfCalculator, adding no members.
 */
using Landeno.PhotometrySuite.Analytics.Public;

namespace Landeno.PhotometrySuite.Analytics.CIE.Maintenance
{
    internal class CieMfCalculatorForIndoor : CieMfCalculator, ICieMfCalculatorForIndoor
    {
    }

    internal class CieMfCalculatorForOutdoor : CieMfCalculator, ICieMfCalculatorForOutdoor
    {
    }
}
