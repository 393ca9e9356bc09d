/*
 * Fixed UGR table sizes: 95 entries, which equals 19 dimensions times 5 reflections.
 */
namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct UgrTableSize
  {
    public int CountOfUgrEntries
    {
      get
      {
        return 95;
      }
    }

    public int CountOfDimensions
    {
      get
      {
        return 19;
      }
    }

    public int CountOfReflections
    {
      get
      {
        return 5;
      }
    }
  }
}
