/*
 * Sets which task names the base redundant-project tasks verifier accepts for this CPU: two exact
 * names and two prefixes. The verification runs only when CPU redundancy is enabled on the
 * finder's reference stub.
 */
namespace Hadron.Verifiers;

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Verifiers;
using Evsatro.Devices.Configurations.Helpers;

[TypeGuid("{E007660F-3483-4482-97DF-DB5E86232046}")]
public class CpuRedundantProjectTasksVerifier : RedundantProjectTasksVerifiers
{
    /// <summary>
    /// Each property read builds a new list, so a caller that changes it does not affect later
    /// reads.
    /// </summary>
    public override List<string> AllowedTasks =>
        new()
        {
            "MainTask",
            "ProtTask",
        };

    public override List<string> AllowedTaskPrefixes =>
        new()
        {
            "ATPid11efa6fa_",
            "IEC61850Task",
        };

    public override bool ShouldRunVerification(CdsObjectsHelper.Verifications.IVerifyContext context) => RedundancyHelper.IsCpuRedundancyEnabledFrom(context.Finder.ReferenceStub);
}
