/*
 * Int counterpart of DoublePositive. The implicit conversion from int throws
 * ArgumentOutOfRangeException for negative values, while zero and the default value are allowed.
 */
using System;

namespace Landeno.PhotometrySuite.Analytics.Public
{
  public struct IntPositive    
  {
    IntPositive( int value )
    {
      if ( value < 0 )
      {
        throw new ArgumentOutOfRangeException();
      }

      _value = value;
    }

    public static implicit operator IntPositive( int value )
    {
      return new IntPositive( value );
    }

    public static implicit operator int( IntPositive value )
    {
      return value._value;
    }

    public override string ToString()
    {
      return string.Format( "{0}", _value );
    }

    readonly int _value;
  }
}
