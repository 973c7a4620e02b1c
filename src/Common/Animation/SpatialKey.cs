/*
 * Pairs a position key and a velocity key for one keyframe and writes both at the same depth,
 * skipping either one that is null.
 */
using System.IO;
using EcmaScript;

namespace Common.Animation
{
public class SpatialKey
{
	private PositionKey _positionKey;
	private VelocityKey _velocityKey;

	#region Constructors

	public SpatialKey( PositionKey positionKey, VelocityKey velocityKey )
	{
		_positionKey = positionKey;
		_velocityKey = velocityKey;
	}

	#endregion Constructors

	#region Properties

	/// <summary>
	/// Read-only; the pair is fixed at construction.
	/// </summary>
	[ExposedMember]
	public PositionKey positionKey { get { return _positionKey; } }

	[ExposedMember]
	public VelocityKey velocityKey { get { return _velocityKey; } }

	#endregion Internal Properties

	public void WriteToXml( StringWriter writer, int depth )
	{
		if( _positionKey != null )
			_positionKey.WriteToXml( writer, depth );
		if( _velocityKey != null )
			_velocityKey.WriteToXml( writer, depth );
	}
}
}
