// Stands in for the host framework's X509 UI service (asked for by the type guid of the security agent): it serves blank images and shows a certificate as text.
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
	[TypeGuid("{91923381-2975-4DCB-96A8-C03F33467CEF}")]
	public class HostX509UIService : IX509UIService2
	{
		public Bitmap GetStaticBitmap(SecurityBitmapUsage usage)
		{
			return new Bitmap(16, 16);
		}

		public void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr hwndParent)
		{
			MessageBox.Show(Control.FromHandle(hwndParent), certificate.ToString(true), certificate.Subject);
		}
	}
}
