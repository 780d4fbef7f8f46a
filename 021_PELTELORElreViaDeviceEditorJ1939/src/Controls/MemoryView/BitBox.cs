using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
  /// <summary>
  /// Klasse, die das BitBox-Element repräsentiert. Enthält auch die Funktionen, um das jeweilige Element zu zeichnen. 
  /// Wird für <see cref="PgGraphic"/> verwendet, um ein eigenes Element mit benötigten Informationen zu besitzen.
  /// </summary>
  public class BitBox
  {
    /// <summary>
    /// DrawBase shades only the counts 0 and 2; a bit with one signal is left for other code to
    /// draw.
    /// </summary>
    private readonly List<SignalModel> _signalModel = new List<SignalModel>(); //Liste aller Signal-Softwaremodelle (maximal 2), die in diesem Bit enthalten sind

    /// <summary>
    /// Eignenschaft für die Größe des verwendeten Bytes. Ein höherer Wert wird grau markiert.
    /// </summary>
    public int PgByteSize { get; set; } = 64;

    #region GraphicFont

    private static readonly Font StandardFont = new Font(new FontFamily("Segoe UI"), 7);
    private static readonly SolidBrush BlackBrush = new SolidBrush(Color.Black);
    private static readonly SolidBrush WhiteBrush = new SolidBrush(Color.White);

    #endregion

    #region Construktor

    /// <summary>
    /// Standart BitBox-Konstruktor.
    /// </summary>
    /// <param name="bit">Das Rechteck des Bits, welches die Größe beschreibt.</param>
    public BitBox(Rectangle bit)
    {
      Bit = bit;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Rechteck des Bits.
    /// </summary>
    public Rectangle Bit { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// The null check never fires, since the list is created when declared and is readonly.
    /// </summary>
    public int GetSignalCountInBitBox()
    {
      if (_signalModel == null)
      {
        return 0;
      }
      return _signalModel.Count;
    }

    /// <summary>
    /// Zeichnet den Rand der Bits. Wird außerhalb vom Bus-Bereich die Farbe verdunkelt.
    /// </summary>
    /// <param name="g">Die Grafik worin gezeichnet werden soll.</param>
    /// <param name="bitPos">Die Position des Bits.</param>
    public void DrawBase(Graphics g, int bitPos)
    {
      if (_signalModel.Count == 0)
      {
        // Bits at or beyond PgByteSize bytes are darkened, e.g. with 8 bytes that is from bit 64
        // on.
        if (bitPos >= PgByteSize * PgGraphicHelper.BitsInByte) // Ab dem zu verwendenen Byte werden die restlichen verdunkelt.
        {
          g.FillRectangle(SystemBrushes.ControlDark, Bit);
        }
        g.DrawRectangle(SystemPens.ControlLightLight, Bit); // In jeden Fall den weißen Rand zeichnen
      }
      else if (_signalModel.Count == 2)
      {
        // Two signals on one bit is shown by a dark fill, like a shadow.
        g.FillRectangle(SystemBrushes.ControlDark, Bit); // Bei einem doppelten Bit, z.B. ein Schatten
      }
    }

    /// <summary>
    /// Methode zur Registrierung eines BitBoxen an dem Signal-Softwaremodell.
    /// </summary>
    /// <param name="signal">Das Signal-Softwaremodell.</param>
    public void RegisterSignal(SignalModel signal)
    {
      // Registering the same signal twice is ignored so the count stays right.
      if (_signalModel.Exists(c => c == signal) == false)
      {
        _signalModel.Add(signal);
      }
    }

    /// <summary>
    /// Methode zur Abmeldung an dem Signal-Softwaremodell.
    /// </summary>
    /// <param name="signal">Das Signal-Softwaremodell.</param>
    public void UnRegisterSignal(SignalModel signal)
    {
      if (_signalModel.Exists(c => c == signal))
      {
        _signalModel.Remove(signal);
      }
    }

    /// <summary>
    /// Die Position des Bits zeichnen.
    /// </summary>
    /// <param name="g">Die Grafik, die gezeichnet werden soll.</param>
    /// <param name="bitPosition">Die Position.</param> 
    public void DrawNumber(Graphics g, int bitPosition)
    {
      // Bits beyond the used bytes get white digits so they remain readable on the dark fill.
      g.DrawString(bitPosition.ToString(), StandardFont, bitPosition < PgByteSize * 8 ? BlackBrush : WhiteBrush, Bit.X + PgGraphicHelper.BitNumberPadding, Bit.Y + (Bit.Height * PgGraphicHelper.BitNumberMargin));
    }

    #endregion
  }
}
