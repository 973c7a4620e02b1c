/*
 * Defines a velocity keyframe value: a stored Vector3d that can be replaced through an optional
 * IVelocityTransform given the owning track and the key's index. Parse reads the velocity
 * attribute and an optional transform element, and WriteToXml writes the same shape back.
 */
using System.IO;
using EcmaScript;
using Explorer.Animation;
using Common.Xml;

namespace Common.Animation
{
public interface IVelocityTransform
{
	void WriteToXml( StringWriter writer, int depth );
	Vector3d TransformVelocity( Vector3d local, SpatialTrack parentTrack, int index );
}

public class VelocityKey
{
	#region <PROPERTIES>

	[ExposedMember]
	public Vector3d velocity = Vector3d.zero;

	public IVelocityTransform transform;

	#endregion

	#region <PUBLIC_METHODS>

	public Vector3d GetVelocity( SpatialTrack parentTrack, int index )
	{
		return transform == null ? velocity : transform.TransformVelocity( velocity, parentTrack, index );
	}

	public static VelocityKey Parse( XmlElement rootElem )
	{
		var velocityKey = new VelocityKey();

		velocityKey.velocity = XmlParser.ParseVector3dAttribute( "velocity", rootElem, velocityKey.velocity );

		if( rootElem.HasElem( "transform" ) )
		{
			var transformElem = rootElem.GetFirstElem( "transform" );
			var transformType = XmlParser.ParseStringAttribute( "type", transformElem, string.Empty );
			IVelocityTransform vt = null;
			// CatmullRomTangent and FlyByFrame are recognised; FlyByFrame.Parse is also used for
			// position keys, so its result serves as both transform kinds. Any other type leaves
			// the transform null.
			switch( transformType )
			{
				case "CatmullRomTangent":
					vt = CatmullRomTangent.Parse( transformElem );
					break;

				case "FlyByFrame":
					vt = FlyByFrame.Parse( transformElem );
					break;
			}
			velocityKey.transform = vt;
		}

		return velocityKey;
	}

	public void WriteToXml( StringWriter writer, int depth )
	{
		var indent = string.Empty.PadLeft( depth, '\t' );
		writer.Write( indent );

		// Components are formatted with the invariant culture so the decimal separator does not
		// depend on the machine's locale.
		writer.Write( string.Format( System.Globalization.CultureInfo.InvariantCulture, "<velocity velocity=\"{0}, {1}, {2}\"", velocity.x, velocity.y, velocity.z ) );

		if( transform != null )
		{
			writer.Write( ">" );
			writer.WriteLine();

			transform.WriteToXml( writer, depth + 1 );

			writer.Write( indent );
			writer.Write( "</velocity>" );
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
