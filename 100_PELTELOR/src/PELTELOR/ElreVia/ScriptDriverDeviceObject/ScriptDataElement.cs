/*
 * Defines the wrappers for elements that sit below another wrapper. ScriptDataElement holds its
 * parent and reaches everything through it. Its live element is the parent's sub-element with this
 * identifier, its edits are nested inside the parent's PerformWithWriteableCopy, and its device
 * parameter and parameter come from the parent, so each such call walks up to the root. The five
 * concrete classes add no behaviour of their own beyond one enumerator bridge; they differ in
 * which script interfaces they declare, and Create in the base class picks among them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    public abstract class ScriptDataElement : ScriptBaseDataElement, IScriptDataElement2, IScriptDataElement
    {
        private readonly ScriptBaseDataElement _parentElement;

        protected ScriptDataElement(ScriptBaseDataElement parentElement, IDataElement element)
            : base(element)
        {
            _parentElement = parentElement;
        }

        internal override ScriptBaseDataElement ParentElement { get { return _parentElement; } }
        internal override ScriptDeviceParameter DeviceParameter { get { return ParentElement.DeviceParameter; } }

        /// <summary>
        /// Resolved on every access, so the wrapper follows the parent's current sub-element with
        /// this identifier instead of holding a stored reference.
        /// </summary>
        protected internal override IDataElement DataElement
        {
            get
            {
                return ParentElement.DataElement[identifier];
            }
        }

        /// <summary>
        /// The action is applied to this element's entry inside the parent's writeable copy, so the
        /// commit made at the root covers changes made at any depth.
        /// </summary>
        override protected internal void PerformWithWriteableCopy(Action<IDataElement> action)
        {
            ParentElement.PerformWithWriteableCopy(parentElement => action(parentElement[identifier]));
        }

        public override object parent { get { return ParentElement; } }

        public override IScriptDeviceParameter parameter { get { return ParentElement.parameter; } }
    }

    public class ScriptCompoundDataElement : ScriptDataElement, IScriptCompoundDataElement, IList<IScriptDataElement>
    {
        internal ScriptCompoundDataElement(ScriptBaseDataElement parentElement, IDataElement element) : base(parentElement, element) { }

        #region IEnumerable

        /// <summary>
        /// Routes the non-generic enumerator to the generic one inherited from the base class.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    public class ScriptValueDataElement : ScriptDataElement, IScriptValueDataElement
    {
        internal ScriptValueDataElement(ScriptBaseDataElement parentElement, IDataElement element) : base(parentElement, element) { }
    }

    public class ScriptEnumDataElement : ScriptDataElement, IScriptEnumerationDataElement, IScriptValueDataElement
    {
        internal ScriptEnumDataElement(ScriptBaseDataElement parentElement, IDataElement element) : base(parentElement, element) { }
    }

    public class ScriptRangeDataElement : ScriptDataElement, IScriptRangeDataElement, IScriptValueDataElement
    {
        internal ScriptRangeDataElement(ScriptBaseDataElement parentElement, IDataElement element) : base(parentElement, element) { }
    }

    public class ScriptRangeEnumDataElement : ScriptDataElement, IScriptRangeDataElement, IScriptValueDataElement, IScriptEnumerationDataElement
    {
        internal ScriptRangeEnumDataElement(ScriptBaseDataElement parentElement, IDataElement element) : base(parentElement, element) { }
    }
}
