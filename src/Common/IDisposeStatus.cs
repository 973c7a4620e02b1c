namespace Common
{
	/// <summary> Something that tells whether it has been disposed. </summary>
	public interface IDisposeStatus
	{
		bool isDisposed { get; }
	}
}
