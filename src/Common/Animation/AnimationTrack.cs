/*
 * Bundles an optional spatial, orientation and time track into one animated state and serializes
 * them as XML. GetState samples the three tracks at one time, feeding the sampled position into
 * the orientation track, and fills defaults for any missing track. WriteToXml emits each present
 * track before an animationTrack element that refers to them by derived ids, and Dispose passes
 * disposal down to the tracks it holds.
 */
namespace Common.Animation
{
using System;
using System.IO;
using EcmaScript;
using UnityEngine;
using Explorer;

public class AnimationTrack : IDisposable, IDisposeStatus
{
	[ExposedMember]
	public SpatialTrack spatialTrack;
	[ExposedMember]
	public OrientationTrack orientationTrack;
	[ExposedMember]
	public TimeTrack timeTrack;

	public AnimationTrack( SpatialTrack spatialTrack, OrientationTrack orientationTrack, TimeTrack timeTrack )
	{
		this.spatialTrack = spatialTrack;
		this.orientationTrack = orientationTrack;
		this.timeTrack = timeTrack;
	}

	public void WriteToXml( StringWriter writer, int depth, string id )
	{
		var indent = string.Empty.PadLeft( depth, '\t' );
		if( spatialTrack != null )
			spatialTrack.WriteToXml( writer, depth, id + "SpatialTrack" );
		if( orientationTrack != null )
			orientationTrack.WriteToXml( writer, depth, id + "OrientationTrack" );
		if( timeTrack != null )
			timeTrack.WriteToXml( writer, depth, id + "TimeTrack" );

		writer.Write( indent );
		// Child ids are the given id plus a fixed suffix, so id "a" yields references such as
		// "aSpatialTrack", matching the ids passed to the child writers above.
		writer.Write( string.Format( "<animationTrack id=\"{0}\" spatialTrack=\"{0}SpatialTrack\" orientationTrack=\"{0}OrientationTrack\" timeTrack=\"{0}TimeTrack\"/>", id ) );
		writer.WriteLine();
	}

	public void GetState( double time, out Vector3d position, out Vector3d velocity, out Quaternion orientation, out double j2000Time )
	{
		if( spatialTrack != null )
			spatialTrack.GetPositionAndVelocity( time, out position, out velocity );
		else
		{
			position = Vector3d.zero;
			velocity = Vector3d.zero;
		}

		// Position is computed first because the orientation track receives it as the vantage
		// position for its keys' transforms.
		if( orientationTrack != null )
			orientationTrack.GetOrientation( time, position, out orientation );
		else
			orientation = Quaternion.identity;

		if( timeTrack != null )
			timeTrack.GetTime( time, out j2000Time );
		else
			j2000Time = TimeManager.Get().time;

	}

	#region Implementation of IDisposable
	public void Dispose()
	{
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	protected void Dispose( bool disposing )
	{
		if( !disposed )
		{
			if( disposing )
			{
				if( spatialTrack != null )
					spatialTrack.Dispose();
				if( orientationTrack != null )
					orientationTrack.Dispose();
				if( timeTrack != null )
					timeTrack.Dispose();
			}
			disposed = true;
		}
	}

	private bool disposed;
	public bool isDisposed { get { return disposed; } }
	#endregion
}
}
