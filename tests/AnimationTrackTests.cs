/*
 * Checks the XML-driven animation tracks. Spatial, orientation and time tracks are parsed from
 * literal XML and sampled at chosen times. They are then written back with WriteToXml and parsed
 * again to see the same values, and finally combined in an AnimationTrack. Position and Velocity
 * unpack the paired output of GetPositionAndVelocity, and Written captures what a writer call
 * produces. Named SystemObjects created at the start of a test serve as the bodies and targets
 * that transform elements name. A visualized track is checked after one UnityHost frame.
 */
using System;
using System.IO;
using Common.Animation;
using Common.Xml;
using Explorer;
using Explorer.Animation;
using Explorer.Objects;
using UnityEngine;
using Xunit;

public class AnimationTrackTests {
	/// <summary>
	/// Keys at 0, 10 (10 s after the first) and 20 s, with positions 10 apart and velocity 1, so
	/// the Hermite curve between them is a straight line at constant speed.
	/// </summary>
	const string StraightTrack = "<spatialTrack>"
		+ "<keyFrame time=\"0\"><position position=\"0, 0, 0\"/><velocity velocity=\"1, 0, 0\"/></keyFrame>"
		+ "<keyFrame timeAfterLastFrame=\"10\"><position position=\"10, 0, 0\"/><velocity velocity=\"1, 0, 0\"/></keyFrame>"
		+ "<keyFrame time=\"20\"><position position=\"20, 0, 0\"/><velocity velocity=\"1, 0, 0\"/></keyFrame>"
		+ "</spatialTrack>";

	static Vector3d Position(SpatialTrack track, double time) {
		track.GetPositionAndVelocity(time, out Vector3d position, out Vector3d velocity);
		return position;
	}

	static Vector3d Velocity(SpatialTrack track, double time) {
		track.GetPositionAndVelocity(time, out Vector3d position, out Vector3d velocity);
		return velocity;
	}

	static string Written(Action<StringWriter> write) {
		StringWriter writer = new StringWriter();
		write(writer);
		return writer.ToString();
	}

	[Fact]
	public void AConstantSpeedTrackComesOutStraightAndReadsBackFromItsXml() {
		SpatialTrack track = SpatialTrack.Parse(XmlElement.Parse(StraightTrack));
		// Inside the keys, position equals time; outside them it holds at the first or last key's
		// x, 0 before and 20 after.
		Assert.Equal(2.5, Position(track, 2.5).x, 9);
		Assert.Equal(13.0, Position(track, 13).x, 9);
		Assert.Equal(1.0, Velocity(track, 13).x, 9);
		Assert.Equal(0.0, Position(track, -5).x);
		Assert.Equal(20.0, Position(track, 50).x);

		// A round trip with indent 0 and id "straight" must keep every key time, the relative one
		// included, and the sampled positions.
		SpatialTrack copy = SpatialTrack.Parse(XmlElement.Parse(Written(w => track.WriteToXml(w, 0, "straight"))));
		Assert.Equal(new[] { 0.0, 10.0, 20.0 }, copy.keyFrames.Keys);
		Assert.Equal(Position(track, 7.5).x, Position(copy, 7.5).x, 12);

		// A curve a quarter of the way between two keys 2 s apart: the cubic Hermite value, with
		// the velocities scaled by the interval as tangents.
		SpatialTrack curve = SpatialTrack.Parse(XmlElement.Parse("<spatialTrack>"
			+ "<keyFrame time=\"0\"><position position=\"0, 0, 0\"/><velocity velocity=\"0, 2, 0\"/></keyFrame>"
			+ "<keyFrame time=\"2\"><position position=\"4, 0, 0\"/><velocity velocity=\"0, -2, 0\"/></keyFrame></spatialTrack>"));
		// At s = 0.25: h10 = 0.140625, h01 = 0.15625, h11 = −0.046875, so x = 4 × 0.15625 = 0.625
		// and y = 4 × 0.140625 − 4 × (−0.046875) = 0.75.
		double s = 0.25, h10 = s * s * s - 2 * s * s + s, h01 = 3 * s * s - 2 * s * s * s, h11 = s * s * s - s * s;
		Assert.Equal(4 * h01, Position(curve, 0.5).x, 9);
		Assert.Equal(2 * 2 * h10 + 2 * -2 * h11, Position(curve, 0.5).y, 9);
	}

	[Fact]
	public void AKeyWithNoTimeReplacesTheOneBefore() {
		// The third key has no time and so lands on 10 s, where it replaces the second key's
		// position 2 with 3.
		SpatialTrack track = SpatialTrack.Parse(XmlElement.Parse("<spatialTrack>"
			+ "<keyFrame time=\"5\"><position position=\"1, 0, 0\"/></keyFrame>"
			+ "<keyFrame timeAfterLastFrame=\"5\"><position position=\"2, 0, 0\"/></keyFrame>"
			+ "<keyFrame><position position=\"3, 0, 0\"/></keyFrame></spatialTrack>"));
		Assert.Equal(new[] { 5.0, 10.0 }, track.keyFrames.Keys);
		Assert.Equal(3.0, Position(track, 10).x);
	}

	[Fact]
	public void PositionFramesPlaceKeysRelativeToTheirBodies() {
		// Only their names, positions and velocities matter: the transform elements below find
		// them by name.
		new SystemObject("frame primary", null) { localPosition = new Vector3d(100, 0, 0), localVelocity = new Vector3d(0, 0, 5) };
		new SystemObject("frame secondary", null) { localPosition = new Vector3d(100, 10, 0), localVelocity = new Vector3d(-1, 0, 5) };
		SpatialTrack track = SpatialTrack.Parse(XmlElement.Parse("<spatialTrack>"
			+ "<keyFrame time=\"0\"><position position=\"1, 2, 3\"><transform type=\"OneBodyFrame\" body=\"frame primary\"/></position></keyFrame>"
			+ "<keyFrame time=\"1\"><position position=\"1, 2, 3\"><transform type=\"TwoBodyFrame\" primary=\"frame primary\" secondary=\"frame secondary\"/></position></keyFrame>"
			+ "<keyFrame time=\"2\"><position position=\"1, 2, 3\"><transform type=\"FlyByFrame\" body=\"frame secondary\"/></position>"
			+ "<velocity velocity=\"1, 1, 1\"><transform type=\"FlyByFrame\" body=\"frame secondary\"/></velocity></keyFrame></spatialTrack>"));
		// The one-body frame adds (1, 2, 3) to the body at (100, 0, 0); for the two-body key the
		// axes sum 1x + 2y + 3z = (−2, 1, 3), added to the primary.
		Assert.Equal("(101, 2, 3)", Position(track, 0).ToString());
		// x towards the secondary (0, 1, 0), z along r × v (0, 0, 1), y = z × x (-1, 0, 0).
		Assert.Equal("(98, 1, 3)", Position(track, 1).ToString());
		// The fly-by frame only translates: (1, 2, 3) plus the secondary at (100, 10, 0), and
		// velocity (1, 1, 1) plus the secondary's (−1, 0, 5) gives (0, 1, 6).
		Assert.Equal("(101, 12, 3)", Position(track, 2).ToString());
		Assert.Equal("(0, 1, 6)", Velocity(track, 2).ToString());
		// The written XML keeps the transform element with both body names.
		Assert.Contains("<transform type=\"TwoBodyFrame\" primary=\"frame primary\" secondary=\"frame secondary\"/>", Written(w => track.WriteToXml(w, 0, "framed")));
	}

	[Fact]
	public void CatmullRomGivesInnerKeysTheCentredDifferenceAndEndKeysTheirOwn() {
		SpatialTrack track = SpatialTrack.Parse(XmlElement.Parse("<spatialTrack>"
			+ "<keyFrame time=\"1\"><position position=\"0, 0, 0\"/><velocity velocity=\"7, 0, 0\"><transform type=\"CatmullRomTangent\"/></velocity></keyFrame>"
			+ "<keyFrame time=\"2\"><position position=\"1, 0, 0\"/><velocity><transform type=\"CatmullRomTangent\" multiplier=\"1.5\"/></velocity></keyFrame>"
			+ "<keyFrame time=\"3\"><position position=\"4, 0, 0\"/><velocity velocity=\"9, 0, 0\"/></keyFrame></spatialTrack>"));
		// The inner key's tangent is the centred difference (4 − 0) / (3 − 1) = 2 times the
		// multiplier 1.5; the first key is an end key, so its own 7 stays despite its Catmull-Rom
		// transform.
		Assert.Equal(3.0, Velocity(track, 2).x, 9);
		Assert.Equal(7.0, Velocity(track, 1).x, 9);
		SpatialTrack copy = SpatialTrack.Parse(XmlElement.Parse(Written(w => track.WriteToXml(w, 0, "catmull"))));
		// The multiplier survives the round trip, so the copy still gives 3.
		Assert.Equal(3.0, Velocity(copy, 2).x, 9);
	}

	[Fact]
	public void OrientationEasesBetweenKeysAndLooksAtItsTarget() {
		new SystemObject("look target", null) { localPosition = new Vector3d(100, 0, 0) };
		OrientationTrack track = OrientationTrack.Parse(XmlElement.Parse("<orientationTrack>"
			+ "<keyFrame time=\"0\"><orientation quaternion=\"0, 0, 0, 1\"/></keyFrame>"
			+ "<keyFrame time=\"10\"><orientation eulerAngles=\"0, 90, 0\"/></keyFrame>"
			+ "<keyFrame time=\"20\"><orientation eulerAngles=\"0, 0, 90\"><transform type=\"LookAtFrame\" target=\"look target\"/></orientation></keyFrame>"
			+ "</orientationTrack>"));
		// The look-at key faces +x, then turns by its own roll of 90° about the view axis.
		// t = 0.25 eases to 0.15625 of the 90° turn.
		track.GetOrientation(2.5, Vector3d.zero, out Quaternion eased);
		Assert.Equal(Math.Sin(90 * 0.15625 / 2 * Math.PI / 180), eased.y, 5);
		// At 30 s the last key holds; from the origin the target at (100, 0, 0) lies along +x, and
		// that facing plus the 90° roll gives (0.5, 0.5, 0.5, 0.5), compared after rounding to
		// four places.
		track.GetOrientation(30, new Vector3d(0, 0, 0), out Quaternion facing);
		Assert.Equal((0.5f, 0.5f, 0.5f, 0.5f), ((float)Math.Round(facing.x, 4), (float)Math.Round(facing.y, 4), (float)Math.Round(facing.z, 4), (float)Math.Round(facing.w, 4)));
		OrientationTrack copy = OrientationTrack.Parse(XmlElement.Parse(Written(w => track.WriteToXml(w, 0, "look"))));
		copy.GetOrientation(30, Vector3d.zero, out Quaternion copied);
		// The copy must give an equal quaternion, so the look-at target and the roll are both
		// written out.
		Assert.Equal(facing, copied);
	}

	[Fact]
	public void TimeKeysReadUtcAndJ2000AndTheTrackInterpolatesThem() {
		TimeTrack track = TimeTrack.Parse(XmlElement.Parse("<timeTrack>"
			+ "<keyFrame time=\"0\"><time j2000=\"1000\"/></keyFrame>"
			+ "<keyFrame time=\"10\"><time utc=\"2000-01-01T12:01:00Z\"/></keyFrame></timeTrack>"));
		// The UTC key reads as 60 s, so 5 s lies half-way from 1000 to 60, giving 530, and 99 s,
		// past the last key, holds at 60.
		track.GetTime(5, out double middle);
		track.GetTime(99, out double after);
		Assert.Equal((530.0, 60.0), (middle, after));
		TimeTrack copy = TimeTrack.Parse(XmlElement.Parse(Written(w => track.WriteToXml(w, 0, "clock"))));
		copy.GetTime(5, out double copied);
		Assert.Equal(530.0, copied);
	}

	[Fact]
	public void TracksAreWrittenTheSameUnderACommaLocale() {
		SpatialTrack spatial = SpatialTrack.Parse(XmlElement.Parse("<spatialTrack><keyFrame time=\"0.5\"><position position=\"1.5, 0, 0\"/><velocity velocity=\"0.25, 0, 0\"/></keyFrame></spatialTrack>"));
		OrientationTrack orientation = OrientationTrack.Parse(XmlElement.Parse("<orientationTrack><keyFrame time=\"0.5\"><orientation quaternion=\"0, 0.6, 0, 0.8\"/></keyFrame></orientationTrack>"));
		TimeTrack time = TimeTrack.Parse(XmlElement.Parse("<timeTrack><keyFrame time=\"0.5\"><time j2000=\"1.25\"/></keyFrame></timeTrack>"));
		// All three tracks carry fractional values and are written into one string under each
		// culture; the two strings must match, and the 0.5 check shows they use dots.
		Action<StringWriter> write = w => { spatial.WriteToXml(w, 0, "s"); orientation.WriteToXml(w, 0, "o"); time.WriteToXml(w, 0, "t"); };
		string invariant = Written(write);
		CommaLocale.Run(() => Assert.Equal(invariant, Written(write)));
		Assert.Contains("<keyFrame time=\"0.5\">", invariant);
	}

	[Fact]
	public void AnimationTrackStateComesFromItsTracksOrTheDefaults() {
		// Seen from the track's own position at 5 s, (5, 0, 0), the target lies along -z: a half turn about y.
		new SystemObject("state target", null) { localPosition = new Vector3d(5, 0, -10) };
		AnimationTrack track = new AnimationTrack(SpatialTrack.Parse(XmlElement.Parse(StraightTrack)),
			OrientationTrack.Parse(XmlElement.Parse("<orientationTrack><keyFrame time=\"0\"><orientation><transform type=\"LookAtFrame\" target=\"state target\"/></orientation></keyFrame></orientationTrack>")),
			TimeTrack.Parse(XmlElement.Parse("<timeTrack><keyFrame time=\"0\"><time j2000=\"0\"/></keyFrame><keyFrame time=\"10\"><time j2000=\"100\"/></keyFrame></timeTrack>")));
		// At 5 s: x = 5 and velocity 1 come from the straight track, j2000 is half-way from 0 to
		// 100, and the half turn about y makes orientation.y 1.
		track.GetState(5, out Vector3d position, out Vector3d velocity, out Quaternion orientation, out double j2000);
		Assert.Equal((5.0, 1.0, 1f, 50.0), (Math.Round(position.x, 9), Math.Round(velocity.x, 9), orientation.y, j2000));
		// The spatial track's reference is built from the animation track's own id, giving
		// showSpatialTrack.
		Assert.Contains("<animationTrack id=\"show\" spatialTrack=\"showSpatialTrack\"", Written(w => track.WriteToXml(w, 0, "show")));

		// With no tracks, position is zero, orientation is the identity, and the time comes from
		// the shared TimeManager, set here to 1234.
		TimeManager.Get().time = 1234;
		new AnimationTrack(null, null, null).GetState(5, out position, out velocity, out orientation, out j2000);
		Assert.Equal((0.0, Quaternion.identity, 1234.0), (position.x, orientation, j2000));
	}

	[Fact]
	public void AVisualizedTrackIsDrawnOnTheHostsFrame() {
		SpatialTrack track = SpatialTrack.Parse(XmlElement.Parse(StraightTrack.Replace("<spatialTrack>", "<spatialTrack visualize=\"true\">")));
		UnityHost.RunFrame();
		Vector3[] vertices = GameObject.Find("spatial track").GetComponent<MeshFilter>().mesh.vertices;
		// Sixteen vertices, with vertex 1 at 2.5 and vertex 15 at 20, match eight 2.5 s spans each
		// stored by both of its ends.
		Assert.Equal(16, vertices.Length);
		Assert.Equal((0f, 2.5f, 20f), (vertices[0].x, vertices[1].x, vertices[15].x));
		// Disposing the track removes its GameObject.
		track.Dispose();
		Assert.Null(GameObject.Find("spatial track"));
	}
}
