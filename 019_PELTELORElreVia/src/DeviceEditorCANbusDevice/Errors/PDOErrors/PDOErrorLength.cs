using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.PDOErrors
{
    /// <summary>
    /// PDO runtime Error, for wrong PDO lengths.
    /// </summary>
    /// <seealso cref="PDOErrorBase" />
    public class PDOErrorLength : PDOErrorBase
    {
        #region Constructor
        /// <summary>
        /// Standard Constructor.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <param name="pdo">The PDO.</param>
        public PDOErrorLength(int nProjectHandle, Guid objectGuid, PDOObject pdo) : base(nProjectHandle, objectGuid, pdo)
        { }
        #endregion

        #region Public Attributes & Interface
        /// <inheritdoc />
        public override IODObject AffectedObject => PDO?.ComObj;


        /// <inheritdoc />
        public override string Text => base.Text + Strings.CompilePDOWrongLength;

        /// <inheritdoc />
        public override Severity Severity => Severity.Error;
        #endregion
    }
}
