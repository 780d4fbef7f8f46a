/*
 * Creates, loads and saves the SDO list of one CANopen slave, set by the meta object given at
 * construction. Loading and saving each build a fresh SDOHelper from the slave's device object and
 * an EDSFileHelper. Loading wraps the helper's ODObjects as SDO instances; saving turns ISDOs back
 * into ODObjects, links jump targets and writes them to the configuration.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class SDOManager : ISDOManager
    {
        private IMetaObject _metaSlave;

        /// <summary>
        /// The constructor assigns through the MetaObject setter, so passing null or a
        /// non-CANopen-slave object makes construction throw.
        /// </summary>
        public SDOManager(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }

        public IMetaObject MetaObject
        {
            get
            {
                return _metaSlave;
            }
            set
            {
                // The same check guards later assignments, so _metaSlave only ever holds a CANopen
                // slave.
                if (value != null && CANHelper.IsCANopenSlave(value))
                {
                    _metaSlave = value;
                }
                else
                {
                    throw new ArgumentException("SlaveMetaObject is no valid CANopen slave device.");
                }
            }
        }

        public ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue)
        {
            // SDOs created without an explicit type default to DownloadWithoutCompare.
            return this.CreateSDO(uiIndex, usSubIndex, stName, DataType, stValue, SDOType.DownloadWithoutCompare);
        }

        public ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue, SDOType eType)
        {
            // Type is set through the SDO property, so passing SDOType.Comment also resets the
            // access rights.
            return new SDO() { Index = uiIndex, SubIndex = usSubIndex, Name = stName, DataType = DataType, Value = stValue, Type = eType };
        }

        public IList<ISDO> LoadSDOs()
        {
            var list = new LList<ISDO>();
            var deviceObject = DeviceObjectHelper.GetDeviceObject(MetaObject);
            //Load SDO list from ElreVia config
            var eds = new EDSFileHelper(MetaObject);
            var sdoHelper = new SDOHelper(deviceObject, eds);
            sdoHelper.LoadSDOFromConfig(true, false);
            // Each loaded ODObject is wrapped, not copied, so edits to the returned SDOs change
            // the helper's objects.
            list.AddRange(sdoHelper.SDOList.ConvertAll<SDO>(SDO.ODObjectToSDO));
            return list;
        }

        public void SaveSDOs(IList<ISDO> lSDOs)
        {
            // Saving needs a modifiable meta object; otherwise an ArgumentException is thrown and
            // nothing is written.
            if (MetaObject.IsToModify)
            {
                var deviceObject = DeviceObjectHelper.GetDeviceObject(MetaObject);
                var eds = new EDSFileHelper(MetaObject);
                var sdoHelper = new SDOHelper(deviceObject, eds);
                sdoHelper.SDOList = new List<ODObject>();
                foreach (ISDO sdo in lSDOs)
                {
                    // Any existing configured list is discarded; the saved list holds exactly the
                    // given SDOs, in the given order.
                    sdoHelper.SDOList.Add(SDO.SDOToODObject(sdo));
                }
                foreach (ODObject obj in sdoHelper.SDOList)
                {
                    // JumpToLine is a 1-based position in the saved list, and 0 means no jump. For
                    // example, with four SDOs, a value of 3 links to the third entry, while 0 or 5
                    // leaves ReferenceSDO unchanged.
                    if ((obj.uiJumpLine != 0) && (obj.uiJumpLine <= sdoHelper.SDOList.Count))
                    {
                        // SDO inputs contribute their own wrapped ODObjects, so this link is also
                        // set on the caller's objects.
                        obj.ReferenceSDO = sdoHelper.SDOList[(int)obj.uiJumpLine - 1];
                    }
                }
                sdoHelper.SaveSDOToConfig();
            }
            else
            {
                throw new ArgumentException("SlaveMetaObject is no modifiable CANopen slave device.");
            }
        }
    }
}
