/*
 * Before each compile for a NextoHX target, checks the double-point I/O mappings and writes them
 * into device parameters. OnBeforeCompile walks every I/O mapping of the primary project. For each
 * DBP variable on a Hadron-family module, it pairs the OFF element with an ON element on the next
 * bit and reports compilation errors when a pair breaks that layout. It then resets the numbered
 * double-point parameters on each mapped object's Nexto.WHSB connector to defaults and writes the
 * encoded pairs over them. The _isCompiling flag, cleared by OnAfterCompile, stops the work from
 * running again until the current compile ends.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.CommonInterfaces;
using CodeBase.Extensions;
using CodeBase.IoMappings;
using CodeBase.Messages;
using CodeBase.Notifications;
using CodeObject;
using CodeObject.IoMappings;
using LantaLor;
using LantaLor.DeviceData.Modules.Input;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Evsatro.Devices;
using Evsatro.Devices.DeviceData;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using Evsatro.Devices.ShapeControllers.Racks;

namespace Hadron
{
  [TypeGuid("{c87c48b8-6989-404c-a34c-1475c0aab1da}")]
  [SystemInterface("Hadron.DoublePointVerifier")]
  public class DoublePointVerifier : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Element names of a double-point variable; they are always compared ignoring case.
    /// </summary>
    const string ElementOn = "ON";
    const string ElementOff = "OFF";

    /// <summary>
    /// Set when a before-compile pass starts and cleared after compile. While it is set, further
    /// before-compile events do nothing.
    /// </summary>
    bool _isCompiling;

    public DoublePointVerifier()
    {
      _isCompiling = false;
    }

    /// <summary>
    /// Both compile handlers are attached together, so the flag set in one is reset by the other.
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      IEventManager eventManager = AP.Deps.EventMgr;
      eventManager.BeforeCompile += OnBeforeCompile;
      eventManager.AfterCompile += OnAfterCompile;
    }

    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
    private static bool IsDoublePointVariable(string signatureName, string variableName, string elementName)
    {
      string typeName = string.Empty;
      bool isVariable = CommonCode.IsLibDataTypeVariable(signatureName, variableName, elementName, out typeName);
      return isVariable && "DBP".Equals(typeName);
    }

    /// <summary>
    /// Returns null when the device object is null, when it has no child connector named
    /// Nexto.WHSB, or when the parameter is missing or is not an IParameter12.
    /// </summary>
    private static IParameter12 GetParameter(long parameterId, IDeviceObject deviceObject)
    {
      if (deviceObject != null)
      {
        var connector = deviceObject.Connectors.GetConnector("Nexto.WHSB", ConnectorRole.Child);
        if (connector != null)
          return connector.HostParameterSet.GetParameter(parameterId) as IParameter12;
      }
      return null;
    }

    /// <summary>
    /// Splits the candidate partner's name the same way OnBeforeCompile does. It accepts the
    /// mapping only when all of these hold: it sits on the expected bit, it is a double-point
    /// variable, it shares the same path up to the element, and it names the expected element
    /// (names compared ignoring case).
    /// </summary>
    private static bool IsExpectedMapping(IoMapping ioMapping, long expectedBit, string expectedVariable, string expectedElement)
    {
      string[] segments = ioMapping.VariableName.Split(new char[] { '.' });
      // Names with fewer than three dot-separated segments never match.
      if (segments.Length >= 3)
      {
        string elementName = segments[segments.Length - 1];
        string variableName = CommonCode.GetVariableNameWithoutIndexes(segments[segments.Length - 2]);
        string signatureName = segments[segments.Length - 3];
        string variableNameWithoutElement = String.Join(".", segments, 0, segments.Length - 1);

        bool isDoublePoint = IsDoublePointVariable(signatureName, variableName, elementName);
        return ioMapping.Bit == expectedBit && isDoublePoint && variableNameWithoutElement.Equals(expectedVariable, StringComparison.OrdinalIgnoreCase) && elementName.Equals(expectedElement, StringComparison.OrdinalIgnoreCase);
      }
      return false;
    }

    private void OnAfterCompile(object sender, CompileEventArgs e)
    {
      _isCompiling = false;
    }

    private void OnBeforeCompile(object sender, CompileEventArgs e)
    {
      int projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;
      IDeviceIdentification deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(Stubber.ToStub(AP.PrimaryProject, e.ApplicationGuid));

      // Other targets return here, before the flag is touched.
      if (!AP.NextoHX.Looks.Target.IsDevice(deviceIdentification))
        return;

      if (!_isCompiling)
      {
        _isCompiling = true;
        // Mappings are grouped per object. The second dictionary collects each object's encoded
        // OFF/ON pairs for the parameter pass below.
        Dictionary<IMetaObject, List<IoMapping>> moIoMappingsDic = IoMappingProvider.GetIoMappings(projectHandle);
        Dictionary<IMetaObject, List<int>> moDoublePointMappingsDic = new Dictionary<IMetaObject, List<int>>();

        foreach (IMetaObject moKey in moIoMappingsDic.Keys)
        {
          List<IoMapping> ioMappings = moIoMappingsDic[moKey];
          for (int idx = 0; idx < ioMappings.Count; idx++)
          {
            IoMapping currentIoMapping = ioMappings[idx];
            // Example: "Sig.Var[2].OFF" gives signature "Sig", variable "Var[2]" after
            // GetVariableNameWithoutIndexes, element "OFF", and path "Sig.Var[2]", which is used
            // to find the partner.
            string[] segments = currentIoMapping.VariableName.Split(new char[] { '.' });
            if (segments.Length >= 3)
            {
              string elementName = segments[segments.Length - 1];
              string variableName = CommonCode.GetVariableNameWithoutIndexes(segments[segments.Length - 2]);
              string signatureName = segments[segments.Length - 3];
              string variableNameWithoutElement = String.Join(".", segments, 0, segments.Length - 1);

              if (IsDoublePointVariable(signatureName, variableName, elementName))
              {
                // Only mappings on modules that build as a Hadron-family ModuleBase are checked.
                // Double-point mappings on any other module are skipped.
                ModuleBase module = DeviceBuilder.CreateDeviceFromData(Configuration.FindDevice(moKey) as ModuleDataBase) as ModuleBase;
                if (module != null && module.Family == DeviceBuilderHadron.HadronFamilyId)
                {
                  if (elementName.Equals(ElementOff, StringComparison.OrdinalIgnoreCase))
                  {
                    // An OFF element must sit on an even bit; an odd bit is reported as an error.
                    if ((currentIoMapping.Bit % 2) != 0)
                    {
                      CompilationMessageStore.AddMessage(new Message(projectHandle, moKey.ObjectGuid, Strings.DoublePointVerifier_ElementOff, Severity.Error, false, currentIoMapping.PositionId));
                    }
                    else
                    {
                      // The ON partner is looked for only in the very next mapping of the list, at
                      // bit + 1 with the same path.
                      IoMapping nextIoMapping = ioMappings.Count > (idx + 1) ? ioMappings[idx + 1] : null;
                      if (nextIoMapping != null && IsExpectedMapping(nextIoMapping, currentIoMapping.Bit + 1, variableNameWithoutElement, ElementOn))
                      {
                        Int32 idxOff = currentIoMapping.Byte * 8 + currentIoMapping.Bit;
                        Int32 idxOn = nextIoMapping.Byte * 8 + nextIoMapping.Bit;
                        // Multiplication binds before addition, and both bind before the OR.
                        // Example: OFF at byte 1 bit 2 gives index 10 and ON at byte 1 bit 3 gives
                        // 11, so the value is 0x8000 | 0x0A0B = 0x8A0B (35339).
                        Int32 doublePointMapping = 0x8000 | 0x0100 * idxOff + idxOn;

                        if (!moDoublePointMappingsDic.ContainsKey(moKey))
                        {
                          moDoublePointMappingsDic[moKey] = new List<int>();
                        }
                        moDoublePointMappingsDic[moKey].Add(doublePointMapping);
                        // Skips the paired ON mapping, so the ON branch below is reached only by
                        // ON elements that no valid pair consumed.
                        idx++;
                      }
                      else
                      {
                        CompilationMessageStore.AddMessage(new Message(projectHandle, moKey.ObjectGuid, string.Format(CultureInfo.InvariantCulture, Strings.DoublePointVerifier_ExpectedMapping, ElementOn, variableNameWithoutElement, moKey.Name), Severity.Error, false, currentIoMapping.PositionId));
                      }
                    }
                  }
                  else if (elementName.Equals(ElementOn, StringComparison.OrdinalIgnoreCase))
                  {
                    // Check if some mapping OFF
                    string elementOff = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", variableNameWithoutElement, ElementOff);
                    // An ON element reaching this point is always an error. The message chosen
                    // depends on whether an OFF element with the same path exists anywhere in this
                    // object's mappings.
                    if (ioMappings.Exists(m => m.VariableName.Equals(elementOff, StringComparison.OrdinalIgnoreCase)))
                    {
                      // The message text depends on whether the channel is an input or an output.
                      string strMessage = (currentIoMapping.ChannelType == ChannelType.Input) ? Strings.DoublePointVerifier_ElementOnInput : Strings.DoublePointVerifier_ElementOnOutput;
                      CompilationMessageStore.AddMessage(new Message(projectHandle, moKey.ObjectGuid, strMessage, Severity.Error, false, currentIoMapping.PositionId));
                    }
                    else
                    {
                      CompilationMessageStore.AddMessage(new Message(projectHandle, moKey.ObjectGuid, string.Format(CultureInfo.InvariantCulture, Strings.DoublePointVerifier_ExpectedMapping, ElementOff, variableNameWithoutElement, moKey.Name), Severity.Error, false, currentIoMapping.PositionId));
                    }
                  }
                }
              }
            }
          }
        }

        // remove all double point configured
        foreach (IMetaObject moKey in moIoMappingsDic.Keys)
        {
          // Works on a modifiable copy of each object. This pass runs for every object that has
          // mappings, whether or not a pair was found on it.
          IMetaObject metaObject = moKey.GetModifyCopy();
          IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
          // This parameter holds the number of entries; the entries themselves use the ids that
          // follow it.
          IParameter12 par = GetParameter(1627394047L, deviceObject);

          bool hasChanges = false;
          if (par != null)
          {
            // int.Parse throws FormatException if the stored count is not an integer.
            int configured = int.Parse(par.Value, CultureInfo.InvariantCulture);
            int ptReset = 1;
            Int32 whiteVal = 0;
            while (ptReset <= configured)
            {
              IParameter12 curPar = GetParameter(1627394047L + ptReset, deviceObject);
              if (curPar != null)
              {
                // The default for entry n packs indices 2(n-1) and 2(n-1)+1 into the high and low
                // byte, without the top flag. Entry 1 gets 1, and entry 6 gets (10 << 8) | 11 =
                // 2571.
                curPar.SubElements["Value"].Value = (whiteVal << 8 | (whiteVal + 1)).ToString(CultureInfo.InvariantCulture);
                hasChanges = true;
              }
              ptReset++;
              whiteVal += 2;
            }
            if (moDoublePointMappingsDic.ContainsKey(metaObject))
            {
              for (int i = 0; i < moDoublePointMappingsDic[metaObject].Count; i++)
              {
                // The low seven bits hold the ON index; halving it and adding one gives the entry
                // number. For 35339, 35339 & 127 = 11, so the target is entry 6: its default 2571
                // is replaced by 35339, the same indices with bit 0x8000 set.
                int realNum = ((moDoublePointMappingsDic[metaObject][i] & 127) / 2) + 1;
                IParameter12 curPar = GetParameter(1627394047L + realNum, deviceObject);
                if (curPar != null)
                {
                  curPar.SubElements["Value"].Value = moDoublePointMappingsDic[metaObject][i].ToString(CultureInfo.InvariantCulture);
                  hasChanges = true;
                }
              }
            }
          }

          // Hands the copy back to the object manager, passing whether any parameter value was
          // written.
          AP.Deps.ObjectMgr.SetObject(deviceObject.MetaObject, hasChanges, null);
        }
      }
    }
  }
}
