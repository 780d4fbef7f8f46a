using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
	/// <summary>
	/// The data types of PROFINET I/O data items.
	/// </summary>
	internal enum PNDataType
	{
		Integer8, Integer16, Integer32, Integer64,
		Unsigned8, Unsigned16, Unsigned32, Unsigned64,
		Float32, Float64, Boolean,
		OctetString, VisibleString,
		F_MessageTrailer4Byte, F_MessageTrailer5Byte
	}

	/// <summary>
	/// Converts the data types of GSDML data items into IEC types.
	/// </summary>
	internal static class PNDataTypeConverter
	{
		internal static PNDataType GetDataType(DataItemTypeEnumT dataType)
		{
			return (PNDataType)System.Enum.Parse(typeof(PNDataType), dataType.ToString());
		}

		/// <summary>
		/// The IEC type of a data type, or null for strings and safety trailers (byte arrays).
		/// </summary>
		internal static string GetIECType(PNDataType type)
		{
			switch (type)
			{
				case PNDataType.Integer8: return "std:SINT";
				case PNDataType.Integer16: return "std:INT";
				case PNDataType.Integer32: return "std:DINT";
				case PNDataType.Integer64: return "std:LINT";
				case PNDataType.Unsigned8: return "std:USINT";
				case PNDataType.Unsigned16: return "std:UINT";
				case PNDataType.Unsigned32: return "std:UDINT";
				case PNDataType.Unsigned64: return "std:ULINT";
				case PNDataType.Float32: return "std:REAL";
				case PNDataType.Float64: return "std:LREAL";
				case PNDataType.Boolean: return "std:BOOL";
			}
			return null;
		}

		/// <summary>
		/// The length of a data item in bytes.
		/// </summary>
		internal static int GetLength(IODataTDataItem item)
		{
			switch (GetDataType(item.DataType))
			{
				case PNDataType.Integer8: case PNDataType.Unsigned8: case PNDataType.Boolean: return 1;
				case PNDataType.Integer16: case PNDataType.Unsigned16: return 2;
				case PNDataType.Integer32: case PNDataType.Unsigned32: case PNDataType.Float32: return 4;
				case PNDataType.Integer64: case PNDataType.Unsigned64: case PNDataType.Float64: return 8;
				case PNDataType.F_MessageTrailer4Byte: return 4;
				case PNDataType.F_MessageTrailer5Byte: return 5;
			}
			return item.Length;
		}

		/// <summary>
		/// The unit of an I/O value of the type; the PROFINET data types carry none.
		/// </summary>
		internal static string GetIOTypeUnit(PNDataType type)
		{
			return null;
		}
	}
}
