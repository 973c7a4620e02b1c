using Ranger;

/// <summary>
/// A cubic Hermite curve between two points with their tangents, on t from 0 to 1.
/// </summary>
public class CubicHermiteSpline
{
	public static Double3 StaticInterpolate( Double3 p0, Double3 m0, Double3 p1, Double3 m1, double t )
	{
		double t2 = t * t, t3 = t2 * t;
		return p0 * ( 2 * t3 - 3 * t2 + 1 ) + m0 * ( t3 - 2 * t2 + t ) + p1 * ( -2 * t3 + 3 * t2 ) + m1 * ( t3 - t2 );
	}
}
