/*
 * Checks an IED report row and returns its error messages. Verify stores the messager, binding and
 * device stub in fields. VerifyReports then stops after one "should be informed" error when the
 * report is empty. Otherwise it asks the VerifyIEDProperty service whether the report path exists
 * in the device's SCL data, and adds a "doesn't exist" error if not.
 */
using PELTELOR.ElreVia.Core.Objects;
using CmmsDevice;
using CodeObject;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using MMS.Client.IEDs.Bindings;
using MMS.Client.SCLs;
using System;
using System.Collections.Generic;

namespace MMS.Client.IEDs.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ReportsVerifierAttribute : Attribute, IDeviceVerifier
    {
        private IList<IDeviceMessage> messages;
        private IDeviceMessager messager;
        private IedReportsBinding currentIedReportsBinding;
        private IMetaObjectStub deviceStub;

        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            messager = context.Messager;
            messages = new List<IDeviceMessage>();
            currentIedReportsBinding = (IedReportsBinding)context.GetDeviceBinding();

            deviceStub = currentIedReportsBinding.MetaObject.ToStub();

            VerifyReports();

            return messages;
        }

        private void VerifyReports()
        {
            var reportValue = currentIedReportsBinding.Report;
            if (IsReportIsNullOrEmpty(reportValue))
                return;

            CheckNodePath(reportValue);
        }

        private void CheckNodePath(string reportValue)
        {
            // The report text is passed unchanged; the service decides how it is split into node
            // names.
            var exists = AP.Deps.VerifyIEDProperty.IsNodePathExistsInSclFile(deviceStub, reportValue);
            if (!exists)
            {
                var deviceMessage = messager.CreateError(Strings.ReportDoesntExistError, Strings.ReportDoesntExistError);
                messages.Add(deviceMessage);
            }
        }

        /// <summary>
        /// Reports and answers in one call: true means the error has already been added and the
        /// path check must be skipped.
        /// </summary>
        private bool IsReportIsNullOrEmpty(string reportValue)
        {
            if (string.IsNullOrEmpty(reportValue))
            {
                var deviceMessage = messager.CreateError(Strings.ReportShouldBeInformed, Strings.ReportShouldBeInformed);
                messages.Add(deviceMessage);
                return true;
            }

            return false;
        }
    }
}
