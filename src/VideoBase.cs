using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A video that the show plays on the materials that show it: its file, its play state and
/// loading, its times, and the texture of its current frame.
/// </summary>
public abstract class VideoBase
{
	public enum State { Playing, Paused }

	public enum LOADINGSTATE { NOTLOADED, LOADING, LOADEDSUCCESS, LOADFAILED }

	public State state = State.Paused;
	public LOADINGSTATE loadingState = LOADINGSTATE.NOTLOADED;

	/// <summary> The materials that show this video; the caller fills it. </summary>
	public List<Material> materials = new List<Material>();

	private string _filename;
	private bool _loop;
	private float _volume = 1f;
	private Texture blankTexture;

	public virtual string filename
	{
		get { return _filename; }
		set { _filename = value; }
	}

	public virtual bool loop
	{
		get { return _loop; }
		set { _loop = value; }
	}

	public virtual float volume
	{
		get { return _volume; }
		set { _volume = value; }
	}

	/// <summary> A blank placeholder until a frame exists. </summary>
	public virtual Texture texture
	{
		get
		{
			if (blankTexture == null)
				blankTexture = new Texture();
			return blankTexture;
		}
	}

	public abstract int durationFrames { get; }
	public abstract float durationSeconds { get; }
	public abstract int timeFrames { get; }
	public abstract float timeSeconds { get; }
	public abstract float timeUnitless { get; set; }
	public abstract bool isReadyToPlay { get; }

	/// <summary>
	/// Loads the file, then plays or pauses it as asked; the load runs as a coroutine on the
	/// scene's BaseImageCollection.
	/// </summary>
	public void Load(State nextPlayState)
	{
		BaseImageCollection.Get().StartCoroutine(CoroutineLoad(nextPlayState));
	}

	protected abstract IEnumerator CoroutineLoad(State nextPlayState);

	public virtual void Play()
	{
		state = State.Playing;
	}

	public virtual void Pause()
	{
		state = State.Paused;
	}

	public virtual void Rewind()
	{
	}

	public virtual void Seek(float position)
	{
	}

	public virtual void Disable()
	{
		Pause();
	}

	public virtual void Destroy()
	{
		Disable();
	}

	protected void ApplyState(State nextState)
	{
		if (nextState == State.Playing)
			Play();
		else
			Pause();
	}

	protected void OnLoadStart()
	{
		loadingState = LOADINGSTATE.LOADING;
	}

	protected void OnLoadSuccess()
	{
		loadingState = LOADINGSTATE.LOADEDSUCCESS;
	}

	protected void OnLoadFail()
	{
		loadingState = LOADINGSTATE.LOADFAILED;
	}

	/// <summary> A hook for subclasses: the video's texture has been replaced. </summary>
	protected virtual void OnTextureChange()
	{
	}

	protected void ApplyNewTexture()
	{
		Texture current = texture;
		foreach (Material material in materials)
			material.mainTexture = current;
	}

	protected void NullifyAllMainTextures()
	{
		foreach (Material material in materials)
			material.mainTexture = null;
	}

	protected void RefreshIsLooping()
	{
		loop = loop;
	}
}
