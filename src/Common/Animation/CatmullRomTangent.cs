/*
 * Supplies a velocity transform that replaces a key's stored velocity with a scaled centred
 * difference of its neighbouring key positions, and reads and writes its multiplier as an XML
 * transform element.
 */
using System.IO;
using Common.Xml;

namespace Common.Animation
{
public class CatmullRomTangent : IVelocityTransform
{
	#region <PROPERTIES>

	public double multiplier = 1.0;

	#endregion

	#region <PUBLIC_METHODS>

	public static CatmullRomTangent Parse( XmlElement rootElem )
	{
		var catmullRomTangent = new CatmullRomTangent();

		// The current 1.0 is passed to the parser as its fallback value.
		catmullRomTangent.multiplier = XmlParser.ParseDoubleAttribute( "multiplier", rootElem, catmullRomTangent.multiplier );

		return catmullRomTangent;
	}

	public void WriteToXml( StringWriter writer, int depth )
	{
		writer.Write( string.Empty.PadLeft( depth, '\t' ) );

		writer.Write( "<transform type=\"CatmullRomTangent\"" );
		// The "R" round-trip format writes enough digits for a reparse to restore the same double.
		writer.Write( " multiplier=\"" + multiplier.ToString( "R", System.Globalization.CultureInfo.InvariantCulture ) + "\"" );
		
		writer.Write("/>");
		
		writer.WriteLine();
	}

	#endregion

	#region <IVelocityTransform>

	/// <summary>
	/// For example, with neighbours at (0,0,0) and (4,0,0) at times 1 and 3 and a multiplier of 1,
	/// the result is (2,0,0).
	/// </summary>
	public Vector3d TransformVelocity( Vector3d local, SpatialTrack parentTrack, int index )
	{
		// The first and last keys lack a neighbour on one side, so they keep their own stored
		// velocity unchanged.
		if( index <= 0 || index >= parentTrack.numOfKeyFrames - 1 )
			return local;

		var timePrevious = parentTrack.GetTimeByIndex( index - 1 );
		var timeSubsequent = parentTrack.GetTimeByIndex( index + 1 );

		var keyPrevious = parentTrack.GetKeyByIndex( index - 1 );
		var keySubsequent = parentTrack.GetKeyByIndex( index + 1 );

		var previousPosition = keyPrevious.positionKey.GetPosition( parentTrack, index - 1 );
		var subsequentPosition = keySubsequent.positionKey.GetPosition( parentTrack, index + 1 );
		
		// Key times in the sorted list are distinct and increasing, so the divisor is positive;
		// the neighbour positions are resolved through their own position transforms.
		var centeredFiniteDifferenceVelocity = (subsequentPosition - previousPosition) * (1.0 / (timeSubsequent - timePrevious));

		return centeredFiniteDifferenceVelocity * multiplier;
	}

	#endregion
}
}
