/*
 * Checks how an OrbitLine draws the osculating orbit of a body 7000 km from a heavy parent placed
 * at (1e6, 0, 0). The Orbit helper builds the parent, the body, an eight-segment line and a
 * camera. Frames then runs body.PreCameraUpdate before line.PostCameraUpdate for each frame and
 * reads the line's mesh, whose vertices are relative to the body. Tests cover circular, elliptical
 * and hyperbolic branches, hiding near the camera, fading on selection, and disposal.
 */
using System;
using Common.Xml;
using Explorer;
using Explorer.Animation;
using Explorer.Objects;
using UnityEngine;
using Xunit;
using Camera = Explorer.Camera.Camera;

public class OrbitLineTests {
	const double EarthMass = 5.972e24;
	/// <summary>
	/// √(GM / r) at r = 7000 is the circular speed, so speed factors above 1 give eccentric orbits.
	/// </summary>
	static readonly double circularSpeed = Math.Sqrt(OsculatingOrbit.G * EarthMass / 7000);

	/// <summary> A body at 7000 km from a parent away from the origin, with its orbit line. </summary>
	static (SystemObject body, OrbitLine line, Camera camera) Orbit(string name, double speedFactor, string attributes = "") {
		SystemObject parent = new SystemObject(name + " parent", null) { localPosition = new Vector3d(1e6, 0, 0), objectMass = EarthMass };
		SystemObject body = new SystemObject(name, parent) { localPosition = new Vector3d(7000, 0, 0), localVelocity = new Vector3d(0, circularSpeed * speedFactor, 0), objectRadius = 1 };
		OrbitLine line = OrbitLine.Parse(XmlElement.Parse("<orbitLine id=\"o\" segments=\"8\" " + attributes + "/>"), body);
		Camera camera = new Camera { position = new Vector3d(1e6, 0, -1e6) };
		return (body, line, camera);
	}

	static Mesh Frames((SystemObject body, OrbitLine line, Camera camera) orbit, int count) {
		for (int i = 0; i < count; i++) {
			orbit.body.PreCameraUpdate(orbit.camera);
			orbit.line.PostCameraUpdate(orbit.camera);
		}
		return GameObject.Find(orbit.body.id + " orbit line").GetComponent<MeshFilter>().mesh;
	}

	static double FromParent(Vector3 vertex) {
		// The parent sits 7000 along −x from the body, so adding (7000, 0, 0) measures the
		// distance from the parent.
		return ((Vector3d)vertex + new Vector3d(7000, 0, 0)).magnitude;
	}

	[Fact]
	public void ACircularOrbitIsDrawnAroundTheParentFromTheBody() {
		var orbit = Orbit("circling", 1);
		Mesh mesh = Frames(orbit, 60);
		Assert.True(GameObject.Find("circling orbit line").GetComponent<MeshRenderer>().enabled);
		// Eight segments give 16 vertices, the first at the body and all 7000 from the parent;
		// after 60 frames the alpha has settled at 0.4.
		Assert.Equal(16, mesh.vertices.Length);
		Assert.True(((Vector3d)mesh.vertices[0]).magnitude < 1.0);
		foreach (Vector3 vertex in mesh.vertices) Assert.Equal(7000, FromParent(vertex), 0);
		Assert.Equal(0.4f, mesh.colors[15].a, 2);

		// A script raising the segment count gets a longer line on the next frame.
		orbit.line.segments = 12;
		// Changing segments takes effect on the next frame, with 12 segments giving 24 vertices.
		Assert.Equal(24, Frames(orbit, 1).vertices.Length);
	}

	[Fact]
	public void EllipticalAndHyperbolicStatesAreClassifiedAndDrawnThroughTheirBranch() {
		OsculatingOrbit ellipse = new OsculatingOrbit();
		ellipse.UpdateFromStateVector(new Vector3d(7000, 0, 0), new Vector3d(0, circularSpeed * 1.2, 0), EarthMass);
		Assert.True(ellipse.isElliptical && !ellipse.isCircular && !ellipse.isHyperbolic);
		// e = v²r/μ − 1 = 1.44 − 1 = 0.44 for 1.2 times circular speed at periapsis.
		Assert.Equal(0.44, ellipse.eccentricity, 9);
		// Apoapsis half-way round: 1.44 r / 0.56 from the parent, the other side of the body.
		Assert.Equal(-7000 * (1 + 1.44 / 0.56), Frames(Orbit("elliptic", 1.2), 60).vertices[8].x, 0);

		OsculatingOrbit hyperbola = new OsculatingOrbit();
		hyperbola.UpdateFromStateVector(new Vector3d(7000, 0, 0), new Vector3d(0, circularSpeed * 1.6, 0), EarthMass);
		// At 1.6 times circular speed e = 2.56 − 1 = 1.56, above 1.
		Assert.True(hyperbola.isHyperbolic && !hyperbola.isElliptical && !hyperbola.isParabolic);
		// Periapsis, where the body is, half-way along the branch: relative to the body, not the origin.
		var hyperbolic = Orbit("hyperbolic", 1.6);
		Vector3[] branch = Frames(hyperbolic, 60).vertices;
		Assert.True(((Vector3d)branch[8]).magnitude < 1.0);
		// The line ends far out along the far asymptote, the mirror of vertex 0 on the near one.
		Assert.True(Math.Abs(branch[0].y) > 1e9);
		Assert.Equal((1.0, -1.0), (Math.Round(branch[15].x / branch[0].x, 3), Math.Round(branch[15].y / branch[0].y, 3)));

		hyperbolic.line.Dispose();
		Assert.Null(GameObject.Find("hyperbolic orbit line"));
	}

	[Fact]
	public void TooCloseACameraHidesTheLineUnlessItIsNeverSuppressed() {
		var near = Orbit("near", 1);
		// The camera sits 10 km from the body, close enough to hide the line; neverSuppress keeps
		// it shown.
		near.camera.position = new Vector3d(1e6 + 7000, 0, -10);
		Frames(near, 60);
		Assert.False(GameObject.Find("near orbit line").GetComponent<MeshRenderer>().enabled);

		var forced = Orbit("forced", 1, "neverSuppress=\"true\"");
		forced.camera.position = near.camera.position;
		Frames(forced, 60);
		Assert.True(GameObject.Find("forced orbit line").GetComponent<MeshRenderer>().enabled);
		// Without an id, Parse returns null.
		Assert.Null(OrbitLine.Parse(XmlElement.Parse("<orbitLine segments=\"3\"/>"), forced.body));
	}

	[Fact]
	public void ASelectedBodysLineFadesTowardsFullAlpha() {
		var orbit = Orbit("selected", 1);
		// Selection is shared through SelectionManager.Get, so it is cleared once 120 frames have
		// faded the alpha to 1.
		SelectionManager.Get().selected = orbit.body;
		Assert.Equal(1f, Frames(orbit, 120).colors[15].a, 2);
		SelectionManager.Get().selected = null;
	}
}
