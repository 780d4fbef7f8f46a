using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// stellt einen PDO dar
    /// </summary>
    public class PDO :ICloneable
    {
        #region Attributes
        /*PDO-Daten*/
        public PDOData pdodata;
        public List<PDOMapping> pdomapping = new List<PDOMapping>();

        public string stName; //Name des PDO
        public string stGenericCobID;
        public string stEDSCOBIDDefault;
        /// <summary>
        /// Index im Objektverzeichnis-Default.
        /// </summary>
        public uint uiPDOIndex;
        public string stDeviceName;
        public ushort usNodeId; //Node-ID of the device, the PDO belongs to
	
        /*Daten aus dem EDS-File des Device, das den PDO resultiert*/
        public AccessType eCOBIDAccess = AccessType.rw;
        public AccessType eInhibitTimeAccess = AccessType.rw;
        public AccessType eTransmissionTypeAccess = AccessType.rw;
        public AccessType eEventTimeAccess = AccessType.rw;
        public AccessType ePDOMappingAccessType = AccessType.rw;


        public bool bProcessByCANopenManager = true;
        /// <summary>
        /// Suggested COB-ID
        /// </summary>
        public uint uiSuggestedCobID;
        #endregion

        #region Properties
        /// <summary>
        /// returns the number of PDO-Mappings
        /// </summary>
        public uint uiNumberOfPdoMapping
        {
            get
            {                
                uint SomaBits = 0;
                if (pdomapping != null)
                {
                    // A null mapping list counts as zero mappings.
                    SomaBits = (uint)pdomapping.Count;
                }
                return SomaBits;
            }
        }


        /// <summary>
        /// returns if the PDO is COB-ID readonly 
        /// </summary>
        public bool IsCOBIDReadonly
        {
            // Both ro and const block editing; every other access type counts as writable.
            get { return ((eCOBIDAccess == AccessType.ro) || (eCOBIDAccess == AccessType.@const)); }
        }

        /// <summary>
        /// returns if the PDO is Inhibit Time readonly 
        /// </summary>
        public bool IsInhibitTimeReadonly
        {
            get { return ((eInhibitTimeAccess == AccessType.ro) || (eInhibitTimeAccess == AccessType.@const)); }
        }

        /// <summary>
        /// returns if the PDO is Transmission Type readonly 
        /// </summary>
        public bool IsTransmissionTypeReadonly
        {
            get { return ((eTransmissionTypeAccess == AccessType.ro) || (eTransmissionTypeAccess == AccessType.@const)); }
        }

        /// <summary>
        /// returns if the PDO is Event Time readonly 
        /// </summary>
        public bool IsEventTimeReadonly
        {
            get { return ((eEventTimeAccess == AccessType.ro) || (eEventTimeAccess == AccessType.@const)); }
        }


        /// <summary>
        /// returns if the PDO is PDO Mapping  readonly 
        /// </summary>
        public bool IsPDOMappingReadonly
        {
            get { return ((ePDOMappingAccessType == AccessType.ro) || (ePDOMappingAccessType == AccessType.@const)); }
        }
        #endregion

                /// <summary>
        /// vergleicht 2 PDOs anhand ihrer Indizes
        /// </summary>
        /// <returns>Vergleichsergebnis der uiPDOIndex-Werte, 0 falls ein PDO null ist</returns>
        public static int CompareByPDOIndex(PDO pdo1, PDO pdo2)
        {
            // A null on either side counts as equal, so nulls stay where a sort leaves them
            // instead of throwing.
            if (pdo1 != null && pdo2 != null)
                return pdo1.uiPDOIndex.CompareTo(pdo2.uiPDOIndex);
            return 0;
        }

        /// <summary>
        /// Bit-Laenge des PDOs (Bsp: 3 quer8 Variablen, PDOLength=24)
        /// </summary>
        public uint PDOBitLength
        {
            get
            {
                uint uiLength = 0;
                if (pdomapping != null && pdomapping.Count > 0)
                {
                    // Sums each mapped variable's bit length; a null or empty mapping list gives
                    // 0.
                    foreach (PDOMapping pdomap in pdomapping)
                        uiLength += pdomap.uiLength;
                }
                return uiLength;
            }
        }


        /// <summary>
        /// Byte-Laenge des PDOs, wenn nicht durch 8 teilbar - aufrunden
        /// </summary>
        public uint PDOLength
        {
            get
            {
                uint length = this.PDOBitLength;
                // Rounds up to whole bytes, e.g. 24 bits give 3 bytes and 25 bits give 4.
                length = length % 8 != 0 ? (length / 8) + 1 : length / 8;
                return length;
            }
        }


        /// <summary>
        /// Typ des PDOs
        /// </summary>
        public PDOType Type
        {
            get
            {
                // Indices below 0x1800 count as receive PDOs and everything from 0x1800 up as
                // transmit, e.g. 0x1400 is RECEIVE and 0x1A00 is TRANSMIT.
                return this.uiPDOIndex < 0x1800 ? PDOType.RECEIVE : PDOType.TRANSMIT;
            }
        }


        /// <summary>
        /// gibt an, ob der PDO aktiv ist - er enthält das Bit-Flag
        /// entsprechend
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Bit 31 set means the PDO is disabled. Unlike the setter, this reads pdodata
                // without a null check, so it throws when pdodata is null.
                return ((pdodata.uiCobID & 0x80000000) ==0);
            }
            set
            {
                if (pdodata != null)
                {
                    if ( value)
                        pdodata.uiCobID &= 0x7fffffff;
                    else
                        pdodata.uiCobID |= 0x80000000;
                }
            }
        }


        /// <summary>
        /// gibt an, ob der PDO RTR-Fähig ist - er enthält das Bit-Flag entsprechend
        /// </summary>
        public bool RTR
        {
            get
            {
                // Bit 30 set means no remote request is allowed, so RTR is true only while the bit
                // is clear.
                return ((pdodata.uiCobID & 0x40000000) == 0);
            }
            set
            {
                if (value)
                    pdodata.uiCobID &= 0xbfffffff;
                else
                    pdodata.uiCobID |= 0x40000000;
            }
        }



        /// <summary>
        /// COB-ID des Objekts - log ANDierung mit 0x1fffffff
        /// </summary>
        public uint COBID
        {
            // Only the low 29 bits are the identifier, so an extended 29-bit ID survives; bits 29
            // to 31 hold the flags and are masked out here.
            get { return pdodata.uiCobID & 0x1fffffff; }
            set 
            { 
                // Clears the identifier but keeps the top three flag bits (enabled, RTR, bit 29),
                // so setting a new ID never re-enables or disables the PDO.
                this.pdodata.uiCobID &= 0xe0000000;
                this.pdodata.uiCobID |= (value & 0x1fffffff); 
            }
        }

        #region ICloneable Members

        /// <returns>Kopie des PDO mit kopierten PDO-Daten und Mappings</returns>
        public object Clone()
        {
            // MemberwiseClone shares the reference fields, so pdodata and the mapping list are
            // replaced below; otherwise changes to the copy would reach the original.
            PDO clone = this.MemberwiseClone() as PDO;
            if (this.pdodata != null && clone != null)
                clone.pdodata = this.pdodata.Clone() as PDOData;
            if (this.pdomapping != null && clone != null)
            {
                // A new list with cloned entries, so adding, removing or editing a mapping on the
                // clone leaves the original unchanged.
                clone.pdomapping = new List<PDOMapping>();
                this.pdomapping.ForEach(delegate(PDOMapping item)
                {
                    clone.pdomapping.Add(item.Clone() as PDOMapping);
                });

            }
            return clone;
        }
        #endregion
    }
}
