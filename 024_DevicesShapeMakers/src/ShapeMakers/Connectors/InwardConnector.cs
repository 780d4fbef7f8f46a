/*
 * Represents the inward end of a connection. It accepts an outward connector only when both this
 * side's shape maker and both device wrappers allow the link.
 */
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using Nevron.Diagram;

namespace DevicesShapeMakers.ShapeMakers.Connectors
{
    public class InwardConnector: ShapeConnector
    {
        #region Constructor

        public InwardConnector(DeviceShapeMaker parent, NPort shapePort) : base(parent, shapePort)
        {
        }

        #endregion

        #region Public methods

        public bool CanConnectTo(OutwardConnector outwardConnector)
        {
            // && short-circuits, so the wrapper check runs only after the maker approves this
            // pair, with the inward side passed first.
            return (ParentMaker.CanConnect(this, outwardConnector) && ParentWrapper.CanConnectTo(outwardConnector.ParentWrapper));
        }
        #endregion

    }
}
