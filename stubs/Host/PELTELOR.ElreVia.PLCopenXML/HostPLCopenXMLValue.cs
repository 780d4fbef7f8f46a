// Stands in for the host framework's PLCopenXML exchange of values that the format has no element for: a value written in its own serialised form.
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public class HostPLCopenXMLValue : GenericObject2
	{
		[DefaultSerialization("Content")]
		public object Content { get; set; }

		public static string Write(object value)
		{
			string stTemp = Path.GetTempFileName();
			try
			{
				HostXmlArchiveWriter writer = new HostXmlArchiveWriter();
				writer.Initialize(stTemp, System.Text.Encoding.UTF8);
				writer.Save(new HostPLCopenXMLValue { Content = value });
				return File.ReadAllText(stTemp);
			}
			finally
			{
				File.Delete(stTemp);
			}
		}

		public static object Read(string stText)
		{
			string stTemp = Path.GetTempFileName();
			try
			{
				File.WriteAllText(stTemp, stText);
				HostXmlArchiveReader reader = new HostXmlArchiveReader();
				reader.Initialize(stTemp);
				return ((HostPLCopenXMLValue)reader.Load()).Content;
			}
			finally
			{
				File.Delete(stTemp);
			}
		}
	}
}
