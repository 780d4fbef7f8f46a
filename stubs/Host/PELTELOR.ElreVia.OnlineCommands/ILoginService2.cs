// Stands in for the host framework's ILoginService2.

namespace PELTELOR.ElreVia.OnlineCommands
{
	public interface ILoginService2
	{
		event CompoundLoginStartedHandler CompoundLoginStarted;

		event CompoundLoginAbortedHandler CompoundLoginAborted;

		event CompoundLoginFinishedHandler CompoundLoginFinished;
	}
}
