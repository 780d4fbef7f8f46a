namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// What the format check proposes for a network item with a probable mistake.
	/// </summary>
	internal enum GuessAction
	{
		LeaveAsIs,
		ClearModifier,
		TransferRight,
	}
}
