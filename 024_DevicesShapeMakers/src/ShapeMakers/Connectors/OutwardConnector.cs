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
            // Mirrors the inward check with arguments in the same inward, outward order, so both
            // directions give the same result.
            return (ParentMaker.CanConnect(inwardConnector, this) && ParentWrapper.CanConnectTo(inwardConnector.ParentWrapper));
        }
        #endregion
    }

}
