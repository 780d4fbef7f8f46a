/*
 * Wraps a PDOMapping as IPDOMapping; the setters write to the wrapped mapping, and Name can only
 * be read.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

  internal class PDOMapping2 : IPDOMapping
  {
    private readonly PDOMapping _mapping;

    public PDOMapping2(PDOMapping mapping) {
      _mapping = mapping;
    }

    public uint BitLength {
      get {
        return _mapping.uiLength;
      }
      set {
        _mapping.uiLength = value;
      } 
    }

    public uint Index {
      get {
        return _mapping.uiIndex;
      }
      set {
        _mapping.uiIndex = value;
      }
    }

    public string Name {
      get {
        return _mapping.stName;
      }
    }

    public ushort SubIndex {
      get {
        return _mapping.usSubIndex;
      }
      set {
        _mapping.usSubIndex = value;
      }
    }

    #region internal converter

    /// <summary>
    /// Returns the wrapped mapping itself; a null argument throws NullReferenceException.
    /// </summary>
    public static PDOMapping PDOMapping2ToPDOMapping(PDOMapping2 pdoMapping2)
    {
      return pdoMapping2._mapping;
    }

    public static PDOMapping2 PDOMappingToPDOMapping2(PDOMapping pdoMapping)
    {
      return new PDOMapping2(pdoMapping);
    }

    #endregion
  }
}
