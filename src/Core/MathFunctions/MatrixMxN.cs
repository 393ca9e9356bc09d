namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  /// <summary>
  /// A dense matrix, stored row by row.
  /// </summary>
  public class MatrixMxN
  {
    readonly double[] _values;
    readonly int _rows;
    readonly int _cols;

    public MatrixMxN( double[] values, int rows, int cols )
    {
      _rows = rows;
      _cols = cols;
      _values = (double[])values.Clone();
    }

    public MatrixMxN( int rows, int cols ) : this( new double[rows * cols], rows, cols )
    {
    }

    public double this[int row, int col]
    {
      get { return _values[row * _cols + col]; }
      set { _values[row * _cols + col] = value; }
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
      var result = new MatrixMxN( a._rows, b._cols );
      for ( int r = 0; r < a._rows; r++ )
      {
        for ( int c = 0; c < b._cols; c++ )
        {
          double sum = 0.0;
          for ( int k = 0; k < a._cols; k++ )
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
      for ( int i = 0; i < _values.Length; i++ )
      {
        _values[i] -= other._values[i];
      }
    }
  }
}
