/*
 * Provides a small zoom widget that holds an integer percentage. The value changes through the +/-
 * buttons, through typing in the box, or through dragging the mouse sideways over it. Every path
 * ends in UpdateZoom, which clamps the value, sends it as a fraction to the listener set by
 * Initialize, and writes it back into the box. Before Initialize the listener is null, so changes
 * only update the text.
 */
namespace PELTELOR.ElreVia.CodeSpy.Common;

using System;
using System.ComponentModel;
using System.Windows.Forms;

public class ZoomControl : UserControl {
  public ZoomControl() {
    InitializeComponent();
  }

  public void Initialize(IZoomControlListener control) {
    _control = control;
  }

  /// <summary>
  /// Clamps the value before use. Zero or below resets to 10, and above 500 is capped to 500. For
  /// example, 120 sends SetZoom(1.2f) and shows "120".
  /// </summary>
  private void UpdateZoom() {
    if (_iCurrentZoomFactor <= 0) {
      _iCurrentZoomFactor = 10;
    }

    if (_iCurrentZoomFactor > s_iMaxZoomFactor) {
      _iCurrentZoomFactor = s_iMaxZoomFactor;
    }

    var iZoomFactor = _iCurrentZoomFactor / 100f;
    _control?.SetZoom(iZoomFactor);
    // The flag makes TextChanged skip this write, so the handler does not parse the value again or
    // re-enter UpdateZoom.
    _bInternalTextChange = true;
    _textboxZoom.Text = _iCurrentZoomFactor.ToString();
    _bInternalTextChange = false;
  }

  private void _btnZoomIn_Click(object sender, EventArgs e) {
    _iCurrentZoomFactor += s_iZoomChangeFactor;
    UpdateZoom();
  }

  /// <summary>
  /// A step that would reach zero is undone, so at 10 the value stays at 10.
  /// </summary>
  private void _btnZoomOut_Click(object sender, EventArgs e) {
    int iOldZoomFactor = _iCurrentZoomFactor;
    _iCurrentZoomFactor -= s_iZoomChangeFactor;
    if (_iCurrentZoomFactor <= 0) {
      _iCurrentZoomFactor = iOldZoomFactor;
    }

    UpdateZoom();
  }

  private void _textboxZoom_KeyPress(object sender, KeyPressEventArgs e) {
    // Only digits, control keys such as Backspace, and '.' get through. Text with '.' then fails
    // int.TryParse and is ignored.
    if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.') {
      e.Handled = true;
    }
  }

  private void _textboxZoom_TextChanged(object sender, EventArgs e) {
    if (!_bInternalTextChange) {
      string sText = _textboxZoom.Text.ToString();
      if ((sText != null) && (sText != string.Empty)) {
        // A trailing '%' is dropped. Text that fails to parse or is negative leaves the zoom as it
        // is. "0" passes and becomes 10 in UpdateZoom.
        if (sText[sText.Length - 1] == '%') {
          sText = sText.Substring(0, sText.Length - 1);
        }

        int iNewZoomFactor = -1;
        if (int.TryParse(sText, out iNewZoomFactor)) {
          if (iNewZoomFactor >= 0) {
            _iCurrentZoomFactor = iNewZoomFactor;
            UpdateZoom();
          }
        }
      }
    }
  }

  private void _textboxZoom_MouseDown(object sender, MouseEventArgs e) {
    _iStartMousePosX = e.X;
    _bMouseDragNumberChange = true;
    // Making the box read-only keeps a drag from also editing or selecting text.
    _textboxZoom.ReadOnly = true;
  }

  private void _textboxZoom_MouseMove(object sender, MouseEventArgs e) {
    if (_bMouseDragNumberChange) {
      if (_iLastMousePosX != e.X) {
        // A step happens only when the offset from the start X is a multiple of 6 pixels. The
        // direction comes from the last X. For example, with a start of 20, moving right to 26
        // gives (20-26)%6 == 0, which adds 3.
        if ((_iStartMousePosX - e.X) % _iMouseDraggingAccuracy == 0) {
          if (e.X > _iLastMousePosX) {
            _iCurrentZoomFactor += _iMouseDraggingZoomFactor;
            UpdateZoom();
          } else {
            int iOldZoomFactor = _iCurrentZoomFactor;
            _iCurrentZoomFactor -= _iMouseDraggingZoomFactor;
            if (_iCurrentZoomFactor <= 0) {
              _iCurrentZoomFactor = iOldZoomFactor;
            }

            UpdateZoom();
          }
        }
      }

      _iLastMousePosX = e.X;
    }
  }

  private void _textboxZoom_MouseUp(object sender, MouseEventArgs e) {
    _bMouseDragNumberChange = false;
    _textboxZoom.ReadOnly = false;
  }

  protected override void Dispose(bool disposing) {
    if (disposing && components != null) {
      components.Dispose();
    }

    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    this._textboxZoom = new System.Windows.Forms.TextBox();
    this._btnZoomIn = new System.Windows.Forms.Button();
    this._btnZoomOut = new System.Windows.Forms.Button();
    this.SuspendLayout();
    //
    // _textboxZoom
    //
    this._textboxZoom.Anchor =
        ((System.Windows.Forms.AnchorStyles)(
             (((System.Windows.Forms.AnchorStyles.Top |
               System.Windows.Forms.AnchorStyles.Bottom) |
              System.Windows.Forms.AnchorStyles.Left) |
             System.Windows.Forms.AnchorStyles.Right)));
    this._textboxZoom.Location = new System.Drawing.Point(36, 4);
    this._textboxZoom.Margin = new System.Windows.Forms.Padding(4);
    this._textboxZoom.MaxLength = 4;
    this._textboxZoom.Name = "_textboxZoom";
    this._textboxZoom.Size = new System.Drawing.Size(54, 22);
    this._textboxZoom.TabIndex = 0;
    this._textboxZoom.Text = "100";
    this._textboxZoom.TextAlign =
        System.Windows.Forms.HorizontalAlignment.Center;
    this._textboxZoom.TextChanged +=
        new System.EventHandler(this._textboxZoom_TextChanged);
    this._textboxZoom.KeyPress +=
        new System.Windows.Forms.KeyPressEventHandler(
            this._textboxZoom_KeyPress);
    this._textboxZoom.MouseDown +=
        new System.Windows.Forms.MouseEventHandler(
            this._textboxZoom_MouseDown);
    this._textboxZoom.MouseMove +=
        new System.Windows.Forms.MouseEventHandler(
            this._textboxZoom_MouseMove);
    this._textboxZoom.MouseUp +=
        new System.Windows.Forms.MouseEventHandler(
            this._textboxZoom_MouseUp);
    //
    // _btnZoomIn
    //
    this._btnZoomIn.Dock = System.Windows.Forms.DockStyle.Right;
    this._btnZoomIn.Location = new System.Drawing.Point(98, 0);
    this._btnZoomIn.Margin = new System.Windows.Forms.Padding(4);
    this._btnZoomIn.Name = "_btnZoomIn";
    this._btnZoomIn.Size = new System.Drawing.Size(27, 30);
    this._btnZoomIn.TabIndex = 1;
    this._btnZoomIn.Text = "+";
    this._btnZoomIn.UseVisualStyleBackColor = true;
    this._btnZoomIn.Click += new System.EventHandler(this._btnZoomIn_Click);
    //
    // _btnZoomOut
    //
    this._btnZoomOut.Dock = System.Windows.Forms.DockStyle.Left;
    this._btnZoomOut.Location = new System.Drawing.Point(0, 0);
    this._btnZoomOut.Margin = new System.Windows.Forms.Padding(4);
    this._btnZoomOut.Name = "_btnZoomOut";
    this._btnZoomOut.Size = new System.Drawing.Size(28, 30);
    this._btnZoomOut.TabIndex = 2;
    this._btnZoomOut.Text = "-";
    this._btnZoomOut.UseVisualStyleBackColor = true;
    this._btnZoomOut.Click += new System.EventHandler(this._btnZoomOut_Click);
    //
    // ZoomControl
    //
    this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this._btnZoomOut);
    this.Controls.Add(this._btnZoomIn);
    this.Controls.Add(this._textboxZoom);
    this.Margin = new System.Windows.Forms.Padding(4);
    this.MaximumSize = new System.Drawing.Size(125, 30);
    this.MinimumSize = new System.Drawing.Size(125, 30);
    this.Name = "ZoomControl";
    this.Size = new System.Drawing.Size(125, 30);
    this.ResumeLayout(false);
    this.PerformLayout();
  }

  private IZoomControlListener _control;

  private static int s_iZoomChangeFactor = 10;
  private int _iCurrentZoomFactor = 100;
  private int _iLastMousePosX = -1;

  private bool _bInternalTextChange;

  private static int s_iMaxZoomFactor = 500;

  private int _iMouseDraggingAccuracy = 6;
  private int _iMouseDraggingZoomFactor = 3;
  private int _iStartMousePosX;
  private bool _bMouseDragNumberChange;
  private IContainer components;
  private TextBox _textboxZoom;
  private Button _btnZoomIn;
  private Button _btnZoomOut;
}
