using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
  /// <summary>
  /// Klasse für den Farb-Manager.
  /// Stellt die jeweiligen Farben bereit.
  /// </summary>
  public class ColorManager
  {
    private List<Brush> SystemBrushes { get; set; }
    private readonly Dictionary<ConfigSignal, Brush> _colorManagerSignals = new Dictionary<ConfigSignal, Brush>();

    /// <summary>
    /// Konstruktor für den Farb-Manager.
    /// </summary>
    public ColorManager()
    {
      InitalizeColors();
    }

    /// <summary>
    /// Initalisiert die zur Verfügung stehenden Farben.
    /// </summary>
    private void InitalizeColors()
    {
      // Uses every named brush of System.Drawing.Brushes whose name contains "Light"; the static
      // getters ignore the argument passed to GetValue.
      SystemBrushes = typeof(Brushes)
          .GetProperties(BindingFlags.Public | BindingFlags.Static)
          .Where(p => p.Name.Contains("Light"))
          .Select(p => p.GetValue(p))
          .OfType<Brush>()
          .ToList();
    }

    /// <summary>
    /// Gibt die Farbe für das jeweilige Signal zurück.
    /// </summary>
    /// <param name="signal">Das ConfigSignal-Objekt, für welches die Farbe zurückgegeben werden soll.</param>
    /// <returns>Die vorgesehene Farbe für das ConfigSignal-Objekt.</returns>
    public Brush GetColorForSignal(ConfigSignal signal)
    {
      if (signal == null)
      {
        return null;
      }
      // A signal keeps the brush it got first; new signals are given brushes in turn by how many
      // are already known.
      if (_colorManagerSignals.ContainsKey(signal) == false)
      {
        // The modulo uses Count - 1, so the last brush in the list is never handed out; with 10
        // brushes the fifth new signal gets index 4 and the tenth wraps back to 0. With only one
        // brush this divides by zero.
        int startPosition = _colorManagerSignals.Count % (SystemBrushes.Count - 1);
        _colorManagerSignals.Add(signal, SystemBrushes[startPosition]);
      }
      return !_colorManagerSignals.TryGetValue(signal, out Brush brushColor) ? null : brushColor;
    }
  }
}
