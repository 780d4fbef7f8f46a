/*
 * Builds the declaration text of a generated HART program by filling placeholders in resource
 * templates. Generate picks block and struct names by ioType, builds one device declaration per
 * parameter entry and a comma-separated ADR list, then replaces each placeholder in the main
 * template. An ioType without an entry in the static maps makes the lookups throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using HartWizard.Properties;

namespace HartWizard
{
    public static class DeclarationGenerator
    {
        public static string Generate(List<HartParameters> parametersSet, IMetaObjectStub pouStub, IoType ioType)
        {
            string template = Resources.DeclarationTemplate;

            // All values are computed here, before any replacement runs, so both helper methods
            // are called once per Generate call.
            var replacements = new Dictionary<string, string>
            {
                ["{ProgramName}"] = pouStub.Name,
                ["{Command3Type}"] = Command3Block[ioType],
                ["{ParametersStructName}"] = ParametersStructName[ioType],
                ["{DeviceDeclarations}"] = GenerateDeviceDeclarations(parametersSet, ioType),
                ["{MaxIndex}"] = parametersSet.Count.ToString(CultureInfo.InvariantCulture),
                ["{PointerDeclaration}"] = GeneratePointerDeclaration(parametersSet)
            };

            foreach (var kvp in replacements)
            {
                // Replace swaps every occurrence, so the template may use the same placeholder
                // several times.
                template = template.Replace(kvp.Key, kvp.Value);
            }

            return template;
        }

        private static string GenerateDeviceDeclarations(List<HartParameters> parametersSet, IoType ioType)
        {
            // A null or empty list yields no device declarations.
            if (parametersSet == null || !parametersSet.Any())
            {
                return string.Empty;
            }

            string deviceDeclaration = string.Empty;

            foreach (var param in parametersSet)
            {
                // Strings are immutable, so each entry starts from an unmodified copy of the
                // per-type template.
                var declarationTemplate = VariableDeclarationTemplate[ioType];

                var replacemets = new Dictionary<string, string>()
                {
                    ["{index}"] = param.Index.ToString(CultureInfo.InvariantCulture),
                    ["{hartDevice}"] = param.HartDevice,
                    ["{slot}"] = param.Slot,
                    ["{channel}"] = param.Channel,
                    ["{profibusAddress}"] = param.ProfibusAddress,
                    ["{masterSlot}"] = param.MasterSlot
                };

                foreach (var replacement in replacemets)
                {
                    declarationTemplate = declarationTemplate.Replace(replacement.Key, replacement.Value);
                }

                // Joining with an empty separator simply appends, so the template itself must
                // supply any line breaks between devices.
                deviceDeclaration = string.Join(string.Empty, deviceDeclaration, declarationTemplate);
            }

            return deviceDeclaration;
        }

        private static string GeneratePointerDeclaration(List<HartParameters> parametersSet)
        {
            string pointerDeclaration = string.Empty;

            foreach (var param in parametersSet)
            {
                // The last item is found by Index, not position, so Indexes are expected to run 0
                // to Count-1: with Indexes 0, 1 and 2, only Index 2 omits the trailing comma and
                // newline.
                bool isLast = param.Index == parametersSet.Count - 1;
                var pointerItemDeclaration = string.Format(CultureInfo.InvariantCulture, "\t\tADR({0}){1}{2}", param.HartDevice, isLast ? string.Empty : ",", isLast ? string.Empty : System.Environment.NewLine);

                pointerDeclaration = string.Join(string.Empty, pointerDeclaration, pointerItemDeclaration);
            }

            return pointerDeclaration;
        }

        public const int EthConnectorModuleType = 60000;
        public const long ParameterIP = 1;

        private static readonly Dictionary<IoType, string> Command3Block = new Dictionary<IoType, string>
        {
            [IoType.Local] = "LocalBus_ReadHartDynamicVariables",
            [IoType.PROFIBUS] = "Profibus_ReadHartDynamicVariables"
        };

        private static readonly Dictionary<IoType, string> ParametersStructName = new Dictionary<IoType, string>
        {
            [IoType.Local] = "T_HART_LOCAL_PARAMETERS",
            [IoType.PROFIBUS] = "T_HART_PROFIBUS_PARAMETERS"
        };

        /// <summary>
        /// Template text is read from resources when the class is first initialised.
        /// </summary>
        private static readonly Dictionary<IoType, string> VariableDeclarationTemplate = new Dictionary<IoType, string>
        {
            [IoType.Local] = Resources.LocalVariablesDeclarationTemplate,
            [IoType.PROFIBUS] = Resources.ProfibusVariablesDeclarationVariables
        };
    }
}
