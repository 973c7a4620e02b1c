/*
 * Keeps a track's keys in a list sorted by track time, read from and written to XML and sampled by
 * GetTime. Parse passes each keyFrame element to AddKeyFrame, and WriteToXml writes the keys back
 * in sorted order with absolute times. GetTime interpolates between the values that each TimeKey
 * reports for its own index. Dispose drops the key list, so callers check isDisposed before
 * reading the track.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EcmaScript;
using Common.Xml;

namespace Common.Animation
{
	/// <summary>
	/// Keyframed show times (seconds past J2000) sorted by track time, sampled linearly between
	/// neighbouring keys.
	/// </summary>
	public class TimeTrack : IDisposable, IDisposeStatus
	{
		/// <summary>
		/// Sorted ascending by track time, so indexes i and i + 1 are neighbours in time, and both
		/// time and key can be read by index.
		/// </summary>
		private SortedList<double, TimeKey> _keyFrames = new SortedList<double, TimeKey>();

		[ExposedMember]
		public int numOfKeyFrames { get { return _keyFrames.Count; } }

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
					_keyFrames = null;
				}
				disposed = true;
			}
		}

		private bool disposed;
		public bool isDisposed { get { return disposed; } }

		#endregion

		/// <summary>
		/// Key times accumulate as in the other tracks: timeAfterLastFrame adds to the previous
		/// time, and a key with neither attribute replaces the previous key.
		/// </summary>
		public static TimeTrack Parse( XmlElement rootElem )
		{
			var track = new TimeTrack();
			if( rootElem[ "keyFrame" ] != null )
			{
				var time = 0.0;
				foreach( XmlElement keyFrameElem in rootElem[ "keyFrame" ] )
				{
					// Example: a key with time 5, then one with timeAfterLastFrame 3, land at 5
					// and 8.
					if( keyFrameElem.HasAttr( "time" ) )
						time = XmlParser.ParseDoubleAttribute( "time", keyFrameElem, 0.0 );
					else if( keyFrameElem.HasAttr( "timeAfterLastFrame" ) )
						time += XmlParser.ParseDoubleAttribute( "timeAfterLastFrame", keyFrameElem, 0.0 );

					// A keyFrame with no time child still gets an empty TimeKey, so it keeps its
					// slot in the track.
					var key = keyFrameElem.HasElem( "time" ) ? TimeKey.Parse( keyFrameElem.GetFirstElem( "time" ) ) : new TimeKey();
					track.AddKeyFrame( time, key );
				}
			}
			return track;
		}

		public void WriteToXml( StringWriter writer, int depth, string id )
		{
			var indent = string.Empty.PadLeft( depth, '\t' );
			writer.Write( indent );
			writer.Write( string.Format( "<timeTrack id=\"{0}\">", id ) );
			writer.WriteLine();
			for( int i = 0; i < numOfKeyFrames; i++ )
			{
				writer.Write( indent + "\t" );
				// Written in the invariant culture so the number parses back the same way, and
				// always as an absolute time, so a timeAfterLastFrame key comes back as time.
				writer.Write( "<keyFrame time=\"" + _keyFrames.Keys[i].ToString( System.Globalization.CultureInfo.InvariantCulture ) + "\">" );
				writer.WriteLine();
				_keyFrames.Values[i].WriteToXml( writer, depth + 2 );
				writer.Write( indent + "\t" );
				writer.Write( "</keyFrame>" );
				writer.WriteLine();
			}
			writer.Write( indent );
			writer.Write( "</timeTrack>" );
			writer.WriteLine();
		}

		[ExposedFunction]
		public void AddKeyFrame( double time, TimeKey timeKey )
		{
			// Indexer assignment, not Add: a key at an existing time replaces the old one instead
			// of throwing.
			_keyFrames[time] = timeKey;
		}

		/// <summary> Linear between the straddling keys; the end keys' times outside them. </summary>
		public void GetTime( double time, out double j2000 )
		{
			int last = _keyFrames.Count - 1;
			if( last < 0 )
			{
				j2000 = 0.0;
				return;
			}
			// Example with keys 0 → 100 and 10 → 200: time -3 gives 100; 2.5 gives 100 + 100 × 2.5
			// / 10 = 125; 10 or more leaves the loop and gives 200.
			if( time <= _keyFrames.Keys[0] )
			{
				j2000 = _keyFrames.Values[0].GetTime( this, 0 );
				return;
			}
			for( int i = 0; i < last; i++ )
			{
				var time1 = _keyFrames.Keys[i];
				var time2 = _keyFrames.Keys[i + 1];
				if( time < time2 )
				{
					var j2000a = _keyFrames.Values[i].GetTime( this, i );
					var j2000b = _keyFrames.Values[i + 1].GetTime( this, i + 1 );
					j2000 = j2000a + ( j2000b - j2000a ) * ( time - time1 ) / ( time2 - time1 );
					return;
				}
			}
			j2000 = _keyFrames.Values[last].GetTime( this, last );
		}
	}
}
