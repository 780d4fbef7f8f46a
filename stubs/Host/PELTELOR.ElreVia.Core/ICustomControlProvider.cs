// Stands in for the host framework's ICustomControlProvider.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICustomControlProvider
	{
	}
}
