/*
 * Gives typed access to the editor's localized texts. The ResourceManager for the embedded Strings
 * resources is created on first use and cached, and every property looks up its key again with the
 * current Culture. No text is cached per property, so setting Culture changes the language of all
 * later reads.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// The editor's texts, from Strings.resx.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; all properties share this one instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Every property reads through this getter rather than the field, so the manager exists
        /// before any GetString call.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the namespace-qualified name of this assembly's
                    // embedded resources. If the neutral resources cannot be found, GetString
                    // throws MissingManifestResourceException instead of returning null.
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorCANbusDevice.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, which makes GetString use the current UI culture. A set value applies
        /// to every property of the class and to all threads.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its key as a string literal equal to the property name. The two are
        /// independent, so renaming one does not rename the other, and the resx entry must carry
        /// the literal exactly as written.
        /// </summary>
        internal static string AllSubObjectsDeleteQuestion
        {
            // GetString returns null when the key exists in no culture along the fallback chain,
            // so a missing text yields null rather than an exception.
            get { return ResourceManager.GetString("AllSubObjectsDeleteQuestion", Culture); }
        }

        /// <summary>
        /// The lookup falls back from the given culture to its parent cultures and then to the
        /// neutral resources, so a text missing from one translation still returns the neutral
        /// text.
        /// </summary>
        internal static string ApplyToAll
        {
            get { return ResourceManager.GetString("ApplyToAll", Culture); }
        }

        /// <summary>
        /// COBID1Tooltip and COBID2Tooltip are separate keys; the digit is part of each name.
        /// </summary>
        internal static string COBID1Tooltip
        {
            get { return ResourceManager.GetString("COBID1Tooltip", Culture); }
        }

        internal static string COBID2Tooltip
        {
            get { return ResourceManager.GetString("COBID2Tooltip", Culture); }
        }

        internal static string CategoryAccess
        {
            get { return ResourceManager.GetString("CategoryAccess", Culture); }
        }

        internal static string CategoryAddress
        {
            get { return ResourceManager.GetString("CategoryAddress", Culture); }
        }

        internal static string CategoryGeneral
        {
            get { return ResourceManager.GetString("CategoryGeneral", Culture); }
        }

        internal static string CategoryType
        {
            get { return ResourceManager.GetString("CategoryType", Culture); }
        }

        internal static string CategoryValue
        {
            get { return ResourceManager.GetString("CategoryValue", Culture); }
        }

        /// <summary>
        /// GetString throws InvalidOperationException when the entry under a key is not a string,
        /// so every key here must hold text in the resx.
        /// </summary>
        internal static string CompileInvalidDatatype
        {
            get { return ResourceManager.GetString("CompileInvalidDatatype", Culture); }
        }

        internal static string CompileInvalidMapping
        {
            get { return ResourceManager.GetString("CompileInvalidMapping", Culture); }
        }

        internal static string CompileObjectHead
        {
            get { return ResourceManager.GetString("CompileObjectHead", Culture); }
        }

        internal static string CompilePDOHead
        {
            get { return ResourceManager.GetString("CompilePDOHead", Culture); }
        }

        /// <summary>
        /// Key lookups are case-sensitive unless IgnoreCase is set on the manager, which this class
        /// never does. Each key must therefore match the resx casing letter for letter.
        /// </summary>
        internal static string CompilePDOUnkownMappingObject
        {
            get { return ResourceManager.GetString("CompilePDOUnkownMappingObject", Culture); }
        }

        internal static string CompilePDOWrongLength
        {
            get { return ResourceManager.GetString("CompilePDOWrongLength", Culture); }
        }

        internal static string CompilePDOWrongMappingGranularity
        {
            get { return ResourceManager.GetString("CompilePDOWrongMappingGranularity", Culture); }
        }

        internal static string CompileSubObjectHead
        {
            get { return ResourceManager.GetString("CompileSubObjectHead", Culture); }
        }

        internal static string ConfigDowngrade
        {
            get { return ResourceManager.GetString("ConfigDowngrade", Culture); }
        }

        internal static string ConfigurationOK
        {
            get { return ResourceManager.GetString("ConfigurationOK", Culture); }
        }

        internal static string DataObjectNotSet
        {
            get { return ResourceManager.GetString("DataObjectNotSet", Culture); }
        }

        internal static string DeleteData
        {
            get { return ResourceManager.GetString("DeleteData", Culture); }
        }

        /// <summary>
        /// Reading any property first triggers creation of the shared manager. Later lookups reuse
        /// the resource sets the manager has already loaded for each culture.
        /// </summary>
        internal static string EDSImportObjectSkipped
        {
            get { return ResourceManager.GetString("EDSImportObjectSkipped", Culture); }
        }

        internal static string EdsInstallError
        {
            get { return ResourceManager.GetString("EdsInstallError", Culture); }
        }

        /// <summary>
        /// A missing neutral resource file surfaces as MissingManifestResourceException on the
        /// first lookup of any key, not when the class is first touched.
        /// </summary>
        internal static string EdsOverwriteError
        {
            get { return ResourceManager.GetString("EdsOverwriteError", Culture); }
        }

        internal static string ErrorNameAlreadyDefined
        {
            get { return ResourceManager.GetString("ErrorNameAlreadyDefined", Culture); }
        }

        internal static string ErrorNotIdentfier
        {
            get { return ResourceManager.GetString("ErrorNotIdentfier", Culture); }
        }

        internal static string GeneralConfigPage
        {
            get { return ResourceManager.GetString("GeneralConfigPage", Culture); }
        }

        internal static string IndexAlreadyInUse
        {
            get { return ResourceManager.GetString("IndexAlreadyInUse", Culture); }
        }

        internal static string InvalidValue
        {
            get { return ResourceManager.GetString("InvalidValue", Culture); }
        }

        internal static string InvertedDataObject
        {
            get { return ResourceManager.GetString("InvertedDataObject", Culture); }
        }

        internal static string IoRangeInputsDefault
        {
            get { return ResourceManager.GetString("IoRangeInputsDefault", Culture); }
        }

        internal static string IoRangeOutputsDefault
        {
            get { return ResourceManager.GetString("IoRangeOutputsDefault", Culture); }
        }

        internal static string IoRangeWarning
        {
            get { return ResourceManager.GetString("IoRangeWarning", Culture); }
        }

        internal static string MandatoryObjectWarning
        {
            get { return ResourceManager.GetString("MandatoryObjectWarning", Culture); }
        }

        internal static string MissingMappedObjects
        {
            get { return ResourceManager.GetString("MissingMappedObjects", Culture); }
        }

        internal static string NoInverseDataObject
        {
            get { return ResourceManager.GetString("NoInverseDataObject", Culture); }
        }

        internal static string NoMappingObjectSet
        {
            get { return ResourceManager.GetString("NoMappingObjectSet", Culture); }
        }

        internal static string NoMappingOnComObjects
        {
            get { return ResourceManager.GetString("NoMappingOnComObjects", Culture); }
        }

        internal static string NoMappingPossible
        {
            get { return ResourceManager.GetString("NoMappingPossible", Culture); }
        }

        internal static string NoPlainDataObject
        {
            get { return ResourceManager.GetString("NoPlainDataObject", Culture); }
        }

        internal static string NoSafetyDatatypes
        {
            get { return ResourceManager.GetString("NoSafetyDatatypes", Culture); }
        }

        internal static string ODAccessType
        {
            get { return ResourceManager.GetString("ODAccessType", Culture); }
        }

        internal static string ODDatatype
        {
            get { return ResourceManager.GetString("ODDatatype", Culture); }
        }

        internal static string ODDefaultValue
        {
            get { return ResourceManager.GetString("ODDefaultValue", Culture); }
        }

        internal static string ODIndex
        {
            get { return ResourceManager.GetString("ODIndex", Culture); }
        }

        internal static string ODName
        {
            get { return ResourceManager.GetString("ODName", Culture); }
        }

        internal static string ODObjectType
        {
            get { return ResourceManager.GetString("ODObjectType", Culture); }
        }

        internal static string ODRefuseRead
        {
            get { return ResourceManager.GetString("ODRefuseRead", Culture); }
        }

        internal static string ODRefuseWrite
        {
            get { return ResourceManager.GetString("ODRefuseWrite", Culture); }
        }

        internal static string ODSubIndex
        {
            get { return ResourceManager.GetString("ODSubIndex", Culture); }
        }

        /// <summary>
        /// The OD keys come in two forms, such as ODIndex and OD_HighLimit; the underscore is part
        /// of the key and must appear in the resx name.
        /// </summary>
        internal static string OD_HighLimit
        {
            get { return ResourceManager.GetString("OD_HighLimit", Culture); }
        }

        internal static string OD_LowLimit
        {
            get { return ResourceManager.GetString("OD_LowLimit", Culture); }
        }

        internal static string OD_Mappable
        {
            get { return ResourceManager.GetString("OD_Mappable", Culture); }
        }

        internal static string ObjectAlreadyExists
        {
            get { return ResourceManager.GetString("ObjectAlreadyExists", Culture); }
        }

        internal static string ObjectDictionaryPage
        {
            get { return ResourceManager.GetString("ObjectDictionaryPage", Culture); }
        }

        internal static string ObjectIndexTooHigh
        {
            get { return ResourceManager.GetString("ObjectIndexTooHigh", Culture); }
        }

        internal static string ObjectReplacingQuestion
        {
            get { return ResourceManager.GetString("ObjectReplacingQuestion", Culture); }
        }

        internal static string PDOPageName
        {
            get { return ResourceManager.GetString("PDOPageName", Culture); }
        }

        /// <summary>
        /// Texts are returned exactly as stored. Nothing here trims, formats or caches them, so any
        /// formatting is up to the caller.
        /// </summary>
        internal static string PDOToolTip
        {
            get { return ResourceManager.GetString("PDOToolTip", Culture); }
        }

        internal static string PlainDataObject
        {
            get { return ResourceManager.GetString("PlainDataObject", Culture); }
        }

        internal static string ReallyDeleteQuestion
        {
            get { return ResourceManager.GetString("ReallyDeleteQuestion", Culture); }
        }

        internal static string RxSRDOToolTip
        {
            get { return ResourceManager.GetString("RxSRDOToolTip", Culture); }
        }

        internal static string SDORangeWarning
        {
            get { return ResourceManager.GetString("SDORangeWarning", Culture); }
        }

        internal static string SRDOMappingDatatypeMismatch
        {
            get { return ResourceManager.GetString("SRDOMappingDatatypeMismatch", Culture); }
        }

        internal static string SRDOMappingLengthMismatch
        {
            get { return ResourceManager.GetString("SRDOMappingLengthMismatch", Culture); }
        }

        internal static string SRDOMappingSameObjects
        {
            get { return ResourceManager.GetString("SRDOMappingSameObjects", Culture); }
        }

        internal static string SRDOMappingTooLarge
        {
            get { return ResourceManager.GetString("SRDOMappingTooLarge", Culture); }
        }

        internal static string SRDOPageName
        {
            get { return ResourceManager.GetString("SRDOPageName", Culture); }
        }

        /// <summary>
        /// Every read is a new lookup, so texts fetched at different times can differ if Culture
        /// changed between them.
        /// </summary>
        internal static string SRDO_ColumnBitLength
        {
            get { return ResourceManager.GetString("SRDO_ColumnBitLength", Culture); }
        }

        internal static string SRDO_ColumnInverseObject
        {
            get { return ResourceManager.GetString("SRDO_ColumnInverseObject", Culture); }
        }

        internal static string SRDO_ColumnName
        {
            get { return ResourceManager.GetString("SRDO_ColumnName", Culture); }
        }

        internal static string SRDO_ColumnObject
        {
            get { return ResourceManager.GetString("SRDO_ColumnObject", Culture); }
        }

        internal static string SRDO_ColumnType
        {
            get { return ResourceManager.GetString("SRDO_ColumnType", Culture); }
        }

        /// <summary>
        /// SafeIoRangeInputsDefault and IoRangeInputsDefault are distinct keys, and neither falls
        /// back to the other.
        /// </summary>
        internal static string SafeIoRangeInputsDefault
        {
            get { return ResourceManager.GetString("SafeIoRangeInputsDefault", Culture); }
        }

        internal static string SafeIoRangeOutputsDefault
        {
            get { return ResourceManager.GetString("SafeIoRangeOutputsDefault", Culture); }
        }

        /// <summary>
        /// SdoRangeDefault and SDORangeWarning differ in the casing of SDO. Because lookups are
        /// case-sensitive, each matches only its own resx entry.
        /// </summary>
        internal static string SdoRangeDefault
        {
            get { return ResourceManager.GetString("SdoRangeDefault", Culture); }
        }

        internal static string SelectSRDOMappingDialogName
        {
            get { return ResourceManager.GetString("SelectSRDOMappingDialogName", Culture); }
        }

        internal static string SubIndexCount
        {
            get { return ResourceManager.GetString("SubIndexCount", Culture); }
        }

        internal static string SubIndexTooHigh
        {
            get { return ResourceManager.GetString("SubIndexTooHigh", Culture); }
        }

        /// <summary>
        /// The TransmissionType keys contain digits and underscores, as in TransmissionType1_240.
        /// Each name is one opaque key, not a pattern that the class expands.
        /// </summary>
        internal static string TransmissionType0
        {
            get { return ResourceManager.GetString("TransmissionType0", Culture); }
        }

        internal static string TransmissionType1_240
        {
            get { return ResourceManager.GetString("TransmissionType1_240", Culture); }
        }

        internal static string TransmissionType252
        {
            get { return ResourceManager.GetString("TransmissionType252", Culture); }
        }

        internal static string TransmissionType253
        {
            get { return ResourceManager.GetString("TransmissionType253", Culture); }
        }

        internal static string TransmissionType254
        {
            get { return ResourceManager.GetString("TransmissionType254", Culture); }
        }

        internal static string TransmissionType255
        {
            get { return ResourceManager.GetString("TransmissionType255", Culture); }
        }

        internal static string TransmissionType_CyclicSynchronous
        {
            get { return ResourceManager.GetString("TransmissionType_CyclicSynchronous", Culture); }
        }

        /// <summary>
        /// The Treetable keys are read one by one; this class has no lookup by index or by prefix.
        /// </summary>
        internal static string TreetableColumnCount
        {
            get { return ResourceManager.GetString("TreetableColumnCount", Culture); }
        }

        internal static string TreetableColumnDatatype
        {
            get { return ResourceManager.GetString("TreetableColumnDatatype", Culture); }
        }

        internal static string TreetableColumnForceNewPdo
        {
            get { return ResourceManager.GetString("TreetableColumnForceNewPdo", Culture); }
        }

        internal static string TreetableColumnForceNewSRDO
        {
            get { return ResourceManager.GetString("TreetableColumnForceNewSRDO", Culture); }
        }

        internal static string TreetableColumnIndex
        {
            get { return ResourceManager.GetString("TreetableColumnIndex", Culture); }
        }

        internal static string TreetableColumnRangeName
        {
            get { return ResourceManager.GetString("TreetableColumnRangeName", Culture); }
        }

        internal static string TxSRDOToolTip
        {
            get { return ResourceManager.GetString("TxSRDOToolTip", Culture); }
        }

        /// <summary>
        /// When a culture's satellite assembly is absent, the lookup uses the neutral texts of the
        /// main assembly instead of failing.
        /// </summary>
        internal static string UnknownDevice
        {
            get { return ResourceManager.GetString("UnknownDevice", Culture); }
        }

        internal static string VariableMapping
        {
            get { return ResourceManager.GetString("VariableMapping", Culture); }
        }

        internal static string WarningCobIDOutsideRange
        {
            get { return ResourceManager.GetString("WarningCobIDOutsideRange", Culture); }
        }

        internal static string WarningImportEDSFile
        {
            get { return ResourceManager.GetString("WarningImportEDSFile", Culture); }
        }

        internal static string WarningWrongEventTime
        {
            get { return ResourceManager.GetString("WarningWrongEventTime", Culture); }
        }

        /// <summary>
        /// A new text needs both a resx entry and a property in this same form, with the literal
        /// equal to the entry's name.
        /// </summary>
        internal static string WarningWrongInhibitTime
        {
            get { return ResourceManager.GetString("WarningWrongInhibitTime", Culture); }
        }
    }
}
