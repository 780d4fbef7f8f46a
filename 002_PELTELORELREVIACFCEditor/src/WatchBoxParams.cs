/*
 * Holds six boolean flags describing how a watch box is drawn. Any code can read them, but only
 * code in the same assembly can set them, so outside callers get the state rather than build it.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// contains infos which determine the graphical representation of the watchbox.
    /// </summary>
    public class WatchBoxParams
    {
        public bool Released
        {
            get;internal set;
        }

        public bool ShowPreparedValue
        {
            get;internal set;
        }
        public bool FlowControl
        {
            get;internal set;
        }

        public bool MonitoringValueShortened
        {
            get;internal set;
        }

        public bool PreparedValueShortened
        {
            get;internal set; 
        }

        public bool CollapseWBtoTheLeft
        {
            get; internal set;
        }

        public WatchBoxParams()
        {
            MonitoringValueShortened = false;
            PreparedValueShortened = false;
            Released = false;
            ShowPreparedValue = false;
            FlowControl = false;
            // This is the only flag that starts true; a new instance otherwise has every flag
            // false.
            CollapseWBtoTheLeft = true;
        }


    }
}
