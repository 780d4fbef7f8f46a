/*
 * Holds one enumeration choice of a data element as a snapshot: identifier, names, position and
 * value text are copied in the constructor and have private setters. The first constructor builds
 * it from an enumeration entry and its index. The second keeps only a value text, sets index to -1
 * and leaves the names null. Equality and hashing use the value text and the parent, so two
 * snapshots of the same choice on the same element compare equal.
 */
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    public class ScriptEnumerationValue : IScriptEnumerationValue, IEquatable<IScriptEnumerationValue>
    {
        public ScriptEnumerationValue(ScriptBaseDataElement parent, int index, IEnumerationValue enumValue, string value)
        {
            // parent is null when the given element does not implement
            // IScriptEnumerationDataElement, for example a plain ScriptValueDataElement.
            this.parent = parent as IScriptEnumerationDataElement;
            this.identifier = enumValue.Identifier;
            this.visible_name = enumValue.VisibleName;
            this.description = enumValue.Description;
            this.index = index;
            this.value = value;
        }

        public ScriptEnumerationValue(ScriptBaseDataElement parent, string value)
        {
            this.parent = parent as IScriptEnumerationDataElement;
            this.value = value;
            this.index = -1;
        }

        #region Implementation of IScriptEnumerationValue

        public IScriptEnumerationDataElement parent { get; private set; }
        public string identifier { get; private set; }
        public string visible_name { get; private set; }
        public string description { get; private set; }
        public int index { get; private set; }
        public string value { get; private set; }

        #endregion

        #region Overrides of Object

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public bool Equals(IScriptEnumerationValue other)
        {
            // Parents are compared with object.Equals, which uses the data element wrappers' own
            // equality of type, identifier and parent chain.
            return other != null && value.Equals(other.value) && object.Equals(parent, other.parent);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IScriptEnumerationValue);
        }

        #endregion
    }
}
