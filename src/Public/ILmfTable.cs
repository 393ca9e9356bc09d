/*
 * Looks up an Lmf value by linear interpolation over rows keyed by Interval, where each row holds
 * one value per column idx.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public interface ILmfTable
  {
    double GetLmf( DoublePositive value, int idx );
  }
  
  public struct LmfTableRow
  {
    public LmfTableRow( double interval, double[] values )
    {
      Values = values;
      Interval = interval;
    }
    public double Interval { get; }
    public double[] Values { get; }

    public override string ToString()
    {
      return string.Format( "{0} {1}", Interval, string.Join( " ", Values ) );
    }
  }

  public static class ListOfTableRowExtension
  {
    /// <summary>
    /// Rows must be in ascending Interval order for FindLastIndex to pick the bracketing pair.
    /// Above the last Interval, the line through the first and last rows is used. For example, with
    /// rows (0: 1.0), (1000: 0.9) and (2000: 0.8), a value of 1500 gives 0.85, and 2500 uses rows 0
    /// and 2 to give 0.75. An empty list throws when it is indexed.
    /// </summary>
    public static double GetLmf( this List<LmfTableRow> table, DoublePositive value, int idx )
    {
      if ( table == null )
      {
        throw new Exception( "No matching entry found." );
      }

      // A single row gives a constant value and avoids a zero-width interval.
      if ( table.Count == 1 )
      {
        return table[0].Values[idx];
      }

      double lowerInterval, upperInterval, lowerValue, upperValue;
      // Below the first interval, the line through the first two rows is extrapolated.
      int rowIdx = Math.Max( table.FindLastIndex( row => row.Interval <= value ), 0 );

      if ( rowIdx == table.Count - 1 )
      {
        lowerInterval = table[0].Interval;
        lowerValue = table[0].Values[idx];
        upperInterval = table[rowIdx].Interval;
        upperValue = table[rowIdx].Values[idx];
      }
      else
      {
        lowerInterval = table[rowIdx].Interval;
        lowerValue = table[rowIdx].Values[idx];
        upperInterval = table[rowIdx + 1].Interval;
        upperValue = table[rowIdx + 1].Values[idx];
      }

      return Interpolate( value, lowerInterval, upperInterval, lowerValue, upperValue );
    }

    /// <summary>
    /// Builds the line through the two points and clamps the result at zero, so extrapolation never
    /// returns a negative value.
    /// </summary>
    static double Interpolate( DoublePositive value, double x1, double x2, double y1, double y2 )
    {
      double slope = ( y2 - y1 ) / ( x2 - x1 );
      double offset = y1 - slope * x1;

      return Math.Max( slope * value + offset, 0.0 );
    }
  }
}
