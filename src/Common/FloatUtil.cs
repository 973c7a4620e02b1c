namespace Common
{
	public static class FloatUtil
	{
		/// <summary> Ease-in-out on 0..1 (smoothstep): slow at both ends, 0.5 at 0.5. </summary>
		public static float Ease( float t )
		{
			return t * t * ( 3f - 2f * t );
		}
	}
}
