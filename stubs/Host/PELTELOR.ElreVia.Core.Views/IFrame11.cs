// Stands in for the host framework's IFrame11.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame11 : IFrame7
	{
		IViewInfo GetViewInfo(IView view);
	}
}
