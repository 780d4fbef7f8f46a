using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The device's user management is not of the kind that the called function works with.
	/// </summary>
	public class WrongDeviceUserManagementException : InvalidOperationException
	{
		public WrongDeviceUserManagementException(string message)
			: base(message)
		{
		}
	}
}
