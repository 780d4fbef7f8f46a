using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.PDOErrors
{
    /// <summary>
    /// Base Error class for Pdo runtime Errors.
    /// </summary>
    /// <seealso cref="Base.CANErrorBase" />
    public abstract class PDOErrorBase : CANErrorBase
    {
        #region Constructor
        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <param name="pdo">The PDO.</param>
        protected PDOErrorBase(int nProjectHandle, Guid objectGuid, PDOObject pdo) : base(nProjectHandle, objectGuid)
        {
            PDO = pdo;
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Gets the CANOpen general pdo.
        /// </summary>
        /// <value>
        /// The PDO information.
        /// </value>
        public PDOObject PDO { get; set; }

        /// <summary>
        /// Gets the first affected OD Object.
        /// </summary>
        /// <value>
        /// The affected object.
        /// </value>
        public virtual IODObject AffectedObject => null;

        /// <inheritdoc />
        public override string Text
        {
            get
            {
                // If the object stub cannot be found, a generic device name is used instead.
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string name = Strings.UnknownDevice;
                if (stub != null)
                {
                    name = stub.Name;
                }
                // This throws if PDO is null.
                return string.Format(Strings.CompilePDOHead, name, PDO.uiIndex);
            }
        }

        /// <inheritdoc />
        public override long Position
        {
            get
            {
                // With an affected object, the message points to that object's position on the PDO
                // page; otherwise the base position 0 is used.
                if (AffectedObject != null)
                {
                    return PDOPage.CalculatePagePosition(AffectedObject);
                }
                return base.Position;
            }
        }
        #endregion


    }
}
