/*
 * Regenerates the two generated programs for a verified device: AlarmPrg from alarm bindings and
 * EngineeringPrg from engineering bindings. Each goes through the same update step, paired with
 * its own content generator.
 */
namespace Hadron.UpdatePrograms.Services;

using CommunityToolkit.Diagnostics;
using DeviceBinding.Verifiers;
using Hadron.Bindings;

internal class UpdatePous : IUpdatePous
{
    private readonly IGetAlarmContent getAlarmContent;
    private readonly IGetEngineeringContent getEngineeringContent;
    private readonly IUpdatePou updatePou;

    /// <summary>
    /// Builds the concrete generators and updater. The other constructor takes them injected and
    /// rejects nulls.
    /// </summary>
    public UpdatePous()
        : this(new GetAlarmContent(), new GetEngineeringContent(), new UpdatePou())
    {
    }

    public UpdatePous(IGetAlarmContent getAlarmContent, IGetEngineeringContent getEngineeringContent, IUpdatePou updatePou)
    {
        Guard.IsNotNull(getAlarmContent, nameof(getAlarmContent));
        Guard.IsNotNull(getEngineeringContent, nameof(getEngineeringContent));
        Guard.IsNotNull(updatePou, nameof(updatePou));

        this.getAlarmContent = getAlarmContent;
        this.getEngineeringContent = getEngineeringContent;
        this.updatePou = updatePou;
    }

    public void Execute(IDeviceVerifierMasterContext context)
    {
        Guard.IsNotNull(context, nameof(context));

        // Alarms are written first, then engineering. Each call handles its own POU independently
        // of the other.
        this.updatePou.Execute<ICpuAlarmsBinding>(context, "AlarmPrg", this.getAlarmContent);
        this.updatePou.Execute<ICpuEngineeringBinding>(context, "EngineeringPrg", this.getEngineeringContent);
    }
}
