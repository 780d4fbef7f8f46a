using System.Collections;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// One startup parameter (an SDO, or an IDN of a Sercos drive) or one object of the device's
	/// object directory.
	/// </summary>
	public class SDOITEM
	{
		public uint uiLine;

		public uint uiIndex;

		public ushort usSubIndex;

		public string sName = string.Empty;

		public string sValue = string.Empty;

		public string sDataType = string.Empty;

		public string sComment = string.Empty;

		public string sTransition = "PS";

		/// <summary>
		/// The size in bits.
		/// </summary>
		public uint uiSize;

		public bool bAbortWhenError;

		public bool bCompleteAccess;

		public bool bReadOnly;

		public bool bIsSercos3;

		public int iSercosChannel;

		/// <summary>
		/// The texts of an enumerated value, by value.
		/// </summary>
		public Hashtable htEnumTexts;
	}
}
