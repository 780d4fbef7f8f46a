using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Tells whether a connection carries a boolean process value: its source is a variable of a
	/// structure whose member with the process value attribute is a BOOL. That member is then
	/// watched in place of the structure.
	/// </summary>
	[TypeGuid("{D8E2B5F9-41A6-4C37-9E1B-7A3D0C6F2E84}")]
	public class CFCProcessValueService : ICFCProcessValueService
	{
		public bool HasBooleanProcessValue(ICFCImplementationObject implObj, ICFCConnection connection, IPreCompileContext pcc, out string stProcessValueReplacement)
		{
			stProcessValueReplacement = null;
			IMetaObject owner = implObj != null && implObj.OwnerObject != null ? implObj.OwnerObject.MetaObject : null;
			if (owner == null || connection == null || connection.SourcePin == null)
				return false;
			IVariable processValue = Common.GetProcessValueVariableAtPin(connection.SourcePin, implObj, owner.ObjectGuid, owner.ProjectHandle);
			ICFCText text = Common.GetTextForPin(connection.SourcePin);
			if (processValue == null || processValue.Type == null || processValue.Type.Class != TypeClass.Bool || text == null)
				return false;
			stProcessValueReplacement = text.Text.Trim() + "." + processValue.OrgName;
			return true;
		}
	}
}
