/*
 * Reads attributes from the wizard XML by XPath, either with a default string or, for enum values,
 * through a Try pattern.
 */
using System;
using System.Xml.Linq;

namespace TargetWizard
{
	public interface ITargetWizardXmlProvider
	{
		string GetStringAttribute(string xpath, string defaultValue);

		bool TryGetEnumAttribute<TEnum>(string xpath, out TEnum result) where TEnum : struct, Enum;

		XElement WizardXml { get; set; }
	}
}
