using System;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
	/// <summary>
	/// Hands the I/O data of a submodule to an external converter.
	/// </summary>
	internal static class IOConfig
	{
		internal static void InitIO(StringRefFactory textFactory, GsdSubmodule submodule, ISubmoduleConverter converter)
		{
			SubmoduleItemBaseTIOData ioData = submodule.submoduleItem.IOData;
			if (ioData == null)
			{
				return;
			}
			Add(textFactory, ioData.Input, converter.IoData.Inputs);
			Add(textFactory, ioData.Output, converter.IoData.Outputs);
		}

		private static void Add(StringRefFactory textFactory, IODataT data, System.Collections.Generic.List<IoDataItem> items)
		{
			if (data == null || data.DataItem == null)
			{
				return;
			}
			foreach (IODataTDataItem item in data.DataItem)
			{
				items.Add(new IoDataItem { Name = textFactory.GetText(item.TextId), DataType = item.DataType.ToString() });
			}
		}

		/// <summary>
		/// The text of the GSDML file's primary language with the given id.
		/// </summary>
		internal static string GetPrimaryLang(ISO15745Profile gsd, string textId)
		{
			return gsd.GetExternalText(textId);
		}
	}

	/// <summary>
	/// Hands the F-parameters of a GSDML file to an external converter.
	/// </summary>
	internal static class GSDDataFactory
	{
		internal static void InitFpar(IFParameterRecordData record, F_ParameterRecordDataT item)
		{
			if (item == null)
			{
				return;
			}
			record.iParCRCSpecified = item.F_iPar_CRC != null;
			foreach (System.Reflection.FieldInfo field in typeof(F_ParameterRecordDataT).GetFields())
			{
				FParameterValueT value = field.GetValue(item) as FParameterValueT;
				if (value != null)
				{
					record.Values[field.Name] = value.DefaultValue;
				}
			}
		}
	}
}
