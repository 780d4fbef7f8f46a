// Stands in for the host framework's DependencyResolveResult: whether a dependency resolved, and why.

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class DependencyResolveResult
	{
		public DependencyResolveResult(bool bSuccess, string stMessage)
		{
			Success = bSuccess;
			Message = stMessage;
		}

		public bool Success { get; }

		public string Message { get; }

		public override string ToString()
		{
			return (Success ? "OK: " : "FAILED: ") + Message;
		}
	}
}
