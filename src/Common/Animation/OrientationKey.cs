/*
 * Defines orientation and time keyframe values and their XML form. An OrientationKey stores a
 * quaternion and can hand it to an IOrientationTransform, which also receives a vantage position,
 * the owning track and the key's index, so the result can depend on context. TimeKey stores a time
 * that it returns unchanged. Parse and WriteToXml on each key convert to and from the element
 * shapes read by the track parsers.
 */
using System.IO;
using EcmaScript;
using Explorer.Animation;
using UnityEngine;
using Common.Xml;

namespace Common.Animation
{
public interface IOrientationTransform
{
	void WriteToXml( StringWriter writer, int depth );
	Quaternion TransformOrientation( Quaternion local, Vector3d vantagePosition, OrientationTrack parentTrack, int index );
}

public class OrientationKey
{
	#region <PROPERTIES>

	[ExposedMember]
	public Quaternion orientation = Quaternion.identity;

	public IOrientationTransform transform;

	#endregion

	#region <PUBLIC_METHODS>

	public Quaternion GetOrientation( Vector3d vantagePosition, OrientationTrack parentTrack, int index )
	{
		return transform == null ? orientation : transform.TransformOrientation( orientation, vantagePosition, parentTrack, index );
	}

	public static OrientationKey Parse( XmlElement rootElem )
	{
		var orientationKey = new OrientationKey();

		orientationKey.orientation = XmlParser.ParseQuaternionAttribute( "quaternion", rootElem, orientationKey.orientation );
		// eulerAngles is parsed second, with the quaternion result passed as its fallback.
		orientationKey.orientation = XmlParser.ParseEulerAnglesAttribute( "eulerAngles", rootElem, orientationKey.orientation );

		if( rootElem.HasElem( "transform" ) )
		{
			var transformElem = rootElem.GetFirstElem( "transform" );
			var transformType = XmlParser.ParseStringAttribute( "type", transformElem, string.Empty );
			IOrientationTransform ot = null;
			// Only the LookAtFrame type is recognised; any other or missing type leaves the
			// transform null, so the key falls back to its stored orientation.
			switch( transformType )
			{
				case "LookAtFrame":
					ot = LookAtFrame.Parse( transformElem );
					break;
			}
			orientationKey.transform = ot;
		}

		return orientationKey;
	}

	public void WriteToXml( StringWriter writer, int depth )
	{
		var indent = string.Empty.PadLeft( depth, '\t' );
		writer.Write( indent );
		
		// Only the quaternion form is written, so a key read from eulerAngles is saved back as its
		// quaternion.
		writer.Write( string.Format( System.Globalization.CultureInfo.InvariantCulture, "<orientation quaternion=\"{0}, {1}, {2}, {3}\"", orientation.x, orientation.y, orientation.z, orientation.w ) );

		if( transform != null )
		{
			writer.Write( ">" );
			writer.WriteLine();

			transform.WriteToXml( writer, depth + 1 );

			writer.Write( indent );
			writer.Write( "</orientation>" );
			writer.WriteLine();
		}
		else
		{ 
			writer.Write("/>");
			writer.WriteLine();
		}
	}

	#endregion
}

public class TimeKey
{
	#region <PROPERTIES>

	[ExposedMember]
	public double time = 0.0;
	
	#endregion

	#region <PUBLIC_METHODS>

	public double GetTime( TimeTrack parentTrack, int index )
	{
		return time;
	}

	public static TimeKey Parse( XmlElement rootElem )
	{
		var timeKey = new TimeKey();

		timeKey.time = XmlParser.ParseDoubleAttribute( "j2000", rootElem, timeKey.time );
		// utc is parsed second with the j2000 result as its fallback; only j2000 is written back
		// out.
		timeKey.time = XmlParser.ParseUtcAttribute( "utc", rootElem, timeKey.time ); 

		return timeKey;
	}

	public void WriteToXml( StringWriter writer, int depth )
	{
		var indent = string.Empty.PadLeft( depth, '\t' );
		writer.Write( indent );

		writer.Write( "<time j2000=\"" + time.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "\"/>" );
		writer.WriteLine();
	}

	#endregion
}
}
