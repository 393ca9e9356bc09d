/*
 * Single-member enumerations naming a distribution type and an interpolation kind.
 */
namespace Landeno.PhotometrySuite.Core.DataInterface
{
  public enum LdcType
  {
    IesManualType
  }
}

namespace Landeno.PhotometrySuite.Core.DataInterface.Enums
{
  public enum InterpolationType
  {
    Linear
  }
}
