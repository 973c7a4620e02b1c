using System;
using System.Globalization;

namespace Ranger {
	/// <summary> A double-precision 3-vector. </summary>
	public struct Double3 {
		public double x, y, z;

		public Double3(double x, double y, double z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Double3 operator +(Double3 a, Double3 b) { return new Double3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Double3 operator -(Double3 a, Double3 b) { return new Double3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Double3 operator *(Double3 a, double d) { return new Double3(a.x * d, a.y * d, a.z * d); }

		public static Double3 Lerp(Double3 a, Double3 b, double t) {
			return a + (b - a) * t;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
		}
	}

	/// <summary> Four doubles; as a quaternion, x, y, z is the vector part and w the scalar. </summary>
	public struct Double4 {
		public double x, y, z, w;

		public Double4(double x, double y, double z, double w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public Quaternion ToQuaternion() {
			return new Quaternion(x, y, z, w);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", x, y, z, w);
		}
	}

	/// <summary> A double-precision 2-vector. </summary>
	public struct Vector2 {
		public double x, y;

		public Vector2(double x, double y) {
			this.x = x;
			this.y = y;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
		}
	}

	/// <summary> A double-precision rotation quaternion; w is the scalar part. </summary>
	public struct Quaternion {
		public double x, y, z, w;

		public Quaternion(double x, double y, double z, double w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public Double4 ToDouble4() {
			return new Double4(x, y, z, w);
		}

		/// <summary>
		/// Spherical interpolation along the shorter arc; nearly equal quaternions fall back to a
		/// normalised linear interpolation.
		/// </summary>
		public static Quaternion SlerpWillPerone(Quaternion a, Quaternion b, double t) {
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0.0) {
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			double wa, wb;
			if (dot > 0.9995) {
				wa = 1.0 - t;
				wb = t;
			} else {
				double angle = Math.Acos(dot);
				double sin = Math.Sin(angle);
				wa = Math.Sin((1.0 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			double n = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	/// <summary> A 3×3 matrix of doubles, read as m[row, column]. </summary>
	public struct Matrix3x3 {
		private double[,] m;

		public double this[int row, int column] {
			get { return m == null ? 0.0 : m[row, column]; }
			set {
				if (m == null) {
					m = new double[3, 3];
				}
				m[row, column] = value;
			}
		}
	}
}
