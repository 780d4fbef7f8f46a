using System;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Base object for CANopen io ranges
	/// </summary>
	/// <seealso cref="System.ICloneable" />
	public abstract class IoRangeBase : ICloneable
	{
		#region public

		/// <summary>
		/// Gets the byte size.
		/// </summary>
		/// <value>
		/// The byte size.
		/// </value>
		public uint ByteSize => CompilerHelper.GetSizeOfDataType(stDatatype) * (uint) nCount;

		/// <summary>
		/// Creates a clone of the object.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// This is a shallow copy: reference fields such as the PDOs list of IoRange are shared
			// with the original.
			return MemberwiseClone();
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Equality ignores uiIndex, so two ranges at different dictionary indexes can compare
			// equal.
			IoRangeBase range = obj as IoRangeBase;
			if (range == null)
				return false;

			//compare
			return (stRangeName == range.stRangeName) && (stDatatype == range.stDatatype) && (nCount == range.nCount) && (bForceNewTelegram == range.bForceNewTelegram) && (IOType == range.IOType);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			// The hash only uses fields that Equals also compares, so equal ranges give equal
			// hashes. It throws if the name or the datatype is null.
			return stRangeName.GetHashCode() ^ stDatatype.GetHashCode();
		}


		#endregion public


		#region protected

		/// <summary>
		/// Creates an io range.
		/// </summary>
		/// <param name="stRangeName">Name of the range.</param>
		/// <param name="stDatatype">The datatype.</param>
		protected IoRangeBase(string stRangeName, string stDatatype)
		{
			//init
			nCount = 0;
			// By default every range starts a new telegram.
			bForceNewTelegram = true;

			//attach
			this.stRangeName = stRangeName;
			this.stDatatype = stDatatype;
		}

		//	Attributes
		public bool bForceNewTelegram;
		public IoRangeType IOType;
		public int nCount;
		/// <summary>
		/// The name and the datatype are fixed at construction; changing either one needs a new
		/// range.
		/// </summary>
		public readonly string stDatatype;
		public readonly string stRangeName;
		public uint uiIndex;


		#endregion protected
	}
}
