/*
 * Property-grid view of several signals at once. It exposes one enable-conversion property, built
 * lazily on first access to PropertyList. The property shows the common value of the signals, or
 * blank when they differ, and a change is written to every signal whose own property is not
 * read-only.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class SignalMultiSelectGroup
    {
        private PropertyContainer _propertyList;
        private readonly List<ConfigSignal> _signalList;

        /// <summary>
        /// The same key indexes each signal's own PropertyList when the change is forwarded.
        /// </summary>
        public const uint EnableconvId = 9;

        public SignalMultiSelectGroup(List<ConfigSignal> signals)
        {
            _signalList = signals;
        }

        public PropertyContainer PropertyList
        {
            get
            {
                if (_propertyList == null)
                    InitializeProperties();
                return _propertyList;
            }
        }

        private void InitializeProperties()
        {
            _propertyList = new PropertyContainer();
            _propertyList.PropertyValueChanged += PropertyList_PropertyValueChanged;
            {
                var enableConv = false;
                // An empty list keeps both defaults, so the property shows "False".
                var sameStates = true;
                if (_signalList.Count > 0)
                {
                    enableConv = _signalList[0].EnableConversion;
                }
                foreach (var signal in _signalList)
                {
                    if (enableConv != signal.EnableConversion)
                    {
                        sameStates = false;
                        break;
                    }
                }
                // Mixed states show an empty string.
                var prop_EnableConv = new StringCustomProperty(EnableconvId, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, sameStates ? enableConv.ToString() : "");
                prop_EnableConv.SetDropDownStyle(new[] { "True", "False" }, false);
                _propertyList.Add(prop_EnableConv);
            }
        }

        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            var prop = e.ChangedProperty;
            switch (prop.Key)
            {
                case EnableconvId:
                    //Enableconv
                    {
                        foreach (var signal in _signalList)
                        {
                            // Read-only signals keep their value.
                            if (!signal.PropertyList[EnableconvId].IsReadOnly)
                            {
                                // The value is passed on as the grid supplies it, a string from
                                // the drop-down.
                                signal.PropertyList[EnableconvId].Value = prop.Value;
                            }
                        }
                    }
                    
                    break;
            }
        }
    }
}
