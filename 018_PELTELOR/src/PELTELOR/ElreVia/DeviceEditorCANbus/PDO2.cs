/*
 * Presents a stored PDO through the IPDO and ICanIdProvider interfaces. Every property except
 * Mapping reads or writes the wrapped PDO or its pdodata directly, and the COB-ID is exposed
 * through a PDOCOBID over the same PDO. PDOManager creates these wrappers and unwraps them again
 * with IPDOToPDO when saving.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

  internal class PDO2 : IPDO, ICanIdProvider
  {
    private readonly PDO _pdo;
    private readonly PDOCOBID _cobId;
    private readonly List<IPDOMapping> _lMappings;

    public PDO2(PDO pdo, IMetaObject meta)
    {
      _pdo = pdo;
      MetaObject = meta;
      _cobId = new PDOCOBID(pdo);
      // Mapping is a separate list built here, so adding or removing entries leaves
      // _pdo.pdomapping unchanged until PDOManager.SavePDOs clears and refills it from this list.
      _lMappings = _pdo.pdomapping.ConvertAll(PDOMapping2.PDOMappingToPDOMapping2).ToList<IPDOMapping>();
    }

    public IPDOCOBID COBID
    {
      get { return _cobId; }
    }

    public uint CommunicationIndex {
      get {
        return _pdo.uiPDOIndex;
      }
    }

    public string Name {
      get {
        return _pdo.stName;
      }
    }

    public PDOType eType {
      get {
        return _pdo.Type;
      }
    }

    public uint EventTime {
      get {
        return _pdo.pdodata.uiEventTimer;
      }
      set {
        _pdo.pdodata.uiEventTimer = value;
      }
    }

    public uint InhibitTime {
      get {
        return _pdo.pdodata.uiInhibitTime;
      }
      set {
        _pdo.pdodata.uiInhibitTime = value;
      }
    }

    public uint Length {
      get {
        return _pdo.PDOLength;
      }
    }

    public System.Collections.Generic.IList<IPDOMapping> Mapping {
      get {
        return _lMappings;
      }
    }

    public bool ProcessByCANopenManager {
      get {
        return _pdo.bProcessByCANopenManager;
      }
      set {
        _pdo.bProcessByCANopenManager = value;
      }
    }

    public ushort TransmissionType {
      get {
        return _pdo.pdodata.usTransmissionType;
      }
      set {
        _pdo.pdodata.usTransmissionType = value;
      }
    }

    public static PDO2 PdoToPdo2(PDO pdo, IMetaObject meta)
    {
      return new PDO2(pdo, meta);
    }

    public static PDO IPDOToPDO(IPDO pdo)
    {
      PDO2 pdo2 = pdo as PDO2;
      // Returns null for a null argument and for any IPDO that is not a PDO2.
      return pdo2?._pdo;
    }

    /// <summary>
    /// Gives the same value as COBID.Value, since both read the PDO's COBID field.
    /// </summary>
    public uint CanId => COBID.CANID;

    public CanIdProviderType Type => CanIdProviderType.Pdo;

    public IMetaObject MetaObject { get; }
  }
}
