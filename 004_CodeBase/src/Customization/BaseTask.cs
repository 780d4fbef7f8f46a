/*
 * Wraps a task configuration record and exposes its fields as typed task values, building a new
 * wrapper on every property read. GetInterval returns the stored interval, except for a task named
 * MainTask whose kind is not INT. In that case it finds the primary project's active application,
 * that application's PLC device and the device's target settings. It then overwrites the stored
 * default interval with the configured value before wrapping it.
 */
using CodeBase.Customization.Serializable;
using CodeObject;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.TaskConfig;
using CodeBase.Extensions;

namespace CodeBase.Customization
{
    public class BaseTask
    {
        private OemBaseTask _task;
        internal BaseTask(OemBaseTask task)
        {
            _task = task;
        }

        public string TaskName => _task.TaskName;
        public string ProgramName => _task.ProgramName;

        public NumericTaskValue Priority => new NumericTaskValue(_task.Priority);

        public TaskType TaskType => new TaskType(_task.KindOfTask);

        public BooleanTaskValue WatchdogEnable => new BooleanTaskValue(_task.WatchdogEnable);
        public NumericTaskValue WatchdogTime => new NumericTaskValue(_task.WatchdogTime);
        public NumericTaskValue WatchdogSensitivity => new NumericTaskValue(_task.WatchdogSensitivity);

        public NumericTaskValue GetInterval()
        {
            if (TaskType.DefaultValue == KindOfTask.INT)
                return new NumericTaskValue(_task.Interval);

            var activeApp = Finder.GetActiveApplication(AP.Projects.PrimaryProject);
            var deviceStub = Finder.GetPlcDeviceFrom(activeApp);
            if (deviceStub == null)
                return new NumericTaskValue(_task.Interval);

            var deviceObj = deviceStub.To<IDeviceObject>();
            var device = deviceObj?.DeviceIdentification;
            var settings = AP.Deps.TargetSettingsMgr.Settings.GetTargetSettingsById(device);

            if (settings != null && _task.TaskName == "MainTask")
            {
                // The stored default is parsed as an invariant-culture integer and passed as the
                // fallback, so a missing setting keeps it; a non-numeric default makes int.Parse
                // throw.
                var currentValue = settings.GetSettingValue("mastertool_configuration\\main_task_default_interval",
                    int.Parse(_task.Interval.Default, CultureInfo.InvariantCulture));
                _task.Interval.Default = currentValue.ToString(CultureInfo.InvariantCulture);
            }
            return new NumericTaskValue(_task.Interval);
        }

    }
}
