/*
 * Contract for producing the emergency spacing table, either from the configured inputs alone or
 * with explicit high and low diversity values.
 */
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public interface IEmergencySpacingTableMethod
  {
    bool TryGetSpacingTable( out List<SpacingTableEntry> spacingTable );

    bool TryGetSpacingTable( out List<SpacingTableEntry> spacingTable, long highDiversity, long lowDiversity );
  }
}
