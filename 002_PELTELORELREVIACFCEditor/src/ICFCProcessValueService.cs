using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCProcessValueService
    {
        /// <summary>
        /// Whether the connection's source is a boolean process value; gives the expression to watch in its place.
        /// </summary>
        bool HasBooleanProcessValue(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObj, PELTELOR.ElreVia.CFCObject.ICFCConnection connection, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, out string stProcessValueReplacement);
    }
}
