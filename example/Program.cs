// The start: does the Unity host's part on the stand-in (builds a scene, adds the project's real
// classes, runs frames) and prints what they do.
// Options: --source NAME, --database FILE (a star database in the OLD format), --video FILE
using System;
using System.Collections.Generic;
using Common.Xml;
using Explorer.Objects;
using UnityEngine;

Dictionary<string, string> options = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) {
	options[args[i].TrimStart('-')] = args[i + 1];
}
string Option(string key, string fallback) {
	return options.TryGetValue(key, out string value) ? value : fallback;
}

// SyncRotation: a follower copies the turning source's angles, masked by syncAxis.
GameObject source = new GameObject(Option("source", "source"));
SyncRotation follower = new GameObject("follower", typeof(SyncRotation)).GetComponent<SyncRotation>();
follower.getRotationFromName = source.name;
follower.syncAxis = new Vector3(1, 0, 1);
for (int frame = 1; frame <= 4; frame++) {
	source.transform.localEulerAngles = new Vector3(10, 20, 30) * frame;
	UnityHost.RunFrame();
	System.Console.WriteLine("frame " + frame + ": source " + source.transform.localEulerAngles + ", follower " + follower.transform.localEulerAngles);
}

// The scene: two bodies seen by a camera, a view frustum on one and a line between them.
Explorer.Camera.Camera camera = new Explorer.Camera.Camera { position = new Vector3d(0, 0, -1000) };
SystemObject earth = new SystemObject("earth", null) { objectRadius = 6371 };
SystemObject moon = new SystemObject("moon", earth) { localPosition = new Vector3d(384400, 0, 0), objectRadius = 1737 };
ViewFrustum frustum = ViewFrustum.Parse(XmlElement.Parse("<viewFrustum id=\"camera\" fieldOfView=\"40\" length=\"5000\" sets=\"instruments\"/>"), moon);
LineBetweenObjects line = new LineBetweenObjects { systemObjectA = earth, systemObjectB = moon, minusRadiusA = true, minusRadiusB = true };
earth.PreCameraUpdate(camera);
moon.PreCameraUpdate(camera);
frustum.PostCameraUpdate(camera);
line.PostCameraUpdate(camera);
UnityHost.RunFrame();
System.Console.WriteLine("frustum vertices: " + GameObject.Find("moon viewFrustum").GetComponent<MeshFilter>().mesh.vertices.Length
	+ ", line vertices: " + string.Join(" ", GameObject.Find("earth - moon measurement line").GetComponent<MeshFilter>().mesh.vertices)
	+ ", set instruments: " + ObjectSetManager.Get().GetObjectSet("instruments").components.Count + " component");

// Orbit lines: the moon's osculating orbit around the earth, faded in over a few frames.
earth.objectMass = 5.972e24;
moon.localVelocity = new Vector3d(0, 1.018, 0);
OrbitLine orbitLine = OrbitLine.Parse(XmlElement.Parse("<orbitLine id=\"moon orbit\" segments=\"12\"/>"), moon);
camera.position = new Vector3d(0, 0, -2e6);
for (int frame = 0; frame < 3; frame++) {
	earth.PreCameraUpdate(camera);
	moon.PreCameraUpdate(camera);
	orbitLine.PostCameraUpdate(camera);
	UnityHost.RunFrame();
}
Mesh orbitMesh = GameObject.Find("moon orbit line").GetComponent<MeshFilter>().mesh;
System.Console.WriteLine("orbit line, first vertices relative to the moon: " + string.Join(" ", orbitMesh.vertices[0], orbitMesh.vertices[2], orbitMesh.vertices[4], orbitMesh.vertices[6]));

// The star database: loaded from a file and looked up.
string databaseFile = Option("database", null);
if (databaseFile != null) {
	Explorer.Utility.MetaDatabase stars = new Explorer.Utility.MetaDatabase("stars", "file://" + System.IO.Path.GetFullPath(databaseFile), "OLD");
	System.Console.WriteLine("database: " + stars.ObjectCount() + " entries");
	if (stars.ObjectCount() > 0)
		System.Console.WriteLine("51 pegasi at " + stars.Get("51 pegasi")["position"]
		+ ", misspelt \"trapist 1\" finds " + string.Join(", ", stars.SearchWithDistance("id", "trapist 1", 0, "displayName"))
		+ ", distance HD-209458 to 51-PEG " + stars.DistanceBetweenTwoDBEntries("HD-209458", "51-PEG") + " km");
}

// Video playback: a clip loaded through the video plug-in and played for some frames.
string videoFile = Option("video", null);
if (videoFile != null) {
	new GameObject("images", typeof(BaseImageCollection));
	VideoAVPRO video = new VideoAVPRO { filename = System.IO.Path.GetFullPath(videoFile) };
	video.Load(VideoBase.State.Playing);
	for (int frame = 1; frame <= 30; frame++) {
		UnityHost.RunFrame();
		if (frame % 10 == 0)
			System.Console.WriteLine("video " + video.loadingState + ", " + video.state + ": " + video.timeSeconds.ToString("0.00") + " s of " + video.durationSeconds.ToString("0.00") + " s (frame " + video.timeFrames + " of " + video.durationFrames + ")");
	}
}
