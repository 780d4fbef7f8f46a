using DevicesShapeMakers.ShapeMakers.DevicesBase;
using Nevron.Diagram;

namespace DevicesShapeMakers.ShapeMakers.Connectors
{
    public class OutwardConnector: ShapeConnector
    {
        #region Constructors

        public OutwardConnector(DeviceShapeMaker parent, NConnectionPoint connectionPoint) : base(parent, connectionPoint)
        {
        }

        #endregion

        #region Public methods

        public bool IgnorePlug { get; set; }

        public bool CanConnectTo(InwardConnector inwardConnector)
        {
            // The outward side's own shape maker (given the inward connector first, as in the
            // inward check) and device wrapper decide, so a cable's own rules apply to its plug.
            return (ParentMaker.CanConnect(inwardConnector, this) && ParentWrapper.CanConnectTo(inwardConnector.ParentWrapper));
        }
        #endregion
    }

}
