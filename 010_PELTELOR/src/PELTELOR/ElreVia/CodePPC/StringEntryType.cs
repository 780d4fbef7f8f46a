namespace PELTELOR.ElreVia.CodePPC
{
	#region EntireType

	/// <summary>possible Types of string entries</summary>
	internal enum StringEntryType : byte
	{
		/// <summary>
		/// Zero is the default for an uninitialised byte, so unset entries read as Unknown.
		/// </summary>
		Unknown = 0,
		Comment,
		Error
	}

	#endregion
}
