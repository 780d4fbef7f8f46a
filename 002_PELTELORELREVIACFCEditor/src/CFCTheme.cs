using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Represents a CFC theme
    /// </summary>
    public class CFCTheme : IThemeCFCGeneralColors
    {
        /// <summary>
        /// Gets or sets a value indicating whether themes are enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if themes are enabled; otherwise, <c>false</c>.
        /// </value>
        internal bool ThemesEnabled { get; set; }

        /// <summary>
        /// The current theme 
        /// </summary>
        private Dictionary<string, Color?> _currentThemeColors = new Dictionary<string, Color?>();
        
        /// <summary>
        /// Gets the current theme.
        /// </summary>
        /// <value>
        /// The current theme.
        /// </value>
        internal Dictionary<string, Color?> CurrentThemeColors
        {
            get 
            { 
               // Handed out live and mutable; the theme helper fills and overwrites this same
               // dictionary on every refresh.
               return this._currentThemeColors; 
            }            
        }

        #region Prop


        /// <summary>
        /// Gets the background of the graphical editor.
        /// </summary>
        /// <value>
        /// The page background.
        /// </value>
        public Color? PageBackground
        {
            // Each property looks up a fixed lowercase key from the theme sections; if the key is
            // absent or stored as null, the property yields null and the caller falls back to its
            // own colour.
            get { return this.GetColorOrNullFromDict("pagebackground"); }
        }

        /// <summary>
        /// Gets the foreground of the graphical editor.
        /// </summary>
        /// <value>
        /// The page foreground.
        /// </value>
        public Color? PageForeground
        {
            get { return this.GetColorOrNullFromDict("pageforeground"); }
        }

        /// <summary>
        /// Gets the connections and pins in the graphical editor.
        /// </summary>
        /// <value>
        /// The connections and pins.
        /// </value>
        public Color? ConnectionsAndPins
        {
            get { return this.GetColorOrNullFromDict("connectionsandpins"); }
        }

        /// <summary>
        /// Gets the standard item foreground in the cfc editor. Boxes, Comments, ...
        /// </summary>
        /// <value>
        /// The standard item foreground.
        /// </value>
        public Color? StandardItemForeground
        {
            get { return this.GetColorOrNullFromDict("standarditemforeground"); }
        }

        /// <summary>
        /// Gets the standard item background in the cfc editor. Boxes, Comments, ...
        /// </summary>
        /// <value>
        /// The standard item background.
        /// </value>
        public Color? StandardItemBackground
        {
            get { return this.GetColorOrNullFromDict("standarditembackground"); }
        }

        /// <summary>
        /// Gets the color of the rubberband.
        /// </summary>
        /// <value>
        /// The color of the rubberband.
        /// </value>
        public Color? RubberBand
        {
            get { return this.GetColorOrNullFromDict("rubberband"); }
        }

        /// <summary>
        /// Gets the standard item background alternative in the cfc editor. Boxes, Comments, ...
        /// </summary>
        /// <value>
        /// The standard item alternativebackground.
        /// </value>
        public Color? StandardItemAlternativebackground
        {
            get { return this.GetColorOrNullFromDict("standarditemalternativebackground"); }
        }

        /// <summary>
        /// Gets the comment foreground.
        /// </summary>
        /// <value>
        /// The comment foreground.
        /// </value>
        public Color? CommentForeground
        {
            get { return this.GetColorOrNullFromDict("commentforeground"); }
        }

        /// <summary>
        /// Gets the comment background.
        /// </summary>
        /// <value>
        /// The comment background.
        /// </value>
        public Color? CommentBackground
        {
            get { return this.GetColorOrNullFromDict("commentbackground"); }
        }

        /// <summary>
        /// Gets the selected foreground.
        /// </summary>
        /// <value>
        /// The selected foreground.
        /// </value>
        public Color? Selectedforeground
        {
            get { return this.GetColorOrNullFromDict("selectedforeground"); }
        }

        /// <summary>
        /// Gets the selected background.
        /// </summary>
        /// <value>
        /// The selected background.
        /// </value>
        public Color? Selectedbackground
        {
            get { return this.GetColorOrNullFromDict("selectedbackground"); }
        }

        /// <summary>
        /// Gets the selected alternative background.
        /// </summary>
        /// <value>
        /// The selected alternative background.
        /// </value>
        public Color? SelectedAlternativebackground
        {
            get { return this.GetColorOrNullFromDict("selectedalternativebackground"); }
        }

        /// <summary>
        /// Gets the CFC monitoring background.
        /// </summary>
        /// <value>
        /// The CFC monitoring background.
        /// </value>
        public Color? CFCMonitoringBackground
        {
            // The key has no "cfc" prefix even though the property name does; the key string must
            // match what the theme service delivers.
            get { return this.GetColorOrNullFromDict("monitoringbackground"); }
        }

        /// <summary>
        /// Gets the CFC monitoring foreground.
        /// </summary>
        /// <value>
        /// The CFC monitoring foreground.
        /// </value>
        public Color? CFCMonitoringForeground
        {
            get { return this.GetColorOrNullFromDict("monitoringforeground"); }
        }

        /// <summary>
        /// Gets the CFC monitoring bool true.
        /// </summary>
        /// <value>
        /// The CFC monitoring bool true.
        /// </value>
        public Color? CFCMonitoringBoolTrue
        {
            get { return this.GetColorOrNullFromDict("monitoringbooltrue"); }
        }

        /// <summary>
        /// Gets the CFC monitoring bool false.
        /// </summary>
        /// <value>
        /// The CFC monitoring bool false.
        /// </value>
        public Color? CFCMonitoringBoolFalse
        {
            get { return this.GetColorOrNullFromDict("monitoringboolfalse"); }
        }

        /// <summary>
        /// Gets the flow control background.
        /// </summary>
        /// <value>
        /// The flow control background.
        /// </value>
        public Color? CFCFlowControlBackground
        {
            // As with the monitoring colours, the key drops the "CFC" prefix that the property
            // name carries.
            get { return this.GetColorOrNullFromDict("flowcontrolbackground"); }
        }

        /// <summary>
        /// Gets the flow control foreground.
        /// </summary>
        /// <value>
        /// The flow control foreground.
        /// </value>
        public Color? CFCFlowControlForeground
        {
            get { return this.GetColorOrNullFromDict("flowcontrolforeground"); }
        }

        /// <summary>
        /// Gets the paged cfc margins background.
        /// </summary>
        /// <value>
        /// The paged cfc margins background.
        /// </value>
        public Color? PagedCFCMarginsBackground
        {
            get { return this.GetColorOrNullFromDict("pagedcfcmarginsbackground"); }
        }


        #endregion

        #region Page Name and Description
        /// <summary>
        /// Gets the CFC page name and description foreground.
        /// </summary>
        /// <value>
        /// The CFC page name and description foreground.
        /// </value>
        public Color? PageNameAndDescForeground
        {
            get { return this.GetColorOrNullFromDict("pagenameanddescforeground"); }
        }

        /// <summary>
        /// Gets the CFC page name and description background.
        /// </summary>
        /// <value>
        /// The CFC page name and description background.
        /// </value>
        public Color? PageNameAndDescBackground
        {
            get { return this.GetColorOrNullFromDict("pagenameanddescbackground"); }
        } 
        #endregion

        /// <summary>
        /// Gets the color or null from dictionary if key exist or returns null if key not exist.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private Color? GetColorOrNullFromDict(string key)
        {
            // A missing key gives null rather than throwing KeyNotFoundException, so a theme that
            // defines only part of the colours still works.
            if (this._currentThemeColors.ContainsKey(key))
            {
                return this._currentThemeColors[key];
            }
            else
            {
                return null;
            }
        }
    }
}
