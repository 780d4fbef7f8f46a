/*
 * Produces Structured Text source for a program from two XML templates held in resources, filled
 * in from the wizard's MqttParameters. GeneratePouDeclaration walks the template's Constant and
 * Variable nodes and writes VAR blocks. Tag variables that must be declared locally go into a
 * second buffer, which is appended after the regular variables. GeneratePouImplementation walks
 * the implementation template's top-level elements in order and hands each, by name, to a local
 * builder. Values are fetched by reflection after stripping a lowercase prefix from the template
 * name, then quoted or prefixed by type before being written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using MqttWizard.Properties;

namespace MqttWizard
{
	internal static class CodeGenerator
	{
		private const string CommentFormat = "// {0}";

		public static string GeneratePouDeclaration(MqttParameters parameters, IMetaObjectStub pouStub)
		{
			XmlDocument xmlDeclarations = new XmlDocument();
			xmlDeclarations.LoadXml(Resources.declarations);
			// "//Constant" selects Constant elements at any depth, in document order, so nesting
			// inside the template does not change the output order.
			XmlNodeList xmlConstants = xmlDeclarations.SelectNodes("//Constant");

			XmlNodeList xmlVariables = xmlDeclarations.SelectNodes("//Variable");
			StringBuilder stCode = new StringBuilder();
			StringBuilder localVariablesCode = new StringBuilder();

			// Shared by both VAR blocks. It captures stCode and localVariablesCode from the
			// enclosing method, so declarations and collected locals accumulate across both calls.
			void GenerateVariablesDeclaration(XmlNodeList nodes)
			{
				foreach (XmlNode node in nodes)
				{
					string name = node.Attributes["Name"]?.Value;
					string type = node.Attributes["Type"]?.Value;

					if (name != null & type != null)
					{
						GenerateNodeDeclaration(node, parameters, stCode, pouStub, localVariablesCode);
					}
					else
					{
						// A node missing Name or Type becomes a comment line instead of a
						// declaration. With no Name, the line holds only the comment marker.
						stCode.AppendLine("\t" + FormatComment(name));
					}
				}
			}

			stCode.AppendLine("PROGRAM " + pouStub.Name);
			stCode.AppendLine("VAR CONSTANT");
			GenerateVariablesDeclaration(xmlConstants);
			stCode.AppendLine("END_VAR");

			stCode.AppendLine("VAR");
			GenerateVariablesDeclaration(xmlVariables);
			// Local tag variables are collected by GenerateArrayInitialization during the Variable
			// pass just above, so this step must come after it or the buffer would still be empty.
			stCode.AppendLine("\t" + Resources.MqttCodeGenerator_LocalVariables);
			stCode.Append(localVariablesCode.ToString());
			stCode.AppendLine("END_VAR");

			return stCode.ToString();
		}

		public static string GeneratePouImplementation(MqttParameters parameters)
		{
			StringBuilder stCode = new StringBuilder();
			// Emits a FOR loop from index to maxIndex. Without both Payload and Size the loop body
			// stays empty. A PUBLISHER child marks the loop as one over publishers; otherwise it
			// runs over subscribers, and that choice sets the array, buffer and size member names.
			void BuildLoopElement(XmlNode loopElement)
			{
				stCode.AppendLine($"FOR i := {loopElement.SelectSingleNode("index").InnerText} TO {loopElement.SelectSingleNode("maxIndex").InnerText} DO");
				var payload = loopElement.SelectSingleNode("Payload");
				var size = loopElement.SelectSingleNode("Size");
				if (payload == null || size == null)
				{
					stCode.AppendLine("END_FOR");
					return;
				}
				var objectType = loopElement.SelectSingleNode("PUBLISHER") !=null ? "PUBLISHERS" : "SUBSCRIBERS";
				var bufferName = objectType == "PUBLISHERS" ? "pbPublishPayload" : "pbPayloadBuffer";
				var maxSizeName = objectType == "PUBLISHERS" ? "uiPublishPayloadSize" : "uiMaxPayloadSize";
				stCode.AppendLine($"  {objectType}[i].{bufferName} := {payload.InnerText};");
				stCode.AppendLine($"  {objectType}[i].{maxSizeName} := {size.InnerText};");

				if (loopElement.SelectSingleNode("IF/Condition") != null)
				{
					// Falls back to the literal name when no diagnostics tag is set, matching the
					// name used for it in the declaration pass.
					string publishStatusName = string.IsNullOrEmpty(parameters.DiagnosticsParameters.PUBLISH_STATUS) ? "PUBLISH_STATUS" : parameters.DiagnosticsParameters.PUBLISH_STATUS;
					stCode.AppendLine($"  IF {publishStatusName}[i] = TRUE THEN");
					stCode.AppendLine($"    {objectType}[i].bEnablePublish := FALSE;");
					stCode.AppendLine($"  END_IF;");
				}

				stCode.AppendLine("END_FOR");
			}

			// Indices start at 1, matching the generated ST arrays. Every template child is
			// written once per publisher.
			void BuildPublisherElement(XmlNode publisherElement)
			{
				int i = 1;
				foreach (PublisherParameters publisherParameters in parameters.PublishersParameters)
				{
					foreach (XmlNode node in publisherElement.ChildNodes)
					{
						if (node is XmlElement)
						{
							// Every element child of the template must carry a Name attribute, or
							// reading Value throws a NullReferenceException.
							string nodeName = node.Attributes["Name"].Value;
							string nodeValue = null;

							nodeValue = GetPropertyValue(publisherParameters, nodeName);

							if (!string.IsNullOrEmpty(nodeValue))
							{
								// Example: for the second publisher, a child named "sTopic" looks
								// up the Topic property; a value of "t" gives
								// "PUBLISHERS[2].sTopic := t;". The value is not quoted here.
								stCode.AppendLine($"{publisherElement.Name}[{i}].{nodeName} := {nodeValue};");
							}
							else if (nodeName == "PUB_sMessage")
							{
								// When the message property is empty, PUB_sMessage is filled from
								// MessageTag through ANY_TO_STRING. It is written to a standalone
								// array rather than a member.
								nodeValue = GetPropertyValue(publisherParameters, "MessageTag");

								if (!string.IsNullOrEmpty(nodeValue))
								{
									stCode.AppendLine($"{nodeName}[{i}] := ANY_TO_STRING({nodeValue});");
								}
							}
						}
					}

					i++;
				}
			}

			// For each subscriber, copies received fields into the user's tags. MessageTag reads
			// SUB_sReceivedMessage; every other field reads the received-messages array, named by
			// diagnostics or by the element name.
			void BuildReceivedMessageElement(XmlNode receivedMessageElement)
			{
				int i = 1;
				foreach (SubscriberParameters subscriberParameters in parameters.SubscribersParameters)
				{
					foreach (XmlNode node in receivedMessageElement.ChildNodes)
					{
						if (node is XmlElement)
						{
							string nodeName = node.Attributes["Name"].Value;
							string nodeValue = GetPropertyValue(subscriberParameters, nodeName);

							if (!string.IsNullOrEmpty(nodeValue))
							{
								if (nodeName == "MessageTag")
								{
									stCode.AppendLine($"{nodeValue} := SUB_sReceivedMessage[{i}];");
								}
								else
								{
									string receivedMessageName = string.IsNullOrEmpty(parameters.DiagnosticsParameters.RECEIVED_MESSAGES) ? receivedMessageElement.Name : parameters.DiagnosticsParameters.RECEIVED_MESSAGES;
									stCode.AppendLine($"{nodeValue} := {receivedMessageName}[{i}].{nodeName};");
								}
							}
						}
					}

					i++;
				}
			}

			// Children with Diagnostic="TRUE" copy a block output into the user's tag, or into the
			// template default when none is set. ENABLE prefers the broker's ENABLE value. Other
			// children assign their template text to the block named by the parent element.
			void BuildGenericElements(XmlNode genericNode)
			{
				foreach (XmlNode node in genericNode.ChildNodes)
				{
					if (node is XmlElement)
					{
						string nodeValue = node.InnerText;

						if (node.Attributes["Diagnostic"]?.Value == "TRUE")
						{
							string propertyValue = GetPropertyValue(parameters.DiagnosticsParameters, node.Name);
							nodeValue = string.IsNullOrWhiteSpace(propertyValue) ? nodeValue : propertyValue;

							// Example: parent CLIENT, child CONNECTED and diagnostics CONNECTED =
							// "xConn" give "xConn := CLIENT.CONNECTED;".
							stCode.AppendLine(nodeValue + " := " + genericNode.Name + "."+ node.Name + ";");
						}
						else if (node.Name == "COMMENT")
						{
							stCode.AppendLine(FormatComment(node.InnerText));
						}
						else if (node.Name == "DECLARATION")
						{
							stCode.AppendLine(nodeValue + ";");
						}
						else if (node.Name == "ENABLE")
						{
							string propertyValue = GetPropertyValue(parameters.BrokerParameters, node.Name);
							
							if(string.IsNullOrEmpty(propertyValue))
							{
								stCode.AppendLine(genericNode.Name + "." + node.Name + " := " + nodeValue +";");
							}
							else
							{
								stCode.AppendLine(genericNode.Name + "." + node.Name + " := " + propertyValue +";");
							}
						}
						else
						{
							stCode.AppendLine(genericNode.Name + "." + node.Name + " := " + nodeValue + ";");
						}
					}
				}
			}

			XmlDocument XmlDocumentTemplate = new XmlDocument();
			XmlDocumentTemplate.LoadXml(Resources.implementation);

			// The order of the template's top-level elements sets the order of the output. Any
			// name not matched below goes to BuildGenericElements.
			foreach (XmlNode node in XmlDocumentTemplate.DocumentElement.ChildNodes)
			{
				if (node.Name == "COMMENT")
				{
					stCode.AppendLine(FormatComment(node.InnerText));
				}
				else if (node.Name == "Loop")
				{
					BuildLoopElement(node);
				}
				else if (node.Name == "PUBLISHERS")
				{
					BuildPublisherElement(node);
				}

				else if (node.Name == "RECEIVED_MESSAGES")
				{
					BuildReceivedMessageElement(node);
				}
				else
				{
					BuildGenericElements(node);
				}
			}

			return stCode.ToString();
		}

		/// <summary>
		/// Chooses one of three ways to declare a variable. Without UseWizardValue, only resources
		/// and tags are used. With Initialization, an array initializer is built. Otherwise the
		/// initial value comes from a parameter property.
		/// </summary>
		private static void GenerateNodeDeclaration(XmlNode node, MqttParameters parameters, StringBuilder stCode, IMetaObjectStub pouStub, StringBuilder localVariblesCode = null)
		{
			string name = node.Attributes["Name"].Value;
			string type = node.Attributes["Type"]?.Value;
			string parameterName = node.Attributes["Parameter"]?.Value;
			bool defaultValue = node.Attributes["DefaultValue"]?.Value == "TRUE";

			bool useWizardValue = node.Attributes["UseWizardValue"]?.Value == "TRUE";
			bool initialization = node.Attributes["Initialization"]?.Value == "TRUE";
			bool isTag = node.Attributes["IsTag"]?.Value == "TRUE";

			if (!useWizardValue)
			{
				GenerateResourceOnlyDeclaration(
				parameterName,
				parameters,
				name,
				isTag,
				pouStub,
				defaultValue,
				stCode,
				type);
				return;
			}

			if (initialization)
			{
				GenerateArrayInitialization(
				parameterName,
				parameters,
				node,
				stCode,
				type,
				localVariblesCode,
				pouStub);
				return;
			}

			GeneratePropertyBasedDeclaration(
				parameterName,
				parameters,
				name,
				type,
				stCode);
		}

		private static string GetPropertyValue<T>(T parameters, string variableName)
		{
			// Reflection runs on the static type T, so a property missing on T gives an empty
			// string rather than an error.
			System.Reflection.PropertyInfo property = typeof(T).GetProperty(RemoveHungarianNotation(variableName));
			if (property == null)
			{
				return string.Empty;
			}

			return property.GetValue(parameters)?.ToString() ?? string.Empty;
		}

		/// <summary>
		/// Returns the text from the first uppercase letter on: "bEnable" becomes "Enable" and
		/// "uiPort" becomes "Port". Text with no uppercase letter, or starting with one such as
		/// "CONNECTED", is returned whole.
		/// </summary>
		private static string RemoveHungarianNotation(string variableName)
		{
			int index = 0;
			for (int i = 0; i < variableName.Length; i++)
			{
				if (char.IsUpper(variableName[i]))
				{
					index = i;
					break;
				}
			}

			return variableName.Substring(index);
		}

		private static void GenerateResourceOnlyDeclaration(string parameterName, MqttParameters parameters, string name,
			bool isTag, IMetaObjectStub pouStub, bool defaultValue, StringBuilder stCode, string type)
		{
			if (isTag)
			{
				string tagName = string.Empty;
				if (parameterName == "BrokerParameters")
				{
					tagName = GetPropertyValue(parameters.BrokerParameters, name);
				}
				else
				{
					tagName = GetPropertyValue(parameters.DiagnosticsParameters, name);
				}

				// Looks up the tag in the application's precompile context to learn whether it
				// already exists as a variable.
				IMetaObjectStub appStub = Finder.GetApplicationFrom(pouStub);
				IIdentifierInfo[] identifierInfoContent = AP.Deps.LanguageModelMgr
						.GetPrecompileContext(appStub.ObjectGuid).GetIdentifierInfo(appStub.ObjectGuid, tagName);

				// MessageTag declarations are skipped here.
				if (name != "MessageTag")
				{
					if (string.IsNullOrEmpty(tagName))
					{
						if (!defaultValue)
						{
							stCode.AppendLine("\t" + name + ": " + type + ";");
						}
						else
						{
							// Interpolating a bool writes "True", so the line reads "name: type :=
							// True;".
							stCode.AppendLine($"\t{name}: {type} := {defaultValue};");
						}
					}
					else
					{
						// Dotted names and names already found as variables are not declared
						// again.
						if (!tagName.Contains("."))
						{
							if (!identifierInfoContent.Any(r => r.Variable != null))
							{
								if (!defaultValue)
								{
									stCode.AppendLine("\t" + tagName + ": " + type + ";");
								}
								else
								{
									stCode.AppendLine($"\t{tagName}: {type} := {defaultValue};");
								}
							}
						}
					}
				}
			}
			else if (type != null)
			{
				stCode.AppendLine("\t" + name + ": " + type + ";");
			}
		}

		/// <summary>
		/// Takes the value from MqttParameters or BrokerParameters. Any other parameterName leaves
		/// it empty, which gives a declaration without an initial value.
		/// </summary>
		private static void GeneratePropertyBasedDeclaration(string parameterName, MqttParameters parameters,
			string name, string type, StringBuilder stCode)
		{
			string defaultValueField = string.Empty;
			if (parameterName == "MqttParameters")
			{
				defaultValueField = GetPropertyValue(parameters, name);
			}
			else if (parameterName == "BrokerParameters")
			{
				defaultValueField = GetPropertyValue(parameters.BrokerParameters, name);
			}

			if (string.IsNullOrEmpty(defaultValueField))
			{
				stCode.AppendLine("\t" + name + ": " + type + ";");
				return;
			}

			// Example: type STRING(255) with value "broker" gives "'broker'"; a LibMQTT type with
			// "QoS1" gives "LibMQTT.QoS1"; INT with "1883" stays "1883".
			string formattedDefaultValue = string.Format(CultureInfo.InvariantCulture,
				GetVariableTypeFormatter(type), defaultValueField);
			stCode.AppendLine("\t" + name + ": " + type + " := " + formattedDefaultValue + ";");
		}

		private static void GenerateArrayInitialization(
		string parameterName,
		MqttParameters parameters,
		XmlNode node,
		StringBuilder stCode,
		string type,
		StringBuilder localVariblesCode,
		IMetaObjectStub pouStub)
		{
			if (parameterName != "PublishersParameters" && parameterName != "SubscribersParameters")
			{
				return;
			}

			string name = node.Attributes["Name"].Value;
			stCode.AppendLine("\t" + name + ": " + type + " := [");

			if (parameterName == "SubscribersParameters")
			{
				GenerateItems(parameters.SubscribersParameters);
			}
			else
			{
				GenerateItems(parameters.PublishersParameters);
			}

			stCode.AppendLine("];");

			// Writes one parenthesised row per Item template for every parameter in the list.
			void GenerateItems<T>(IEnumerable<T> parametersList)
			{
				int totalCount = parametersList.Count();
				int processedCount = 0;

				foreach (T parameter in parametersList)
				{
					foreach (XmlNode xmlItem in node.SelectNodes("Item"))
					{
						stCode.Append("\t\t(");
						foreach (XmlNode xmlSubItem in xmlItem.ChildNodes)
						{
							string nodeName = xmlSubItem.Attributes["Name"].Value;
							string nodeType = xmlSubItem.Attributes["Type"]?.Value;
							string nodeInitialValue = xmlSubItem.Attributes["InitialValue"]?.Value;
							bool nodeUseWizardValue = xmlSubItem.Attributes["UseWizardValue"]?.Value == "TRUE";
							bool nodeIsTag = xmlSubItem.Attributes["IsTag"]?.Value == "TRUE";
							string nodeValue = GetPropertyValue(parameter, nodeName);

							if (nodeIsTag)
							{
								// Tag sub-items with an empty or dotted value are skipped entirely
								// and do not appear in the row.
								if (string.IsNullOrEmpty(nodeValue) || nodeValue.Contains("."))
								{
									continue;
								}

								IMetaObjectStub appStub = Finder.GetApplicationFrom(pouStub);

								IIdentifierInfo[] identifierInfoContent = AP.Deps.LanguageModelMgr
									.GetPrecompileContext(appStub.ObjectGuid)
									.GetIdentifierInfo(appStub.ObjectGuid, nodeValue);

								// A tag not yet known as a variable is queued for the local
								// variables section of the declaration.
								if (!identifierInfoContent.Any(identifier => identifier.Variable != null))
								{
									localVariblesCode.AppendLine("\t" + nodeValue + " : " + nodeType + ";");
								}
							}

							// Only sub-items with UseWizardValue appear in the row. A non-empty
							// InitialValue overrides the property value.
							if (nodeUseWizardValue)
							{
								if (!string.IsNullOrEmpty(nodeInitialValue))
								{
									nodeValue = nodeInitialValue;
								}

								string formattedNodeValue =
									string.Format(CultureInfo.InvariantCulture, GetVariableTypeFormatter(nodeType), nodeValue);
								stCode.Append(nodeName + " := " + formattedNodeValue + ", ");
							}
						}

						// Drops the trailing ", " left after the last member.
						stCode.Length -= 2;
						stCode.Append(")");

						processedCount++;
						// Example: with three publishers and one Item template, rows one and two
						// end with a comma and row three ends with a newline.
						if (processedCount < totalCount)
						{
							stCode.AppendLine(",");
						}
						else
						{
							stCode.AppendLine();
						}
					}
				}
			}
		}

		/// <summary>
		/// Matching is by substring, and STRING is checked before LibMQTT.
		/// </summary>
		private static string GetVariableTypeFormatter(string type)
		{
			if (type.Contains("STRING"))
			{
				return "'{0}'";
			}
			if (type.Contains("LibMQTT"))
			{
				return "LibMQTT.{0}";
			}
			return "{0}";
		}

		private static string FormatComment(string comment)
		{
			return string.Format(CultureInfo.InvariantCulture, CommentFormat, comment);
		}
	}
}
