using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
	static class ByteArrayExtension
	{
		/// <summary>
		/// Converts a byte-array into an IEC array (i.e. [16#0F, 16#20])
		/// </summary>
		/// <param name="byteArray">The array of bytes which should be converted</param>
		/// <returns>The IEC string in form of [...]</returns>
		public static string ToIECArray(this byte[] byteArray)
		{
			StringBuilder sbOut = new StringBuilder();
			sbOut.Append("[");
			for (int i = 0; i < byteArray.Length; i++)
			{
				// X2 pads each byte to two uppercase hex digits, so 15 becomes 16#0F.
				sbOut.Append("16#" + byteArray[i].ToString("X2"));
				if (i < byteArray.Length - 1)
				{
					sbOut.Append(", ");
				}
				else
				{
					// On an empty array the loop never runs, so the result is an empty string
					// rather than "[]".
					sbOut.Append("]");
				}
			}
            return sbOut.ToString();
		}
	}
}
