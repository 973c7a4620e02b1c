// Stand-in for NAIF's SPICE toolkit (cspice): only q2m_rn, which turns a unit quaternion into its
// rotation matrix. Compiled into src's project, since it takes the program's Ranger types.
using Ranger;

public static class cspice
{
	/// <summary> The rotation matrix of the unit quaternion q, whose scalar part is w. </summary>
	public static void q2m_rn(Double4 q, out Matrix3x3 r)
	{
		r = new Matrix3x3();
		r[0, 0] = 1.0 - 2.0 * (q.y * q.y + q.z * q.z);
		r[0, 1] = 2.0 * (q.x * q.y - q.w * q.z);
		r[0, 2] = 2.0 * (q.x * q.z + q.w * q.y);
		r[1, 0] = 2.0 * (q.x * q.y + q.w * q.z);
		r[1, 1] = 1.0 - 2.0 * (q.x * q.x + q.z * q.z);
		r[1, 2] = 2.0 * (q.y * q.z - q.w * q.x);
		r[2, 0] = 2.0 * (q.x * q.z - q.w * q.y);
		r[2, 1] = 2.0 * (q.y * q.z + q.w * q.x);
		r[2, 2] = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
	}
}
