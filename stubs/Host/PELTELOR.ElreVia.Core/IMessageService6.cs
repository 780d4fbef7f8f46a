// Stands in for the host framework's IMessageService6.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService6 : IMessageService
	{
	}
}
