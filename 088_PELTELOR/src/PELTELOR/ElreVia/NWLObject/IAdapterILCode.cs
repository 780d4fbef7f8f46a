namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Turns the IL lines of a network into ST.
	/// </summary>
	internal interface IAdapterILCode
	{
		string GetImplementationSnippetFromIL(INetworkWithIL network, bool bEmbedPositions, bool bReportErrors);
	}
}
