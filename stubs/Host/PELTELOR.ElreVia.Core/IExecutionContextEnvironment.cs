// Stands in for the host framework's execution-context environment: the host's message loop and its end, where a host offers one.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IExecutionContextEnvironment
	{
		event EventHandler Exiting;

		void DoEvents();

		object InvokeCallback(Delegate callback, object[] args, bool bAsync);
	}
}
