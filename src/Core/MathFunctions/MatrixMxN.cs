using System;

namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  /// <summary>
  /// A dense matrix, stored row by row.
  /// </summary>
  public class MatrixMxN
  {
    readonly double[] _values;

    public MatrixMxN( double[] values, int rows, int cols )
    {
      if ( values.Length != rows * cols )
      {
        throw new ArgumentException( "The value count must be rows times columns." );
      }

      Rows = rows;
      Cols = cols;
      _values = (double[])values.Clone();
    }

    public MatrixMxN( int rows, int cols ) : this( new double[rows * cols], rows, cols )
    {
    }

    public int Rows { get; }

    public int Cols { get; }

    public double this[int row, int col]
    {
      get { return _values[row * Cols + col]; }
      set { _values[row * Cols + col] = value; }
    }

    /// <summary>
    /// Row-major index, e.g. into a 1xN row.
    /// </summary>
    public double this[int index]
    {
      get { return _values[index]; }
      set { _values[index] = value; }
    }

    public static MatrixMxN operator *( MatrixMxN a, MatrixMxN b )
    {
      if ( a.Cols != b.Rows )
      {
        throw new ArgumentException( "The columns of the left matrix must match the rows of the right one." );
      }

      var result = new MatrixMxN( a.Rows, b.Cols );
      for ( int r = 0; r < a.Rows; r++ )
      {
        for ( int c = 0; c < b.Cols; c++ )
        {
          double sum = 0.0;
          for ( int k = 0; k < a.Cols; k++ )
          {
            sum += a[r, k] * b[k, c];
          }
          result[r, c] = sum;
        }
      }

      return result;
    }

    /// <summary>
    /// Scales this matrix in place.
    /// </summary>
    public void Multiply( double factor )
    {
      for ( int i = 0; i < _values.Length; i++ )
      {
        _values[i] *= factor;
      }
    }

    /// <summary>
    /// Subtracts the other matrix from this one in place.
    /// </summary>
    public void Subtract( MatrixMxN other )
    {
      if ( other.Rows != Rows || other.Cols != Cols )
      {
        throw new ArgumentException( "The matrices must have the same size." );
      }

      for ( int i = 0; i < _values.Length; i++ )
      {
        _values[i] -= other._values[i];
      }
    }
  }
}
