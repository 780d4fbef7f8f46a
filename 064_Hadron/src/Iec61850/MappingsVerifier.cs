/*
 * Checks IEC 61850 server mappings before each compile of an application on a matching PLC and
 * records compile errors for bad ones. GetMappings loads the project's mapping bindings.
 * VerifyIec61850Mapping sorts them by the IEC 61850 variable access name and feeds them, in that
 * order, to a single Verifier. The Verifier remembers the previous name to spot repeats and
 * requires each name to lie under the active application's generated GVL. Errors go into the
 * compilation message store against each mapping's object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using CodeBase.Messages;
using CodeObject;
using DeviceBinding.Mappings;


namespace Hadron.Iec61850
{
    [TypeGuid("{d5ecb5b8-011b-4a16-948c-0c711941536c}")]
    [SystemInterface("Hadron.Iec61850.MappingsVerifier")]
    public class MappingsVerifier
    {
        #region Constructors.

        public MappingsVerifier()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        #endregion

        #region Methods.

#nullable enable
        #region Static methods.

        [Obsolete("MULTI-TARGET.")]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "Acts like a Methods.Get.")]
        private static IEnumerable<Hadron.Bindings.Iec61850ServerMappingBinding> GetMappings(int projectHandle)
        {
            return AP.Deps.DeviceAdapterFactory.Create(new[] { typeof(Hadron.Bindings.Iec61850ServerMappingBinding) })
                .LoadDevices(projectHandle, false, true)
                .Select(deviceBinding => new
                {
                    deviceBinding,
                    mapping = (Hadron.Bindings.Iec61850ServerMappingBinding)deviceBinding
                }).Select(a => a.mapping);
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyIec61850Mapping()
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            // The Verifier builds its GVL prefix from the active application, so without a project
            // or an active application nothing is checked.
            if (project == null || project.ActiveApplication == Guid.Empty)
            {
                return;
            }

            var verifier = new Verifier(project);

            // Sorting makes the repeat check work because equal names become neighbours: A, B, A
            // sorts to A, A, B, and the second A is reported.
            var mapping = GetMappings(project.Handle)
                .OrderBy(mapping => mapping.Iec61850MappingVariable.AccessName);

            foreach (var current in mapping)
            {
                verifier.VerifyMapping(current);
            }
        }

        #endregion
#nullable disable

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
            => AP.Deps.EventMgr.BeforeCompile += OnBeforeCompile;

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var plcDeviceIdentification = Stubber.ToStub(AP.PrimaryProject, e.ApplicationGuid).GetPlcDeviceIdentificationFrom();
            if (AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification))
            {
                VerifyIec61850Mapping();
            }
        }

        #endregion

        #region Verifier class

        private class Verifier
        {
            #region Constructors.

            [Obsolete("MULTI-TARGET.")]
            public Verifier(IProject project)
            {
                var gvlRoot = AP.Deps.ObjectMgr.GetMetaObjectStub(project.Handle, project.ActiveApplication);
                // The prefix is the application name plus ".IEC61850_Generated_GVL.", so App gives
                // App.IEC61850_Generated_GVL., matched case-insensitively.
                _iec61850GvlName = gvlRoot.Name + ".IEC61850_Generated_GVL.";
            }

            #endregion

            #region Methods.

            public void VerifyMapping(Hadron.Bindings.Iec61850ServerMappingBinding mapping)
            {
                IMappingVariable iec61850Variable = mapping.Iec61850MappingVariable;
                IMappingVariable originVariable = mapping.OriginMappingVariable;

                string iec61850VariableName = iec61850Variable.AccessName;
                string originVariableName = originVariable.AccessName;

                // A mapping with either side blank is skipped and does not update the last-seen
                // name.
                if (string.IsNullOrWhiteSpace(iec61850VariableName) || string.IsNullOrWhiteSpace(originVariableName))
                {
                    return;
                }

                // Only the previous verified name is compared. With sorted input, the first of
                // each group of equal names passes and each later one is reported.
                if (string.Equals(iec61850VariableName, _lastIec61850VariableName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(mapping,
                        string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_NotRepeatIec61850, iec61850Variable.VariableName), ErrorPositionOffset);
                }

                _lastIec61850VariableName = iec61850VariableName;

                // This check runs even after a repeat error, so one mapping can receive two
                // errors.
                if (!iec61850VariableName.StartsWith(_iec61850GvlName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(mapping,
                        string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_MustBeIec61850, iec61850Variable.VariableName), ErrorPositionOffset);
                }
            }

            /// <summary>
            /// Each message is an error numbered 10002 plus the mapping index, so index 3 gives
            /// 10005 and the message is tied to its mapping.
            /// </summary>
            private static void CreateMessage(Hadron.Bindings.Iec61850ServerMappingBinding mapping, string errorText, short positionOffset)
            {
                var metaObject = mapping.MetaObject;
                CompilationMessageStore.AddMessage(new Message(metaObject.ProjectHandle,
                    metaObject.ObjectGuid,
                    errorText,
                    Severity.Error,
                    false,
                    10002L + mapping.Index,
                    positionOffset,
                    0));
            }

            #endregion

            #region Class attributes.

            private const short ErrorPositionOffset = 0;

            private readonly string _iec61850GvlName;

            /// <summary>
            /// Null until the first non-blank mapping. A new Verifier is built on every compile, so
            /// names do not carry over between compiles.
            /// </summary>
            private string _lastIec61850VariableName;

            #endregion
        }

        #endregion
    }
}
