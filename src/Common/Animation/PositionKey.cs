/*
 * Defines a position keyframe value: a stored Vector3d that can be routed through an optional
 * IPositionTransform, which also receives the owning spatial track and the key's index. Parse
 * reads the position attribute and an optional transform element, and WriteToXml writes the same
 * shape back.
 */
using System.IO;
using EcmaScript;
using Explorer.Animation;
using Common.Xml;

namespace Common.Animation
{
public interface IPositionTransform
{
	void WriteToXml( StringWriter writer, int depth );
	Vector3d TransformPosition( Vector3d local, SpatialTrack parentTrack, int index );
}

public class PositionKey
{
	#region <PROPERTIES>

	[ExposedMember]
	public Vector3d position = Vector3d.zero;

	public IPositionTransform transform = null;

	#endregion

	#region <PUBLIC_METHODS>

	public Vector3d GetPosition( SpatialTrack parentTrack, int index )
	{
		return transform == null ? position : transform.TransformPosition( position, parentTrack, index );
	}

	public static PositionKey Parse( XmlElement rootElem )
	{
		var positionKey = new PositionKey();

		positionKey.position = XmlParser.ParseVector3dAttribute( "position", rootElem, positionKey.position );

		if( rootElem.HasElem( "transform" ) )
		{
			var transformElem = rootElem.GetFirstElem( "transform" );
			var transformType = XmlParser.ParseStringAttribute( "type", transformElem, string.Empty );
			IPositionTransform pt = null;
			// OneBodyFrame, TwoBodyFrame and FlyByFrame are the recognised types; any other or
			// missing type leaves the transform null, so GetPosition returns the stored position.
			switch( transformType )
			{
				case "OneBodyFrame":
					pt = OneBodyFrame.Parse( transformElem );
					break;

				case "TwoBodyFrame":
					pt = TwoBodyFrame.Parse( transformElem );
					break;

				case "FlyByFrame":
					pt = FlyByFrame.Parse( transformElem );
					break;
			}
			positionKey.transform = pt;
		}

		return positionKey;
	}

	public void WriteToXml( StringWriter writer, int depth )
	{
		var indent = string.Empty.PadLeft( depth, '\t' );
		writer.Write( indent );

		writer.Write( string.Format( System.Globalization.CultureInfo.InvariantCulture, "<position position=\"{0}, {1}, {2}\"", position.x, position.y, position.z ) );

		if( transform != null )
		{
			writer.Write( ">" );
			writer.WriteLine();

			// The transform element is nested one tab deeper inside a non-empty position element;
			// with no transform the element is self-closing.
			transform.WriteToXml( writer, depth + 1 );

			writer.Write( indent );
			writer.Write( "</position>" );
			writer.WriteLine();
		}
		else
		{
			writer.Write( "/>" );
			writer.WriteLine();
		}
	}

	#endregion
}
}
