// Stands in for the host framework's converter from IEC literals: it reads the literal with the scanner stand-in.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostConverterFromIEC : IConverterFromIEC
	{
		public long GetDuration(string stValue)
		{
			IToken token;
			HostScanner scanner = new HostScanner(stValue.Trim());
			if (scanner.GetNext(out token) != TokenType.TOKEN_DURATION)
				throw new FormatException(stValue);
			uint uiDuration = 0;
			bool bOverflow = false;
			scanner.GetDuration(token, ref uiDuration, ref bOverflow);
			if (bOverflow)
				throw new OverflowException(stValue);
			return uiDuration;
		}
	}
}
