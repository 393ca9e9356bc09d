/*
 * Wraps a double that may not be negative. The implicit conversion from double runs the check and
 * throws ArgumentOutOfRangeException for negative input, while zero, NaN and a default value all
 * pass.
 */
using System;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct DoublePositive
  {
    DoublePositive( double value )
    {
      if ( value < 0.0 )
      {
        throw new ArgumentOutOfRangeException();
      }

      _value = value;
    }

    public static implicit operator DoublePositive( double value )
    {
      return new DoublePositive( value );
    }

    public static implicit operator double( DoublePositive value )
    {
      return value._value;
    }

    public override string ToString()
    {
      return string.Format( "{0}", _value );
    }

    readonly double _value;
  }
}
