using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
	internal class CompileError
	{
		internal Guid objectGuid;
		internal string errorMessage;

		internal CompileError(Guid objectGuid, string errorMessage)
		{
			this.objectGuid = objectGuid;
			this.errorMessage = errorMessage;
		}
	}

	internal static class ErrorLanguageModel
	{
		public static readonly Guid ProfibusDeviceErrorGuid = new Guid("{EB279B2E-88C7-49F5-97B4-DC546FAF4EB9}");

		internal static string Create(Guid applicationGuid, List<CompileError> compileErrors)
		{
			string SignatureString = string.Empty;

			StringBuilder SB = new StringBuilder();
			foreach (CompileError compileError in compileErrors)
			{
				// Doubled braces in the format string produce literal braces. An error on device G
				// with message M becomes {messageguid 'G'} followed by {error 'M' show_compile}.
				SB.AppendFormat("{{messageguid '{0}'}}\n", compileError.objectGuid);
				SB.Append("{error '" + compileError.errorMessage + "' show_compile}\n\r");
			}
			SignatureString = SB.ToString();


			// An empty error list still yields a POU whose body holds only line breaks.
			StringWriter sw = new StringWriter();
			XmlTextWriter textWriter = new XmlTextWriter(sw);
			textWriter.WriteStartElement("language-model");  // Root Element

			textWriter.WriteAttributeString("application-id", XmlConvert.ToString(applicationGuid));

			textWriter.WriteStartElement("pou");

			textWriter.WriteAttributeString("id", XmlConvert.ToString(ProfibusDeviceErrorGuid));

			string name = "Profibus_Errors";

			textWriter.WriteAttributeString("name", name.ToString());

			//write interface
			string interfaceFormatString = "\r\n{{attribute 'signature_flag' := '1073741824'}}\r\n{{implicit}}\r\nPROGRAM {0}\r\nVAR\r\nEND_VAR\r\n";
			string interfaceString = string.Format(interfaceFormatString, name);
			textWriter.WriteElementString("interface", interfaceString);


			//write body
			string bodyFormatString = "\r\n{0}\r\n";
			string bodyString = string.Format(bodyFormatString, SignatureString);
			textWriter.WriteElementString("body", bodyString);


			textWriter.WriteEndElement(); //pou


			textWriter.WriteEndElement(); // language model

			textWriter.Close();

			return sw.ToString();

		}

	}
}
