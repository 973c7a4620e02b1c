using System.Globalization;

namespace GeometryTools {
	/// <summary> A double-precision rotation quaternion; w is the scalar part. </summary>
	public class RotationQuaternion {
		public double x, y, z, w;

		public RotationQuaternion(double x, double y, double z, double w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", x, y, z, w);
		}
	}
}
