/*
 * Reports whether diagnostic variables are supported; matching by project handle is obsolete.
 */
using System;
using PELTELOR.ElreVia.Core.Device;

namespace Protocols.Diagnostic
{
	public interface IDiagnosticVariableSettings
	{
		bool IsSupported { get; }


        [Obsolete("MULTI-TARGET.")]
        bool IsMatch(int projectHandle);
    }
}
