/*
 * Property attribute binding a property to a parameter by id, sub-element name and group id, each
 * possibly absent, plus settable options for verification, existence and a default value.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterBindAttribute : Attribute
    {
        /// <summary>
        /// Chains to the sub-element constructor, so each id-based constructor sets SubElementName
        /// too, possibly to null.
        /// </summary>
        public ParameterBindAttribute(long parameterId, string subElementName) : this(subElementName)
        {
            Id = parameterId;
        }

        public ParameterBindAttribute(long parameterId, string subElementName, int groupId)
            : this(parameterId, subElementName)
        {
            GroupId = groupId;
        }

        public ParameterBindAttribute(long parameterId) : this(parameterId, null) { }

        public ParameterBindAttribute(long parameterId, int groupId) : this(parameterId, null)
        {
            GroupId = groupId;
        }

        /// <summary>
        /// Alone, this constructor leaves Id and GroupId null.
        /// </summary>
        public ParameterBindAttribute(string subElementName)
        {
            SubElementName = subElementName;
        }

        public long? Id { get; private set; }

        public string SubElementName { get; private set; }

        public int? GroupId { get; private set; }

        public bool IgnoreDefaultVerifier { get; set; }

        public bool IgnoreWhenNonExistent { get; set; }

        public string ExistPropertyName { get; set; }

        public object DefaultValue { get; set; }
    }
}
