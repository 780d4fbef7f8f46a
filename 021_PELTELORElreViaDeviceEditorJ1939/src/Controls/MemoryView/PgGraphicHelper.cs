using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
  /// <summary>
  /// Hilfparameter, bezogen auf Graphic.
  /// </summary>
  public static class PgGraphicHelper
  {
    /// <summary>
    /// Die Anzahl der Bits in 1 Byte.
    /// </summary>
    public static readonly int BitsInByte = 8;

    /// <summary>
    /// Der Abstand des Pfeils im entsprechenden Bit. Formel: <see cref="BitBox.Bit"/>.Height - <see cref="ArrowPadding"/>. 
    /// </summary>
    public static readonly int ArrowPadding = 5;

    /// <summary>
    /// Der Schwellenwert, ab dem die Bits wieder von 0 aufgebaut werden.
    /// </summary>
    public static readonly int RepositionThreshold = 60000;

    /// <summary>
    /// Der Abstand der Bit-Nummer-Zahl zum linken Bit-Rand. (in Pixeln)
    /// </summary>
    public static readonly int BitNumberPadding = 15;

    /// <summary>
    /// Die Verschiebung der Bit-Nummer-Zahl. (/% von <see cref="BitBox.Bit"/>.Height). Siehe <see cref="BitBox.DrawNumber(Graphics, int)"/>.
    /// </summary>
    public static readonly float BitNumberMargin = 0.75f;

    /// <summary>
    /// Der Abstand des Signal-Namens im entsprechenden Bit. Formel: <see cref="BitBox.Bit"/>.Height * <see cref="SignalNamePadding"/>. 
    /// </summary>
    public static readonly float SignalNamePadding = 1f / 3f;

    /// <summary>
    /// Ein Faktor, der die Höhe des Rechtecks skaliert.
    /// </summary>
    public static readonly float RectangleHeightScaling = 0.2f;

    /// <summary>
    /// Die Breite des vertikalen Scrollbars, wenn dieser auftritt.
    /// </summary>
    public static readonly int ScrollbarSize = 60;

    /// <summary>
    /// Abstand der String-Bits vom Bit-Rechteck.
    /// </summary>
    public static readonly int StringPadding = 30;
  }
}
