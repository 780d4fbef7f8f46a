using CdsObjectsHelper.Devices;
using System.Xml.Linq;

namespace DeviceService.Services
{
	/// <summary>
	/// Turns a configuration XML element into a device match predicate.
	/// </summary>
	public interface ICreateMatchDeviceCriteria
	{
		MatchDeviceCriteria Execute(XElement element);
	}
}
