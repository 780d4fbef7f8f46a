// Stands in for the host framework's automatic naming of instances: it proposes the name of the type (without its namespace) and the
// first number that makes a name the object's declaration does not hold yet, as TON_0, TON_1.
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AutoDeclare
{
	[TypeGuid("{5B0E6F4D-8A21-4C7E-9D3B-2F6A1C8E4B70}")]
	public class HostAutoNameServiceProvider : IAutoNameServiceProvider, IAutoNameService
	{
		public IAutoNameService AutoNameSerice => this;

		public string GetNameProposal(int nProjectHandle, Guid objectGuid, string stType)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			string stDeclaration = (objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object as HostTextObject)?.DeclarationText ?? string.Empty;
			string stBase = (stType ?? string.Empty).Trim();
			stBase = stBase.Substring(stBase.LastIndexOf('.') + 1);
			int n = 0;
			while (Regex.IsMatch(stDeclaration, @"\b" + Regex.Escape(stBase + "_" + n) + @"\b", RegexOptions.IgnoreCase))
				n++;
			return stBase + "_" + n;
		}
	}
}
