/*
 * Wraps a ParameterGroup and a PGN object so an editor can bind to them, raising a change
 * notification on each property setter and validating through IDataErrorInfo. Name, Length,
 * Description and Priority write to the group, while PGN, PDUSpecific, PDUFormat, Datapage and
 * Reserved write to the PGN object. The group's uiPGN is only updated from the PGN object when PG
 * or the "PGN" validation is read. SetDefaultValues replaces the PGN object, so SetLocalDevice has
 * to be called again after it for its PDU format to hold.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class CustomPGModel : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Chooses which PGN validation rule applies in the indexer and which PDU format
        /// SetLocalDevice writes.
        /// </summary>
        bool _bLocalDevice;
        ParameterGroup _PG;
        private PGN _pgn;

        #endregion

        #region C´tor

        public CustomPGModel()
        {
            SetDefaultValues();
        }

        public bool Tx { get; set; }

        public void SetLocalDevice(bool value)
        {
            _bLocalDevice = value;
            // Sets the PDU format to 0 for a local device and to 240 otherwise, without raising
            // PropertyChanged, so bound views do not refresh PDUFormat.
            _pgn.PDUFormat = _bLocalDevice ? (byte)0 : (byte)240;
        }
        #endregion

        #region Methods

        public void SetDefaultValues()
        {
            // A new PGN object drops any PDU format set earlier by SetLocalDevice.
            _pgn = new PGN();
            _PG = new ParameterGroup()
                                      {
                                          sName = "ParameterGroup",
                                          usLength = 8,
                                          byPriority = 3,
                                          sDescription = "",
                                          uiPGN = 0,
                                          SignalList = new System.Collections.Generic.List<Signal>()
                                      };

        }

        public ParameterGroup PG
        {
            get
            {
                // Copies the current PGN number into the group before returning it. The same
                // instance is returned, so later edits through this model also change it.
                _PG.uiPGN = _pgn.uiPgn;
                return _PG;
            }
        }

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        
        public uint PGN
        {
            get { return _pgn.uiPgn; }
            set
            {
                _pgn.uiPgn = value;
                NotifyPropertyChanged("PGN");
            }
        }

        public byte PDUSpecific
        {
            get { return _pgn.PDUSpecific; }
            set
            {
                _pgn.PDUSpecific = value;
                NotifyPropertyChanged("PDUSpecific");
            }
        }

        public byte PDUFormat
        {
            get { return _pgn.PDUFormat; }
            set
            {
                _pgn.PDUFormat = value;
                NotifyPropertyChanged("PDUFormat");
            }
        }

        public byte Datapage
        {
            get { return _pgn.Datapage; }
            set
            {
                _pgn.Datapage = value;
                NotifyPropertyChanged("Datapage");
            }
        }

        public byte Reserved
        {
            get { return _pgn.Reserved; }
            set
            {
                _pgn.Reserved = value;
                NotifyPropertyChanged("Reserved");
            }
        }

        public string Name
        {
            get { return _PG.sName; }
            set
            {
                _PG.sName = value;
                NotifyPropertyChanged("Name");
            }
        }
        public ushort Length
        {
            get { return _PG.usLength; }
            set
            {
                _PG.usLength = value;
                NotifyPropertyChanged("Length");
            }
        }
        public string Description
        {
            get { return _PG.sDescription; }
            set
            {
                _PG.sDescription = value;
                NotifyPropertyChanged("Description");
            }
        }
        public byte Priority
        {
            get { return _PG.byPriority; }
            set
            {
                _PG.byPriority = value;
                NotifyPropertyChanged("Priority");
            }
        }
		#endregion

		#region IDataErrorIfo

		public string Error
        {
            get
            {
                // Reports the Name error first and checks the PGN only when the name is valid. The
                // result is empty when both checks pass.
                string error = this["Name"];

                if(string.IsNullOrEmpty(error))
                    error = this["PGN"];

				return error;
            }
		}

        /// <summary>
        /// Returns an error text for "Name" or "PGN" and an empty string for any other column name.
        /// </summary>
        public string this[string columnName]
        {
            get
			{
                if (columnName == "Name")
                {
                    if(string.IsNullOrEmpty(_PG.sName)) return Strings.ErrorEmptyText;
                }
				else if (columnName == "PGN")
                {
					// The group's Type is read below, so the group needs the current PGN number
					// first.
					_PG.uiPGN = _pgn.uiPgn;
                    // A remote device may not use a peer-to-peer group.
                    if(!_bLocalDevice && _PG.Type == ParameterGroup.PGType.P2P)
						return Strings.ErrorWrongPGTypeP2P;
					// A local device that does not transmit may not use a broadcast group.
					if (_bLocalDevice && !Tx && PG.Type == ParameterGroup.PGType.Broadcast)
                        return Strings.ErrorWrongPGTypeBroadcast;                
                }

                return string.Empty;
			}
		}
        #endregion
    }
}
