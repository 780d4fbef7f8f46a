/*
 * Library browser category filter that applies to NextoHX targets and returns true for five fixed
 * category numbers.
 */
using PELTELOR.ElreVia.Core.Components;
using Evsatro.DiagramEditor;
using PELTELOR.ElreVia.Core.Device;
using CodeObject;
using NextoVickie;

namespace Hadron
{
  [TypeGuid("C7115A2F-7C21-438C-8051-942CC66E92A7")]
  public class LibraryBrowserFilterCategory : ILibraryBrowserFilterCategory
  {
    /// <summary>
    /// The filter applies only when the target is a NextoHX device.
    /// </summary>
    public bool IsMatch(IDeviceIdentification targetIdentification)
    {
      return AP.NextoHX.Looks.Target.IsDevice(targetIdentification);
    }

    public bool Filter(int category)
    {
       // Returns true only for the listed category numbers and false for any other.
       switch (category)
      {
        case 41100:
        case 41200:
        case 44000:
        case 48000:
        case 49000:
          return true;
        default:
          return false;
      }

    }
  }
}
