using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// CANopen Io range
	/// </summary>
	/// <seealso cref="IoRangeBase" />
	public class IoRange : IoRangeBase
	{
		#region public

		/// <summary>
		/// Gets the list of assigned PDOs.
		/// </summary>
		/// <value>
		/// The list of PDOs.
		/// </value>
		public List<PDOObject> PDOs { get; set; }

		/// <summary>
		/// Creates a Io range.
		/// </summary>
		/// <param name="stRangeName">Name of the range.</param>
		/// <param name="stDatatype">The datatype.</param>
		public IoRange(string stRangeName, string stDatatype) : base(stRangeName, stDatatype)
		{
			// The list is filled by IoRangeHelper.ReadConfig. It is empty for ranges that were
			// created in any other way.
			PDOs = new List<PDOObject>();
		}

		#endregion public
	}
}
