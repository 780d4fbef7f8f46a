/*
 * Base class for connection ends. It ties a diagram connection point to the shape maker that drew
 * it, and reaches the device wrapper and device object through that maker.
 */
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;

namespace DevicesShapeMakers.ShapeMakers.Connectors
{
    public abstract class ShapeConnector
    {
        #region Fields

        /// <summary>
        /// Holds either a port or a plug. Port and Plug each return null when the stored point is
        /// the other kind.
        /// </summary>
        private readonly NConnectionPoint _connectionPoint;
        #endregion

        #region Constructors

        protected ShapeConnector(DeviceShapeMaker parentMaker, NConnectionPoint connectionPoint)
        {
            // Throws if either argument is null, so later reads of the maker and the point need no
            // null checks.
            Guard.IsNotNull(parentMaker, nameof(parentMaker));
            Guard.IsNotNull(connectionPoint, nameof(connectionPoint));

            ParentMaker = parentMaker;
            _connectionPoint = connectionPoint;
        }
        #endregion

        #region Properties

        public object Parent => ParentWrapper.DeviceBaseObject;

        public IDeviceBaseWrapper ParentWrapper => ParentMaker.DeviceBaseWrapper;

        public DeviceShapeMaker ParentMaker { get; }

        public NPort Port => _connectionPoint as NPort;

        public NPlug Plug => _connectionPoint as NPlug;
        #endregion

        #region Public methods

        public override string ToString()
        {
            // Delegates to the device wrapper, so a connector is shown as the device it belongs
            // to.
            return ParentWrapper.ToString();
        }
        #endregion
    }
}
