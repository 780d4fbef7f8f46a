namespace NextoXF
{
	using NextoSet;

	/// <summary>
	/// Tag of the XF device set.
	/// </summary>
	public interface INextoXFTag : INextoTag
	{
	}
}
