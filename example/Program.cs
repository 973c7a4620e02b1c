// The start: does the Unity host's part on the stand-in (builds a scene, adds the project's real
// classes, runs frames) and prints what they do.
// Options: --source NAME
using System;
using System.Collections.Generic;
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
