namespace Common
{
	/// <summary> Something known by an id. </summary>
	public interface IIdentifiable
	{
		string id { get; }
	}
}
