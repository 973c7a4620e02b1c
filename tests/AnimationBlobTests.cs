/*
 * Checks the readers for binary animation blobs. The Blob helper writes a text header of
 * 'key',value lines ended by an empty line, then raw doubles, and each test hands that stream to a
 * PositionVelocityAnimationBlob or a QuaternionAnimationBlob. Each record starts with its time,
 * followed either by position and velocity or by a quaternion whose scalar comes last. Tests cover
 * Hermite interpolation, clamping outside the header times, the straddle choice at an exact key,
 * comma-locale parsing and a stream that is cut short.
 */
using System;
using System.IO;
using System.Text;
using Precise.Animation;
using Ranger;
using Xunit;

public class AnimationBlobTests {
	/// <summary> A blob as the NAIF tools write it: header lines, an empty line, then the points. </summary>
	static MemoryStream Blob(int count, double start, double end, params double[][] points) {
		MemoryStream stream = new MemoryStream();
		// Count and times are joined using the current culture's number text; they are whole
		// numbers here, so the culture changes nothing, while the comma-locale test writes its
		// fractional times as a literal.
		byte[] text = Encoding.UTF8.GetBytes("'naif_id',399\n'frame',J2000\n'data_point_count'," + count + "\n'start_time_j2000'," + start + "\n'end_time_j2000'," + end + "\n\n");
		stream.Write(text, 0, text.Length);
		// Each double follows the header in the order given, so a seven-value array is one
		// position-velocity record and a five-value array is one quaternion record.
		BinaryWriter writer = new BinaryWriter(stream);
		foreach (double[] point in points) {
			foreach (double value in point) writer.Write(value);
		}
		stream.Position = 0;
		return stream;
	}

	/// <summary>
	/// Three keys 10 s apart: at 0 s at the origin moving at 1 along y, at 10 s at x = 10 at rest,
	/// and at 20 s still at x = 10 moving at 2 along x.
	/// </summary>
	static PositionVelocityAnimationBlob Positions() {
		return new PositionVelocityAnimationBlob(Blob(3, 0, 20,
			new double[] { 0, 0, 0, 0, 0, 1, 0 },
			new double[] { 10, 10, 0, 0, 0, 0, 0 },
			new double[] { 20, 10, 0, 0, 2, 0, 0 }));
	}

	[Fact]
	public void PositionIsTheHermiteValueWithVelocitiesScaledByTheInterval() {
		PositionVelocityAnimationBlob blob = Positions();
		Assert.Equal((399, "J2000", 3), (blob.naifId, blob.frame, blob.dataPointCount));
		// t = 0.25: h01 = 0.15625 of the 10 km step, h10 = 0.140625 of the 10 s × 1 km/s tangent.
		Double3 p = blob.GetPosition(2.5);
		Assert.Equal(1.5625, p.x, 12);
		Assert.Equal(1.40625, p.y, 12);
		// Velocities match a linear blend of the stored ones rather than the curve's slope: at 15
		// s, half-way from 0 to 2 gives 1; at 5 s, half-way from 1 to 0 gives 0.5.
		Assert.Equal(1.0, blob.GetVelocity(15).x, 12);
		Assert.Equal(0.5, blob.GetVelocity(5).y, 12);
	}

	[Fact]
	public void PositionAndVelocityClampToTheEndPointsOutsideTheHeaderTimes() {
		PositionVelocityAnimationBlob blob = Positions();
		// Before 0 s the first key's values hold and after 20 s the last key's, which is why x
		// stays 10 and velocity x is 2 at 25 s.
		Assert.Equal(0.0, blob.GetPosition(-5).x);
		Assert.Equal(1.0, blob.GetVelocity(-5).y);
		Assert.Equal(10.0, blob.GetPosition(25).x);
		Assert.Equal(2.0, blob.GetVelocity(25).x);
	}

	[Fact]
	public void StraddleAtAPointsExactTimeStartsFromThatPoint() {
		PositionVelocityAnimationBlob blob = Positions();
		// At exactly 10 s the pair is 10–20 with lerp 0, not 0–10 with lerp 1.
		blob.GetStraddleDataPoints(10, out double lerp, out DataPoint before, out DataPoint after);
		Assert.Equal((10.0, 20.0, 0.0), (before.time, after.time, lerp));
	}

	[Fact]
	public void FractionalHeaderTimesReadTheSameUnderACommaLocale() {
		CommaLocale.Run(() => {
			PositionVelocityAnimationBlob blob = new PositionVelocityAnimationBlob(new MemoryStream(Encoding.UTF8.GetBytes("'start_time_j2000',0.5\n'end_time_j2000',10.25\n\n")));
			Assert.Equal((0.5, 10.25), (blob.startTime, blob.endTime));
		});
	}

	[Fact]
	public void ABlobShorterThanItsCountThrows() {
		// The header promises two records but only one follows, so reading the second runs off the
		// end of the stream.
		Assert.Throws<EndOfStreamException>(() => new PositionVelocityAnimationBlob(Blob(2, 0, 10, new double[] { 0, 0, 0, 0, 0, 0, 0 })));
	}

	[Fact]
	public void RotationMatrixSlerpsTheStraddlingQuaternions() {
		double h = Math.Sqrt(0.5);
		// The second key stored as -q is the same turn, and the slerp takes the shorter arc to it.
		foreach (double sign in new[] { 1.0, -1.0 }) {
			QuaternionAnimationBlob blob = new QuaternionAnimationBlob(Blob(2, 0, 10,
				new double[] { 0, 0, 0, 0, 1 },
				new double[] { 10, 0, 0, sign * h, sign * h }));
			// At the last key r[0,1] = 2(xy − wz) = −2h² = −1 and r[1,0] = +1; the matrix is
			// quadratic in q, so −q gives the same values.
			Matrix3x3 quarter = blob.GetRotationMatrix(10);
			Assert.Equal(-1.0, quarter[0, 1], 12);
			Assert.Equal(1.0, quarter[1, 0], 12);
			Assert.Equal(0.0, quarter[0, 0], 12);
			Assert.Equal(1.0, quarter[2, 2], 12);

			// Half-way through, the turn is 45°, so its cosine and sine both equal h.
			Matrix3x3 half = blob.GetRotationMatrix(5);
			Assert.Equal(h, half[0, 0], 12);
			Assert.Equal(h, half[1, 0], 12);
			Assert.Equal(-h, half[0, 1], 12);
		}
	}
}
