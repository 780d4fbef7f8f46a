namespace PELTELOR.ElreVia.NWLObject
{
    using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Types of connections and the decision about descension in subsequence instance
	/// </summary>
	[TypeGuid("{3B9474D0-C98B-4935-8CE5-65F06808350D}")]
	public enum OperationMode
	{
		/// <summary>
		/// sequential mode, always evaluate EN
		/// </summary>
		[ReleasedEnumMember]
		Sequential,
		/// <summary>
		/// shortcircuit mode, descend if EN is true
		/// </summary>
		[ReleasedEnumMember]
		BoxShortCircuit,
		/// <summary>
		/// selective mode of a parallel branch ("sce" in PLCopenXML)
		/// </summary>
		[ReleasedEnumMember]
		Selective,
		/// <summary>
		/// the branch splits its input into parallel trees
		/// </summary>
		[ReleasedEnumMember]
		Split,
		/// <summary>
		/// the parallel trees join into one output
		/// </summary>
		[ReleasedEnumMember]
		Join,
		/// <summary>
		/// the PLCopenXML names of the selective and the sequential mode
		/// </summary>
		sce = Selective,
		scn = Sequential
	}
}
