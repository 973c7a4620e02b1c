/*
 * Wraps an AVPro Video MediaPlayer behind the VideoBase interface. The player object is created on
 * first use and set to open and start only when told to. CoroutineLoad opens the file and polls
 * every frame until the player can play or a real-time limit passes, then applies the requested
 * state. Time and duration come from the player in milliseconds and are turned into seconds, a 0–1
 * fraction, or frames at a fixed 30 per second. When the decoded frame needs a vertical flip,
 * texture blits it once per rendered frame into a cached RenderTexture.
 */
using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;

public class VideoAVPRO : VideoBase
{

	MediaPlayer _avProMovie;

	public bool alphaBlend = false;

		
	private RenderTexture rt = null;
	private Shader shader = null;
	private Material flipMaterial = null;
	

	/// <summary>
	/// Any read of Control, Info or TextureProducer goes through here, so even a query can create
	/// the player GameObject. It is parented under BaseImageCollection when that exists.
	/// </summary>
	private MediaPlayer avProMovie
	{
		get 
		{
			if (_avProMovie == null)
			{
				GameObject go = new GameObject("AvproMedia Player", typeof(MediaPlayer));
		
				if (BaseImageCollection.Get()!=null)
				{
						go.transform.parent = BaseImageCollection.Get().transform;
				}
			
				_avProMovie = go.GetComponent<MediaPlayer>();
				
				_avProMovie.m_VideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
				_avProMovie.m_AutoOpen = false;
				_avProMovie.m_AutoStart = false;
				
			
				// On ReadyToPlay the looping flag is pushed to the player. On FinishedPlaying the
				// state becomes Paused unless looping. For any other event, only a non-None error
				// code is logged.
				_avProMovie.Events.AddListener(delegate(MediaPlayer mobj, MediaPlayerEvent.EventType mevent, ErrorCode errorcode) 
				{ 
					switch (mevent) 
					{
					case MediaPlayerEvent.EventType.ReadyToPlay: 
						RefreshIsLooping(); 
						break;
					case MediaPlayerEvent.EventType.FinishedPlaying:
						if (!loop)
							state = State.Paused;
						break;
					default:
						if (errorcode!=ErrorCode.None)
							Debug.Log(errorcode);
						break;
					} 
					return; 
				} );
			}
			
						
			return _avProMovie;
		}
	}

	public override int durationFrames {
				get{
						if (movieLoaded && Info!=null)
								return (int)(Info.GetDurationMs()*30f/1000);
						return 0;
				}
	}

	public override float durationSeconds {
		get{
			if (movieLoaded && Info!=null)
				return Info.GetDurationMs()/1000.0f;
			return 0;
		}
	}

	public override int timeFrames {
			get {
				if ( Control!=null)
					return (int)(Control.GetCurrentTimeMs()*30f/1000);
					
					return 0;
			}
	}

	public override float timeSeconds {
		get {
			if ( Control!=null)
				return Control.GetCurrentTimeMs()/1000.0f;
			return 0;
		}
	}

	/// <summary>
	/// Current position as a fraction of duration. Setting it seeks to that fraction.
	/// </summary>
	public override float timeUnitless {
			get {
				if ( Control !=null && Info!=null)
				{
					float dur = Info.GetDurationMs();
					float cur = Control.GetCurrentTimeMs();
					
					// A zero duration returns 0 rather than dividing by zero.
					if (dur>0)
						return (cur/dur);
					else
						return 0;
						
				}
					return 0;
			}
		set {
			Seek (value);
		}
	}

	public override void Play ()
	{
		base.Play ();
		
		// The player is started only once it can play. Otherwise only the base state changes, and
		// CoroutineLoad applies it after loading.
		if (avProMovie != null && isReadyToPlay)
		{
				avProMovie.Play();
				ApplyNewTexture();
		}
	}
	
	
	public override void Pause ()
	{
		base.Pause ();
		if (avProMovie != null)
			avProMovie.Pause ();
	}
	
	public override void Rewind()
	{
		base.Rewind();
		if (movieLoaded && avProMovie!=null)
			avProMovie.Rewind(false);
	}
	
	public override bool loop {
		set {
			base.loop = value;
				if (Control!=null)
					Control.SetLooping(value);
		}
	}
	
	bool needsFlip{
		get{
			if (loadingState==LOADINGSTATE.LOADEDSUCCESS && movieLoaded && TextureProducer!=null && TextureProducer.GetTexture(0)!=null)
				return TextureProducer.RequiresVerticalFlip();
			return false;
		}
	}


	public override float volume {
		set {
			base.volume = value;
			if (Control!=null)
				Control.SetVolume(value);
		}
	}


	public override void Seek (float position)
	{
		base.Seek (position);
		if (movieLoaded && Control!=null)
		{
			// The fraction is scaled to milliseconds: 0.5 of an 8000 ms movie seeks to 4000 ms.
			Control.Seek(position*Info.GetDurationMs());
		
		}
	}
	
	
	
	/// <summary>
	/// Seconds of real time CoroutineLoad waits for the player before reporting failure.
	/// </summary>
	float MaxPreloadTimeBeforeTIMEOUT = 20f;
	
	IMediaControl Control {
			get { return (avProMovie!=null) ? avProMovie.Control : null; }
	}
	
	IMediaProducer TextureProducer {
			get { return (avProMovie!=null) ? avProMovie.TextureProducer : null; }
	}
	
	IMediaInfo Info {
		get { return (avProMovie!=null) ? avProMovie.Info : null; }
	}


	protected override IEnumerator CoroutineLoad (State nextPlayState)
	{
		ApplyNewTexture();
		
		float startTimeReal = Time.realtimeSinceStartup;
		if ( Control!=null && filename != null)
		{
			OnLoadStart ();
			
			avProMovie.CloseVideo();
			
			// On Windows encoded spaces are turned back into spaces. On other platforms spaces are
			// percent-encoded.
			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
			{
				avProMovie.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, filename.Replace("%20", " "), true);
			}
			else
			{
				avProMovie.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, filename.Replace(" ", "%20"), true);
			}
			
			// Uses realtimeSinceStartup, so Time.timeScale does not stretch the 20 second limit.
			while (!isReadyToPlay)
			{
				if (Time.realtimeSinceStartup - startTimeReal > MaxPreloadTimeBeforeTIMEOUT)
				{
						Debug.LogError("Movie couldn't load" + filename);
						ApplyState(State.Paused);
						OnLoadFail();
					ApplyNewTexture();
						yield break;
				}
				yield return null;
				ApplyNewTexture();
			}
			
			
			
			ApplyState(nextPlayState);
			OnLoadSuccess();
			
			OnTextureChange();
			ApplyNewTexture();
			
			
		}
	}
	
	public override string filename {
		set {
			// Only URLs containing "://" get their spaces encoded when assigned.
			if (value.Contains("://"))
				base.filename = value.Replace(" ", "%20");
			else
				base.filename = value;
		}
	}
	
	private int lastUpdate = -1;
	public override Texture texture {	
		get {
			if (textureReady)
			{
				if (needsFlip)
				{
					if (shader==null)
						shader = Shader.Find("VideoFlipShader");
				
					if (flipMaterial==null)
					{
						if (shader==null)
							Debug.LogError("Could not find VideoFlipShader shader");
						
						flipMaterial = new Material(shader);
					}
				
					
			
					// Reading texture many times in one frame triggers only one blit.
					if (lastUpdate!=Time.frameCount)
					{
						lastUpdate = Time.frameCount;
			
						if (rt!=null)
						{
							// The cached target is rebuilt whenever the video frame size changes.
							if (rt.width!= TextureProducer.GetTexture(0).width || rt.height!=TextureProducer.GetTexture(0).height)
							{
								GameObject.Destroy(rt);
								rt = null;
							}
						}
						
						if (rt==null)
						{
							rt = new RenderTexture(TextureProducer.GetTexture(0).width, TextureProducer.GetTexture(0).height, 32);
						}
				
				
						// Blit changes the active render target, so the previous one is saved and
						// restored.
						RenderTexture tempActiveTexture = RenderTexture.active;
						Graphics.Blit(TextureProducer.GetTexture(0), rt, flipMaterial);
						RenderTexture.active = tempActiveTexture;
			
					}
			
					{
						return rt;
					}
				}
				else
				{
					return TextureProducer.GetTexture(0);
				}
			}
			
			// Falls back to the base texture until a frame has been decoded.
			return base.texture;
		}
	}
	
	public bool movieLoaded
	{
		get { return isReadyToPlay; }
	}
	
	
	public bool textureReady
	{
		get 
		{
			
			return (loadingState==LOADINGSTATE.LOADEDSUCCESS && TextureProducer!=null && TextureProducer.GetTexture(0)!=null);
		}
	}


	public override bool isReadyToPlay {
		get {
			return (Control!=null && Control.CanPlay());
		}
		
	}


	public override void Disable ()
	{
		base.Disable ();
	
		NullifyAllMainTextures();
	}

	public override void Destroy()
	{
		base.Destroy();
		GameObject go = null;
		// The GameObject is captured before its MediaPlayer component is destroyed. Clearing the
		// fields afterwards means a later access to avProMovie builds a fresh player.
		if (_avProMovie!=null)
			go = _avProMovie.gameObject;
		GameObject.Destroy(_avProMovie);
		GameObject.Destroy(rt);
		GameObject.Destroy(flipMaterial);
		GameObject.Destroy(shader);
		GameObject.Destroy(go);
		_avProMovie = null;
		shader = null;
		flipMaterial = null;
		rt = null;
	}


}
