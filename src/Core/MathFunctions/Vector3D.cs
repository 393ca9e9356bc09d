/*
 * A mutable three-component value type with indexer access, length, normalisation, difference,
 * cross product as % and dot product as *.
 */
using System;

namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  public struct Vector3D
  {
    public Vector3D( double x, double y, double z )
    {
      X = x;
      Y = y;
      Z = z;
    }

    public Vector3D( Vector3D other ) : this( other.X, other.Y, other.Z )
    {
    }

    /// <summary>
    /// Being a struct, setting a component changes only the copy at hand. A vector read from a
    /// property and then changed leaves the source untouched.
    /// </summary>
    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }

    /// <summary>
    /// Returns a new value on each read, so changing it affects nothing shared.
    /// </summary>
    public static Vector3D Zero
    {
      get { return new Vector3D( 0, 0, 0 ); }
    }

    public static Vector3D ZAxis
    {
      get { return new Vector3D( 0, 0, 1 ); }
    }

    /// <summary>
    /// 0 is X, 1 is Y and 2 is Z.
    /// </summary>
    public double this[int index]
    {
      get
      {
        switch ( index )
        {
          case 0: return X;
          case 1: return Y;
          case 2: return Z;
          // Any index other than 0, 1 or 2 throws.
          default: throw new ArgumentOutOfRangeException( nameof( index ) );
        }
      }
      set
      {
        switch ( index )
        {
          case 0: X = value; break;
          case 1: Y = value; break;
          case 2: Z = value; break;
          default: throw new ArgumentOutOfRangeException( nameof( index ) );
        }
      }
    }

    public double GetLength()
    {
      return Math.Sqrt( X * X + Y * Y + Z * Z );
    }

    public static Vector3D Normalize( Vector3D v )
    {
      var length = v.GetLength();
      // A zero-length vector divides by 0 and gives NaN components.
      return new Vector3D( v.X / length, v.Y / length, v.Z / length );
    }

    public static Vector3D operator -( Vector3D a, Vector3D b )
    {
      return new Vector3D( a.X - b.X, a.Y - b.Y, a.Z - b.Z );
    }

    /// <summary>
    /// The cross product.
    /// </summary>
    public static Vector3D operator %( Vector3D a, Vector3D b )
    {
      // For example, (1,0,0) % (0,1,0) = (0,0,1): the X axis crossed with the Y axis gives Z.
      return new Vector3D( a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X );
    }

    /// <summary>
    /// The dot product.
    /// </summary>
    public static double operator *( Vector3D a, Vector3D b )
    {
      return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    }
  }
}
