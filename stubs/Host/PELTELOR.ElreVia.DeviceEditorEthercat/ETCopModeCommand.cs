// Stands in for the host framework's ETCopModeCommand: the state a slave is asked to go to.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public class ETCopModeCommand
	{
		public ETCopModeCommand(EtcOpModes opMode)
		{
			OpMode = opMode;
		}

		public EtcOpModes OpMode { get; }
	}
}
