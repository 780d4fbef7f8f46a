// Stands in for the host framework's automatic declaration, without its dialog: a plain name (the preset name, else the expression)
// with a preset type that the object's declaration does not hold yet is declared in its first VAR section (or a new one); a name it
// holds already is given back as it is. A name without a type, and an expression of several names, are left undeclared (the stand-in
// types no expressions).
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AutoDeclare
{
	[TypeGuid("{3D7A2C95-1E64-4B8F-A0C2-6E9B5D1F8A43}")]
	public class HostAutoDeclareService : IAutoDeclareService4
	{
		public IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stExpression, bool bSilent, string stPresetType, string stPresetName)
		{
			string stName = (stPresetName ?? (stExpression ?? string.Empty).Replace("{implicit on}", string.Empty)).Trim();
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			HostTextObject textObject = objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object as HostTextObject;
			if (textObject == null || !Regex.IsMatch(stName, @"^[A-Za-z_]\w*$"))
				return new IAutoDeclare[0];
			string stDeclaration = textObject.DeclarationText ?? string.Empty;
			if (Regex.IsMatch(stDeclaration, @"\b" + stName + @"\s*(,|:)", RegexOptions.IgnoreCase))
				return new IAutoDeclare[] { new HostAutoDeclare(stName) };
			if (string.IsNullOrEmpty(stPresetType))
				return new IAutoDeclare[0];
			IMetaObject metaObject = objectManager.GetObjectToModify(nProjectHandle, objectGuid);
			Match section = Regex.Match(stDeclaration, @"\bVAR\b(?:.*?)(?=\bEND_VAR\b)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			string stLine = "\t" + stName + " : " + stPresetType + ";\n";
			((HostTextObject)metaObject.Object).DeclarationText = section.Success
				? stDeclaration.Insert(section.Index + section.Length, stLine)
				: stDeclaration.TrimEnd() + "\nVAR\n" + stLine + "END_VAR\n";
			objectManager.SetObject(metaObject, true, null);
			return new IAutoDeclare[] { new HostAutoDeclare(stName) };
		}
	}
}
