/*
 * Checks the data attribute path of an IED mapping row and returns a list of errors. Verify resets
 * the fields to the current context: messager, binding, device stub and cached SCL node.
 * VerifyDataAttribute then uses them. An empty value gets a single "should be informed" error and
 * stops. Otherwise the backslash-split path goes through length, SCL tree, type support and IED
 * name checks, and each check adds its own error.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using MMS.Client.IEDs.Bindings;
using MMS.Client.SCLs;
using MMS.Client.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MMS.Client.IEDs.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DataAttributeVerifierAttribute : Attribute, IDeviceVerifier
    {
        private IList<IDeviceMessage> messages;
        private IDeviceMessager messager;
        private IedMappingBinding currentIedMappingBinding;
        private IMetaObjectStub deviceStub;

        private ISCLNode SclNode { get; set; }

        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            messager = context.Messager;
            messages = new List<IDeviceMessage>();
            currentIedMappingBinding = (IedMappingBinding)context.GetDeviceBinding();

            deviceStub = currentIedMappingBinding.MetaObject.ToStub();
            // This may be null, in which case PathExistsInTree receives a null collection and the
            // path is reported as missing.
            SclNode = AP.Deps.SCLProvider.GetSclNodeCacheFrom(deviceStub);

            VerifyDataAttribute();

            return messages;
        }

        private void VerifyDataAttribute()
        {
            var dataAttribute = currentIedMappingBinding.DA;
            if (string.IsNullOrEmpty(dataAttribute))
            {
                CheckDataAttributeIsNullOrEmpty(dataAttribute);
                return;
            }

            // For example "IED1\LD0\MMXU1\A" splits into four names: the first must equal the IED
            // name, and the whole sequence must exist below the SCL node's IED nodes.
            var dataAttributeNodes = dataAttribute.Split('\\');

            CheckDataAttributeLength(dataAttribute);
            LoadSclFileAndCheckNodePath(dataAttributeNodes);
            CheckDataAttributeSuport(dataAttribute);
            VerifyDataAttributeExistence(dataAttributeNodes.FirstOrDefault());
        }

        private void VerifyDataAttributeExistence(string iedNameAttribute)
        {
            var name = AP.Deps.IEDService.GetIedName(deviceStub);
            // Case is ignored; any mismatch, including an empty first segment from a leading
            // backslash, adds the error under "VariableName".
            if (!string.IsNullOrEmpty(iedNameAttribute) && iedNameAttribute.Equals(name, StringComparison.OrdinalIgnoreCase))
                return;

            var deviceMessage = messager.CreateError("VariableName", Strings.DataAttributeDoesntExistError, Strings.DataAttributeDoesntExistError);
            messages.Add(deviceMessage);
        }

        private void CheckDataAttributeSuport(string dataAttribute)
        {
            var tag = AP.Deps.TypeProvider.FindNodeByFullPath(deviceStub, dataAttribute)?.Tag;
            // No error is added when the factory returns null; only an IEC type equal to
            // NotSupported, ignoring case, is reported, with the node's Btype as the message
            // argument.
            var node = AP.Deps.NodeInformationFactory.Create(dataAttribute, tag);
            if (node == null)
                return;

            if (node.IecVariableType.Equals(Iec61850Types.NotSupported, StringComparison.OrdinalIgnoreCase))
            {
                var deviceMessage = messager.CreateError("VariableName", Strings.DataAttributeNotSupported, Strings.DataAttributeNotSupported, node.Btype);
                messages.Add(deviceMessage);
            }
        }

        private void CheckDataAttributeIsNullOrEmpty(string dataAttribute)
        {
            if (string.IsNullOrEmpty(dataAttribute))
            {
                var deviceMessage = messager.CreateError(Strings.DataAttributeShouldBeInformed, Strings.DataAttributeShouldBeInformed);
                messages.Add(deviceMessage);
            }
        }

        private void LoadSclFileAndCheckNodePath(string[] dataAttributeNodes)
        {
            if (!PathExistsInTree(0, dataAttributeNodes, SclNode?.IedNodes?.Nodes))
            {
                var deviceMessage = messager.CreateError(Strings.DataAttributeDoesntExistError, Strings.DataAttributeDoesntExistError);
                messages.Add(deviceMessage);
            }
        }

        private void CheckDataAttributeLength(string dataAttribute)
        {
            // Only lengths strictly above MaxDataAttributeLength fail; a value of exactly that
            // length passes.
            if (dataAttribute.Length > MmsConstants.MaxDataAttributeLength)
            {
                var deviceMessage = messager.CreateError(Strings.DataAttributeLengthError, Strings.DataAttributeLengthError);
                messages.Add(deviceMessage);
            }
        }

        /// <summary>
        /// Depth-first search: each segment must match a node's Text exactly, including case, and
        /// every sibling with that text is tried before the branch fails. Once all segments have
        /// matched, the index reaches nodes.Length and the result is true. A null collection at any
        /// depth gives false.
        /// </summary>
        private bool PathExistsInTree(int index, string[] nodes, System.Windows.Forms.TreeNodeCollection nodeCollection)
        {
            if (nodeCollection == null)
                return false;

            if (index >= nodes.Length)
                return true;

            var targetNodeName = nodes[index];

            foreach (System.Windows.Forms.TreeNode node in nodeCollection)
            {
                if (node.Text == targetNodeName)
                {
                    if (PathExistsInTree(index + 1, nodes, node.Nodes))
                        return true;
                }
            }

            return false;
        }
    }
}
