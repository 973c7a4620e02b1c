/*
 * Checks scene components driven frame by frame: view frustums, object sets and lines between
 * bodies. MainCamera builds a camera and makes it Camera.main. Frame runs the component's Update,
 * the body's PreCameraUpdate, the component's PostCameraUpdate and then a host frame, in that
 * order. MeshOf and Shown read the named GameObject's mesh and renderer, whose names follow the
 * body names. Each test builds its own named SystemObjects.
 */
using Common.Xml;
using Explorer.Objects;
using UnityEngine;
using Xunit;
using Camera = Explorer.Camera.Camera;

public class SceneTests {
	static Camera MainCamera(Vector3d position) {
		Camera camera = new Camera { position = position };
		Camera.main = camera;
		return camera;
	}

	/// <summary> One frame in the program's order: the body, then its component. </summary>
	static void Frame(Camera camera, SystemObject body, Explorer.Objects.Object component, int count = 1) {
		for (int i = 0; i < count; i++) {
			component.Update();
			body.PreCameraUpdate(camera);
			component.PostCameraUpdate(camera);
			UnityHost.RunFrame();
		}
	}

	static Mesh MeshOf(string name) {
		return GameObject.Find(name).GetComponent<MeshFilter>().mesh;
	}

	static bool Shown(string name) {
		return GameObject.Find(name).GetComponent<MeshRenderer>().enabled;
	}

	[Fact]
	public void ObjectSetsFadeABodysFrustumAndHideItsComponentsUntilEnabled() {
		Camera camera = MainCamera(Vector3d.zero);
		SystemObject probe = new SystemObject("set probe", null);
		// The sets attribute enrols the frustum as a component of both probeA and probeB.
		ViewFrustum frustum = ViewFrustum.Parse(XmlElement.Parse("<viewFrustum id=\"f\" sets=\"probeA probeB\"/>"), probe);
		ObjectSet set = ObjectSetManager.Get().GetObjectSet("probeA");
		set.AddSystemObject(probe);
		Assert.Single(ObjectSetManager.Get().GetObjectSet("probeB").components);

		Frame(camera, probe, frustum, 60);
		// After 60 frames the frustum alpha settles at 0.4.
		Assert.Equal(0.4f, MeshOf("set probe viewFrustum").colors[0].a, 2);

		// Disabling the set's one body hides the frustum at once, while its alpha only fades,
		// reaching between 0.01 and 0.2 after five frames.
		Assert.Equal(1, set.DisableSystemObjects());
		Frame(camera, probe, frustum, 5);
		Assert.False(Shown("set probe viewFrustum"));
		Assert.InRange(MeshOf("set probe viewFrustum").colors[0].a, 0.01f, 0.2f);

		// EnableAll counts two, the body and the frustum; disabling components counts one and
		// deactivates the frustum before any frame runs.
		Assert.Equal(2, set.EnableAll());
		Assert.Equal(1, set.DisableComponents());
		Assert.False(frustum.isActive);
		Assert.False(Shown("set probe viewFrustum"));
		// An inactive frustum fades to 0, and once re-enabled it returns to 0.4.
		Frame(camera, probe, frustum, 60);
		Assert.Equal(0f, MeshOf("set probe viewFrustum").colors[0].a, 2);
		set.EnableComponents();
		Frame(camera, probe, frustum, 60);
		Assert.True(Shown("set probe viewFrustum"));
		Assert.Equal(0.4f, MeshOf("set probe viewFrustum").colors[0].a, 2);
	}

	[Fact]
	public void FrustumMeshFollowsItsFieldOfViewAndLength() {
		SystemObject eye = new SystemObject("frustum eye", null);
		ViewFrustum frustum = ViewFrustum.Parse(XmlElement.Parse("<viewFrustum id=\"f\" fieldOfView=\"90\" length=\"100\"/>"), eye);
		// Vertices are read right after Parse with no frame run; with a 90° field of view the
		// corner at length 100 lies tan 45° × 100 = 100 out on each axis.
		Vector3[] rectangle = MeshOf("frustum eye viewFrustum").vertices;
		Assert.Equal(24, rectangle.Length);
		Assert.Equal((-100f, -100f, 100f), (rectangle[1].x, rectangle[1].y, rectangle[1].z));

		// Setting aspectRatio and isEllipsoidal rebuilds the mesh without a frame; x now reaches 2
		// × 100 = 200.
		frustum.aspectRatio = 2;
		frustum.isEllipsoidal = true;
		Vector3[] ellipse = MeshOf("frustum eye viewFrustum").vertices;
		Assert.Equal(248, ellipse.Length);
		Assert.Equal((200f, 0f, 100f), (ellipse[1].x, ellipse[1].y, ellipse[1].z));
		// Parse without an id returns null.
		Assert.Null(ViewFrustum.Parse(XmlElement.Parse("<viewFrustum/>"), eye));
	}

	[Fact]
	public void FrustumIsHiddenWhenSuppressedAndItsTransitionsArrive() {
		Camera camera = MainCamera(Vector3d.zero);
		SystemObject eye = new SystemObject("suppressed eye", null) { forceSuppress = true };
		ViewFrustum frustum = ViewFrustum.Parse(XmlElement.Parse("<viewFrustum id=\"f\" color=\"1, 0, 0, 0.8\"/>"), eye);
		// forceSuppress hides the frustum and drives its alpha to 0.
		Frame(camera, eye, frustum, 30);
		Assert.False(Shown("suppressed eye viewFrustum"));
		Assert.Equal(0f, MeshOf("suppressed eye viewFrustum").colors[0].a, 2);

		eye.forceSuppress = false;
		// With 0.5 s transitions, 60 frames let alphaModifier and color reach their targets, and
		// the mesh alpha becomes 0.8 × 0.5 = 0.4.
		frustum.alphaModifierControl.duration = 0.5f;
		frustum.colorControl.duration = 0.5f;
		frustum.alphaModifier = 0.5f;
		frustum.color = new Color(0, 0, 1, 0.8f);
		Frame(camera, eye, frustum, 60);
		Assert.Equal(0.5f, frustum.alphaModifier);
		Assert.Equal(1f, frustum.color.b);
		Assert.Equal(0.8f * 0.5f, MeshOf("suppressed eye viewFrustum").colors[0].a, 3);

		frustum.Dispose();
		Assert.Null(GameObject.Find("suppressed eye viewFrustum"));
	}

	[Fact]
	public void LineBetweenObjectsPullsItsEndsInAndHangsFromTheNearerBody() {
		SystemObject a = new SystemObject("line a", null) { objectRadius = 1 };
		SystemObject b = new SystemObject("line b", null) { localPosition = new Vector3d(10, 0, 0), objectRadius = 2 };
		// Both ends are pulled in by the body radii: from a at 0, the line runs from 1 to 10 − 2 =
		// 8.
		LineBetweenObjects line = new LineBetweenObjects { systemObjectA = a, systemObjectB = b, minusRadiusA = true, minusRadiusB = true };

		Camera camera = MainCamera(new Vector3d(-5, 0, 0));
		Frame(camera, a, line);
		// Frame updates only a, so b gets its own PreCameraUpdate before the line runs again.
		b.PreCameraUpdate(camera);
		line.PostCameraUpdate(camera);
		Mesh mesh = MeshOf("line a - line b measurement line");
		Assert.Equal((1f, 8f), (mesh.vertices[0].x, mesh.vertices[1].x));
		// Seen from the camera at −5, a is nearer, so the line hangs from a at 0 − (−5) = 5.
		Assert.Equal(5f, GameObject.Find("line a - line b measurement line").transform.position.x);

		camera.position = new Vector3d(5, 3, 0);
		a.PreCameraUpdate(camera);
		b.PreCameraUpdate(camera);
		line.PostCameraUpdate(camera);
		// At (5, 3, 0) the camera is equally far from both bodies and the line hangs from b: the
		// ends become 1 − 10 and 8 − 10, and b sits 10 − 5 = 5 from the camera.
		Assert.Equal((-2f, -9f), (mesh.vertices[0].x, mesh.vertices[1].x));
		Assert.Equal(5f, GameObject.Find("line a - line b measurement line").transform.position.x);

		line.Dispose();
		// A second Dispose must not throw, and the GameObject stays gone.
		line.Dispose();
		Assert.True(line.isDisposed);
		Assert.Null(GameObject.Find("line a - line b measurement line"));
	}
}
