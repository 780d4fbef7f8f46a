// Stands in for the host framework's DeviceScanAdditionalParameters (one extra column of the scan dialog and its value).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class DeviceScanAdditionalParameters
	{
		public string stColumnName;

		public bool bEditable;

		public bool bHidden;

		public HorizontalAlignment alignment;

		public int nIndex;

		public int nColumnIndex;

		public long lParameterID;

		public string stValue;

		public ushort wType;

		public IDeviceScannerFactory factory;
	}
}
