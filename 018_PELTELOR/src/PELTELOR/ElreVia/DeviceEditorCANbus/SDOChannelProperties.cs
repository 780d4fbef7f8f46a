/*
 * Holds one channel's settings as four public value fields. The copy constructor duplicates them,
 * and Equals treats two instances as equal when all four fields match.
 */
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class SDOChannelProperties
  {
    public bool bReadOnly;
    public byte byChannel;

    public bool bEnabled;
    public ushort usNodeID;

    public SDOChannelProperties()
    {}


    /// <summary>
    /// Passing null throws NullReferenceException on the first field read.
    /// </summary>
    public SDOChannelProperties(SDOChannelProperties obj)
    {
      this.bReadOnly = obj.bReadOnly;
      this.byChannel = obj.byChannel;
      this.bEnabled = obj.bEnabled;
      this.usNodeID = obj.usNodeID;
    }

    public override bool Equals(object obj)
    {
      // The as-cast yields null for a null argument or any other type, so both reach the false
      // branch.
      SDOChannelProperties objC = obj as SDOChannelProperties;
      if (objC != null)
      {
        if (objC.bEnabled == this.bEnabled && objC.bReadOnly == this.bReadOnly && objC.byChannel == this.byChannel && objC.usNodeID == this.usNodeID) return true;
        else return false;
      }
      else
        return false;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }


  }
}
