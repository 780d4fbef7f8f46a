// Stands in for the host framework's IScriptEngine2.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptEngine2 : IScriptEngine
	{
		IScriptExecutor2 CreateScriptExecutor(IDictionary<string, object> options);

		System.Text.Encoding ParseEncodingMarkers(string stSource, System.Text.Encoding defaultEncoding = null);

		System.Text.Encoding ParseEncodingMarkers(Stream stream, System.Text.Encoding defaultEncoding = null);

		System.Text.Encoding GuessEncodingMarkers(string stSource);
	}
}
