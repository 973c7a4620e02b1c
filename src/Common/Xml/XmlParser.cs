/*
 * Reads typed values from an XmlElement's attributes. Each method returns the caller's default
 * only when the attribute is missing; a present value is parsed with the invariant culture, so
 * malformed text throws instead of falling back. The vector, color and quaternion readers share
 * ParseNumbers for their comma-separated lists.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Common.Xml
{
	/// <summary>
	/// Reads typed attributes; each gives its default when the attribute is missing. Numbers are
	/// read in the invariant culture, vectors as "x, y, z".
	/// </summary>
	public static class XmlParser
	{
		/// <summary>
		/// ParseUtcAttribute counts seconds from this instant, so a time one hour later gives 3600.
		/// </summary>
		private static readonly DateTime J2000 = new DateTime( 2000, 1, 1, 12, 0, 0, DateTimeKind.Utc );

		public static string ParseStringAttribute( string name, XmlElement elem, string defaultValue )
		{
			// An attribute that is present but empty returns the empty string, not the default.
			return elem.GetAttr( name ) ?? defaultValue;
		}

		public static bool ParseBoolAttribute( string name, XmlElement elem, bool defaultValue )
		{
			// bool.Parse accepts "true" or "false" in any letter case; "1" throws.
			return elem.HasAttr( name ) ? bool.Parse( elem.GetAttr( name ) ) : defaultValue;
		}

		public static int ParseIntAttribute( string name, XmlElement elem, int defaultValue )
		{
			return elem.HasAttr( name ) ? int.Parse( elem.GetAttr( name ), CultureInfo.InvariantCulture ) : defaultValue;
		}

		public static float ParseFloatAttribute( string name, XmlElement elem, float defaultValue )
		{
			return elem.HasAttr( name ) ? float.Parse( elem.GetAttr( name ), CultureInfo.InvariantCulture ) : defaultValue;
		}

		public static double ParseDoubleAttribute( string name, XmlElement elem, double defaultValue )
		{
			return elem.HasAttr( name ) ? double.Parse( elem.GetAttr( name ), CultureInfo.InvariantCulture ) : defaultValue;
		}

		public static Vector3 ParseVector3Attribute( string name, XmlElement elem, Vector3 defaultValue )
		{
			double[] v = ParseNumbers( name, elem );
			// Numbers past the third are ignored; fewer than three throw when indexed.
			return v == null ? defaultValue : new Vector3( (float)v[0], (float)v[1], (float)v[2] );
		}

		public static Vector3d ParseVector3dAttribute( string name, XmlElement elem, Vector3d defaultValue )
		{
			double[] v = ParseNumbers( name, elem );
			return v == null ? defaultValue : new Vector3d( v[0], v[1], v[2] );
		}

		/// <summary> "r, g, b" or "r, g, b, a", each from 0 to 1. </summary>
		public static Color ParseColorAttribute( string name, XmlElement elem, Color defaultValue )
		{
			double[] v = ParseNumbers( name, elem );
			if( v == null )
				return defaultValue;
			// Alpha is read only when there are exactly four numbers; three give an opaque color,
			// and five also give alpha 1.
			return new Color( (float)v[0], (float)v[1], (float)v[2], v.Length == 4 ? (float)v[3] : 1f );
		}

		/// <summary> "x, y, z, w". </summary>
		public static Quaternion ParseQuaternionAttribute( string name, XmlElement elem, Quaternion defaultValue )
		{
			double[] v = ParseNumbers( name, elem );
			return v == null ? defaultValue : new Quaternion( (float)v[0], (float)v[1], (float)v[2], (float)v[3] );
		}

		/// <summary> "x, y, z" in degrees. </summary>
		public static Quaternion ParseEulerAnglesAttribute( string name, XmlElement elem, Quaternion defaultValue )
		{
			double[] v = ParseNumbers( name, elem );
			return v == null ? defaultValue : Quaternion.Euler( (float)v[0], (float)v[1], (float)v[2] );
		}

		/// <summary> A UTC date and time, as seconds past J2000. </summary>
		public static double ParseUtcAttribute( string name, XmlElement elem, double defaultValue )
		{
			if( !elem.HasAttr( name ) )
				return defaultValue;
			// AssumeUniversal reads text with no zone as UTC, and AdjustToUniversal converts any
			// offset to UTC, so "2000-01-02T12:00:00" gives 86400.
			DateTime utc = DateTime.Parse( elem.GetAttr( name ), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal );
			return ( utc - J2000 ).TotalSeconds;
		}

		private static double[] ParseNumbers( string name, XmlElement elem )
		{
			if( !elem.HasAttr( name ) )
				return null;
			// Each part is trimmed, so "1, 2 ,3" gives 1, 2 and 3; an empty part throws.
			return Array.ConvertAll( elem.GetAttr( name ).Split( ',' ), p => double.Parse( p.Trim(), CultureInfo.InvariantCulture ) );
		}
	}
}
