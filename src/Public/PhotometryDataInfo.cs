/*
 * Bundles photometry data with its first light-emitting object and the subdivision settings, as
 * taken by IJiegMfCalculatorForIndoor.
 */
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;
using System.Linq;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct PhotometryDataInfo
  {
    public enum Dimension
    {
      X, Y
    }

    public PhotometryDataInfo( IPhotometryData photometryData ) : this( photometryData, 0, Dimension.X ) { }

    public PhotometryDataInfo( IPhotometryData photometryData, int numSubdivisions, Dimension idxMaxDimension )
    {
      PhotometryData = photometryData;
      // Leo is null when the data has no light-emitting objects, and null data throws at this
      // line.
      Leo = photometryData.ReadModel.Leos.FirstOrDefault();
      NumSubdivisions = numSubdivisions;
      IdxMaxDimension = idxMaxDimension;
    }

    public IPhotometryData PhotometryData { get; set; }

    public ILightEmittingObjectImmutable Leo { get; set; }

    public int NumSubdivisions { get; set; }

    public Dimension IdxMaxDimension { get; set; }
  }
}
