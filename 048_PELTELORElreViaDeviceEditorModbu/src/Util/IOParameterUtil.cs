/*
 * Grows or shrinks the I/O parameters in a top-level "Input" or "Output" section until their count
 * equals the requested size. The section is looked up by name and created when missing. Its
 * parameters are then collected by section reference, and new ones are appended or the last ones
 * removed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  public static class IOParameterUtil
  {
    public static void AdjustIOAssemblySize(IParameterSet2 pset, int size, ChannelType channelType, String paramType, string stParamPrefix, String paramSectionDescription = "")
    {
      String paramSectionName = channelType == ChannelType.Input ? "Input" : "Output";
      // Each new ID is this offset plus the parameter's position, so the third input gets 1002 and
      // the third output gets 2002.
      int paramIdOffset = channelType == ChannelType.Input ? 1000 : 2000;

      IParameterSection section = FindSection(pset, paramSectionName);
      if (section == null)
      {
        section = CreateSection(pset, paramSectionName, paramSectionDescription);
      }

      List<IParameter> ioParams = FindParamsBySection(pset, section);
      // A positive count means too many parameters and a negative count too few. With 1 existing
      // and size 3 the count is -2, which adds prefix1 and prefix2 as inputs 1001 and 1002. With 5
      // existing and size 2 the count is 3, which removes ioParams[4], [3] and [2].
      int noAddParams = ioParams.Count - size;
      IStringTable strTable = pset.StringTable;
      if (noAddParams < 0)
      {
        for (int i = 0; i < -noAddParams; i++)
        {
          int paramIndex = ioParams.Count + i;

          IStringRef name = strTable.CreateStringRef("", "", stParamPrefix + paramIndex.ToString());
          IStringRef description = strTable.CreateStringRef("", "", "");
          int id = paramIdOffset + paramIndex;
          pset.AddParameter(id, name, description, AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, paramType, section);
        }
      }
      else if (noAddParams > 0)
      {
        for (int i = 0; i < noAddParams; i++)
        {
          int paramIndex = ioParams.Count - i - 1;
          if (paramIndex >= 0)
          {
            IParameter param = ioParams[paramIndex];
            pset.RemoveParameter(param.Id);
          }
        }
      }
    }

    private static List<IParameter> FindParamsBySection(IParameterSet2 pset, IParameterSection section)
    {
      List<IParameter> otherParams = new List<IParameter>();
      foreach (object item in pset)
      {
        IParameter param = item as IParameter;
        // Sections are compared by reference, so only the exact section object found or created
        // above matches.
        if ((param != null) && (param.Section == section))
        {
          otherParams.Add(param);
        }
      }
      return otherParams;
    }

    private static IParameterSection FindSection(IParameterSet2 pset, string stName)
    {
      if (pset != null)
      {
        foreach (IParameterSection section in pset.GetTopLevelSections())
        {
          if (section.Name == stName)
          {
            return section;
          }
        }
      }
      return null;
    }

    private static IParameterSection CreateSection(IParameterSet2 pset, String name, String description)
    {
      IParameterSection section = null;
      if (pset != null)
      {
        IStringTable strTable = pset.StringTable;
        section = pset.AddParameterSection(strTable.CreateStringRef("", "", name), strTable.CreateStringRef("", "", description), -1);
      }
      return section;
    }

  }
}
