/*
 * Adds a device to the wrapped script project by checking the device identification, building an
 * argument string array, and running the command with the fixed GUID through
 * Common.ExecuteCommand.
 */
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    internal class ScriptProjectDeviceExtension : IScriptProjectDeviceExtension
    {
        private static readonly Guid DEVICE_ADD_COMMAND_GUID = new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}");

        private readonly IScriptProject _baseObject;

        public ScriptProjectDeviceExtension(IScriptProject baseObject)
        {
            _baseObject = baseObject;
        }


        public void add(string stName, IDeviceId id, string stModuleId)
        {
            // This overload unpacks IDeviceId into type, id and version and forwards them to the
            // string overload.
            add(stName, id.type, id.id, id.version, stModuleId);
        }

        public void add(string stName, int iType, string stId, string stVersion, string stModuleId)
        {
            string stVersionValid;
            // The checked version returned in stVersionValid replaces the caller's stVersion in
            // the arguments.
            Common.CheckDeviceIdentification(iType, stId, stModuleId, stVersion, out stVersionValid, null);
            string[] args;
            // With no module id the array has seven entries. With one, it is inserted before the
            // name, giving eight, so stName is the last entry in both layouts.
            if (string.IsNullOrEmpty(stModuleId))
            {
                args = new[] {
                        _baseObject.handle.ToString(),
                        Guid.Empty.ToString(),
                        "-1", // iModuleTypeNew
                        iType.ToString(),
                        stId,
                        stVersionValid,
                        stName
                    };
            }
            else
            {
                args = new[] {
						_baseObject.handle.ToString(),
						Guid.Empty.ToString(),
						"-1", // iModuleTypeNew
						iType.ToString(),
						stId,
						stVersionValid,
						stModuleId,
						stName
					};
            }

            Common.ExecuteCommand(DEVICE_ADD_COMMAND_GUID, args);
        }
    }
}
