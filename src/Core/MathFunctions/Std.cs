namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  public static class Std
  {
    /// <summary>
    /// Relative intensities are given in cd per 1000 lm of lamp flux (cd/klm).
    /// </summary>
    public const double ReferenceFlux = 1000.0;
  }
}
