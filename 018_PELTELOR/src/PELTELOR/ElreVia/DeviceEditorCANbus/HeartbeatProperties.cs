/*
 * Plain field container whose Clone returns a shallow memberwise copy, so changing the copy's
 * fields leaves the original unchanged.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public class HeartbeatProperties : System.ICloneable
	{
		public bool bEnabled;
		public ushort usNodeID;
		public ushort usHeartbeatTime;
		public bool bReadOnly;

    #region ICloneable Members
    public object Clone()
    {
      return this.MemberwiseClone();
    }
    #endregion

  }
}
