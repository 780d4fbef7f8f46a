/*
 * Defines an attribute whose name, description, required compiler version and scope are fixed at
 * construction, and whose values are checked when they are given.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Checks that the content of an attribute is not empty
    /// </summary>
    class CheckedStringAttribute : ICheckedAttribute, IAttribute
    {
        private string _name;
        private string _description;
        /// <summary>
        /// Null is allowed; every instance created by CFCEditorAttributeProvider passes null.
        /// </summary>
        private Version _requiredCompilerVersion;
        private AttributeScope _scope;

        public CheckedStringAttribute(string name, string description, Version requiredCompilerVersion, AttributeScope scope)
        {
            _name = name;
            _description = description;
            _requiredCompilerVersion = requiredCompilerVersion;
            _scope = scope;
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public Version RequiredCompilerVersion
        {
            get
            {
                return _requiredCompilerVersion;
            }
        }

        public AttributeScope Scope
        {
            get
            {
                return _scope;
            }
        }

        /// <summary>
        /// Only the value is examined; scope, signature and variable are ignored. Null, empty and
        /// whitespace-only text such as "  " fail, and the message is built from
        /// Strings.AttributeEmpty and Name.
        /// </summary>
        public bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                error = string.Format(Strings.AttributeEmpty, Name);
                return false;
            }

            // On success the error is an empty string, not null.
            error = string.Empty;
            return true;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
    }
}
