/*
 * Reads position-and-velocity samples and answers position or velocity at any time. Inside the
 * range, it uses the straddling samples from the base class to blend them. Before startTime or
 * after endTime, it returns the first or last sample unchanged.
 */
using Ranger;
using System.IO;

namespace Precise.Animation {
	/**
	 *NAIF data including interpolation for PostionVelocity (data points are points plotted on SPICE output)
	 */
	public class PositionVelocityAnimationBlob : AnimationBlob {
		public PositionVelocityAnimationBlob(Stream stream)
			: base(stream) {

		}

		/**
		 *Wraps binary returned by SPICE into a data point including the time and appropriate
		 *Positional/Vector values
		 */
		public override DataPoint ParseDataPointFromBinaryStream(BinaryReader binReader) {
			return PositionVelocityDataPoint.FromBinaryStream(binReader);
		}

		public Double3 GetPosition(double time) {
			// The clamp uses the header's start and end times, not the sample times, so the two
			// should agree.
			if (time <= this.startTime) {
				return (this.dataPoints[0] as PositionVelocityDataPoint).position;
			} else if (time >= this.endTime) {
				return (this.dataPoints[this.dataPointCount - 1] as PositionVelocityDataPoint).position;
			} else {
				double lerpValue;
				DataPoint before, after;

				this.GetStraddleDataPoints(time, out lerpValue, out before, out after);

				// The spline parameter runs from 0 to 1, but the velocities are per time unit, so
				// the tangents are scaled by the interval length. For example, an interval of 10
				// and a velocity of (1, 0, 0) give a tangent of (10, 0, 0).
				double timeInUnits = (after.time - before.time);

				PositionVelocityDataPoint beforePVDP = before as PositionVelocityDataPoint;
				PositionVelocityDataPoint afterPVDP = after as PositionVelocityDataPoint;

				return CubicHermiteSpline.StaticInterpolate(
					beforePVDP.position,
					beforePVDP.velocity * timeInUnits,
					afterPVDP.position,
					afterPVDP.velocity * timeInUnits,
					lerpValue
					);
			}
		}

		public Double3 GetVelocity(double time) {
			if (time <= this.startTime) {
				return (this.dataPoints[0] as PositionVelocityDataPoint).velocity;
			} else if (time >= this.endTime) {
				return (this.dataPoints[this.dataPointCount - 1] as PositionVelocityDataPoint).velocity;
			} else {
				double lerpValue;
				DataPoint before, after;

				this.GetStraddleDataPoints(time, out lerpValue, out before, out after);

				PositionVelocityDataPoint beforePVDP = before as PositionVelocityDataPoint;
				PositionVelocityDataPoint afterPVDP = after as PositionVelocityDataPoint;

				// Velocity is blended linearly between the two samples, not taken from the
				// derivative of the position spline.
				return Double3.Lerp(beforePVDP.velocity, afterPVDP.velocity, lerpValue);
			}
		}
	}
}
