/*
 * An origin and three axes, normalised once in the constructor, used to re-express directions in
 * this system's own axes through dot products.
 */
namespace Landeno.PhotometrySuite.Core.MathFunctions
{
  public class CoordSys3D
  {
    readonly Vector3D _xAxis;
    readonly Vector3D _yAxis;
    readonly Vector3D _zAxis;

    public CoordSys3D( Vector3D origin, Vector3D xAxis, Vector3D yAxis, Vector3D zAxis )
    {
      Origin = origin;
      _xAxis = Vector3D.Normalize( xAxis );
      _yAxis = Vector3D.Normalize( yAxis );
      _zAxis = Vector3D.Normalize( zAxis );
    }

    public Vector3D Origin { get; }

    /// <summary>
    /// The direction's components along this system's (normalised) axes.
    /// </summary>
    public Vector3D TransformIntoMyCoordSys( Vector3D direction )
    {
      // The origin is not subtracted, and the axes are not checked for orthogonality; the
      // components are true coordinates only for orthogonal axes.
      return new Vector3D( direction * _xAxis, direction * _yAxis, direction * _zAxis );
    }
  }
}
