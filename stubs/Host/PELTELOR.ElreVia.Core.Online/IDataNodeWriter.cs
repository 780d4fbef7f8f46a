// Stands in for the host framework's IDataNodeWriter.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDataNodeWriter
	{
		void Write(ushort usValue);

		void Write(uint uiValue);

		void Write(string stValue, System.Text.Encoding encoding);

		void AlignWithFillByte(byte byFill);
	}
}
