using UnityEngine;

/// <summary>
/// The scene's holder of images and videos: video players are parented to it and their loads run
/// on it.
/// </summary>
public class BaseImageCollection : MonoBehaviour
{
	private static BaseImageCollection instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary> The live collection, or null when there is none. </summary>
	public static BaseImageCollection Get()
	{
		return instance == null ? null : instance;
	}
}
