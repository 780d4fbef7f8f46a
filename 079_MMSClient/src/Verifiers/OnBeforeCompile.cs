/*
 * Runs checks on the MMS client configuration before compilation and reports problems as errors
 * through the verify context's messager. If the application has no MMS client device, it removes
 * SCD data and refreshes SCL information instead of verifying. Otherwise it checks the first
 * client found: the IED count, that there is a single client, and that there is exactly one
 * external SCD file. It then checks each IED beneath that client for duplicate IED names, missing
 * mapping bindings, and duplicate data attributes or reports. Per-IED state lives in fields that
 * VerifyIed overwrites for each IED. A pending SCL update is applied last.
 */
namespace MMS.Client.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using CdsObjectsHelper.Verifications;
    using CodeObject;
    using DeviceBinding;
    using MMS.Client.IEDs.Bindings;
    using AP = MMS.Client.AP;
    using Strings = MMS.Client.Strings;

    [TypeGuid("{861BA482-E3B9-420D-863E-32EBBCAA8017}")]
    public class OnBeforeCompile : IOnBeforeCompileVerifier
    {
        /// <summary>
        /// These fields are shared by the helpers instead of being passed as arguments. The context
        /// and client fields are set once per VerifyBeforeCompile call.
        /// </summary>
        private IVerifyContext context;
        private IMetaObjectStub mmsClientStub;
        /// <summary>
        /// iedStub through reports describe only the IED currently being checked, and each
        /// VerifyIed call replaces them.
        /// </summary>
        private IMetaObjectStub iedStub;
        private ObjectRef mmsClientObjectRef;
        private ObjectRef iedObjectRef;
        private List<IedMappingBinding> iedMappingBindings;
        private List<IedReportsBinding> iedReportsBindings;
        private List<string> dataAttributes;
        private List<string> reports;

        /// <summary>
        /// If the context, finder or application stub is null, the method returns without reporting
        /// anything. Only the first MMS client gets the detailed checks; any further clients only
        /// trigger the multiple-client error.
        /// </summary>
        public void VerifyBeforeCompile(IVerifyContext context)
        {
            this.context = context;
            var appStub = this.context?.Finder?.ApplicationStub;
            if (appStub == null)
            {
                return;
            }

            // An empty list means no MMS client is configured. In that case old SCD data and SCL
            // information are cleaned up and no checks run.
            var mmsClientStubs = AP.Deps.GetMmsClientDevices.Execute(appStub);
            if (mmsClientStubs.Count == 0)
            {
                this.RemoveOutdatedInformation(appStub);
                return;
            }

            this.mmsClientStub = mmsClientStubs.First();
            this.mmsClientObjectRef = ObjectRef.ToObjectRef(this.mmsClientStub);

            this.GeneralVerifiers(mmsClientStubs);

            // The SCL update runs only when the NeedUpdate flag is set, and only after every
            // verifier has added its messages.
            if (AP.Deps.UpdateSCL.NeedUpdate)
            {
                AP.Deps.UpdateSCL.Execute(this.mmsClientStub, false);
            }
        }

        /// <summary>
        /// NeedUpdate is cleared here, so a pending update is dropped once the clients are gone. A
        /// later compile runs the update only if something sets the flag again.
        /// </summary>
        private void RemoveOutdatedInformation(IMetaObjectStub appStub)
        {
            AP.Deps.SCDProvider.RemoveOldSCDs(appStub);
            AP.Deps.UpdateSCL.NeedUpdate = false;

            AP.Deps.SCDProvider.RemoveExternalFileByCache();
            AP.Deps.SCLProvider.UpdateSclInformationFrom(appStub);
        }

        private void GeneralVerifiers(IList<IMetaObjectStub> mmsClientStubs)
        {
            // The returned node is discarded, so only the side effects of this lookup matter at
            // this point.
            _ = AP.Deps.SCLProvider.GetSclNodeCacheFrom(this.mmsClientStub);
            this.MmsClientVerify(mmsClientStubs);
            this.VerifyIeds();
        }

        private void MmsClientVerify(IEnumerable<IMetaObjectStub> mmsClientStubs)
        {
            this.ValidateIedCount();
            this.CheckForMultipleMmsClients(mmsClientStubs.Count());
            this.CheckForExternalFiles();
        }

        private void VerifyIeds()
        {
            // Every sub-object of the client is treated as an IED and converted to a stub through
            // the project handle.
            var iedStubs = this.mmsClientStub.SubObjectGuids
                .Select(id => Stubber.ToStub(this.context.Finder.ProjectHandle, id))
                .ToList();

            // Duplicate names are checked once across all IEDs, before the per-IED checks begin.
            this.VerifyDuplicatedIedNames(iedStubs);

            iedStubs.ForEach(iedStub => this.VerifyIed(iedStub.ObjectGuid));
        }

        /// <summary>
        /// Both kinds of bindings are loaded for this IED before checking. Empty values are dropped
        /// before the duplicate search, so several unmapped bindings do not count as duplicates of
        /// one another.
        /// </summary>
        private void VerifyIed(Guid iedGuid)
        {
            this.iedStub = Stubber.ToStub(this.context.Finder.ProjectHandle, iedGuid);
            this.iedObjectRef = ObjectRef.ToObjectRef(this.iedStub);

            this.iedMappingBindings = this.LoadBindings<IedMappingBinding>();
            this.iedReportsBindings = this.LoadBindings<IedReportsBinding>();

            this.reports = this.GetNonEmptyValues(this.iedReportsBindings, b => b.Report).ToList();
            this.dataAttributes = this.GetNonEmptyValues(this.iedMappingBindings, b => b.DA).ToList();

            this.VerifyMappingExisits();

            this.VerifyDuplicatedItems(this.dataAttributes, Strings.DuplicatedDataAttributeError);
            this.VerifyDuplicatedItems(this.reports, Strings.DuplicatedReportError);
        }

        private void VerifyMappingExisits()
        {
            // An IED with zero mapping bindings gets one error naming the IED. Report bindings are
            // not considered in this check.
            if (this.iedMappingBindings.Count > 0)
            {
                return;
            }

            var errorMessage = string.Format(
                CultureInfo.InvariantCulture,
                Strings.DataAttributeExistsError,
                this.iedStub.Name);

            this.context.Messager.Add(
                this.iedObjectRef,
                Severity.Error,
                errorMessage);
        }

        private void VerifyDuplicatedIedNames(IEnumerable<IMetaObjectStub> iedStubs)
        {
            // IED names are compared without regard to case, and blank names are skipped. For
            // example, the names PROT1, prot1 and CTRL form one group of two. This produces a
            // single error listing PROT1, because the group key is the first spelling seen.
            var duplicatedIedNames = iedStubs
                .Select(AP.Deps.IEDService.GetIedName)
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .GroupBy(
                    name => name,
                    StringComparer.OrdinalIgnoreCase)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .ToList();

            if (duplicatedIedNames.Any())
            {
                var message = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.DuplicatedIedNameError,
                    string.Join(", ", duplicatedIedNames));

                this.context.Messager.Add(
                    this.mmsClientObjectRef,
                    Severity.Error,
                    message);
            }
        }

        /// <summary>
        /// This is a lazy iterator: the selector runs only while the caller enumerates. VerifyIed
        /// forces enumeration with ToList.
        /// </summary>
        private IEnumerable<string> GetNonEmptyValues<TBinding>(
            IEnumerable<TBinding> bindings,
            Func<TBinding, string> selector)
        {
            foreach (var binding in bindings)
            {
                var value = selector(binding);
                if (!string.IsNullOrEmpty(value))
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// Adds one error per distinct duplicated value, passing the IED name and that value as
        /// format arguments. For example, data attributes a, b, a, a produce a single error for a.
        /// </summary>
        private void VerifyDuplicatedItems(List<string> items, string errorMessage)
        {
            if (items == null)
            {
                return;
            }

            var duplicatedItems = this.GetDuplicatedItens(items);
            foreach (var duplicated in duplicatedItems)
            {
                this.context.Messager.Add(
                    this.iedObjectRef,
                    Severity.Error,
                    errorMessage,
                    this.iedStub.Name,
                    duplicated);
            }
        }

        private IEnumerable<string> GetDuplicatedItens(List<string> itemList)
        {
            if (itemList == null)
            {
                return null;
            }

            // Grouping here is case-sensitive, unlike the IED name check, so "Pos" and "pos" are
            // not counted as duplicates. The query is deferred and is evaluated when the caller
            // loops over it.
            var duplicatedItems = from x in itemList
                                  group x by x into g
                                  where g.Count() > 1
                                  select g.Key;

            return duplicatedItems;
        }

        private void ValidateIedCount()
        {
            const int MaxNumberOfIeds = 40;

            // The limit is compared with the client's sub-object count. Exactly 40 passes, while
            // 41 raises one error with 40 as its argument.
            if (this.mmsClientStub.SubObjectGuids.Length > MaxNumberOfIeds)
            {
                this.context.Messager.Add(
                    this.mmsClientObjectRef,
                    Severity.Error,
                    Strings.MaxIedPerProjectError,
                    MaxNumberOfIeds);
            }
        }

        private void CheckForMultipleMmsClients(int mmsClientCount)
        {
            // The error is attached to the PLC device rather than to a client, and it names only
            // the first client.
            if (mmsClientCount > 1)
            {
                var plcDeviceObjectRef = ObjectRef.ToObjectRef(this.context.Finder.PlcDeviceStub);

                this.context.Messager.Add(
                    plcDeviceObjectRef,
                    Severity.Error,
                    Strings.OnlyOneMmsClientAllowed,
                    this.mmsClientStub.Name);
            }
        }

        private void CheckForExternalFiles()
        {
            // This counts the SCD external files of the whole application. More than one gives the
            // duplicate-file error, zero gives the no-file error, and exactly one passes.
            var exFileCount = AP.Deps.SCDProvider.GetScdExternalFiles(this.context.Finder.ApplicationStub).Count();
            const int ExFileExpectedCount = 1;

            if (exFileCount > ExFileExpectedCount)
            {
                this.context.Messager.Add(
                    this.mmsClientObjectRef,
                    Severity.Error,
                    Strings.ExternalFileDuplicatedError,
                    this.mmsClientStub.Name);
            }
            else if (exFileCount == 0)
            {
                this.context.Messager.Add(
                    this.mmsClientObjectRef,
                    Severity.Error,
                    Strings.NoScdFileAssociatedError,
                    this.mmsClientStub.Name);
            }
        }

        private List<TBinding> LoadBindings<TBinding>()
        {
            // A new adapter is created for each call and registered for a single binding type.
            // Cast throws InvalidCastException if the loaded devices include an object of any
            // other type.
            var adapter = AP.Deps.DeviceAdapterFactory.Create();
            adapter.AddDeviceBindType(typeof(TBinding));
            var loadDevices = adapter.LoadDevices(this.iedStub, false, true);
            return loadDevices.Cast<TBinding>().ToList();
        }
    }
}
