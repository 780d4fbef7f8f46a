using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The device asks to log out and to log in again as another user.
	/// </summary>
	public class DeviceLogoutAndLoginAsUserException : Exception
	{
		public DeviceLogoutAndLoginAsUserException(string message)
			: base(message)
		{
		}
	}
}
