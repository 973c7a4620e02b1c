/*
 * Keeps orientation keys sorted by time and samples them into a single orientation. Parse builds
 * keys from keyFrame elements with absolute or relative times, AddKeyFrame stores them with one
 * key per time, and GetOrientation clamps to the end keys outside the range and otherwise slerps
 * between the two keys that bracket the time. Each key is resolved with its index and this track,
 * so key transforms can consult neighbouring keys. WriteToXml writes every key back with an
 * absolute time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EcmaScript;
using UnityEngine;
using Common.Xml;

namespace Common.Animation
{
	public class OrientationTrack : IDisposable, IDisposeStatus
	{
		/// <summary>
		/// Keyed by time; SortedList keeps the keys unique and in ascending order, which the index
		/// accessors and the segment search rely on.
		/// </summary>
		private SortedList<double, OrientationKey> _keyFrames;

		#region Constructors

		public OrientationTrack()
		{
			_keyFrames = new SortedList<double, OrientationKey>();
		}
		#endregion Constructors

		#region Properties

		public SortedList<double, OrientationKey> keyFrames { get { return _keyFrames; } }

		[ExposedMember]
		public int numOfKeyFrames { get { return _keyFrames.Count; } }

		[ExposedFunction]
		public double GetTimeByIndex( int index )
		{
			// An out-of-range index returns 0.0 rather than throwing.
			if( index >= 0 && index < _keyFrames.Count )
				return _keyFrames.Keys[index];
			else
				return 0.0;
		}

		[ExposedFunction]
		public OrientationKey GetKeyByIndex( int index )
		{
			if( index >= 0 && index < _keyFrames.Count )
				return _keyFrames.Values[index];
			else
				return null;
		}

		[ExposedMember]
		public double startTime { get { return _keyFrames.Count == 0 ? 0.0 : _keyFrames.Keys[0]; } }

		[ExposedMember]
		public double endTime { get { return _keyFrames.Count == 0 ? 0.0 : _keyFrames.Keys[_keyFrames.Count - 1]; } }

		#endregion Public Properties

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

		public static OrientationTrack Parse( XmlElement rootElem )
		{
			var track = new OrientationTrack();

			if( rootElem[ "keyFrame" ] != null )
			{
				// The running time carries across elements: timeAfterLastFrame adds to the
				// previous key's time, and an element with neither attribute reuses it, replacing
				// that earlier key. For example, time="10" followed by timeAfterLastFrame="5"
				// places the second key at 15.
				var time = 0.0;
				foreach( XmlElement keyFrameElem in rootElem[ "keyFrame" ] )
				{
					if( keyFrameElem.HasAttr( "time" ) )
						time = XmlParser.ParseDoubleAttribute( "time", keyFrameElem, 0.0 );
					else if( keyFrameElem.HasAttr( "timeAfterLastFrame" ) )
					{
						var lastTime = XmlParser.ParseDoubleAttribute( "timeAfterLastFrame", keyFrameElem, 0.0 );
						time += lastTime;
					}
					OrientationKey key;
					if( keyFrameElem.HasElem( "orientation" ) )
					{
						key = OrientationKey.Parse( keyFrameElem.GetFirstElem( "orientation" ) );
					}
					else
						key = new OrientationKey();

					track.AddKeyFrame( time, key );
				}
			}
			return track;
		}

		#region Public Methods

		public void WriteToXml( StringWriter writer, int depth, string id )
		{
			var indent = string.Empty.PadLeft( depth, '\t' );
			writer.Write( indent );
			writer.Write( string.Format( "<orientationTrack id=\"{0}\">", id ) );
			writer.WriteLine();
			for( int i = 0; i < numOfKeyFrames; i++ )
			{
				var time = _keyFrames.Keys[i];
				var key = _keyFrames.Values[i];
				writer.Write( indent + "\t" );
				writer.Write( "<keyFrame time=\"" + time.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "\">" );
				writer.WriteLine();

				if( key != null )
					key.WriteToXml( writer, depth + 2 );

				writer.Write( indent + "\t" );
				writer.Write( "</keyFrame>" );
				writer.WriteLine();
			}
			writer.Write( indent );
			writer.Write( "</orientationTrack>" );
			writer.WriteLine();
		}

		[ExposedFunction]
		public void AddKeyFrame( double time, OrientationKey orientationKey )
		{
			// Removing first makes a repeated time replace the old key instead of making
			// SortedList.Add throw on the duplicate.
			if( _keyFrames.ContainsKey( time ) )
				_keyFrames.Remove( time );
			_keyFrames.Add( time, orientationKey );
		}

		public void GetOrientation( double time, Vector3d vantagePosition, out Quaternion orientation )
		{
			if( _keyFrames.Count == 0 )
			{
				orientation = Quaternion.identity;
				return;
			}

			if( time <= startTime )
			{
				orientation = _keyFrames.Values[ 0 ].GetOrientation( vantagePosition, this, 0 );
				return;
			}

			if( time >= endTime )
			{
				var i = _keyFrames.Count - 1;
				orientation = _keyFrames.Values[ i ].GetOrientation( vantagePosition, this, i );
				return;
			}

			// Since time lies strictly inside the range here, the first segment whose end exceeds
			// time is the one bracketing it, with time1 at or before time.
			for( int i = 0; i < (_keyFrames.Count - 1); i++ )
			{
				var time1 = _keyFrames.Keys[ i ];
				var time2 = _keyFrames.Keys[ i + 1 ];
				if( time < time2 )
				{
					var orientation1 = _keyFrames.Values[ i ];
					var orientation2 = _keyFrames.Values[ i + 1 ];
					var orientationA = orientation1.GetOrientation( vantagePosition, this, i );
					var orientationZ = orientation2.GetOrientation( vantagePosition, this, i + 1 );

					// Normalised segment parameter, for example 0.25 for keys at 2 and 6 sampled
					// at 3, which is then eased before the spherical interpolation.
					var t = (float)((time - time1) / (time2 - time1));
					if( t < 0.0f || t > 1.0f )
						throw new Exception( "Spline parameter outside normalized interval. Tell Pat!" );
					t = FloatUtil.Ease( t );
					orientation = Quaternion.Slerp( orientationA, orientationZ, t );
					return;
				}
			}

			orientation = Quaternion.identity;
		}
		#endregion Public Methods
	}
}
