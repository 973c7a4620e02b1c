/*
 * Holds timed samples parsed from a binary stream: position plus velocity, or a four-component
 * quaternion, each tagged with the time it applies to.
 */
using Ranger;
using System.IO;

namespace Precise.Animation {
	/**
	 *Manages animation data points for angles/rotations and cartesian/distance based animations
	 */
	public abstract class DataPoint {
		public double time;

		protected DataPoint() {
		}
	}

	public class PositionVelocityDataPoint : DataPoint {
		public Double3 position;
		public Double3 velocity;

		public PositionVelocityDataPoint(double t, double x, double y, double z, double vx, double vy, double vz) {
			this.time = t;

			this.position = new Double3(x, y, z);
			this.velocity = new Double3(vx, vy, vz);
		}

		/// <summary>
		/// Reads seven doubles (56 bytes): time, then x, y and z, then vx, vy and vz. C# evaluates
		/// arguments left to right, so the reads fill the parameters in that order.
		/// </summary>
		public static PositionVelocityDataPoint FromBinaryStream(BinaryReader binReader) {
			return new PositionVelocityDataPoint(
				binReader.ReadDouble(),
				binReader.ReadDouble(), binReader.ReadDouble(), binReader.ReadDouble(),
				binReader.ReadDouble(), binReader.ReadDouble(), binReader.ReadDouble()
				);
		}

		public override string ToString() {
			return string.Format("{0:g}, {1:s}, {2:s}", this.time, this.position.ToString(), this.velocity.ToString());
		}
	}

	public class QuaternionDataPoint : DataPoint {
		public Double4 quaternion;

		public QuaternionDataPoint(double t, double x, double y, double z, double w) {
			this.time = t;

			this.quaternion = new Double4(x, y, z, w);
		}

		/// <summary>
		/// Reads five doubles: the time, then the x, y, z and w components in that order.
		/// </summary>
		public static QuaternionDataPoint FromBinaryStream(BinaryReader binReader) {
			return new QuaternionDataPoint(
				binReader.ReadDouble(),
				binReader.ReadDouble(), binReader.ReadDouble(), binReader.ReadDouble(), binReader.ReadDouble()
				);
		}

		public override string ToString() {
			return string.Format("{0:g}, {1:s}", this.time, this.quaternion.ToString());
		}
	}
}
