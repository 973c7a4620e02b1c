/*
 * Turns a downloaded data blob into a time-ordered array of samples and finds the pair of samples
 * around any requested time. The constructor reads the count, time range and frame from the base
 * class's header strings, then calls the subclass's parser once per sample on the binary payload.
 * GetStraddleDataPoints is what the position, velocity and rotation lookups build on; it assumes
 * the samples are in ascending time order and that there is at least one.
 */
using Ranger;
using System.Globalization;
using System.IO;

namespace Precise.Animation {
	/**
	 *NAIF is a library that provides binary Self-Describing Data Format (SPK)
	 *output for a given output over a given range.
	 *This class unravels the SPK data blobs and provides readable data
	 *(example : X,Y,Z Postion and Vector Lists for Day/Week offsets).
	 */
	public abstract class AnimationBlob : DataBlob {
		public int naifId;
		public int dataPointCount;
		public double startTime;
		public double endTime;
		public string frame = string.Empty;
		public DataPoint[] dataPoints;

		public AnimationBlob(Stream stream)
			: base(stream) {
			// Each header is a prefixed key-value string; for example "'data_point_count',42"
			// loses its prefix and parses to 42. Headers that match no prefix are skipped.
			for (int i = 0; i < headers.Length; ++i) {
				string header = headers[i];

				if (header.StartsWith("'naif_id',")) {
					naifId = int.Parse(header.Remove(0, "'naif_id',".Length));
				} else if (header.StartsWith("'frame',")) {
					frame = header.Remove(0, "'frame',".Length);
				} else if (header.StartsWith("'data_point_count',")) {
					dataPointCount = int.Parse(header.Remove(0, "'data_point_count',".Length));
				} else if (header.StartsWith("'start_time_j2000',")) {
					startTime = double.Parse(header.Remove(0, "'start_time_j2000',".Length), CultureInfo.InvariantCulture);
				} else if (header.StartsWith("'end_time_j2000',")) {
					endTime = double.Parse(header.Remove(0, "'end_time_j2000',".Length), CultureInfo.InvariantCulture);
				}
			}

			// The array size comes only from the header count, so a missing count header leaves
			// zero samples.
			this.dataPoints = new DataPoint[this.dataPointCount];

			MemoryStream memStream = new MemoryStream(data);
			BinaryReader binReader = new BinaryReader(memStream);

			// This override runs inside the base constructor, before any subclass constructor
			// body, so the parser must not rely on subclass fields.
			for (int i = 0; i < this.dataPointCount; ++i) {
				this.dataPoints[i] = this.ParseDataPointFromBinaryStream(binReader);
			}
		}

		public abstract DataPoint ParseDataPointFromBinaryStream(BinaryReader binReader);

		/// <summary>
		/// Before the first sample, both outputs are that sample; at or after the last, both are
		/// the last sample. Otherwise, with sample times 0, 10 and 20 and time 15, the scan stops
		/// at index 2, giving samples 10 and 20 and a fraction of 0.5.
		/// </summary>
		public void GetStraddleDataPoints(double time, out double lerpValue, out DataPoint beforeDataPoint, out DataPoint afterDataPoint) {
			if (time < this.dataPoints[0].time) {
				lerpValue = 1.0;
				beforeDataPoint = afterDataPoint = this.dataPoints[0];
			} else if (time >= this.dataPoints[this.dataPoints.Length - 1].time) {
				lerpValue = 0.0;
				beforeDataPoint = afterDataPoint = this.dataPoints[this.dataPoints.Length - 1];
			} else {
				int afterIndex = 1;
				for (int i = 0; i < this.dataPoints.Length; ++i) {
					if (this.dataPoints[i].time > time) {
						afterIndex = i;
						break;
					}
				}
				beforeDataPoint = this.dataPoints[afterIndex - 1];
				afterDataPoint = this.dataPoints[afterIndex];
				lerpValue = (time - beforeDataPoint.time) / (afterDataPoint.time - beforeDataPoint.time);
			}
		}
	}
}
