/*
 * Represents one SFC item attribute as an attribute id plus a generic value, and republishes the
 * value's changes as its own ValueChanged event. The Value setter and the post-clone and
 * post-deserialize hooks keep HandleValueChanged subscribed to the current value. That handler
 * turns each change into SFCAttributeValueChangedEventArgs carrying this attribute and the old
 * value. AttributeId can be assigned once on a fresh instance, and cloning or deserializing also
 * locks it. GetContentString serves text ranges of Value.Value.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {

        [TypeGuid("{21F3F16E-04FA-4637-B6B7-D84E4192E99F}")]
        [StorageVersion("3.3.0.0")]
        public class SFCAttribute : SFCItem, ISFCAttribute
        {
            /// <summary>
            /// Guards only AttributeId; Value stays writable on a locked instance.
            /// </summary>
            protected bool _bReadOnlyInst;
            [DefaultSerialization("AttributeId")]
            [DefaultDuplication(DuplicationMethod.Reference)]
            [StorageVersion("3.3.0.0")]
            protected Guid _attributeId;
            [DefaultDuplication(DuplicationMethod.Clone)]
            [DefaultSerialization("Value")]
            [StorageVersion("3.3.0.0")]
            protected IGenericValue _value;
            private WeakMulticastDelegate _ehValueChanged;

            protected void CheckReadOnly()
            {
                if (_bReadOnlyInst)
                {
                    throw new InvalidOperationException("Object is read only!");
                }
            }

            #region ISFCAttribute Members

            public Guid AttributeId
            {
                get { return _attributeId; }
                // The first assignment locks the field, so setting it once on a new instance
                // succeeds and setting it again throws InvalidOperationException.
                set
                {
                    CheckReadOnly();
                    _attributeId = value;
                    _bReadOnlyInst = true;
                }
            }

            public IGenericValue Value
            {
                get { return _value; }
                set
                {
                    // Assigning the same object again is a no-op; otherwise the handler moves from
                    // the old value to the new one, and assigning null simply detaches it.
                    if (_value != value)
                    {
                        if (_value != null)
                        {
                            _value.ValueChanged -= new GenericValueChangedEventHandler(HandleValueChanged);
                        }
                        _value = value;
                        if (_value != null)
                        {
                            _value.ValueChanged += new GenericValueChangedEventHandler(HandleValueChanged);
                        }
                    }
                }
            }

            #endregion

            #region IGenericObject Members

            /// <summary>
            /// Attaches the handler to the value the clone holds so that its changes reach this
            /// clone's subscribers; the clone is also locked.
            /// </summary>
            public override void AfterClone()
            {
                base.AfterClone();
                _bReadOnlyInst = true;

                if (_value != null)
                {
                    _value.ValueChanged += new GenericValueChangedEventHandler(HandleValueChanged);
                }
            }

            public override void AfterDeserialize()
            {
                base.AfterDeserialize();

                _bReadOnlyInst = true;

                if (_value != null)
                {
                    _value.ValueChanged += new GenericValueChangedEventHandler(HandleValueChanged);
                }
            }

            #endregion

            #region ISFCItem Members

            /// <summary>
            /// With nLength 0 and bWord true, nOffset is widened to the surrounding word: for "abc
            /// def" at offset 5, word bounds 4 and 7 give offset 4, length 3 and "def". With bWord
            /// false, the whole text is returned with offset 0. A non-zero length is used as given,
            /// and Substring throws when the range exceeds the text. Value must be non-null.
            /// </summary>
            public override string GetContentString(ref short nOffset, ref int nLength, bool bWord)
            {
                if (nLength == 0)
                {
                    if (bWord)
                    {
                        int nBegin = TextUtilities.FindWordStart(Value.Value, nOffset, null);
                        int nEnd = TextUtilities.FindWordEnd(Value.Value, nOffset, null);
                        nOffset = (short)nBegin;
                        nLength = nEnd - nBegin;
                        return Value.Value.Substring(nOffset, nLength);
                    }
                    else
                    {
                        nOffset = 0;
                        nLength = Value.Value.Length;
                        return Value.Value;
                    }
                }
                else
                {
                    return Value.Value.Substring(nOffset, nLength);
                }
            }

            /// <summary>
            /// No input assistant categories are offered for attributes.
            /// </summary>
            public override IInputAssistantCategory[] InputAssistantCategories
            {
                get { return null; }
            }

            #endregion

            public event SFCAttributeValueChangedEventHandler ValueChanged
            {
                add { _ehValueChanged = WeakMulticastDelegate.CombineUnique(_ehValueChanged, value); }
                remove { _ehValueChanged = WeakMulticastDelegate.Remove(_ehValueChanged, value); }
            }

            /// <summary>
            /// Does nothing without subscribers; otherwise passes this attribute and e as the two
            /// handler arguments.
            /// </summary>
            protected virtual void OnValueChanged(SFCAttributeValueChangedEventArgs e)
            {
                if (_ehValueChanged != null)
                {
                    _ehValueChanged.Invoke(new object[] { this, e });
                }
            }

            protected void HandleValueChanged(object sender, GenericValueChangedEventArgs e)
            {
                OnValueChanged(new SFCAttributeValueChangedEventArgs(this, e.OldValue));
            }
        }
    }
}
