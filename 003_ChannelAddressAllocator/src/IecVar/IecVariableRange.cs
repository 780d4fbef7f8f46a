namespace Evsatro.Utilities.IecVar
{
	/// <summary>
	/// An IEC address window from Start to End.
	/// </summary>
	public sealed class IecVariableRange
	{
		public IecVariableRange(IecVariable start, IecVariable end)
		{
			Start = start;
			End = end;
		}

		public IecVariable Start { get; }

		public IecVariable End { get; }
	}
}
