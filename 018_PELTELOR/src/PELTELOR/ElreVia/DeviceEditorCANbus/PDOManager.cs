/*
 * Loads, creates and saves the PDOs of a CANopen slave device for one direction at a time. The
 * MetaObject setter accepts only CANopen slaves and builds the EDS helper that every PDOHelper
 * here shares; without an EDS file that helper is null. LoadPDOs and CreatePDO return PDO2
 * wrappers, and SavePDOs unwraps them, writes them to the configuration and creates the IO
 * mapping.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class PDOManager : IPDOManager
  {
    private readonly bool _noEdsFile;
    private IMetaObject _metaSlave;
    private EDSFileHelper _edsHelper;

    public PDOManager(IMetaObject metaObject)
    {
      MetaObject = metaObject;
    }

    public PDOManager(IMetaObject metaObject, bool noEdsFile)
    {
      // Set before MetaObject so that the setter sees it when it decides whether to build the EDS
      // helper.
      _noEdsFile = noEdsFile;
      MetaObject = metaObject;
    }

    public IMetaObject MetaObject {
      get {
        return _metaSlave;
      }
      set {
        // A null or non-slave object throws ArgumentException, so both constructors throw for such
        // input.
        if (value != null && CANHelper.IsCANopenSlave(value))
        {
          _metaSlave = value;
          if (!_noEdsFile)
            _edsHelper = new EDSFileHelper(_metaSlave);
          else
          {
            _edsHelper = null;
          }
        } else {
          throw new ArgumentException("SlaveMetaObject is no valid CANopen slave device.");
        }
      }
    }

    public IPDO CreatePDO(PDOType eType, uint uiIndex)
    {
      bool bIsTxPDO = eType == PDOType.TxPDO;
      IPDO retValue = null;

      IDeviceObject dev = MetaObject.GetDeviceObject();


      PDOHelper helper = new PDOHelper(bIsTxPDO, dev, _edsHelper);
      // Null when the helper produces no PDO for this index.
      PDO pdo = helper.CreateNewPdo((int)uiIndex);
      if(pdo != null) {
        retValue = new PDO2(pdo, dev.MetaObject);
      }

      return retValue;
    }

    public IPDOMapping CreateMapping(uint uiIndex, ushort usSubIndex, uint uiBitLength)
    {
      PDOMapping2 retValue = null;
      // Yields null when there is no EDS helper or the object directory has no entry at this index
      // and subindex.
      ODObject odObject = _edsHelper?.CreateObjectDirectory()?.GetObject((int)uiIndex, (byte)usSubIndex);
      if (odObject != null)
      {
        PDOMapping map = new PDOMapping();
        map.uiIndex = uiIndex;
        map.usSubIndex = usSubIndex;
        map.uiLength = uiBitLength;
        map.stName = odObject.sName;

        retValue = new PDOMapping2(map);
      }
      return retValue;
    }

    public IList<IPDO> LoadPDOs(PDOType eType)
    {
      LList<IPDO> retValue = new LList<IPDO>();

      IDeviceObject dev = MetaObject.GetDeviceObject();
      bool bIsTxPDO = eType == PDOType.TxPDO;
      PDOHelper helper = new PDOHelper(bIsTxPDO, dev, _edsHelper);
      helper.LoadPDOFromConfig();

      foreach (PDO pdo in helper.GetPDOParameter) {
        retValue.Add(PDO2.PdoToPdo2(pdo, MetaObject));
      }

      return retValue;
    }

    public void SavePDOs(PDOType eType, IList<IPDO> lPDOs)
    {
      // Requires an object opened for modification; every element must be a PDO2 and every mapping
      // a PDOMapping2, because both are unwrapped to the stored objects.
      if (MetaObject.IsToModify)
      {
        var dev = MetaObject.GetDeviceObject();
        IConnector conn = CANHelper.GetRemoteDeviceConnector(dev);

        List<PDO> lRealPDOs = new List<PDO>();
        foreach (IPDO pdo in lPDOs)
        {
          PDO realPDO = PDO2.IPDOToPDO(pdo);
          // Rebuilds each stored mapping from the wrapper's Mapping list, which is where entries
          // added or removed there take effect.
          realPDO.pdomapping.Clear();
          foreach (IPDOMapping mapping in pdo.Mapping)
          {
            realPDO.pdomapping.Add(PDOMapping2.PDOMapping2ToPDOMapping(mapping as PDOMapping2));
          }
          lRealPDOs.Add(realPDO);
        }

        bool bIsTxPDO = eType == PDOType.TxPDO;
        PDOHelper helper = new PDOHelper(bIsTxPDO, dev, lRealPDOs, _edsHelper);

        helper.SaveToConfig(conn);
        helper.CreateIOMapping(conn);
      } else {
        throw new ArgumentException("SlaveMetaObject is no modifiable CANopen slave device.");
      }
    }
  }
}
