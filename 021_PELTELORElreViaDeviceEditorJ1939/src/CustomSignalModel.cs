/*
 * Edits one J1939 signal for data binding. Most properties read and write a ConfigSignal directly
 * and raise PropertyChanged, while Scaling and Offset are kept as text. The numeric dScaling and
 * dOffset on Signal change only when the IDataErrorInfo indexer is asked about that column and the
 * text parses, so Signal lags the entered text until validation runs. Two lazily built lists
 * supply the key/display pairs for the byte order and data type choices.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class CustomSignalModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public CustomSignalModel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Replaces Signal with a fresh object rather than resetting its fields, and raises no
        /// PropertyChanged, so bound views do not refresh from this call alone. The text fields are
        /// rebuilt with the invariant culture: 1.0 gives "1" and 0 gives "0", matching the field
        /// initializers.
        /// </summary>
        public void SetDefaultValues()
        {
            Signal = new ConfigSignal() { sName = "Signal", eDatatype = J1939Datatype.UNSIGNED, usBitSize = 8, dScaling = 1.0, EnableConversion = true };
            _sScaling = Signal.dScaling.ToString(CultureInfo.InvariantCulture);
            Signal.dOffset = 0;
            _sOffset = Signal.dOffset.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only SetDefaultValues replaces this object; every property setter except Scaling and
        /// Offset writes straight into it.
        /// </summary>
        public ConfigSignal Signal { get; private set; }

        protected void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private List<KeyValuePair<bool, string>> _ByteOrderList;
        private List<KeyValuePair<J1939Datatype, string>> _DataTypeList;

        public uint SPN
        {
            get { return Signal.uiSPN; }
            set
            {
                Signal.uiSPN = value;
                NotifyPropertyChanged(nameof(SPN));
            }
        }

        public string Name
        {
            get { return Signal.sName; }
            set
            {
                Signal.sName = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }

        public ushort BitSize
        {
            get { return Signal.usBitSize; }
            set
            {
                Signal.usBitSize = value;
                NotifyPropertyChanged(nameof(BitSize));
            }
        }

        public string Description
        {
            get { return Signal.sDescription; }
            set
            {
                Signal.sDescription = value;
                NotifyPropertyChanged(nameof(Description));
            }
        }

        public bool Conversion
        {
            get { return Signal.EnableConversion; }
            set
            {
                Signal.EnableConversion = value;
                NotifyPropertyChanged(nameof(Conversion));
            }
        }

        public string Unit
        {
            get { return Signal.sUnit; }
            set
            {
                Signal.sUnit = value;
                NotifyPropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Holds the entered text only; Signal.dScaling is not touched here but when the indexer
        /// validates the Scaling column.
        /// </summary>
        private string _sScaling = "1";
        public string Scaling
        {
            get { return _sScaling; }
            set
            {
                _sScaling = value;
                NotifyPropertyChanged(nameof(Scaling));
            }
        }

        /// <summary>
        /// Same scheme as Scaling: Signal.dOffset is updated only by the indexer's Offset check.
        /// </summary>
        private string _sOffset = "0";
        public string Offset
        {
            get { return _sOffset; }
            set
            {
                _sOffset = value;
                NotifyPropertyChanged(nameof(Offset));
            }
        }

        public bool BigEndian
        {
            get { return Signal.bBigEndian; }
            set
            {
                Signal.bBigEndian = value;
                NotifyPropertyChanged(nameof(BigEndian));
            }
        }

        public J1939Datatype DataType
        {
            get { return Signal.eDatatype; }
            set
            {
                Signal.eDatatype = value;
                NotifyPropertyChanged(nameof(DataType));
            }
        }

        /// <summary>
        /// Built on first read and cached, so every later read returns the same list instance; the
        /// key false stands for little endian and true for big endian, matching BigEndian.
        /// </summary>
        public List<KeyValuePair<bool, string>> ByteOrderList => _ByteOrderList
            ?? (_ByteOrderList = new List<KeyValuePair<bool, string>>
            {
                new KeyValuePair<bool, string>(false, Strings.ByteOrderLittleEnd),
                new KeyValuePair<bool, string>(true, Strings.ByteOrderBigEnd)
            });

        /// <summary>
        /// Cached like ByteOrderList; the keys are the values DataType accepts from a bound
        /// selector.
        /// </summary>
        public List<KeyValuePair<J1939Datatype, string>> DataTypeList => _DataTypeList
            ?? (_DataTypeList = new List<KeyValuePair<J1939Datatype, string>>
            {
                new KeyValuePair<J1939Datatype, string>(J1939Datatype.UNSIGNED, Strings.Unsigned),
                new KeyValuePair<J1939Datatype, string>(J1939Datatype.SIGNED, Strings.Signed),
                new KeyValuePair<J1939Datatype, string>(J1939Datatype.FLOAT, Strings.Float),
                new KeyValuePair<J1939Datatype, string>(J1939Datatype.DOUBLE, Strings.Double)
            });

        /// <summary>
        /// Concatenates the three column messages, so it is empty only when all pass; for example
        /// Scaling "abc" with an empty name gives ErrorNoDoubleValue followed by ErrorEmptyText.
        /// Reading it also pushes valid Scaling and Offset values into Signal.
        /// </summary>
        public string Error => this[nameof(Scaling)] + this[nameof(Offset)] + this[nameof(Name)];

        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Scaling))
                {
                    //check on correct value of Scaling 
                    double tmp;
                    // TryParse is called without a culture, so the text is parsed with the current
                    // culture; on failure Signal.dScaling keeps its previous value.
                    if (!double.TryParse(_sScaling, out tmp))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dScaling = tmp;
                }
                else if (columnName == nameof(Offset))
                {
                    //check on correct value of Offset
                    double tmp;
                    if (!double.TryParse(_sOffset, out tmp))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dOffset = tmp;
                }
                else if (columnName == nameof(Name))
                {
                    // A name of only spaces passes; only null or empty fails.
                    if (string.IsNullOrEmpty(Signal.sName))
                        return Strings.ErrorEmptyText;
                }
                // Valid values and any column not named above yield no error.
                return string.Empty;
            }
        }
    }
}
