/*
 * Holds a double-precision 3-vector with the length, unit vector, sum, difference, scaling, cross
 * and dot products that positions and velocities need, and converts to and from Unity's float
 * Vector3 for handing values to the engine.
 */
using System;
using System.Globalization;

/// <summary>
/// A double-precision 3-vector, for positions in km and velocities in km/s.
/// </summary>
public struct Vector3d
{
	public double x;
	public double y;
	public double z;

	public Vector3d( double x, double y, double z )
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3d zero { get { return new Vector3d( 0, 0, 0 ); } }

	public double magnitude { get { return Math.Sqrt( x * x + y * y + z * z ); } }

	public Vector3d normalized
	{
		get
		{
			double m = magnitude;
			// A zero vector has no direction, so it normalises to zero instead of dividing by
			// zero, which would give NaN components.
			return m > 0.0 ? this * ( 1.0 / m ) : zero;
		}
	}

	public static Vector3d operator +( Vector3d a, Vector3d b ) { return new Vector3d( a.x + b.x, a.y + b.y, a.z + b.z ); }
	public static Vector3d operator -( Vector3d a, Vector3d b ) { return new Vector3d( a.x - b.x, a.y - b.y, a.z - b.z ); }
	public static Vector3d operator *( Vector3d a, double d ) { return new Vector3d( a.x * d, a.y * d, a.z * d ); }

	public static Vector3d Cross( Vector3d a, Vector3d b )
	{
		return new Vector3d( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
	}

	public static double Dot( Vector3d a, Vector3d b )
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	/// <summary>
	/// Implicit, so a Vector3d narrows to float wherever a Vector3 is wanted; a float keeps about
	/// seven significant digits, so near 1.5e8 km neighbouring values are 16 km apart.
	/// </summary>
	public static implicit operator UnityEngine.Vector3( Vector3d v )
	{
		return new UnityEngine.Vector3( (float)v.x, (float)v.y, (float)v.z );
	}

	public static explicit operator Vector3d( UnityEngine.Vector3 v )
	{
		return new Vector3d( v.x, v.y, v.z );
	}

	public override string ToString()
	{
		// R prints each component so that parsing it gives back the same double, and the invariant
		// culture keeps the decimal point a period.
		return string.Format( CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", x, y, z );
	}
}
