/*
 * Theme colors for the CFC editor: page and margin backgrounds, page name and description, rubber
 * band, connections and pins, standard, comment and selected items, monitoring and flow control.
 * Every color is nullable, so an implementation can leave it unset.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal interface IThemeCFCGeneralColors
	{
		#region Properties
		Color? PagedCFCMarginsBackground { get; }

		Color? PageBackground { get; }
		Color? PageForeground { get; }

		Color? PageNameAndDescForeground { get; }
		Color? PageNameAndDescBackground { get; }

		Color? RubberBand { get; }

		Color? ConnectionsAndPins { get; }

		Color? StandardItemForeground { get; }
		Color? StandardItemBackground { get; }
		Color? StandardItemAlternativebackground { get; }
		Color? CommentForeground { get; }
		Color? CommentBackground { get; }

		Color? Selectedforeground { get; }
		Color? Selectedbackground { get; }
		Color? SelectedAlternativebackground { get; }

		Color? CFCMonitoringBackground { get; }
		Color? CFCMonitoringForeground { get; }
		/// <summary>
		/// Separate colors for monitored boolean values that are true and those that are false.
		/// </summary>
		Color? CFCMonitoringBoolTrue { get; }
		Color? CFCMonitoringBoolFalse { get; }

		Color? CFCFlowControlBackground { get; }
		Color? CFCFlowControlForeground { get; }
		#endregion
	}
}
