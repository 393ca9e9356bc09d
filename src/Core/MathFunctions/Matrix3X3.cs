/*
 * An immutable 3 by 3 matrix that offers only element reads and an inverse. The nine values are
 * kept in a private array that nothing outside the class can change.
 */
namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  public class Matrix3X3
  {
    readonly double[,] _values;

    /// <summary>
    /// The nine values row by row.
    /// </summary>
    public Matrix3X3( double m00, double m01, double m02,
                      double m10, double m11, double m12,
                      double m20, double m21, double m22 )
    {
      _values = new double[,] { { m00, m01, m02 }, { m10, m11, m12 }, { m20, m21, m22 } };
    }

    public double this[int row, int col]
    {
      get { return _values[row, col]; }
    }

    /// <summary>
    /// The inverse by the adjugate over the determinant.
    /// </summary>
    public Matrix3X3 GetInverse()
    {
      var m = _values;
      // These are the cofactors of the first row. The determinant is expanded along that row with
      // them, and they also form the first column of the inverse.
      double c00 = m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1];
      double c01 = m[1, 2] * m[2, 0] - m[1, 0] * m[2, 2];
      double c02 = m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0];
      double det = m[0, 0] * c00 + m[0, 1] * c01 + m[0, 2] * c02;

      // With det equal to 0, the division gives infinity and the inverse's entries become infinite
      // or NaN; no exception is thrown.
      double f = 1.0 / det;
      return new Matrix3X3(
        c00 * f, ( m[0, 2] * m[2, 1] - m[0, 1] * m[2, 2] ) * f, ( m[0, 1] * m[1, 2] - m[0, 2] * m[1, 1] ) * f,
        c01 * f, ( m[0, 0] * m[2, 2] - m[0, 2] * m[2, 0] ) * f, ( m[0, 2] * m[1, 0] - m[0, 0] * m[1, 2] ) * f,
        c02 * f, ( m[0, 1] * m[2, 0] - m[0, 0] * m[2, 1] ) * f, ( m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0] ) * f );
    }
  }
}
