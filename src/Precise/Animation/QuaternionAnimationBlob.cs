using Ranger;
using System.IO;

namespace Precise.Animation {
	public class QuaternionAnimationBlob : AnimationBlob {
		public QuaternionAnimationBlob(Stream stream)
			: base(stream) {

		}
		/**
		 *Wraps returned binary data into quaterion objects (also returns the time)
		 */
		public override DataPoint ParseDataPointFromBinaryStream(BinaryReader binReader) {
			return QuaternionDataPoint.FromBinaryStream(binReader);
		}

		/**
		 *2d or three dimensional quaterion rotation matrix providing for rotate around X, Y, or Z axis.
		 */
		public Matrix3x3 GetRotationMatrix(double time) {
			double lerpValue;
			DataPoint before, after;

			this.GetStraddleDataPoints(time, out lerpValue, out before, out after);

			Double4 beforeQuaternion = (before as QuaternionDataPoint).quaternion;
			Double4 afterQuaternion = (after as QuaternionDataPoint).quaternion;
			Quaternion beforeQuaternionD = beforeQuaternion.ToQuaternion();
			Quaternion afterQuaternionD = afterQuaternion.ToQuaternion();
			Quaternion slerp = Quaternion.SlerpWillPerone(beforeQuaternionD, afterQuaternionD, lerpValue);
			Double4 slerpResult = slerp.ToDouble4();
			Matrix3x3 rotationQuaternionAsMatrix;
			// The interpolated quaternion is turned into a rotation matrix by cspice.q2m_rn.
			cspice.q2m_rn(slerpResult, out rotationQuaternionAsMatrix);
			return rotationQuaternionAsMatrix;
		}
	}
}
