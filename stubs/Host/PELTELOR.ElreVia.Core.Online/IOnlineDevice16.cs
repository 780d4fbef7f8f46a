// Stands in for the host framework's IOnlineDevice16.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice16 : IOnlineDevice8
	{
	}
}
