// Stands in for the host framework's IX509UIService2.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Security
{
	public interface IX509UIService2 : IX509UIService
	{
		Bitmap GetStaticBitmap(SecurityBitmapUsage usage);
	}
}
