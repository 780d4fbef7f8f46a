/*
 * Draws the live value of a monitored variable beside a CFC element and lets the user prepare or
 * force a new value for it. It draws either an expanded box with the value text or a small
 * collapsed chevron marker. The constructor resolves the display mode, either from a "displaymode"
 * attribute or from the global mode, and picks one of three shared converters. The box size is
 * derived from the variable's type class multiplied by an average character width that is measured
 * once and cached. Paint first computes the size, then lets IsMonitoringBoxExpanded draw the
 * marker or the hover X, and finally fetches the formatted values and picks pens. Pens come from
 * the flow-control reached state or from a boolean value. The font, string format, rectangle and
 * point arrays are static and are overwritten by every instance's drawing calls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Represents a rectangular WatchBox
	/// </summary>
	public class WatchBox : ICFCWatchBox
	{
		#region MonitoringColorItems

		/// <summary>
		/// Paint and most pen getters dereference this without a null check, so it must be assigned
		/// before the box is drawn.
		/// </summary>
		internal MonitoringColorItems  CstMonitoringColorItems { get; set; }
	    
		#endregion MonitoringColorItems
		#region Variables

		private readonly ICFCItem _item;
		private readonly IVarRef _varRef;
		private readonly IOnlineVarRef _onlineVarRef;
		/// <summary>
		/// Fixed at construction and used both to pick _converter and to choose the character
		/// counts in GetSize.
		/// </summary>
		private readonly DisplayMode _displayMode;
		private readonly IConverterToIEC _converter;

		/// <summary>
		/// Supplies InstancePath and OnlineApplication to PrepareValue; the parameterless-reference
		/// constructor leaves it null.
		/// </summary>
		private OnlineState _onlineState;

		/// <summary>
		/// Carries the flow-control, prepared-value and collapse options, and receives the
		/// shortened flags written during painting, which IsShortened reads back.
		/// </summary>
		private readonly WatchBoxParams _wbParams;

		/// <summary>
		/// Size.Empty means "not yet computed"; GetSize fills it and resets it to empty when the
		/// calculation throws.
		/// </summary>
		private Size _size = Size.Empty;
		/// <summary>
		/// Stays at (-1,-1) until the owner sets Location.
		/// </summary>
		private Point _location = new Point(-1, -1);
		private string _watchBoxId = string.Empty;
        
		private static Font _font;
		private static StringFormat _stringFormat;
		/// <summary>
		/// Shared cache of one character cell; UpdateGdiObjects clears it so the next GetSize call
		/// that has a Graphics object measures again with the current font.
		/// </summary>
		private static Size s_avgCharSize = Size.Empty;
		/// <summary>
		/// Scratch buffers reused by every draw call instead of allocating new arrays per paint.
		/// </summary>
		private static readonly Point[] ThreePoints = new Point[3];
		private static Rectangle _xMonitoring = new Rectangle(Point.Empty, Size.Empty);
		private static readonly Point[] XMonitoringX1 = new Point[4];
		private static readonly Point[] XMonitoringX2 = new Point[4];
		private static readonly Point[] XMonitoringCollapsed = new Point[6];
		// Dieser String umfasst alle Zeichen, die für technische Bezeichnernamen zugelässig sind.
		// Der Algorithmus fuer die Berechnung der WatchBoxSize setzt voraus,
		// dass dieser String so viel Zeichen umfasst, wie zugelässige Zeichen existieren.
		internal const int SPECIALBOXWITH = 12;
		/// <summary>
		/// 63 characters long (26 lower, 26 upper, 10 digits, underscore); GetSize divides the
		/// measured width by this length to get the average character width.
		/// </summary>
		private const string TEST_STRING = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";
		#endregion

		/// <summary>
		/// Created once in the static constructor and shared by all instances; the constructor only
		/// selects one of them.
		/// </summary>
		private static readonly IConverterToIEC s_binaryConverter;
		private static readonly IConverterToIEC s_decimalConverter;
		private static readonly IConverterToIEC s_hexadecimalConverter;

		#region Constructors

		/// <summary>
		/// Creates a new WatchBox instance from a project
		/// </summary>
		/// <param name="item">CFC Item the WatchBox belongs to</param>
		/// <param name="varRef">Variable Reference used for monitoring</param>
		/// <param name="onlineVarRef">OnlineVarRef</param>
		/// <param name="displayMode">Global Display mode. This might be overriden with the variable display mode.</param>
		/// <param name="wbParams">WatchBox flow control parameters.</param>
		///	<param name="onlineState">OnlineState to get the instance path to set reached.</param>
		///	<param name="watchBoxID">WatchBox Id</param>
		public WatchBox(ICFCItem item, IVarRef varRef, IOnlineVarRef onlineVarRef, DisplayMode displayMode, WatchBoxParams wbParams, OnlineState onlineState, string watchBoxID)
		{
			// Validation covers three references only; wbParams and onlineState may be null here,
			// but later members dereference _wbParams.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (varRef == null)
			{
				throw new ArgumentNullException("varRef");
			}
			if (onlineVarRef == null)
			{
				throw new ArgumentNullException("onlineVarRef");
			}

			_item = item;
			_varRef = varRef;
			_onlineVarRef = onlineVarRef;
			// Runs after _varRef is assigned because GetEffectiveDisplayMode reads the field;
			// called earlier, it would always fall back to the global mode.
			_displayMode = GetEffectiveDisplayMode(displayMode);
			_wbParams = wbParams;
			_onlineState = onlineState;

			// Any mode other than binary, decimal or hexadecimal formats values with the decimal
			// converter.
			switch (_displayMode)
			{
				case DisplayMode.Binary:
					_converter = s_binaryConverter;
					break;

				case DisplayMode.Decimal:
					_converter = s_decimalConverter;
					break;

				case DisplayMode.Hexadecimal:
					_converter = s_hexadecimalConverter;
					break;

				default:
					_converter = s_decimalConverter;
					break;

			}
			// Goes through the property setter, which also sets IsExpanded from the list of
			// collapsed monitoring objects.
			WatchBoxId = watchBoxID;
		}

		/// <summary>
		/// Initializes non-static members
		/// </summary>
		public WatchBox(bool bFlowControlEnabled)
		{
			// The variable references, item and converter stay null here, and WatchBoxId is never
			// set, so IsExpanded keeps its default of false.
			_size = Size.Empty;
			_wbParams = new WatchBoxParams();
			_wbParams.FlowControl = bFlowControlEnabled;
		}

		/// <summary>
		/// Initializes static members for the monitoring views.
		/// </summary>
		static WatchBox()
		{
			// Runs once before first use of the class; the two true flags are passed identically
			// for all three converters.
			s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
			s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
			s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
			UpdateGdiObjects();
		}

		/// <summary>
		/// Updates static watchbox objects to reflect changes concerning monitoring
		/// </summary>
		private static void UpdateGdiObjects()
		{
			// The shared font is 85% of the configured editor font size, so for example a 10 pt
			// option gives 8.5 pt monitoring text.
			_font = new Font(OptionsHelper.Font, 0.85F * OptionsHelper.FontSize);

			// Text is centered horizontally and vertically, with no wrapping or clipping, so an
			// over-long value can extend past the box rectangle.
			_stringFormat = new StringFormat(StringFormat.GenericDefault);
			_stringFormat.Alignment = StringAlignment.Center;
			_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			_stringFormat.HotkeyPrefix = HotkeyPrefix.None;
			_stringFormat.LineAlignment = StringAlignment.Center;
			_stringFormat.Trimming = StringTrimming.None;

			// Clearing the cached character size forces a fresh measurement with the new font on
			// the next GetSize call that has a Graphics object.
			s_avgCharSize = Size.Empty;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The item this WatchBox belongs to
		/// </summary>
		public ICFCItem Item
		{
			get { return _item; }
		}

		/// <summary>
		/// OnlineVarRef
		/// </summary>
		public IOnlineVarRef OnlineVarRef
		{
			get { return _onlineVarRef; }
		}

		/// <summary>
		/// Releases the internal representation of the WatchBox
		/// </summary>
		public void Release()
		{
			_wbParams.Released = true;
		}

		/// <summary>
		/// The bounding rectangle of the WatchBox in screen-resp. clientcoordinates
		/// </summary>
		public Rectangle Bounds
		{
			// Reads Size, which may trigger a size calculation without a Graphics object and can
			// therefore return an empty size.
			get { return new Rectangle(Location, Size); }
		}

		/// <summary>
		/// The display size of the WatchBox in screen-resp. clientcoordinates
		/// </summary>
		public Size Size
		{
			get
			{
				// GetSize() without graphics only produces a non-empty size if the average
				// character size was already measured by an earlier paint; otherwise the result
				// stays empty and is recomputed on the next access.
				if (_size == Size.Empty)
				{
					return GetSize();
				}
				return _size;
			}
		}

		internal bool IsShortened
		{
			// True when either the live value or the prepared value was truncated during the last
			// paint; Paint then reserves room for a triangle.
			get { return _wbParams.PreparedValueShortened || _wbParams.MonitoringValueShortened; }
		}

		/// <summary>
		/// The display location of the WatchBox in screen-resp. clientcoordinates
		/// </summary>
		public Point Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// When true, Paint draws the box and colors but leaves the value text empty.
		/// </summary>
		internal bool ReachedOnly { get; set; }

		/// <summary>
		/// Gets the string representation of the WatchBox's value. If the variable's
		/// type class is explicitely a bool, it will return "TRUE" or "FALSE" rather than "1" or "0".
		/// Will return "???" if no or invalid value.
		/// </summary>
		public string ValueString
		{
			get
			{
				try
				{
					// Falls back to the Syntax class when the watch expression has no type.
					TypeClass typeClass = TypeClass.Syntax;
					if (_varRef.WatchExpression.Type != null)
						typeClass = _varRef.WatchExpression.Type.Class;
				
					// SafeGetValue yields null unless the reference is Valid; any failure in the
					// conversion ends in "???".
					return _converter.GetLiteralText(SafeGetValue(), typeClass);
				}
				catch
				{
					return "???";
				}
			}
		}

		internal IVarRef VarRef
		{
			get { return _varRef; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Paints the WatchBox in the given graphics context
		/// </summary>
		/// <param name="gfx">Graphics context</param>
		public void Paint(Graphics gfx, int nHeight, Color backgroundColor)
		{
			// Both flags are filled by PaintGetMonitoringValues only when a value can be read;
			// otherwise they stay false.
			bool bForced = false;
			bool bConstant = false;

			if (gfx == null)
			{
				throw new ArgumentNullException("gfx");
			}
		    
			// Passing the Graphics object lets GetSize measure and cache the average character
			// size if it is not known yet.
			Size boxSize = GetSize(gfx);
			// This call draws the collapsed marker or the hover X itself and returns true only
			// when the value box should be drawn.
			if (IsMonitoringBoxExpanded(gfx, nHeight, boxSize))
			{
				// bei expanded       |1|||X|

				string stPreparedValue;
				string stMonitoringValue = PaintGetMonitoringValues(out stPreparedValue, ref bForced, ref bConstant);
				// The box is vertically centered in the row: for nHeight 20 and a box height of 14
				// it starts 3 px below _location.Y.
				gfx.FillRectangle(GetBackgroundBrush(), _location.X, _location.Y + (nHeight - boxSize.Height) / 2, boxSize.Width, boxSize.Height);
				gfx.DrawRectangle(GetBorderPen(), _location.X, _location.Y + (nHeight - boxSize.Height) / 2, boxSize.Width, boxSize.Height);
				// A square of side Bounds.Height at the box's left edge marks the value as forced
				// (F) or constant (C); forced takes precedence.
				if (bForced)
				{
					//draw F
					Rectangle forceBox = new Rectangle(new Point(_location.X, _location.Y + (nHeight - boxSize.Height) / 2), new Size(Bounds.Height, Bounds.Height));
					gfx.FillRectangle(Brushes.DarkRed, forceBox);
					gfx.DrawString("F", _font, Brushes.White, forceBox, _stringFormat);
				}
				else if(bConstant)
				{
					//draw C
					Rectangle forceBox = new Rectangle(new Point(_location.X, _location.Y + (nHeight - boxSize.Height) / 2), new Size(Bounds.Height, Bounds.Height));
					gfx.FillRectangle(Brushes.DarkGreen, forceBox);
					gfx.DrawString("C", _font, Brushes.White, forceBox, _stringFormat);
				}
				int stringWidth = boxSize.Width;
				// The text area is narrowed by one box height so the triangle does not overlap the
				// centered text.
				if (IsShortened)
				{
					// Platz vorsehen fuer Dreieck
					stringWidth -= boxSize.Height;
					// und Dreieck einfuegen
					int nMidY = _location.Y + nHeight / 2;
					// The triangle is 8 px tall and 4 px wide and points right; with a 100x14 box,
					// the text width becomes 86 and the triangle spans x+86 to x+90.
					int y1 = nMidY - 4;
					int y2 = nMidY + 4;
					int xLeft = _location.X + stringWidth;
					int xEnd = xLeft + 4;
					ThreePoints[0].X = xLeft;
					ThreePoints[0].Y = y1;
					ThreePoints[1].X = xEnd;
					ThreePoints[1].Y = nMidY;
					ThreePoints[2].X = xLeft;
					ThreePoints[2].Y = y2;
					// The triangle always uses the normal border color, including in flow-control
					// mode.
					gfx.FillPolygon(CstMonitoringColorItems.BorderPen.Brush, ThreePoints);
				}

				// Shows either nothing, the value alone, or the value followed by the prepared
				// value, for example "TRUE <FALSE>".
				gfx.DrawString(ReachedOnly ? string.Empty
						: string.IsNullOrEmpty(stPreparedValue) ? stMonitoringValue : stMonitoringValue + stPreparedValue,
					_font, GetForegroundBrush(),
					new RectangleF(_location.X, _location.Y + (nHeight - boxSize.Height) / 2, stringWidth, boxSize.Height), _stringFormat);
			}
			// else none; nothing  to draw
		}

		/// <summary>
		/// Returns an empty string, and leaves the flags untouched, when the size is not yet
		/// computed, the box is released or the reference is invalid; any state other than Valid
		/// yields "???".
		/// </summary>
		private string PaintGetMonitoringValues(out string stPreparedValue, ref bool bForced, ref bool constant)
		{
			string monitoringValue = string.Empty;
			stPreparedValue = string.Empty;
			if (_size.Width > 0
				&& !_wbParams.Released && _onlineVarRef.State != VarRefState.Invalid)
			{
				bForced = _onlineVarRef.Forced;
				constant = _varRef.GetFlag(VarRefFlag.Constant);
				if (_onlineVarRef.State == VarRefState.Valid)
				{
					bool bShortened;
					monitoringValue = GetTextDisplay(_onlineVarRef.Value, _onlineVarRef.Expression.Type,
						out bShortened);
					// Stored before Paint reads IsShortened, so the triangle reflects the value
					// formatted in this same paint.
					_wbParams.MonitoringValueShortened = bShortened;

					// Rebuilds the shared font from the current options on every valid read; this
					// also clears the cached character size, so the next GetSize with graphics
					// measures again.
					UpdateGdiObjects();
					if (_wbParams.ShowPreparedValue
						&& _onlineVarRef.PreparedValue != null)
					{
						bool bPreparedValueShortened;
						// The prepared value is appended in angle brackets with a leading space,
						// using the same truncation rules as the live value.
						stPreparedValue = " <"
							+ GetTextDisplay(_onlineVarRef.PreparedValue, _onlineVarRef.Expression.Type,
								out bPreparedValueShortened) + ">";
						_wbParams.PreparedValueShortened = bPreparedValueShortened;
					}
				}
				else
				{
					monitoringValue = "???";
				}
			}
			return monitoringValue;
		}

		/// <summary>
		/// Returns true when the box is expanded; the hover X is drawn only when expanded and
		/// hovered. In the collapsed state it draws the chevron marker and returns false.
		/// </summary>
		private bool IsMonitoringBoxExpanded(Graphics gfx, int nHeight, Size size)
		{
			int pixelwidth = size.Width;
			// The hover marker is a 12 px wide square placed immediately to the right of the value
			// box.
			if (IsExpanded)
			{
				// bei expanded       |1|||X|
				if (IsHoovered)
				{
					// Darstellung des MonitoringIcons
					// in Bounds Groesse
					// Position links außen
					// starEtcY + (gitterbreite - height)/2
					// in der Mitte des Symbols
					int yPositionOfBox = _location.Y + nHeight / 2 - SPECIALBOXWITH / 2;
					int xPositionOfBox = _location.X + pixelwidth;
					_xMonitoring.X = xPositionOfBox;
					_xMonitoring.Y = yPositionOfBox;
					_xMonitoring.Width = SPECIALBOXWITH;
					_xMonitoring.Height = size.Height;
					gfx.FillRectangle(GetBackgroundBrush(), _xMonitoring);
					gfx.DrawRectangle(GetBorderPen(), _xMonitoring);
					//Points of x1
					//0..1
					//3..2
					XMonitoringX1[0] = new Point(xPositionOfBox + 1, yPositionOfBox + size.Height - 3);
					XMonitoringX1[1] = new Point(XMonitoringX1[0].X + SPECIALBOXWITH / 2 + 2, yPositionOfBox + 1);
					XMonitoringX1[2] = new Point(XMonitoringX1[1].X + 2, XMonitoringX1[1].Y + 2);
					XMonitoringX1[3] = new Point(XMonitoringX1[0].X + 2, XMonitoringX1[0].Y + 2);
					gfx.FillPolygon(GetForegroundPen().Brush, XMonitoringX1);
					//Points of x2
					//1..3
					//0..2
					XMonitoringX2[0] = new Point(XMonitoringX1[2].X, XMonitoringX1[0].Y);
					XMonitoringX2[1] = new Point(XMonitoringX1[1].X, XMonitoringX1[3].Y);
					XMonitoringX2[2] = new Point(XMonitoringX1[0].X, XMonitoringX1[2].Y);
					XMonitoringX2[3] = new Point(XMonitoringX1[3].X, XMonitoringX1[1].Y);
					gfx.FillPolygon(GetForegroundPen().Brush, XMonitoringX2);
				} // else: keine monitoring bar				
				// Expanded returns true whether or not the hover marker was drawn.
				return true;
			}
			// collapsed         <|>

			// starEtcY + (gitterbreite - height)/2
			// in der Mitte des Symbols
			int nSymbolMidMonitoring = _location.Y + nHeight / 2;
			int y1 = nSymbolMidMonitoring - SPECIALBOXWITH / 2;
			int y2 = nSymbolMidMonitoring + SPECIALBOXWITH / 2 - 1;

			_xMonitoring.Width = SPECIALBOXWITH;
			_xMonitoring.Height = size.Height;
			// The option chooses whether the marker sits at the box's left edge with the chevron
			// pointing right, or at its right edge with the chevron pointing left.
			if (CollapseWBtoTheLeft)
			{
				int xLeft = _location.X;
				int xRight = xLeft + SPECIALBOXWITH / 2;
				_xMonitoring.X = xLeft;
				_xMonitoring.Y = y1;
				gfx.FillRectangle(GetBackgroundBrush(), _xMonitoring);
				gfx.DrawRectangle(GetBorderPen(), _xMonitoring);
				//Points 
				//     0|
				//     *|\
				//      |1\
				//      |  |
				//      |  |
				//      |3 |
				// 2    |   |
				//  \   |   |
				//   \  |   |
				//5   \4    |
				//     2|

				XMonitoringCollapsed[0] = new Point(xRight - 3, y1 + 1);
				XMonitoringCollapsed[1] = new Point(XMonitoringCollapsed[0].X + 8, nSymbolMidMonitoring);
				XMonitoringCollapsed[2] = new Point(XMonitoringCollapsed[0].X, y2);
				XMonitoringCollapsed[3] = new Point(XMonitoringCollapsed[2].X, XMonitoringCollapsed[2].Y - 3);
				XMonitoringCollapsed[4] = new Point(XMonitoringCollapsed[0].X + 3, XMonitoringCollapsed[1].Y);
				XMonitoringCollapsed[5] = new Point(XMonitoringCollapsed[3].X, XMonitoringCollapsed[4].Y - 2);
				gfx.FillPolygon(GetForegroundPen().Brush, XMonitoringCollapsed);
			}
			else
			{
				// The marker ends 1 px inside the box's right edge; the chevron starts at xLeft+9
				// and its tip lies at xLeft+1, pointing left.
				int xLeft = _location.X + pixelwidth - SPECIALBOXWITH - 1;
				int xRight = xLeft + SPECIALBOXWITH / 2;
				_xMonitoring.X = xLeft;
				_xMonitoring.Y = y1;
				gfx.FillRectangle(GetBackgroundBrush(), _xMonitoring);
				gfx.DrawRectangle(GetBorderPen(), _xMonitoring);
				XMonitoringCollapsed[0] = new Point(xRight + 3, y1 + 1);
				XMonitoringCollapsed[1] = new Point(XMonitoringCollapsed[0].X - 8, nSymbolMidMonitoring);
				XMonitoringCollapsed[2] = new Point(XMonitoringCollapsed[0].X, y2);
				XMonitoringCollapsed[3] = new Point(XMonitoringCollapsed[2].X, XMonitoringCollapsed[2].Y - 3);
				XMonitoringCollapsed[4] = new Point(XMonitoringCollapsed[0].X - 3, XMonitoringCollapsed[1].Y);
				XMonitoringCollapsed[5] = new Point(XMonitoringCollapsed[3].X, XMonitoringCollapsed[4].Y - 2);
				gfx.FillPolygon(GetForegroundPen().Brush, XMonitoringCollapsed);
			}

			// False tells Paint to draw nothing more for this box.
			return false;
		}

		/// <summary>
		/// Formats a value for display and reports in bShortend whether the shown text differs from
		/// the full converter output.
		/// </summary>
		private string GetTextDisplay(object value, ICompiledType type, out bool bShortend)
		{
			bShortend = false;
			string valueAsString = string.Empty;
			try
			{
				var typeClass = type.Class;
				// Subrange and reference types are formatted by their dereferenced type's class.
				if (typeClass == TypeClass.Subrange || typeClass == TypeClass.Reference)
					typeClass = type.DeRefType.Class;
				switch (typeClass)
				{
						// Strings werden gekuerzt mit "...
					case TypeClass.String:
					case TypeClass.WString:
						valueAsString = (string)value;
						// STRING values are enclosed in single quotes and WSTRING values in double
						// quotes.
						char stringTerminal = (type.Class == TypeClass.String ? '\'' : '"');
						// With a limit of 10, the value "abcdefghijklmno" becomes 'abcdefghij...
						// with no closing quote, and bShortend is set.
						if (valueAsString.Length > OptionsHelper.MonitoringStringLength)
						{
							valueAsString = valueAsString.Substring(0, OptionsHelper.MonitoringStringLength);
							bShortend = true;
						}
						valueAsString = stringTerminal + valueAsString;
						if (bShortend)
						{
							valueAsString = valueAsString + "...";
						}
						else
						{
							valueAsString = valueAsString + stringTerminal;
						}
						break;

						// Floating point darstellung dynamisch abkuerzen
						// und einheitliche Kommadarstellung garantieren
					case TypeClass.Real:
					case TypeClass.LReal:
						// With a precision of 5, 3.14159265 becomes "3.1416"; the invariant
						// culture guarantees a dot as the decimal separator.
						if (value is float)
						{
							float flValue = (float)value;
							valueAsString = flValue.ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);
						}
						else
						{
							var dbValue = (double)value;
							valueAsString = dbValue.ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);
						}
						string normalValue = _converter.GetLiteralText(value, typeClass);
						// Any difference from the converter's text, not only lost digits, marks
						// the value as shortened.
						bShortend = !Equals(valueAsString, normalValue);
						break;

					default:
						valueAsString = _converter.GetLiteralText(value, typeClass);
						break;
				}
			}
			catch
			{
				// Any failure, such as a null or wrongly typed value in a cast, is shown as "???".
				valueAsString = "???";
			}
			return valueAsString;
		}


		private Size GetSize()
		{
			return GetSize(null);
		}

		/// <summary>
		/// Gets the size of the CFC WatchBox
		/// </summary>
		/// <param name="gfx">Graphics context to calculate the size for</param>
		private Size GetSize(Graphics gfx)
		{
			// Recomputes when no size exists yet and a variable reference is present, or when a
			// size exists and both references are present. Boxes made by the second constructor
			// therefore keep an empty size.
			if (_size == Size.Empty && _varRef != null
				|| _size != Size.Empty && !Equals(_varRef, null) && !Equals(_onlineVarRef, null))
			{
				TypeClass typeClass = _varRef.WatchExpression.Type.Class;
				if (typeClass == TypeClass.Subrange || typeClass == TypeClass.Reference)
				{
					typeClass = _varRef.WatchExpression.Type.DeRefType.Class;
				}
				// Type classes not listed in the switch keep 0, which makes the computed width 0.
				int nMaxNumberChars = 0;	// 0 indicates unknown. The WatchBox will not be resized later on!
				switch (typeClass)
				{
					case TypeClass.None:
					case TypeClass.Bool:
						// "FALSE" is the longest boolean literal (5 characters), so it also covers
						// "TRUE".
						nMaxNumberChars = "FALSE".Length;
						break;
					case TypeClass.Byte:
					case TypeClass.USInt:
						// Binary and hexadecimal widths count the "2#" or "16#" prefix; a byte in
						// binary needs 10 characters.
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#11111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "255".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FF".Length;
								break;
							default:
								nMaxNumberChars = "255".Length;
								break;
						}
						break;
					case TypeClass.Date:
						nMaxNumberChars = "D#2004-08-13".Length;
						break;
					case TypeClass.DateAndTime:
						nMaxNumberChars = "DT#2004-08-13-10:34:57.999".Length;
						break;
					case TypeClass.DWord:
					case TypeClass.DInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#11111111111111111111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "-2147483647".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFFFFFF".Length;
								break;
							default:
								nMaxNumberChars = "-2147483647".Length;
								break;
						}
						break;
					case TypeClass.Enum:
						// Enumerations get a fixed allowance of 10 characters, whatever their
						// actual name length.
						nMaxNumberChars = 10;
						break;
					case TypeClass.Int:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#1111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "-32767".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFF".Length;
								break;
							default:
								nMaxNumberChars = "-32767".Length;
								break;
						}
						break;
					case TypeClass.LWord:
					case TypeClass.LInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "-18446744073709551615".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFFFFFFFFFFFFFF".Length;
								break;
							default:
								nMaxNumberChars = "-18446744073709551615".Length;
								break;
						}
						break;
					case TypeClass.Real:
					case TypeClass.LReal:
						// The precision plus 8 characters for sign, point, exponent and spacing; a
						// precision of 6 gives 14.
						nMaxNumberChars = OptionsHelper.MonitoringFloatPrecision + "-.E-308 ".Length;
						break;
					case TypeClass.Pointer:
					case TypeClass.Reference:
						// Three characters for "16#" plus two hex digits per pointer byte: a
						// 4-byte pointer gives 11 and an 8-byte pointer 19, which is also the
						// fallback when no application is known.
						if (_varRef.ApplicationGuid != Guid.Empty)
						{
							nMaxNumberChars = "16#".Length + APEnvironment.LanguageModelMgr.CalculatePointerSize(_varRef.ApplicationGuid) * 2;
						}
						else
						{
						    nMaxNumberChars = "16#FFFFFFFFFFFFFFFF".Length;
						}
						break;
					case TypeClass.SInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#11111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "-127".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FF".Length;
								break;
							default:
								nMaxNumberChars = "-127".Length;
								break;
						}
						break;
					case TypeClass.String:
					case TypeClass.WString:
						// The string limit plus 3 characters for the two quotes and a space.
						nMaxNumberChars = OptionsHelper.MonitoringStringLength + "'' ".Length;
						break;
					case TypeClass.Time:
						nMaxNumberChars = "T#-47d24h60m60s999.999ms".Length;
						break;
					case TypeClass.LTime:
						nMaxNumberChars = "LTIME#1000d15h23m12s34ms2us44ns".Length;
						break;
					case TypeClass.TimeOfDay:
						nMaxNumberChars = "TOD#23:59:59.999".Length;
						break;
					case TypeClass.UDInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#11111111111111111111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "4294967295".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFFFFFF".Length;
								break;
							default:
								nMaxNumberChars = "4294967295".Length;
								break;
						}
						break;
					case TypeClass.Word:
					case TypeClass.UInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#1111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "65535".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFF".Length;
								break;
							default:
								nMaxNumberChars = "65535".Length;
								break;
						}
						break;
					case TypeClass.ULInt:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nMaxNumberChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;
							case DisplayMode.Decimal:
								nMaxNumberChars = "18446744073709551615".Length;
								break;
							case DisplayMode.Hexadecimal:
								nMaxNumberChars = "16#FFFFFFFFFFFFFFFF".Length;
								break;
							default:
								nMaxNumberChars = "18446744073709551615".Length;
								break;
						}
						break;
				}
				// Measured at most once per font and shared by all instances, since GetSize()
				// without graphics cannot measure.
				if (s_avgCharSize == Size.Empty
					&& gfx != null)
				{
					// Merke die Groeße, weil so das Zeichne fast 5 mal schneller geht
					SizeF testSize = gfx.MeasureString(TEST_STRING, _font,
						-1, _stringFormat);
					//Font to Screen convertion
					s_avgCharSize.Width = (int)Math.Ceiling(testSize.Width / TEST_STRING.Length);
					s_avgCharSize.Height = (int)Math.Ceiling(testSize.Height);
				}
				// Starts from one character cell; only the width is scaled below, so the box is
				// one text line high.
				_size = s_avgCharSize;

				try
				{
					// When a prepared value is shown, the width covers 2n+2 characters. For a
					// decimal INT (n = 6) and 8 px characters that is 14 characters, or 112 px.
					if (_wbParams.ShowPreparedValue
						&& _onlineVarRef != null
						&& _onlineVarRef.PreparedValue != null)
					{
						// ... wegen dem gerpeten Zeichen, falls noetig
						// 1 und 2 fuer die Raender der Box
						_size.Width *= nMaxNumberChars * 2 + 2;
					}
					else
					{
						// Without a prepared value the width is exactly n characters, so an
						// unknown type (n = 0) yields width 0.
						_size.Width *= nMaxNumberChars;
					}
					// Platz fuer das "F" bzw. "C"
					if (_onlineVarRef != null
						&& _onlineVarRef.Forced
						|| _varRef != null
						&& _varRef.GetFlag(VarRefFlag.Constant))
					{
						// Adds 30 px for the F or C square drawn at the left edge.
						_size.Width += 30;
					}
				}
				catch (Exception)
				{
					// Any failure here leaves the size empty, so the next access tries again.
					_size = Size.Empty;
				}
			}
			return _size;
		}

		/// <summary>
		/// Looks for a "displaymode" attribute, first on the variable and then on a resolved
		/// user-defined type's signature. A missing reference, scope or variable, an unknown value,
		/// or any exception returns the global mode.
		/// </summary>
		private DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode)
		{
			// Method is always called by Watchbox constructor; performance only affects online client.
			// FB can have a displaymode attribute at instances (which overwrites the type's displaymode, too)

			//set to global display mode in case of an error
			try
			{
				if (_varRef == null)
				{
					//without a var ref there is no effective display mode
					return globalDisplayMode;
				}

				IExpression3 expr = _varRef.WatchExpression as IExpression3;
				if (expr == null)
				{
					return globalDisplayMode;
				}

				ICompileContext ctx = APEnvironment.LanguageModelMgr.GetCompileContext(_varRef.ApplicationGuid);
				if (ctx == null)
				{
					return globalDisplayMode;
				}

				IScope scope = ctx.CreateGlobalIScope();
				if (scope == null)
				{
					return globalDisplayMode;
				}

				IVariable variable = expr.GetVariable(scope);
				if (variable == null)
				{
					return globalDisplayMode;
				}

				// An attribute on the variable or instance wins over one on its type.
				string displayMode = variable.GetAttributeValue("displaymode"); // value of FB inst attribute or var's OriginalType if it is a direct var
				if (displayMode == null
					&& variable.OriginalType != null
					&& variable.OriginalType.Class == TypeClass.Userdef)
				{
					// Only user-defined types are consulted, and only when their signature is
					// already resolved in the global scope.
					IUserdefType type = variable.OriginalType as IUserdefType;
					ISignature signature = scope[type.SignatureId];
					if (signature != null
						&& signature.GetFlag(SignatureFlag.Resolved))
					{
						// fb at first read from cache only
						displayMode = signature.GetAttributeValue("displaymode");
					}
				}

				if (displayMode == null)
				{
					//no effective display mode attribute found
					return globalDisplayMode;
				}

				// Matching ignores case and accepts short and long forms, so "HEX" and
				// "hexadecimal" both give Hexadecimal.
				switch (displayMode.ToLowerInvariant())
				{
					case "bin":
					case "binary":
						return DisplayMode.Binary;

					case "dec":
					case "decimal":
						return DisplayMode.Decimal;

					case "hex":
					case "hexadecimal":
						return DisplayMode.Hexadecimal;

					default:
						return globalDisplayMode;
				}
			}
			catch
			{
				return globalDisplayMode;
			}
		}

		private bool IsReached
		{
			get
			{
				// Reached only when the reference supports the flow-control interface, flow
				// control is on for it, and it reports Reached.
				var flowControl = _onlineVarRef as IOnlineVarRef5;
				return  flowControl != null  &&  flowControl.FlowControl && flowControl.Reached;
			}
		}

		public bool IsExpanded { get; set; }

		public bool IsHoovered { get; set; }

		public bool CollapseWBtoTheLeft
		{
			get { return _wbParams.CollapseWBtoTheLeft; }
		}

		public string WatchBoxId
		{
			get { return _watchBoxId; }
			// Setting the id also decides expansion: ids listed in the collapsed monitoring
			// objects start collapsed, all others expanded.
			set
			{
				_watchBoxId = value;
				if (OptionsHelper.CollapsedMonitoringObjects.Contains(WatchBoxId))
				{
					IsExpanded = false;
				}
				else
				{
					IsExpanded = true;
				}
			}
		}

		private Brush GetForegroundBrush()
		{
			return GetForegroundPen().Brush;
		}

		/// <summary>
		/// Gibt den Vordergrundstift
		/// </summary>
		private Pen GetForegroundPen()
		{
			// In flow-control mode the reached and forced states choose the text color. Otherwise
			// boolean values get white text and other values the normal foreground pen.
			if (_wbParams.FlowControl)
			{
				return GetForegroundPenFlow();
			}
			// SafeGetValue returns null for any non-Valid state, so only a readable boolean takes
			// the white text.
			bool? bOnlineVarRefValue = SafeGetValue() as bool?;
			return bOnlineVarRefValue.HasValue ? Pens.White : CstMonitoringColorItems.ForegroundPen;
		}

		/// <summary>
		/// Gibt den Vordergrundstift
		/// </summary>
		private Pen GetForegroundPenFlow()
		{
			// Picks one of four pens from the reached and forced combinations.
			if (IsReached)
				return _onlineVarRef.Forced
					? CstMonitoringColorItems.PenFlowControlReachedForegroundForced
					: CstMonitoringColorItems.PenFlowControlReachedForeground;
			return _onlineVarRef.Forced
				? CstMonitoringColorItems.PenFlowControlNotReachedForegroundForced
				: CstMonitoringColorItems.PenFlowControlNotReachedForeground;

		}

		private Brush GetBackgroundBrush()
		{
			return GetBackgroundPen().Brush;
		}

		/// <summary>
		/// Gibt den Hintergrundstift
		/// </summary>
		private Pen GetBackgroundPen()
		{
			// Flow-control mode colors by reached state; otherwise a readable boolean gets its
			// true or false color, and any other value the normal background.
			if (_wbParams.FlowControl)
			{
				if (IsReached)
					return CstMonitoringColorItems.PenFlowControlReachedBackground;
				return CstMonitoringColorItems.PenFlowControlNotReachedBackground;
			}
			object expressionValue = SafeGetValue();
			bool? bOnlineVarRefValue = expressionValue as bool?;
			if (bOnlineVarRefValue.HasValue)
			{
				// Background and border use the same true/false pens, so a boolean box is one
				// solid color with white text.
				return bOnlineVarRefValue.Value ? CstMonitoringColorItems.MonitoringBoolTruePen : CstMonitoringColorItems.MonitoringBoolFalsePen;
			}
			return CstMonitoringColorItems.BackgroundPen;
		}

		/// <summary>
		/// Gibt den Randstift
		/// </summary>
		private Pen GetBorderPen()
		{
			if (_wbParams.FlowControl)
			{
				if (IsReached)
					return CstMonitoringColorItems.PenFlowControlReachedBorder;
				return CstMonitoringColorItems.PenFlowControlNotReachedBorder;
			}
			object expressionValue = SafeGetValue();

			bool? bOnlineVarRefValue = expressionValue as bool?;
			if (bOnlineVarRefValue.HasValue)
			{
				return bOnlineVarRefValue.Value ? CstMonitoringColorItems.MonitoringBoolTruePen : CstMonitoringColorItems.MonitoringBoolFalsePen;
			}
			return CstMonitoringColorItems.BorderPen;
		}

		/// <summary>
		/// Returns null when the reference is not Valid or when reading it throws, which lets
		/// callers test the result with "as bool?".
		/// </summary>
		private object SafeGetValue()
		{
			object expressionValue;
			try
			{
				expressionValue = _onlineVarRef.State == VarRefState.Valid ? _onlineVarRef.Value : null;
			}
			catch
			{
				expressionValue = null;
			}
			return expressionValue;
		}

		/// <summary>
		/// Zeigt den Dialog zum Forcen/Preparen an und prüft die eingegebenen Werte
		/// </summary>
		public void PrepareValue()
		{
			// Shows the change/force dialog or, for booleans, advances the prepared value. Several
			// early checks return without any message.
			IChangeForceValueService changeForceValueService = null;
			IOnlineVarRef onlineVarRef = _onlineVarRef;
			if (onlineVarRef == null
				|| onlineVarRef.Expression == null
				|| onlineVarRef.Expression.Type == null)
				return;
			if (_varRef == null)
			{
				return;
			}
			// Variables with a complex address are skipped without feedback.
			if (_varRef.AddressInfo is IComplexAddressInfo)
			{
				return;
			}
			// Constants cannot be prepared or forced; the user gets an error message.
			if (_varRef.GetFlag(VarRefFlag.Constant))
			{
				APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotPrepareOrForceConstants"),
					"CouldNotPrepareOrForceConstants");
				return;
			}
			object value;
			// An enumeration whose monitoring expression resolves to a constant value is refused
			// with an information message before any dialog opens.
			if (onlineVarRef.Expression.Type.Class == TypeClass.Enum && onlineVarRef is IOnlineVarRef6)
			{
				IMonitoringExpression expr = ((IOnlineVarRef6)onlineVarRef).GetMonitoringExpression();
				if (expr != null && expr.VarRef != null && expr.VarRef.ConstantValue != null)
				{
					// Enum as const value -> force dialog may not appear.
					APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotForceEnum"), "CouldNotForceEnum");
					return;
				}
			}

			bool bTemporaryWatch = false;
			// Under flow control a separate watch is created, so the original reference stays as
			// is; this needs a writeable reference with an address that is not stack-relative, and
			// otherwise the method returns.
			if (onlineVarRef is IOnlineVarRef6 && ((IOnlineVarRef6)onlineVarRef).FlowControl)
			{
				if (((IOnlineVarRef6)onlineVarRef).Writeable && _varRef.AddressInfo != null && !(_varRef.AddressInfo is IStackRelativeAddressInfo))
				{
					// use original online var ref to unforce but suspended online var ref for changing/forcing value.
					string path = _onlineState.InstancePath + "." + onlineVarRef.Expression.ToString();
					// The path joins the online state's instance path and the expression text, for
					// example InstancePath.x for an expression x.
					IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(path);
					onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
					if (onlineVarRef != null)
					{
						bTemporaryWatch = true;
						int nTimeOut = 5000; // ms
						// A suspended or invalid temporary watch is resumed and polled for up to
						// 5000 ms; if that throws, monitoring is suspended again.
						if (onlineVarRef.State == VarRefState.Suspended || onlineVarRef.State == VarRefState.Invalid)
						{
							try
							{
								onlineVarRef.ResumeMonitoring();
								Common.WaitForCondition(delegate { return onlineVarRef.State != VarRefState.Invalid && onlineVarRef.State != VarRefState.Suspended; }, nTimeOut);
							}
							catch
							{
								onlineVarRef.SuspendMonitoring();
							}
						}
					}
					else
					{
						return;
					}
				}
				else
				{
					return;
				}
			}
			// The check applies to whichever reference is now in use, either the box's own or the
			// temporary watch.
			if (onlineVarRef.State != VarRefState.Valid)
			{
				APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotForceInvalid"), "CouldNotForceInvalid");
				return;
			}

			//kann nur geforced/geprepared werden, wenn man weiss, dass der
			//Bezeichner im Applicationcontext steht und nicht im PouScope
			if (onlineVarRef.Expression.Type.Class == TypeClass.Bool
				|| onlineVarRef.Expression.Type.Class == TypeClass.None)
			{
				// HINT: the following code could be simplified when the edit control of change/force dialog supports tab key stops for radio buttons
				if (!bTemporaryWatch)
				{
					// Boolean handling applies only without a temporary watch. A forced boolean
					// opens the dialog once, and the result is assigned without retry.
					if (onlineVarRef.Forced)	// For forced variables unforce and prepare immediately to support keyboard entries.
					{
						changeForceValueService = APEnvironment.CreateChangeForceValueService();
						Debug.Assert(changeForceValueService != null);
						value = onlineVarRef.PreparedValue;
						if (ChangeForceValueServiceInvoke(changeForceValueService, onlineVarRef.Expression.ToString(), onlineVarRef.Expression.Type,
							onlineVarRef.Value.ToString(), ref value, onlineVarRef.Forced, _onlineState.OnlineApplication))
						{
							onlineVarRef.PreparedValue = value;
						}
					}
					else
					{
						// Each call advances the prepared value one step, starting with the
						// opposite of the current value. With current TRUE it goes none, FALSE,
						// TRUE, none; with current FALSE it goes none, TRUE, FALSE, none. Prepared
						// unforce values count as none.
						bool curValue = (bool)onlineVarRef.Value;
						bool? newValue = null;
						if (onlineVarRef.PreparedValue != null)
						{
							if (onlineVarRef.PreparedValue == PreparedValues.Unforce || onlineVarRef.PreparedValue == PreparedValues.UnforceAndRestore)
							{	//preparing unforce
								newValue = null;
							}
							else if (onlineVarRef.PreparedValue is bool)
							{	//preparing TRUE or FALSE
								newValue = (bool)onlineVarRef.PreparedValue;
							}
						}
						//newValue one step forward (preparing unforce is reached by double-clicking on prepared value)
						if (curValue)
						{
							if (newValue == null)
							{
								newValue = false;
							}
							else if (newValue == true)
							{
								newValue = null;
							}
							else
							{
								newValue = true;
							}
						}
						else
						{
							if (newValue == null)
							{
								newValue = true;
							}
							else if (newValue == true)
							{
								newValue = false;
							}
							else
							{
								newValue = null;
							}
						}
						//set new preparedValue
						onlineVarRef.PreparedValue = newValue;
					}
					// Booleans never reach the general dialog below.
					return;
				}
			}
			// The dialog reopens while the user confirms a value that the reference rejects,
			// showing a wrong-type error each time; cancelling ends the loop.
			changeForceValueService = APEnvironment.CreateChangeForceValueService();
			Debug.Assert(changeForceValueService != null);
			value = onlineVarRef.PreparedValue;
			while (ChangeForceValueServiceInvoke(changeForceValueService, onlineVarRef.Expression.ToString(), onlineVarRef.Expression.Type,
				onlineVarRef.Value.ToString(), ref value, onlineVarRef.Forced, _onlineState.OnlineApplication))
			{
				try
				{
					onlineVarRef.PreparedValue = value;
					break;
				}
				catch
				{
					string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongValueType"), onlineVarRef.Expression.Type);
					APEnvironment.MessageService.Error(msg, "WrongValueType");
				}
			}
			// destroy temporary online variable
			if (bTemporaryWatch && onlineVarRef != null)
			{
				// The temporary watch is suspended after use; any exception while suspending is
				// ignored.
				try
				{	//Must be Suspend because not the WatchBox's onlinevarref
					//will be set to the right value.
					onlineVarRef.SuspendMonitoring();
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Uses the richer service interface when available, passing the compiled type and
		/// application. Otherwise it calls the older Invoke with the type as text and no
		/// application; callers treat true as a confirmed value.
		/// </summary>
		private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
		{

			if (cfs is IChangeForceValueService2)
			{
				return ((IChangeForceValueService2)cfs).Invoke(stExpression, cType, stCurrentValue, ref  oPreparedValue, bForced, application);
			}
			else
			{
				return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref  oPreparedValue, bForced);
			}
		}


		#endregion
	}
}
