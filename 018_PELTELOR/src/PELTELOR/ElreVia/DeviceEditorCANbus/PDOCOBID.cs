/*
 * Gives read and write access to the COB-ID settings held in a PDO. Each property goes straight to
 * a field of the wrapped PDO, so changes show at once through PDO2 and the stored PDO.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  internal class PDOCOBID : IPDOCOBID2, IPDOCOBID
  {
    private readonly PDO _pdo;

    public PDOCOBID(PDO pdo) {
      _pdo = pdo;
    }

    public uint CANID {
      get {
        return _pdo.COBID;
      }
      set {
        _pdo.COBID = value;
      }
    }

    public string COBIDFormula {
      get {
        return _pdo.stGenericCobID;
      }
      set {
        _pdo.stGenericCobID = value;
      }
    }

    public bool Enabled {
      get {
        return _pdo.Enabled;
      }
      set {
        _pdo.Enabled = value;
      }
    }

    public bool RTR {
      get {
        return _pdo.RTR;
      }
      set {
        _pdo.RTR = value;
      }
    }

    public bool IsReadOnly {
      get {
        return _pdo.IsCOBIDReadonly;
      }
    }

    /// <summary>
    /// Alias of CANID: both read and write the same COBID field.
    /// </summary>
    public uint Value {
      get { return _pdo.COBID; }
      set { _pdo.COBID = value; }
    }
  }
}
