/*
 * Builds the pens used to draw monitoring values and flow-control highlighting in the CFC editor.
 * Initialize must be called before any pen is read, because every property is null until then.
 * Themed colors come from the editor theme when the host is a CFCEditor with a theme. Otherwise
 * they come from the options or from a fixed color.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
	internal class MonitoringColorItems
	{
		internal System.Drawing.Pen ForegroundPen { get; set; }
		internal System.Drawing.Pen BackgroundPen { get; set; }
		internal System.Drawing.Pen BorderPen { get; set; }
		internal System.Drawing.Pen MonitoringBoolTruePen { get; set; }
		internal System.Drawing.Pen MonitoringBoolFalsePen { get; set; }
		internal System.Drawing.Pen PenFlowControlReachedForeground { get; set; }
		internal System.Drawing.Pen PenFlowControlReachedForegroundForced { get; set; }
		internal System.Drawing.Pen PenFlowControlReachedBackground { get; set; }
		internal System.Drawing.Pen PenFlowControlReachedBorder { get; set; }
		internal System.Drawing.Pen PenFlowControlNotReachedForeground { get; set; }
		internal System.Drawing.Pen PenFlowControlNotReachedForegroundForced { get; set; }
		internal System.Drawing.Pen PenFlowControlNotReachedBackground { get; set; }
		internal System.Drawing.Pen PenFlowControlNotReachedBorder { get; set; }

		/// <summary>
		/// Each themed pen evaluates "ThemeHelper.GetEditorTheme(host as CFCEditor)?.X ??
		/// fallback". If the host is not a CFCEditor, or no theme is returned, the options color or
		/// the hard-coded color is used instead.
		/// </summary>
		internal void Initialize(IHost host)
		{
			ForegroundPen = new System.Drawing.Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringForeground ?? OptionsHelper.MonitoringForegroundColor);
			// Alpha on the 0–255 scale, so 128 makes the background pens about half opaque and
			// lets the drawing underneath show through.
			int transparency = 128;
			BackgroundPen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(transparency, ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBackground ?? OptionsHelper.MonitoringBackgroundColor));
			// The border is a darker shade of the same background color, computed by
			// ControlPaint.Dark from the opaque color rather than the 128-alpha one.
			BorderPen = new System.Drawing.Pen(System.Windows.Forms.ControlPaint.Dark(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBackground ?? OptionsHelper.MonitoringBackgroundColor));
			BorderPen = new System.Drawing.Pen(System.Windows.Forms.ControlPaint.Dark(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBackground ?? OptionsHelper.MonitoringBackgroundColor));
			MonitoringBoolTruePen = new System.Drawing.Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBoolTrue ?? System.Drawing.Color.Blue);
			MonitoringBoolFalsePen = new System.Drawing.Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBoolFalse ?? System.Drawing.Color.Black);

			PenFlowControlReachedForeground = new System.Drawing.Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCFlowControlForeground ?? OptionsHelper.FlowControlForegroundColor);
			// Forced pens ignore the theme and are always half-transparent red, whether the
			// flow-control element was reached or not.
			PenFlowControlReachedForegroundForced = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Red));
			PenFlowControlReachedBackground = new System.Drawing.Pen(System.Drawing.Color.FromArgb(transparency, ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCFlowControlBackground ?? OptionsHelper.FlowControlBackgroundColor));
			PenFlowControlReachedBorder = new System.Drawing.Pen(System.Windows.Forms.ControlPaint.Dark(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCFlowControlBackground ?? OptionsHelper.FlowControlBackgroundColor));
			PenFlowControlReachedBorder = new System.Drawing.Pen(System.Windows.Forms.ControlPaint.Dark(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCFlowControlBackground ?? OptionsHelper.FlowControlBackgroundColor));

			// The not-reached pens ignore the theme and use fixed gray and white colors.
			PenFlowControlNotReachedForeground = new System.Drawing.Pen(System.Drawing.Color.LightGray);
			PenFlowControlNotReachedForegroundForced = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Red));
			PenFlowControlNotReachedBackground = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, System.Drawing.Color.White));
			// Pens.Gray is a shared stock pen from System.Drawing and is immutable. It must not be
			// modified, unlike the pens created above.
			PenFlowControlNotReachedBorder = System.Drawing.Pens.Gray;
		}
	}
}
