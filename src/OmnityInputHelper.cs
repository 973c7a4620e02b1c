/*
 * Static delegate slots, null until assigned, for mouse axis, position and remote-ID values.
 */
using System;
using UnityEngine;

public static class OmnityInputHelper
{
	public static Func<float> fnMouseAxisX = null;
	public static Func<float> fnMouseAxisY;
	public static Func<Vector3> fnMousePosition;
	public static Func<int> fnMouseRemoteID;
}
