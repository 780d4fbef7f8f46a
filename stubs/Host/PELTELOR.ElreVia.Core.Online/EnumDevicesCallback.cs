// Stands in for the host framework's EnumDevicesCallback.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void EnumDevicesCallback(ITargetDescription description, IAsyncResult asyncResult);
}
