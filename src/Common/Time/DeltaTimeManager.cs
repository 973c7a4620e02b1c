namespace Common.Time
{
	/// <summary> The length of the current frame, in seconds. </summary>
	public static class DeltaTimeManager
	{
		public static float dt { get { return UnityEngine.Time.deltaTime; } }
	}
}
