using System;
using UnityEngine;

namespace Common.Animation
{
/// <summary>
/// Holds a value that moves from its current value to a new one over duration seconds, advanced
/// by Update each frame; a duration of 0 takes a new value at once.
/// </summary>
public class TransitionController<T>
{
	public float duration = 0f;

	private Func<T, T, float, T> _function;
	private T _from;
	private T _to;
	private T _value;
	private float _elapsed;

	public TransitionController( T initial, Func<T, T, float, T> function )
	{
		_value = _from = _to = initial;
		_function = function;
	}

	public void Set( T value )
	{
		_from = _value;
		_to = value;
		_elapsed = 0f;
		if( duration <= 0f )
			_value = value;
	}

	public void Update()
	{
		if( duration <= 0f || _elapsed >= duration )
			return;
		_elapsed = System.Math.Min( _elapsed + Common.Time.DeltaTimeManager.dt, duration );
		_value = _function( _from, _to, _elapsed / duration );
	}

	public T GetValue()
	{
		return _value;
	}
}

/// <summary> Interpolations from a value to another by a fraction from 0 to 1. </summary>
public static class TransitionFunctions
{
	public static Color TransitionColor( Color from, Color to, float fraction )
	{
		return Color.Lerp( from, to, fraction );
	}

	public static float TransitionFloat( float from, float to, float fraction )
	{
		return from + ( to - from ) * fraction;
	}
}
}
