/*
 * Point port that keeps its link when its Type is switched to outward and back to inward. Before a
 * change to Outward, the first port attached to it is disconnected and that port's id is kept in
 * Tag. After a change to Inward, that port is looked up and reattached if it still sits at the
 * same location, and Tag is then cleared. History recording is paused around these side effects.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using Nevron.Dom;

namespace DevicesShapeMakers.Workaround
{
	[Serializable]
    public class WorkaroundPointPort : NPointPort
    {
        public WorkaroundPointPort()
            : base()
        {
        }
        
        public WorkaroundPointPort(PointIndexMode mode, int customIndex)
            : base(mode, customIndex)
        {
        }
        
        public WorkaroundPointPort(Guid anchorUniqueId, PointIndexMode mode, int customIndex)
            : base(anchorUniqueId, mode, customIndex)
        {
        }
        
        public static NPointF ApproximatePosition(NPointF position)
        {
            // Rounds to four decimals so small float noise does not affect position comparisons;
            // 12.345678 becomes 12.3457.
            return new NPointF((float)Math.Round(position.X, 4), (float)Math.Round(position.Y, 4));
        }
        
		[SuppressMessage("Microsoft.Globalization",
			"CA1307:SpecifyStringComparison",
			Justification = "TODO: Fix and remove this when possible.")]
        protected override bool OnPropertyChanging(string propertyName, object newValue)
        {
            if (propertyName.Equals("Type", StringComparison.Ordinal) && (PortType) newValue == PortType.Outward)
            {
                // Only the first attached port is recorded, since Tag holds a single id.
                NNodeList connections = OutwardPorts;
                if (connections != null && connections.Count > 0)
                {
                    NPort o = connections[0] as NPort;
					// Pausing keeps the disconnect out of the other port's history.
					o.HistoryService.Pause();
                    if (o.Disconnect())
                    {
                        // Tag is set only if the disconnect succeeded, so a failed disconnect
                        // leaves nothing to restore.
                        Tag = o.UniqueId;

                    }

					o.HistoryService.Resume();
                }
            }
            return base.OnPropertyChanging(propertyName, newValue);
        }
        
		[SuppressMessage("Microsoft.Globalization",
			"CA1307:SpecifyStringComparison",
			Justification = "TODO: Fix and remove this when possible.")]
        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName.Equals("Type", StringComparison.Ordinal) && Type == PortType.Inward && Tag != null && Tag is Guid)
            {
                NPort o = Document.GetDescendantFromUniqueId((Guid) Tag, -1) as NPort;
                if (o != null)
                {
					// Positions are rounded to four and then two decimals before comparing, so
					// 10.1249 and 10.1201 both give 10.12 and count as equal; the port is
					// reattached only if both coordinates match this way.
					if (Math.Round(ApproximatePosition(this.Location).X, 2).Equals(Math.Round(ApproximatePosition(o.Location).X, 2)))
					{
						if(Math.Round(ApproximatePosition(this.Location).Y, 2).Equals(Math.Round(ApproximatePosition(o.Location).Y, 2)))
						{
							o.HistoryService.Pause();
							// Moving the other port onto this exact location removes the small
							// difference the rounding allowed, before connecting.
							o.Location = Location;
							if (!o.Connect(this))
							{
								throw new System.InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unable to restore connection between {0} and {1}", Name, o.Name));
							}

							o.HistoryService.Resume();
						}
					}
                }
                                
                // Tag is cleared whether or not the other port was found or reattached, so an old
                // id is not used again.
                HistoryService.Pause();
                Tag = null;
                HistoryService.Resume();
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
