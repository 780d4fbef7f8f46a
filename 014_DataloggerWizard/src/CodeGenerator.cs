/*
 * Builds the Structured Text declaration and body of a datalogger PROGRAM from XML templates kept
 * in resources, filling them with values from a DataloggerParameters object. Values are found by
 * reflection on template names after their lowercase prefix is stripped, so template names and
 * property names must stay in step. The declaration path checks each tag name against the
 * application's precompile context. It declares a local only for a name that has no dot and does
 * not resolve to an existing variable. The implementation path writes one line per template
 * element, in template order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeObject;
using DataloggerWizard.Properties;

namespace DataloggerWizard
{
	internal static class CodeGenerator
	{
		private const string CommentFormat = "// {0}";

		/// <summary>
		/// Output order is: PROGRAM header, VAR, template variables, a local-variables comment
		/// line, STRING locals for inputs, END_VAR. A template Variable without a Type attribute
		/// becomes a comment line holding its Name.
		/// </summary>
		public static string GeneratePouDeclaration(DataloggerParameters parameters, IMetaObjectStub pouStub)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(Resources.declaration);
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//Variable");
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder localVariablesCode = new StringBuilder();
			Action<XmlNodeList> buildTemplateDeclaration = null;
			buildTemplateDeclaration = delegate(XmlNodeList nodes)
			{
				foreach (XmlNode xmlNode in nodes)
				{
					string nodeName = xmlNode.Attributes["Name"]?.Value;
					if (((xmlNode.Attributes["Type"]?.Value !=null)))
					{
						CodeGenerator.GenerateNodeDeclaration(xmlNode, parameters, stringBuilder, pouStub);
					}
					else
					{
						stringBuilder.AppendLine("	" + CodeGenerator.FormatComment(nodeName));
					}
				}
			};
			Action BuildInputDeclaration = delegate()
			{
				foreach (InputParameters inputParameters in parameters.InputsParameters)
				{
					string propertyValue = CodeGenerator.GetPropertyValue(inputParameters, "InputTag");
					// An undotted input tag such as "MyTag" that the application does not already
					// declare becomes a STRING local. A dotted name such as "Gvl.Tag" is never
					// declared here.
					if (!string.IsNullOrEmpty(propertyValue) && ((!propertyValue.Contains(".")) && (!AP.Deps.LanguageModelMgr.GetPrecompileContext(CodeObject.Finder.GetApplicationFrom(pouStub).ObjectGuid).GetIdentifierInfo(CodeObject.Finder.GetApplicationFrom(pouStub).ObjectGuid, propertyValue).Any((IIdentifierInfo indentifer) => indentifer.Variable != null))))
					{
						localVariablesCode.AppendLine("	" + propertyValue + " : STRING;");
					}
				}
			};
			stringBuilder.AppendLine("PROGRAM " + pouStub.Name);
			stringBuilder.AppendLine("VAR");
			buildTemplateDeclaration(xmlNodeList);
			BuildInputDeclaration();
			stringBuilder.AppendLine("	" + Resources.DataloggerCodeGenerator_LocalVariables);
			stringBuilder.Append(localVariablesCode.ToString());
			stringBuilder.AppendLine("END_VAR");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Each child of the implementation template's root becomes one line, written in document
		/// order.
		/// </summary>
		public static string GeneratePouImplementation(DataloggerParameters parameters)
		{
			StringBuilder stCode = new StringBuilder();
			Action<XElement> BuildElement = null;
			Action BuildInputElement = delegate()
			{
				int inputNumber = 1;
				foreach (InputParameters inputParameters in parameters.InputsParameters)
				{
					string propertyValue = CodeGenerator.GetPropertyValue(inputParameters, "InputTag");
					if (!string.IsNullOrEmpty(propertyValue))
					{
						// Padding to three digits: 7 gives "007", 42 gives "042", 123 gives "123".
						// A blank input still uses up a number, so the third input is Input003
						// even when the second is empty.
						string paddedNumber = (inputNumber < 10) ? string.Format("00{0}", inputNumber) : ((inputNumber < 100) ? string.Format("0{0}", inputNumber) : string.Format("{0}", inputNumber));
						stCode.AppendLine("Input" + paddedNumber + " := ANY_TO_REAL(" + propertyValue + "),");
					}
					inputNumber++;
				}
			};
			List<XElement> templateElements = XDocument.Parse(Resources.implementation).Root.Elements().ToList<XElement>();
			BuildElement = delegate(XElement childNode)
			{
				string nodeText = childNode.Value;
				// The nullable-bool cast turns a missing attribute into false.
				bool isDiagnostic = ((bool?)childNode.Attribute("Diagnostic")).GetValueOrDefault();
				bool isOutput = ((bool?)childNode.Attribute("IsOutput")).GetValueOrDefault();
				if (childNode.Name == "INPUTS")
				{
					BuildInputElement();
					return;
				}
				if (isOutput)
				{
					// The element text names a configuration property. If that property is empty,
					// nothing is written for the element.
					string propertyValue = CodeGenerator.GetPropertyValue(parameters.ConfigurationParameters, childNode.Value);
					if (!string.IsNullOrEmpty(propertyValue))
					{
						stCode.AppendLine(string.Format("{0} := {1},", childNode.Name, propertyValue));
						return;
					}
				}
				else
				{
					if (isDiagnostic)
					{
						string diagnosticTag = CodeGenerator.GetPropertyValue(parameters.DiagnosticsParameters, childNode.Value);
						// This writes "target := Datalogger.Name;". The target is the configured
						// diagnostic tag, or the element's own text when the tag is blank.
						nodeText = (string.IsNullOrWhiteSpace(diagnosticTag) ? nodeText : diagnosticTag);
						stCode.AppendLine(string.Format("{0} := Datalogger.{1};", nodeText, childNode.Name));
						return;
					}
					if (childNode.Name == "COMMENT")
					{
						stCode.AppendLine(CodeGenerator.FormatComment(childNode.Value));
						return;
					}
					if (childNode.Name == "DECLARATION")
					{
						stCode.AppendLine(nodeText ?? "");
						return;
					}
					if (childNode.Name == "ENABLE")
					{
						// Example: text "ENABLE" with ConfigurationParameters.ENABLE = "xRun"
						// writes "ENABLE := xRun,". When ENABLE is empty, the text itself is
						// written as the value.
						string configuredValue = CodeGenerator.GetPropertyValue(parameters.ConfigurationParameters, nodeText);
						if (string.IsNullOrEmpty(configuredValue))
						{
							stCode.AppendLine(string.Format("{0} := {1},", childNode.Name, nodeText));
							return;
						}
						stCode.AppendLine(string.Format("{0} := {1},", childNode.Name, configuredValue));
						return;
					}
					else
					{
						// Any other element writes its name and its literal text as "Name :=
						// text,".
						stCode.AppendLine(string.Format("{0} := {1},", childNode.Name, nodeText));
					}
				}
			};
			using (List<XElement>.Enumerator enumerator = templateElements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					BuildElement(enumerator.Current);
				}
			}
			return stCode.ToString();
		}

		private static void GenerateNodeDeclaration(XmlNode node, DataloggerParameters parameters, StringBuilder stCode, IMetaObjectStub pouStub)
		{
			string name = node.Attributes["Name"].Value;
			string type = node.Attributes["Type"]?.Value;
			string parameterName = node.Attributes["Parameter"]?.Value;
			// Flags count only when the attribute is exactly "TRUE". Because defaultValue is a
			// bool, the initializer is formatted as True.
			bool defaultValue = node.Attributes["DefaultValue"]?.Value == "TRUE";
			bool useWizardValue = node.Attributes["UseWizardValue"]?.Value == "TRUE";
			bool isTag = node.Attributes["IsTag"]?.Value == "TRUE";
			Action ProcessNonWizardValue = delegate()
			{
				if (isTag)
				{
					string propertyValue;
					// A Parameter value other than "ConfigurationParameters" reads from
					// DiagnosticsParameters.
					if (parameterName == "ConfigurationParameters")
					{
						propertyValue = CodeGenerator.GetPropertyValue(parameters.ConfigurationParameters, name);
					}
					else
					{
						propertyValue = CodeGenerator.GetPropertyValue(parameters.DiagnosticsParameters, name);
					}
					IMetaObjectStub applicationFrom = CodeObject.Finder.GetApplicationFrom(pouStub);
					IIdentifierInfo[] identifierInfo = AP.Deps.LanguageModelMgr.GetPrecompileContext(applicationFrom.ObjectGuid).GetIdentifierInfo(applicationFrom.ObjectGuid, propertyValue);
					// With no tag configured, the template's own Name is declared.
					if (string.IsNullOrEmpty(propertyValue))
					{
						if (!defaultValue)
						{
							stCode.AppendLine("	" + name + ": " + type + ";");
							return;
						}
						stCode.AppendLine(string.Format("	{0}: {1} := {2};", name, type, defaultValue));
						return;
					}
					else if ((!propertyValue.Contains(".")) && (!identifierInfo.Any((IIdentifierInfo indentifer) => indentifer.Variable != null)))
					{
						if (!defaultValue)
						{
							stCode.AppendLine("	" + propertyValue + ": " + type + ";");
							return;
						}
						stCode.AppendLine(string.Format("	{0}: {1} := {2};", propertyValue, type, defaultValue));
						return;
					}
				}
				else if (type != null)
				{
					stCode.AppendLine("	" + name + ": " + type + ";");
				}
			};
			// "DataloggerParameters" reads the top-level object, for example FileHeader or
			// InputCount. Any Parameter other than these two leaves the value empty, which yields
			// an uninitialized declaration.
			Action ProcessWizardValue = delegate()
			{
				string propertyValue = string.Empty;
				if (parameterName == "DataloggerParameters")
				{
					propertyValue = CodeGenerator.GetPropertyValue(parameters, name);
				}
				else if (parameterName == "ConfigurationParameters")
				{
					propertyValue = CodeGenerator.GetPropertyValue(parameters.ConfigurationParameters, name);
				}
				if (string.IsNullOrEmpty(propertyValue))
				{
					stCode.AppendLine("	" + name + ": " + type + ";");
					return;
				}
				// Example: TIME with "500" gives T#500ms, and STRING with "log" gives 'log'.
				// Formatting uses the invariant culture.
				string value = string.Format(CultureInfo.InvariantCulture, CodeGenerator.GetVariableTypeFormatter(type), propertyValue);
				stCode.AppendLine("	" + name + ": " + type + " := " + value + ";");
			};
			if (!useWizardValue)
			{
				ProcessNonWizardValue();
				return;
			}
			ProcessWizardValue();
		}

		/// <summary>
		/// The property is looked up on the compile-time type T. A missing property or a null value
		/// gives an empty string. Otherwise ToString is used, so bools come out as "True" or
		/// "False".
		/// </summary>
		private static string GetPropertyValue<T>(T parameters, string variableName)
		{
			System.Reflection.PropertyInfo property = typeof(T).GetProperty(CodeGenerator.RemoveHungarianNotation(variableName));
			if (property == null)
			{
				return string.Empty;
			}
			object value = property.GetValue(parameters);
			if (value == null)
			{
				return string.Empty;
			}
			return value.ToString();
		}

		/// <summary>
		/// Drops every character before the first uppercase letter: "sFileName" becomes "FileName".
		/// A name with no uppercase letter is returned unchanged.
		/// </summary>
		private static string RemoveHungarianNotation(string variableName)
		{
			int prefixLength = 0;
			for (int i = 0; i < variableName.Length; i++)
			{
				if (char.IsUpper(variableName[i]))
				{
					prefixLength = i;
					break;
				}
			}
			return variableName.Substring(prefixLength);
		}

		/// <summary>
		/// The first match wins, so any type containing STRING is quoted before the other checks
		/// are tried.
		/// </summary>
		private static string GetVariableTypeFormatter(string type)
		{
			if (type.Contains("STRING"))
			{
				return "'{0}'";
			}
			if (type.Contains("LibDatalogger"))
			{
				return "LibDatalogger.{0}";
			}
			if (type.Contains("TIME"))
			{
				return "T#{0}ms";
			}
			return "{0}";
		}

		private static string FormatComment(string comment)
		{
			return string.Format(CultureInfo.InvariantCulture, CodeGenerator.CommentFormat, comment);
		}
	}
}
