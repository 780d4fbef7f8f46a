// Stands in for the host framework's IFrame11.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame11 : IFrame
	{
		IViewInfo GetViewInfo(IView view);
	}
}
