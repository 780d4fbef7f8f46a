// Stands in for the host framework's LoginServiceWrapper: the login commands' service over the online layer; the stand-in talks to no device, so a compound login runs only when the host raises it.

namespace PELTELOR.ElreVia.OnlineCommands
{
	public class LoginServiceWrapper : ILoginService2
	{
		public event CompoundLoginStartedHandler CompoundLoginStarted;

		public event CompoundLoginAbortedHandler CompoundLoginAborted;

		public event CompoundLoginFinishedHandler CompoundLoginFinished;

		public void RaiseCompoundLoginStarted(LoginServiceEventArgs e)
		{
			CompoundLoginStarted?.Invoke(this, e);
		}

		public void RaiseCompoundLoginAborted(LoginServiceEventArgs e)
		{
			CompoundLoginAborted?.Invoke(this, e);
		}

		public void RaiseCompoundLoginFinished(LoginServiceEventArgs e)
		{
			CompoundLoginFinished?.Invoke(this, e);
		}
	}
}
