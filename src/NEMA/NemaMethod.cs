/*
 * Classifies an outdoor luminaire into a NEMA beam type from a single field angle. The method
 * takes the first light-emitting object of the data and finds the C-plane that holds the maximum
 * intensity. It then asks the light-distribution calculator for the field angle in that plane
 * using the IES manual type, and that angle selects one of seven ranges.
 */
using Landeno.PhotometrySuite.Analytics.CIE.Maintenance;
using Landeno.PhotometrySuite.Analytics.CIE.Utilization;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.DataInterface;
using Landeno.PhotometrySuite.Core.Public;
using Landeno.PhotometrySuite.ErrorHandling.Public;
using System;
using System.Linq;

namespace Landeno.PhotometrySuite.Analytics.NEMA
{
  class NemaMethod : INemaMethod
  {
    public bool TryGetOutdoorNEMAClassification( IPhotometryData data, out OutdoorLuminaireClassificationNEMA classification )
    {
      classification = OutdoorLuminaireClassificationNEMA.Undefined;

      if ( data == null )
      {
        return false;
      }

      // First throws when the data has no light-emitting objects, and only the first object is
      // classified.
      var leo = data.ReadModel.Leos.First();

      ILightDistributionCalculator ldc = (ILightDistributionCalculator)leo.Photometry.LightDistribution;

      double cpAngle = 0.0;
      var cg = ldc.GetCgOfMaxIntensity();
      // A false return here leaves the classification Undefined.
      if ( !ldc.TryGetFieldAngleForCPlane( cg.C, ref cpAngle, LdcType.IesManualType ) )
      {
        // IES Manual Type is needed to proceed.
        return false;
      }

      // The ranges do not overlap, so at most one branch applies; for example, an angle of 25
      // falls in (18, 29] and gives BeamType2. An angle below 10 matches no branch, so it keeps
      // Undefined while the method still returns true.
      if ( cpAngle >= 10.0 && cpAngle <= 18.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType1;
      }
      if ( cpAngle > 18.0 && cpAngle <= 29.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType2;
      }
      if ( cpAngle > 29.0 && cpAngle <= 46.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType3;
      }
      if ( cpAngle > 46.0 && cpAngle <= 70.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType4;
      }
      if ( cpAngle > 70.0 && cpAngle <= 100.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType5;
      }
      if ( cpAngle > 100.0 && cpAngle <= 130.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType6;
      }
      if ( cpAngle > 130.0 )
      {
        classification = OutdoorLuminaireClassificationNEMA.BeamType7;
      }

      return true;
    }
  }
}
