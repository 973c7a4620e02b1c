using Ranger;

/// <summary>
/// A cubic Hermite curve between two points with their tangents, on t from 0 to 1.
/// </summary>
public class CubicHermiteSpline
{
	public Vector3d pointA;
	public Vector3d pointB;
	public Vector3d tangentA;
	public Vector3d tangentB;

	public Vector3d Interpolate( double t )
	{
		double t2 = t * t, t3 = t2 * t;
		return pointA * ( 2 * t3 - 3 * t2 + 1 ) + tangentA * ( t3 - 2 * t2 + t ) + pointB * ( -2 * t3 + 3 * t2 ) + tangentB * ( t3 - t2 );
	}

	/// <summary> The derivative of Interpolate in t. </summary>
	public Vector3d InterpolateVelocity( double t )
	{
		double t2 = t * t;
		return pointA * ( 6 * t2 - 6 * t ) + tangentA * ( 3 * t2 - 4 * t + 1 ) + pointB * ( -6 * t2 + 6 * t ) + tangentB * ( 3 * t2 - 2 * t );
	}

	public static Double3 StaticInterpolate( Double3 p0, Double3 m0, Double3 p1, Double3 m1, double t )
	{
		double t2 = t * t, t3 = t2 * t;
		return p0 * ( 2 * t3 - 3 * t2 + 1 ) + m0 * ( t3 - 2 * t2 + t ) + p1 * ( -2 * t3 + 3 * t2 ) + m1 * ( t3 - t2 );
	}
}
