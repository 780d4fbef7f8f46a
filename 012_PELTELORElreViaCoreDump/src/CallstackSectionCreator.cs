/*
 * Writes the call stack of the online application with the given GUID as a core dump section. For
 * each entry, in call stack order, it writes the POU location's area and offset, the instance
 * location's area and offset, and the stack pointer. With no such application the section is
 * skipped by returning false.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class CallstackSectionCreator : CoreDumpSectionCreator
    {
		private Guid _appGuid;

		public CallstackSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
			_appGuid = appGuid;
		}

		protected override bool CreateSection(BinaryWriter binWriter)
        {
            var app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
            if (app == null)
            {
                return false;
            }
            foreach (var callStackEntry in app.CallStack)
            {
                var osce = callStackEntry as ICallStackEntry2;
                binWriter.Write(osce.LocationPOU.Area);
                binWriter.Write(osce.LocationPOU.Offset);
                binWriter.Write(osce.LocationInstance.Area);
                binWriter.Write(osce.LocationInstance.Offset);
                binWriter.Write(osce.StackPointer);
            }

            return true;
		}
	}
}
