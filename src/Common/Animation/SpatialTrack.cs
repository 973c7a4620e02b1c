/*
 * Keeps position-and-velocity keys sorted by time and samples them along cubic Hermite segments.
 * Parse reads keyFrame elements with absolute or relative times, filling default keys where
 * position or velocity elements are absent, and AddKeyFrame keeps one key per time.
 * GetPositionAndVelocity clamps to the first or last key outside the range and otherwise loads the
 * bracketing pair into a spline shared by every instance before evaluating it. Keys are resolved
 * with this track and their index, so their transforms can read neighbouring keys. A visualization
 * can be created for the track and is disposed with it.
 */
using System;
using System.IO;
using EcmaScript;
using Explorer.Objects;
using System.Collections.Generic;
using Common.Xml;

namespace Common.Animation
{
	public class SpatialTrack : IDisposable, IDisposeStatus
	{
		private SortedList<double, SpatialKey> _keyFrames;
		/// <summary>
		/// Only created when the track is constructed with visualize set.
		/// </summary>
		private SpatialTrackVisualization visualization;

		#region Constructors
		public SpatialTrack( bool visualize )
		{
			_keyFrames = new SortedList<double, SpatialKey>();

			if( visualize )
			{
				visualization = new SpatialTrackVisualization( this );
				visualization.quality = 4;
			}
		}
		/// <summary>
		/// Static, so one spline is shared by every SpatialTrack; SetupSpline and the Interpolate
		/// calls that read it must run back to back.
		/// </summary>
		private static CubicHermiteSpline spline = null;
		/// <summary>
		/// Velocities are scaled by the time interval into tangents per unit of the normalised
		/// parameter.
		/// </summary>
		private static void SetupSpline( Vector3d p0, Vector3d v0, Vector3d p1, Vector3d v1, double timeInterval )
		{
			if( spline == null )
				spline = new CubicHermiteSpline();

			spline.pointA = p0;
			spline.pointB = p1;
			// For example, a velocity of 2 over a segment of length 4 becomes a tangent of 8.
			spline.tangentA = v0 * timeInterval;
			spline.tangentB = v1 * timeInterval;
		}

		#endregion Internal Constructors



		#region Internal Properties

		public SortedList<double, SpatialKey> keyFrames { get { return _keyFrames; } }

		[ExposedMember]
		public int numOfKeyFrames { get { return _keyFrames.Count; } }

		[ExposedFunction]
		public double GetTimeByIndex( int index )
		{
			// An out-of-range index returns 0.0 here, and GetKeyByIndex returns null, rather than
			// throwing.
			if( index >= 0 && index < _keyFrames.Count )
				return _keyFrames.Keys[index];
			else
				return 0.0;
		}

		[ExposedFunction]
		public SpatialKey GetKeyByIndex( int index )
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

		#endregion Internal Properties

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

				// The visualization is disposed even when disposing is false, unlike the key list.
				if( visualization != null )
					visualization.Dispose();

				disposed = true;
			}
		}

		private bool disposed;
		public bool isDisposed { get { return disposed; } }
		#endregion
		


		public static SpatialTrack Parse( XmlElement rootElem )
		{
			// visualize is read first because the constructor needs it to decide whether to create
			// the visualization.
			var visualize = XmlParser.ParseBoolAttribute( "visualize", rootElem, false );
			var track = new SpatialTrack( visualize );

			if( rootElem[ "keyFrame" ] != null )
			{
				// As in the orientation parser, the running time carries across elements:
				// timeAfterLastFrame adds to it and an element with neither attribute reuses it,
				// replacing the earlier key.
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

					PositionKey position;
					if( keyFrameElem.HasElem( "position" ) )
					{
						position = PositionKey.Parse( keyFrameElem.GetFirstElem( "position" ) );
					}
					else
						position = new PositionKey();

					VelocityKey velocity;
					if( keyFrameElem.HasElem( "velocity" ) )
					{
						velocity = VelocityKey.Parse( keyFrameElem.GetFirstElem( "velocity" ) );
					}
					else
						velocity = new VelocityKey();

					// Both parts are non-null on this path; GetPositionAndVelocity dereferences
					// them without checks.
					var key = new SpatialKey( position, velocity );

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
			writer.Write( string.Format( "<spatialTrack id=\"{0}\">", id ) );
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
			writer.Write( "</spatialTrack>" );
			writer.WriteLine();
		}

		[ExposedFunction]
		public void AddKeyFrame( double time, SpatialKey spatialKey )
		{
			// Removing first makes a repeated time replace the old key instead of throwing on the
			// duplicate; the second overload does the same after wrapping the two parts.
			if( _keyFrames.ContainsKey( time ) )
				_keyFrames.Remove( time );
			_keyFrames.Add( time, spatialKey );
		}

		[ExposedFunction]
		public void AddKeyFrame( double time, PositionKey positionKey, VelocityKey velocityKey )
		{
			if( _keyFrames.ContainsKey( time ) )
				_keyFrames.Remove( time );
			_keyFrames.Add( time, new SpatialKey( positionKey, velocityKey ) );
		}

		public void GetPositionAndVelocity( double time, out Vector3d position, out Vector3d velocity )
		{
			if( _keyFrames.Count == 0 )
			{
				position = Vector3d.zero;
				velocity = Vector3d.zero;
				return;
			}

			// Outside the key range the end key's position and velocity are returned as they are,
			// with no extrapolation.
			if( time <= startTime )
			{
				position = _keyFrames.Values[ 0 ].positionKey.GetPosition( this, 0 );
				velocity = _keyFrames.Values[ 0 ].velocityKey.GetVelocity( this, 0 );
				return;
			}

			if( time >= endTime )
			{
				var i = _keyFrames.Count - 1;
				position = _keyFrames.Values[ i ].positionKey.GetPosition( this, i );
				velocity = _keyFrames.Values[ i ].velocityKey.GetVelocity( this, i );
				return;
			}

			for( int i = 0; i < (_keyFrames.Count - 1); i++ )
			{
				// time lies strictly inside the range here, so the first segment whose end exceeds
				// time brackets it.
				var time1 = _keyFrames.Keys[ i ];
				var time2 = _keyFrames.Keys[ i + 1 ];
				if( time < time2 )
				{
					var key1 = _keyFrames.Values[ i ];
					var key2 = _keyFrames.Values[ i + 1 ];
					var position1 = key1.positionKey.GetPosition( this, i );
					var position2 = key2.positionKey.GetPosition( this, i + 1 );
					var velocity1 = key1.velocityKey.GetVelocity( this, i );
					var velocity2 = key2.velocityKey.GetVelocity( this, i + 1 );
					SetupSpline( position1, velocity1, position2, velocity2, time2 - time1 );

					// Normalized segment parameter; for example, keys at 0 and 4 sampled at 1 give
					// t = 0.25. The sampled velocity is scaled back by the segment length.
					var t = (time - time1) / (time2 - time1);
					if( t < 0.0 || t > 1.0 )
						throw new Exception( "Spline parameter outside normalized interval. Tell Pat!" );
					position = spline.Interpolate( t );
					velocity = spline.InterpolateVelocity( t ) * ( 1.0 / ( time2 - time1 ) );
					return;
				}
			}

			position = Vector3d.zero;
			velocity = Vector3d.zero;
		}
		#endregion Public Methods
	}
}
