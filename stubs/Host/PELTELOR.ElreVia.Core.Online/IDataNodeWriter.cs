// Stands in for the host framework's IDataNodeWriter.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDataNodeWriter
	{
		void Write(ushort usValue);

		void Write(uint uiValue);

		void Write(string stValue, System.Text.Encoding encoding);

		void Write(byte byValue);

		void Write(byte[] data);

		void Write(byte[] data, int nOffset, int nCount);

		void AlignWithFillByte(byte byFill);

		void Write(int nValue);
	}
}
