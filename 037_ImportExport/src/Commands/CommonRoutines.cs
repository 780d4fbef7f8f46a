/*
 * Converts a project's device bindings, POUs and GVLs to and from one semicolon-delimited text,
 * where each block opens with a '#'-prefixed header row that names its table and columns. Export
 * reads the exportable bindings below the chosen objects into one DataTable per table name. It
 * sorts and writes those tables, then appends signature text for each eligible POU and GVL. Import
 * cuts the POU and GVL blocks out of the text and parses the rest into DataTables through
 * CsvFileReader. It creates or updates non-indexed devices before indexed mappings, saves every
 * collected binding in one call, and then imports the POU and GVL blocks, creating folders as
 * needed. The whole import is one compound undo action; on any failure the catch closes that
 * action and drops or undoes it through the undo manager and the ActionPerformed handler.
 */
#define CODE_ANALYSIS

namespace ImportExport.Commands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using CodeBase;
    using CodeBase.Extensions;
    using CodeBase.Guids;
    using CodeBase.Helper;
    using CodeBaseUI.Grid;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Messages;
    using DeviceBinding.ParameterBinding;
    using ImportExport.Attributes;
    using Protocols.PreventModification;
    using AP = ImportExport.AP;
    using Strings = ImportExport.Strings;

    /// <summary>  
    /// Class that implements the common routines in the plugin.  
    /// </summary>  
    public class CommonRoutines
    {
        /// <summary>  
        /// Defines the delimiter that separates the columns.  
        /// </summary>  
        public const string Delimiter = ";";

        /// <summary>  
        /// Defines the identifier of a column header row.  
        /// </summary>  
        public const string ColumnRowIdentifier = "#";

        /// <summary>
        /// A single quote character. Export wraps string values in it and first doubles every
        /// embedded one into TwoDoubleQuote, so a value a"b is written as "a""b", and CsvFileReader
        /// turns it back into a"b.
        /// </summary>
        public const string OneDoubleQuote = "\"";

        /// <summary>
        /// The escaped form of a quote inside a quoted field. CsvFileReader reduces it to one
        /// quote, and it also appends it to any line that ends with the delimiter, so that the
        /// empty last field is still read as a value.
        /// </summary>
        public const string TwoDoubleQuote = "\"\"";

        /// <summary>
        /// Header name of program blocks. It is one of the eight POU and GVL table names that
        /// Import compares against, so rows of those tables never reach CreateDeviceIndexed even
        /// when a binding type shares the name.
        /// </summary>
        public const string PouColumn = "PROGRAM";

        /// <summary>  
        /// Defines the parent column name.  
        /// </summary>  
        private const string ParentColumnName = "Parent";

        /// <summary>  
        /// Defines the connector column name.  
        /// </summary>  
        private const string ConnectorColumnName = "Connector";

        /// <summary>  
        /// Defines the line number column name.  
        /// </summary>  
        private const string LineNumberColumnName = "LineNumber";

        /// <summary>  
        /// Defines the device name column index.  
        /// </summary>  
        private const int DeviceNameColumnIndex = 1;

        /// <summary>  
        /// Defines an action description.  
        /// </summary>  
        private const string ActionDescription = "Import...";

        /// <summary>  
        /// Defines the Gvl column index,  
        /// </summary>  
        private const string GvlColumn = "GVL";

        /// <summary>  
        /// Defines the Function Column.  
        /// </summary>  
        private const string FunctionColumn = "FUNCTION";

        /// <summary>  
        /// Defines the Function Block Column.  
        /// </summary>  
        private const string FunctionBlockColumn = "FUNCTION_BLOCK";

        /// <summary>  
        /// Defines the Gvl Variables Column.  
        /// </summary>  
        private const string GvlVariablesColumn = "GVL_Variables";

        /// <summary>  
        /// Defines the Function Block Variables Column.  
        /// </summary>  
        private const string FunctionBlockVariablesColumn = "FUNCTION_BLOCK_Variables";

        /// <summary>  
        /// Defines the Function Variables Column.  
        /// </summary>  
        private const string FunctionVariablesColumn = "FUNCTION_Variables";

        /// <summary>  
        /// Defines the Pou Variables Column.  
        /// </summary>  
        private const string PouVariablesColumn = "PROGRAM_Variables";

        /// <summary>  
        /// Defines a dictionary of mappings counter.  
        /// </summary>  
        private readonly IDictionary<string, int> _objectMappingCount;

        /// <summary>  
        /// Defines the project handle.  
        /// </summary>  
        private int _projectHandle;

        /// <summary>  
        /// Defines the undo manager.  
        /// </summary>  
        private IUndoManager3 _undoManager;

        /// <summary>  
        /// Defines a list of objects data table.  
        /// </summary>  
        private List<DataTable> _dataTableList;

        /// <summary>  
        /// Defines a list of devices bindings loaded.  
        /// </summary>  
        private List<IDeviceBinding> _deviceBindings;

        /// <summary>  
        /// Defines if the process should be aborted.  
        /// </summary>  
        private bool _isAborting;

        /// <summary>  
        /// Initializes a new instance of the <see cref="CommonRoutines"/> class.  
        /// </summary>  
        public CommonRoutines()
        {
            // Keys are the device name joined by an underscore to the binding type name. Each
            // value is the last index given to an indexed mapping of that pair, so numbering
            // starts again from zero only on a new instance.
            _objectMappingCount = new Dictionary<string, int>();
            // Holds one DataTable per table name. Export builds the tables from bindings, Import
            // builds them from header rows, and GetSubObject and CreateDevice search them by
            // Parent and Connector; nothing in this class empties the list.
            _dataTableList = new List<DataTable>();
            // Collects every binding whose properties were set during import. SaveDevices receives
            // the whole list at once near the end, and an empty list is what triggers the
            // no-content message.
            _deviceBindings = new List<IDeviceBinding>();
        }

        /// <summary>  
        /// Determines if the menu export is enable.  
        /// </summary>  
        /// <param name="project">The project.</param>  
        /// <returns>True if menu export is enable.</returns>  
        public static bool IsExportMenuEnable(IProject project)
        {
            // Exactly one selected node is required; with no selection or with several nodes the
            // export menu stays disabled.
            if (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1 && project.SelectedSVNodes[0] != null)
            {
                ISVNode selSvNodes = project.SelectedSVNodes[0];
                // A node whose own binding types carry the DeviceExportable attribute enables
                // export at once, before any connector check is made.
                if (HasDeviceExportableAttribute(selSvNodes.ProjectHandle, selSvNodes.ObjectGuid))
                {
                    return true;
                }

                IMetaObject device = AP.Deps.ObjectMgr.GetObjectToRead(selSvNodes.ProjectHandle, selSvNodes.ObjectGuid);
                // Otherwise export is offered only from an explicit connector. Its parent device
                // must have an exportable binding, and at least one object anywhere below the
                // connector must have one too.
                bool isConnector = device.Object is IExplicitConnector;
                if (isConnector)
                {
                    bool availableExportObject = false;
                    // Bindings are loaded from the connector's parent device through the shared
                    // adapter; one binding type with the attribute is enough to continue to the
                    // descendants.
                    IEnumerable<IDeviceBinding> deviceParents = ExportableDeviceAdapter.Instance.LoadDevices(selSvNodes.ProjectHandle, selSvNodes.Parent.ObjectGuid);
                    foreach (IDeviceBinding deviceBinding in deviceParents)
                    {
                        Type deviceBindingType = deviceBinding.GetType();
                        bool hasExportableAttribute = GetDeviceExportableAttribute(deviceBindingType) != null;
                        if (hasExportableAttribute)
                        {
                            availableExportObject = true;
                            break;
                        }
                    }

                    if (availableExportObject)
                    {
                        ////Has a valid parent, then is necessary to verify the subObjects  
                        IMetaObjectStub mos = AP.Deps.ObjectMgr.GetMetaObjectStub(selSvNodes.ProjectHandle, selSvNodes.ObjectGuid);
                        // GetSubObjectGuids walks the whole subtree below the connector
                        // depth-first, so a device nested several levels down still enables the
                        // menu, and the loop returns at the first exportable binding it meets.
                        foreach (Guid subObjectGuid in GetSubObjectGuids(selSvNodes.ProjectHandle, mos.SubObjectGuids))
                        {
                            IEnumerable<IDeviceBinding> deviceParents2 = ExportableDeviceAdapter.Instance.LoadDevices(selSvNodes.ProjectHandle, subObjectGuid);
                            foreach (IDeviceBinding deviceBinding in deviceParents2)
                            {
                                Type deviceBindingType = deviceBinding.GetType();
                                bool hasExportableAttribute = GetDeviceExportableAttribute(deviceBindingType) != null;
                                if (hasExportableAttribute)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the node is not exportable itself and is either not a connector or is a
            // connector without an exportable parent and descendant.
            return false;
        }

        /// <summary>  
        /// Determines if the menu import is enable.  
        /// </summary>  
        /// <param name="project">The project.</param>  
        /// <returns>True if menu import is enable.</returns>  
        public static bool IsImportMenuEnable(IProject project)
        {
            // Unlike export, import checks a single object: the parent device when the selection
            // is a connector, otherwise the selected node itself.
            if (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1 && project.SelectedSVNodes[0] != null)
            {
                ISVNode selSvNodes = project.SelectedSVNodes[0];
                IMetaObject device = AP.Deps.ObjectMgr.GetObjectToRead(selSvNodes.ProjectHandle, selSvNodes.ObjectGuid);
                bool isConnector = device.Object is IExplicitConnector;
                // Example: selecting a connector under device A checks A's binding types, so
                // import is offered from that connector whenever A has an exportable binding type.
                Guid selectedGuid = isConnector ? selSvNodes.Parent.ObjectGuid : selSvNodes.ObjectGuid;
                if (HasDeviceExportableAttribute(selSvNodes.ProjectHandle, selectedGuid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>  
        /// Verify if the objects metaObjectStub is the pid retain GVL.  
        /// </summary>  
        /// <param name="mos">The metaobject stub of the object.</param>  
        /// <returns>true if the object is a pid retain GVL.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static bool IsPidRetainGVL(IMetaObjectStub mos)
        {
            // Both conditions must hold: the stub's type is assignable to IGVLObject and its name
            // is exactly PidRetainGVL. The string comparison is ordinal and case-sensitive, so
            // pidretaingvl does not match; export and the POU/GVL import both leave this GVL out.
            return typeof(IGVLObject).IsAssignableFrom(mos.ObjectType) && mos.Name.Equals("PidRetainGVL");
        }

        /// <summary>  
        /// Returns the sub objects guids of an object.  
        /// </summary>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="objectGuids">The object guids to search for subobjects guids.</param>  
        /// <returns>The subobjects guids of an object.</returns>  
        public static IEnumerable<Guid> GetSubObjectGuids(int projectHandle, IEnumerable<Guid> objectGuids)
        {
            // Lazy iterator: stubs are read only while the caller enumerates, so
            // IsExportMenuEnable stops reading as soon as it finds a match.
            foreach (Guid objectGuid in objectGuids)
            {
                IMetaObjectStub metaObjectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                // Each guid is yielded before its children, giving pre-order depth-first output.
                // For A with children B and C, where B has child D, the sequence is A, B, D, C.
                yield return objectGuid;

                foreach (Guid subObjectGuid in GetSubObjectGuids(projectHandle, metaObjectStub.SubObjectGuids))
                {
                    yield return subObjectGuid;
                }
            }
        }

        /// <summary>  
        /// Method to search the parent foldersList to determine if it is necessary to export.  
        /// </summary>  
        /// <param name="folder">The current folder.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="folderList">The folderList.</param>  
        /// <returns>All the folder form tree of project's structure.</returns>  
        public static string GetFolderOfPOUandGvl(IPSNode folder, int projectHandle, string folderList)
        {
            // Builds the backslash path of the folders above a node, from the top down. A node
            // without any parent yields an empty string.
            if (folder.ParentNode == null)
            {
                return string.Empty;
            }

            // Recursion continues only while the parent is a folder. The first parent that is not
            // a folder ends the chain and hands back folderList unchanged, which every caller
            // passes in as empty.
            if (folder.ParentNode.IsFolder)
            {
                IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                // The parent is looked up again in the project structure so that its own parent
                // can be followed on the next level.
                IPSNode psNode = ps.FindNode(folder.ParentNode.ObjectGuid, true);
                string folderName = GetFolderOfPOUandGvl(psNode, projectHandle, folderList);

                // Example: object X in folder B, with B in folder A and A under a non-folder node.
                // A's level returns empty, B's level gives \A, and X's level gives \A\B. The path
                // starts with a backslash and has no trailing one.
                folderList = folderName + "\\" + folder.ParentNode?.ToString();
            }

            return folderList;
        }

        /// <summary>  
        /// Export the objects.  
        /// </summary>  
        /// <param name="deviceAdapter">The device adapter.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="objectGuids">The object guids.</param>  
        /// <returns>The converted string to CSV.</returns>  
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
        public string Export(IDeviceAdapter deviceAdapter, int projectHandle, IEnumerable<Guid> objectGuids)
        {
            // Runs in two halves. First the device bindings are gathered into DataTables keyed by
            // the attribute's table name. Then every eligible POU and GVL of the project is
            // rendered through SignatureRoutines, and both halves are joined into one string.
            IEnumerable<IDeviceBinding> devices = deviceAdapter.LoadDevices(projectHandle, objectGuids);
            // The progress display cannot be aborted by the user; Finish closes it just before the
            // text is returned.
            IProgressCallback progressCallback = AP.Deps.Engine.StartLengthyOperation();
            progressCallback.Abortable = false;

            // devices.Count() enumerates the binding sequence once to get the total, and the
            // foreach below enumerates it again.
            progressCallback.NextTask(Strings.ProgressBar_ReadingDevice, devices.Count(), string.Empty);
            foreach (IDeviceBinding deviceBindingDevice in devices)
            {
                progressCallback.TaskProgress(deviceBindingDevice.MetaObject.Name);
                Type deviceBindingType = deviceBindingDevice.GetType();
                // Binding types without the DeviceExportable attribute are skipped entirely and
                // contribute no table.
                DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindingType);
                if (deviceExportableAttribute != null)
                {
                    IMetaObject metaObject = deviceBindingDevice.MetaObject;
                    // Only objects for which RedundancyHelper.IsPrimaryCpu returns true are
                    // exported; any other object produces no row.
                    if (RedundancyHelper.IsPrimaryCpu(metaObject.ProjectHandle, metaObject.ObjectGuid))
                    {
                        IMetaObject parent = AP.Deps.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);

                        string parentName = string.Empty;
                        string connectorName = string.Empty;
                        bool isDeviceIndexed = deviceBindingDevice is IDeviceIndexed;
                        // When the parent is an explicit connector, Parent holds the device above
                        // that connector and Connector holds the connector's name. Otherwise
                        // Parent is the direct parent, and Connector is set only when the exported
                        // object is itself a connector.
                        if (parent.Object is IExplicitConnector)
                        {
                            // Names are wrapped in quotes, so a name that contains the delimiter
                            // survives the semicolon join at the end.
                            connectorName = GetTextWithDoubleQuote(parent.Name);
                            IMetaObjectStub iMetaObjectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ParentObjectGuid);
                            parentName = GetTextWithDoubleQuote(iMetaObjectStub.Name);
                        }
                        else
                        {
                            parentName = GetTextWithDoubleQuote(parent.Name);
                            if (metaObject.Object is IExplicitConnector)
                            {
                                connectorName = GetTextWithDoubleQuote(metaObject.Name);
                            }
                        }

                        string dataTableName = deviceExportableAttribute.TableName;
                        // One table is shared by all bindings with the same table name. The first
                        // binding creates it and fixes its columns; later bindings only add rows
                        // and extra data columns.
                        bool isNewDataTable = !_dataTableList.Exists(table => table.TableName == dataTableName);
                        DataTable dataTable = isNewDataTable ? new DataTable() : _dataTableList.Where(table => table.TableName == dataTableName).First();
                        if (isNewDataTable)
                        {
                            dataTable.TableName = dataTableName;
                            // The first column is named after the table and holds the object name.
                            // On import the reader adds LineNumber in front of it, which is why
                            // the device name is then found at index 1.
                            dataTable.Columns.Add(dataTableName);
                            // The invariant locale keeps the Compute call and the row sort at the
                            // end independent of the user's culture.
                            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;

                            // Parent and Connector columns are added for non-indexed bindings, and
                            // for indexed ones only when the exported object is a connector.
                            // Because this happens only at creation, the first binding of a table
                            // decides whether the table has those columns.
                            if (!isDeviceIndexed || metaObject.Object is IExplicitConnector)
                            {
                                dataTable.Columns.Add(ParentColumnName);
                                dataTable.Columns.Add(ConnectorColumnName);
                            }
                        }

                        Dictionary<string, object> dictproperties = new Dictionary<string, object>();
                        // Public instance properties marked Exportable become columns in
                        // reflection order. Columns are added only while the table is new, so
                        // every binding of one table must expose the same exportable properties,
                        // or the row assignment below fails on a missing column.
                        foreach (PropertyInfo propertyInfo in deviceBindingType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                        {
                            bool hasExportableAttribute = propertyInfo.GetCustomAttributes(typeof(ExportableAttribute), true).Length > 0;
                            // EnableEvents is left out of the Iec104ServerClient table only; in
                            // every other table the property is exported when it is marked.
                            bool canBeExported = hasExportableAttribute && ((dataTableName != "Iec104ServerClient") || (propertyInfo.Name != "EnableEvents"));
                            if (canBeExported)
                            {
                                if (isNewDataTable)
                                {
                                    dataTable.Columns.Add(propertyInfo.Name);
                                }

                                object value = propertyInfo.GetValue(deviceBindingDevice, null);
                                // A string sequence becomes one quoted field with its items joined
                                // by a comma and a space: items x and y give "x, y", and an empty
                                // sequence gives two quotes. Import later splits this text on
                                // commas and trims each item.
                                if (propertyInfo.PropertyType == typeof(IEnumerable<string>))
                                {
                                    string text = "\"";
                                    IEnumerable<string> iEnumerable = value as IEnumerable<string>;
                                    if (iEnumerable.Any())
                                    {
                                        foreach (string s in iEnumerable)
                                        {
                                            text += s + ", ";
                                        }

                                        // Drops the comma and space that follow the last item.
                                        text = text.Substring(0, text.Length - 2);
                                    }

                                    text += "\"";

                                    dictproperties.Add(propertyInfo.Name, text);
                                }
                                else
                                {
                                    object valueString = null;
                                    if (propertyInfo.PropertyType == typeof(string))
                                    {
                                        // String values have their quotes doubled before wrapping.
                                        // Values of every other type are kept as objects here and
                                        // converted with ToString when the row is filled.
                                        valueString = GetTextWithDoubleQuote(value.ToString().Replace(OneDoubleQuote, TwoDoubleQuote));
                                    }
                                    else
                                    {
                                        valueString = value;
                                    }

                                    dictproperties.Add(propertyInfo.Name, valueString);
                                }
                            }
                        }

                        // Extra data comes from the attribute's ExtraDataType, or from
                        // ExportableExtraParameters when that type is missing. Its names are added
                        // as columns even to an existing table, so earlier rows of that table stay
                        // empty in columns added later.
                        ImportExport.Attributes.IDeviceExportableExtraData extraData = CreateExtraData(deviceExportableAttribute, metaObject);
                        foreach (string name in extraData.Names)
                        {
                            if (!dataTable.Columns.Contains(name))
                            {
                                dataTable.Columns.Add(name);
                            }
                        }

                        // A row is written only when the binding has properties or extra data.
                        // Rows of the Iec61850Server table are written even when they have
                        // neither.
                        if ((dictproperties.Count > 0) || (extraData.Names.Length > 0) || (dataTableName == "Iec61850Server"))
                        {
                            DataRow dataRow = dataTable.NewRow();
                            // The name column is addressed by the table name because the first
                            // column carries that name.
                            dataRow[dataTableName] = GetTextWithDoubleQuote(metaObject.Name);
                            if (dataRow.Table.Columns.Contains(ParentColumnName))
                            {
                                dataRow[ParentColumnName] = parentName;
                            }

                            if (dataRow.Table.Columns.Contains(ConnectorColumnName))
                            {
                                dataRow[ConnectorColumnName] = connectorName;
                            }

                            foreach (KeyValuePair<string, object> pair in dictproperties)
                            {
                                // Every value is converted to text here, so the tables hold only
                                // strings and the final join writes them as they are.
                                dataRow[pair.Key] = pair.Value.ToString();
                            }

                            foreach (string name in extraData.Names)
                            {
                                dataRow[name] = extraData[name];
                            }

                            dataTable.Rows.Add(dataRow);
                            // A new table is registered only once it receives a row. If the first
                            // binding of a name adds no row, that table is dropped, and the next
                            // binding with the same name builds a fresh one.
                            if (isNewDataTable)
                            {
                                _dataTableList.Add(dataTable);
                            }
                        }
                    }
                }
            }

            // Second half: every project object is scanned for POUs and GVLs to append after the
            // device tables. Objects inside folders are collected with their folder path, and all
            // others are collected by guid alone.
            List<Guid> objectsGuids = new List<Guid>();
            List<string> listOfNames = new List<string>();
            foreach (Guid guid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
            {
                // Nothing is collected when there is no primary project. The stub is read through
                // the primary project's handle, while the guids are listed from projectHandle.
                IProject prim = AP.Deps.Engine.Projects.PrimaryProject;
                if (prim != null)
                {
                    IMetaObjectStub nameProject = AP.Deps.ObjectMgr.GetMetaObjectStub(AP.Deps.Engine.Projects.PrimaryProject.Handle, guid);
                    IPreventObjectModification manager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
                    ModificationOption modificationOption = manager.GetModificationOption(projectHandle, nameProject.ObjectGuid);
                    // Type names are compared as plain strings, so only types named exactly
                    // POUObject or GVLObject take part.
                    if ((nameProject.ObjectType.Name == "POUObject") || (nameProject.ObjectType.Name == "GVLObject"))
                    {
                        bool existimplementationBlock = true;
                        // A POU takes part only when its implementation is an
                        // ISTImplementationObject; POUs with other implementations are left out.
                        // GVLs keep the flag true.
                        if ((nameProject.ObjectType.Name == "POUObject") && !((nameProject.ToMetaObject().Object as IPOUObject).Implementation is ISTImplementationObject))
                        {
                            existimplementationBlock = false;
                        }

                        // HasFlag with the combined value is true only when both ExportModify and
                        // SetModify are set, so an object carrying just one of the two flags is
                        // still exported. The PidRetainGVL is always left out.
                        if (!modificationOption.HasFlag(ModificationOption.ExportModify | ModificationOption.SetModify) && existimplementationBlock && !IsPidRetainGVL(nameProject))
                        {
                            IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                            IPSNode psnode = ps.FindNode(nameProject.ObjectGuid, true);
                            // Nodes without a parent in the project structure are skipped.
                            if (psnode.ParentNode != null)
                            {
                                if (psnode.ParentNode.IsFolder)
                                {
                                    string foundFolder = GetFolderOfPOUandGvl(psnode, projectHandle, string.Empty);
                                    if (!string.IsNullOrEmpty(foundFolder))
                                    {
                                        // The entry is the folder path, a backslash, a semicolon
                                        // and the guid, for example \A\B\; followed by the guid.
                                        // ParseCsvRow later splits it at the semicolon, and an
                                        // object whose folder path comes back empty is dropped.
                                        listOfNames.Add(foundFolder + "\\;" + nameProject.ObjectGuid.ToString());
                                    }
                                }
                                else
                                {
                                    // Objects directly under a parent that is not a folder need no
                                    // path and are exported with an empty folder argument.
                                    objectsGuids.Add(nameProject.ObjectGuid);
                                }
                            }
                        }
                    }
                }
            }

            // Folder-held objects are written first and the others after them, each followed by a
            // newline; the array has exactly one slot per collected entry.
            string[] allPousAndInfo = new string[objectsGuids.Count + listOfNames.Count];
            int index = 0;

            foreach (string foldRef in listOfNames)
            {
                // Splitting at the delimiter gives the folder path with its trailing backslash in
                // the first field and the guid text in the second.
                string[] splitText = ParseCsvRow(Delimiter[0], foldRef);
                Guid oGuid = new Guid(splitText[1]);
                // Signature text is produced from the primary project's handle; the folder
                // argument tells SignatureRoutines where the object sits in the tree.
                allPousAndInfo[index] = SignatureRoutines.Export(AP.Deps.Engine.Projects.PrimaryProject.Handle, oGuid, splitText[0], true) + Environment.NewLine;
                index++;
            }

            for (int i = 0; i < objectsGuids.Count; i++)
            {
                allPousAndInfo[index] = SignatureRoutines.Export(AP.Deps.Engine.Projects.PrimaryProject.Handle, objectsGuids[i], string.Empty, true) + Environment.NewLine;
                index++;
            }

            StringBuilder sb = new StringBuilder();

            // Tables are written in order of table name using the default string comparer,
            // whatever order the bindings were read in.
            progressCallback.NextTask(Strings.ProgressBar_ExportingDevice, _dataTableList.Count, string.Empty);
            foreach (DataTable table in _dataTableList.OrderBy((table) => { return table.TableName; }))
            {
                // A Connector column that is empty in every row is removed before writing, and the
                // sort then uses only Parent and the name. Example: three rows that all have an
                // empty connector give COUNT 0, so the column disappears from both the header and
                // the rows.
                bool isSortedBy3Params = true;
                if (table.Columns.Contains(ConnectorColumnName))
                {
                    // COUNT over the rows matching the filter Connector <> '' gives the number of
                    // rows with a non-empty connector; empty connectors are stored as
                    // string.Empty, not as quotes.
                    string compute = string.Format(CultureInfo.InvariantCulture, "COUNT({0})", ConnectorColumnName);
                    string filter = string.Format(CultureInfo.InvariantCulture, "{0} <> ''", ConnectorColumnName);
                    int count = int.Parse(table.Compute(compute, filter).ToString(), CultureInfo.InvariantCulture);
                    if (count == 0)
                    {
                        table.Columns.Remove(ConnectorColumnName);
                        isSortedBy3Params = false;
                    }
                }
                else
                {
                    isSortedBy3Params = false;
                }

                // The header row is the identifier followed by each column name and a delimiter,
                // for example #Table;Parent;Connector;Prop once the last delimiter is removed.
                sb = sb.Append(ColumnRowIdentifier);
                foreach (DataColumn c in table.Columns)
                {
                    sb = sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", c.ColumnName, Delimiter);
                }

                // Removes the trailing delimiter. Every table has at least its name column, so
                // there is always one to remove.
                sb = sb.Remove(sb.Length - 1, 1);
                sb = sb.Append(Environment.NewLine);

                if (table.Columns.Contains(ParentColumnName))
                {
                    // Rows are ordered by parent, then by connector when that column survives,
                    // then by object name, so the children of one parent are grouped. Tables
                    // without a Parent column are sorted by name only.
                    table.DefaultView.Sort = isSortedBy3Params ? string.Format(CultureInfo.InvariantCulture, "{0} ASC, {1} ASC, {2} ASC", ParentColumnName, ConnectorColumnName, table.TableName) : string.Format(CultureInfo.InvariantCulture, "{0} ASC, {1} ASC", ParentColumnName, table.TableName);
                }
                else
                {
                    table.DefaultView.Sort = string.Format(CultureInfo.InvariantCulture, "{0} ASC", table.TableName);
                }

                // Rows follow the sorted view. Each value is written in column order with a
                // trailing delimiter, and the last delimiter is then dropped as in the header.
                foreach (DataRowView rowView in table.DefaultView)
                {
                    foreach (object o in rowView.Row.ItemArray)
                    {
                        sb = sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", o.ToString(), Delimiter);
                    }

                    sb = sb.Remove(sb.Length - 1, 1);
                    sb = sb.Append(Environment.NewLine);
                }
            }

            // POU and GVL texts are appended after all device tables, so RemovePousAndGvl can find
            // them by their headers on import.
            foreach (string pou in allPousAndInfo)
            {
                sb.Insert(sb.Length, pou);
            }

            // Closes the progress display opened at the start of the method.
            progressCallback.Finish();

            return sb.ToString();
        }

        /// <summary>  
        /// Imports the devices.  
        /// </summary>  
        /// <param name="csvFileName">The CSV file name.</param>  
        /// <param name="csvContent">The CSV content.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="deviceBindingTypes">The device binding types.</param>  
        /// <param name="selectedObject">The selected objects to import.</param>  
        /// <returns>The warning message to import.</returns>  
        public string Import(string csvFileName, string csvContent, int projectHandle, IEnumerable<Type> deviceBindingTypes, Guid selectedObject)
        {
            // Same import with user messages shown; the flag decides whether the information and
            // error dialogs appear.
            return Import(csvFileName, csvContent, projectHandle, deviceBindingTypes, selectedObject, true);
        }

        /// <summary>  
        /// Imports the csv content.  
        /// </summary>  
        /// <param name="csvFileName">The CSV filename.</param>  
        /// <param name="csvContent">The CSV content.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="deviceBindingTypes">The device binging types.</param>  
        /// <param name="selectedObject">The selected object.</param>
        /// <returns>Returns the import result.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
        public string Import(string csvFileName, string csvContent, int projectHandle, IEnumerable<Type> deviceBindingTypes, Guid selectedObject, bool showUserMessages)
        {
            // result stays empty on success unless the no-content message is built, and it
            // receives the exception message on failure.
            string result = string.Empty;
            // The handle and the abort flag live in fields because CreateDevice, GetParent,
            // GetObjectByName and the undo handler read them.
            _projectHandle = projectHandle;
            _isAborting = false;

            ////Need to reserve old csv content for correct parsing of required attributes.  
            ////E.g.: If device name was changed, then original csv wont contain new name and cant be used for import.  
            string oldCsvContent = csvContent;

            // RemovePousAndGvl returns each POU or GVL block as its header line plus its data
            // lines, each line ending in CRLF. The blocks are cut out of the text so that only
            // device tables reach CsvFileReader.
            List<string> listPouAndGvl = RemovePousAndGvl(csvContent);
            foreach (var item in listPouAndGvl)
            {
                string rowText = string.Empty;
                try
                {
                    // A trailing CRLF is trimmed from the remaining content on every pass, and
                    // from the block, so the block still matches when it stands at the very end of
                    // the text.
                    if (csvContent.Substring(csvContent.Length - 2, 2).Equals("\r\n"))
                    {
                        csvContent = csvContent.Remove(csvContent.Length - 2, 2);
                    }

                    if (item.Substring(item.Length - 2, 2).Equals("\r\n"))
                    {
                        rowText = item.Remove(item.Length - 2, 2);
                    }

                    // The first ordinal occurrence of the block text is removed. If the text was
                    // edited so that the block is not found, IndexOf returns -1 and Remove throws,
                    // which is reported as incorrect editing; a block shorter than two characters
                    // fails the same way.
                    csvContent = csvContent.Remove(csvContent.IndexOf(rowText, StringComparison.Ordinal), rowText.Length);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_IncorrectEditing), ex);
                }
            }

            // Regroups the blocks so that each object header is followed by its own rows and
            // variables before ImportPOUandGVL reads them.
            listPouAndGvl = SortPOUsAndGVLs(listPouAndGvl);
            // The remaining text is wrapped in a memory stream for the line-based reader below.
            CsvFileReader reader = new CsvFileReader(ToStream(csvContent));
            CsvRow row = new CsvRow();
            DataTable dataTable = null;
            // The line total for the progress bar is counted on the text left after the blocks
            // were removed.
            int totalLines = csvContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length;
            IMetaObjectStub selectedMetaObject = null;
            string deviceNameImportAll = string.Empty;
            string connectorNameImportAll = string.Empty;

            bool isImportAllDevices = true;
            // A selected object narrows the import to that device or connector and what lies below
            // it; Guid.Empty means import everything in the file.
            if (selectedObject != Guid.Empty)
            {
                isImportAllDevices = false;
                IMetaObject device = AP.Deps.ObjectMgr.GetObjectToRead(_projectHandle, selectedObject);
                bool isConnector = device.Object is IExplicitConnector;
                selectedMetaObject = AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, selectedObject);
                // For a selected connector the device name is the connector's parent and the
                // connector name is its own; for a device the connector name stays empty. These
                // two values choose the subtree in GetSubObject.
                deviceNameImportAll = isConnector ? AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, selectedMetaObject.ParentObjectGuid).Name : selectedMetaObject.Name;
                connectorNameImportAll = isConnector ? selectedMetaObject.Name : string.Empty;
            }

            // The progress display is not abortable, and the finally block closes it on both
            // success and failure.
            IProgressCallback progressCallback = AP.Deps.Engine.StartLengthyOperation();
            progressCallback.Abortable = false;
            try
            {
                progressCallback.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ReadingFile, csvFileName), totalLines, string.Empty);

                // Each row either opens a new table, when its first field starts with #, or is
                // added to the table opened last.
                while (reader.ReadRow(row))
                {
                    progressCallback.TaskProgress(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ReadingLine, csvFileName, reader.CurrentLineNumber));
                    // A row whose fields are all empty, such as a blank line, is skipped without
                    // error.
                    bool isEmptyRow = row.All((item) => { return string.IsNullOrEmpty(item); });
                    if (isEmptyRow)
                    {
                        continue;
                    }

                    DataRow dataRow = null;
                    if (row.Count > 0)
                    {
                        // Example: the header #Devices;Parent creates a table named Devices with
                        // the columns LineNumber, Devices and Parent.
                        if (row.First().StartsWith(ColumnRowIdentifier, StringComparison.Ordinal))
                        {
                            dataTable = new DataTable(row.First().Substring(1, row.First().Length - 1));
                            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                            _dataTableList.Add(dataTable);
                        }
                        else
                        {
                            // A data row that appears before any header has no table and stops the
                            // import with its line number.
                            if (dataTable == null)
                            {
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ColumnsNotFound, reader.CurrentLineNumber, csvFileName));
                            }

                            dataRow = dataTable.NewRow();
                            dataTable.Rows.Add(dataRow);
                        }

                        if (!row.First().StartsWith(ColumnRowIdentifier, StringComparison.Ordinal))
                        {
                            // An empty first field means the row names no device. row.Count is
                            // already known to be positive here.
                            if ((row.Count > 0) && string.IsNullOrEmpty(row[0]))
                            {
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_DeviceNotSpecified, reader.CurrentLineNumber, DeviceNameColumnIndex, csvFileName));
                            }

                            // ItemArray includes the LineNumber column, so a table with LineNumber
                            // plus three columns needs at least three fields. Fewer fields fail,
                            // and extra fields are ignored by the copy below.
                            if ((dataRow.ItemArray.Length - 1) > row.Count)
                            {
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, reader.CurrentLineNumber, csvFileName));
                            }
                        }

                        for (int i = 0; i < row.Count; i++)
                        {
                            if (row.First().StartsWith(ColumnRowIdentifier, StringComparison.Ordinal))
                            {
                                // The LineNumber column is added before the first named column,
                                // which moves every CSV column one place right; that shift is why
                                // DeviceNameColumnIndex is 1.
                                if (i == 0)
                                {
                                    dataTable.Columns.Add(LineNumberColumnName, typeof(string));
                                }

                                // A leading # is stripped from any header field, not only from the
                                // first.
                                string columnName = row[i].StartsWith(ColumnRowIdentifier, StringComparison.Ordinal) ? row[i].Substring(1, row[i].Length - 1) : row[i];

                                // The first blank header field ends the header, so a trailing
                                // delimiter, read as an empty field, creates no nameless column
                                // and later names are ignored.
                                if (string.IsNullOrEmpty(columnName.Trim()))
                                {
                                    break;
                                }

                                dataTable.Columns.Add(columnName, typeof(string));
                            }
                            else
                            {
                                // Cell 0 gets the reader's line number, and each field i is
                                // written to cell i + 1 to match the shifted header.
                                if (i == 0)
                                {
                                    dataRow[i] = reader.CurrentLineNumber;
                                }

                                // Fields beyond the table's columns are dropped without error.
                                if (dataRow.ItemArray.Length > (i + 1))
                                {
                                    dataRow[i + 1] = row[i];
                                }
                            }
                        }
                    }
                }

                // A fresh adapter knows only the binding types passed in by the caller, and table
                // names are matched against exactly these types.
                IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
                foreach (Type type in deviceBindingTypes)
                {
                    deviceAdapter.AddDeviceBindType(type);
                }

                // Names of the devices this run may touch. The sequence is lazy and Distinct
                // removes the repeats the recursive walk yields; each Contains call in
                // CreateDevice walks the tables again.
                IEnumerable<string> subObjects = GetSubObject(deviceNameImportAll, connectorNameImportAll, isImportAllDevices).Distinct();
                // The handler is attached before the compound action begins, so an abort can undo
                // the whole action when the undo manager records it.
                _undoManager = AP.Deps.ObjectMgr.GetUndoManager(_projectHandle) as IUndoManager3;
                _undoManager.ActionPerformed += OnActionPerformed;
                _undoManager.BeginCompoundAction(ActionDescription);
                // Each table is paired with the binding type whose attribute table name equals the
                // table's second column name, the one after LineNumber. Tables without a matching
                // type, such as unknown names, are left out of both passes.
                var tablesByBinding = _dataTableList.Select(t => new { t, tableName = t.Columns[DeviceNameColumnIndex].ColumnName }).Select(e => new { e, bindingType = GetDeviceBindingType(e.tableName, deviceAdapter.GetDeviceTypes()) }).Where(e => e.bindingType != null)
                    .Select(e => new { e.e.t, e.bindingType });
                // Non-indexed bindings describe devices. They are handled first, so that the
                // indexed mappings handled next find their devices already in the project.
                var tableByNonIndexedBinding = tablesByBinding.Where(tableByBinding => !typeof(IDeviceIndexed).IsAssignableFrom(tableByBinding.bindingType)).Select(tableByBinding => tableByBinding.t);
                int rowCount = tableByNonIndexedBinding.Sum((tbl) => tbl.Rows.Count);

                progressCallback.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ImportingDevice, csvFileName), rowCount, string.Empty);
                // Every row of a device table goes to CreateDevice, which may first create,
                // through recursion, a parent defined later in the file.
                foreach (DataTable table in tableByNonIndexedBinding)
                {
                    foreach (DataRow dtRow in table.Rows)
                    {
                        CreateDevice(deviceAdapter, dtRow, subObjects, progressCallback, csvFileName);
                    }
                }

                // Second pass: tables whose binding type implements IDeviceIndexed, counted again
                // for their own progress task.
                var tableByIndexedBinding = tablesByBinding.Where(tableByBinding => typeof(IDeviceIndexed).IsAssignableFrom(tableByBinding.bindingType)).Select(tableByBinding => tableByBinding.t);
                rowCount = tableByIndexedBinding.Sum((tbl) => tbl.Rows.Count);

                progressCallback.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ImportingMapping, csvFileName), rowCount, string.Empty);
                foreach (DataTable table in tableByIndexedBinding)
                {
                    foreach (DataRow dtRow in table.Rows)
                    {
                        // Rows of the eight POU and GVL table names are skipped here, even when an
                        // indexed binding type uses one of those names.
                        if ((dtRow.Table.TableName != PouColumn) && (dtRow.Table.TableName != GvlColumn) && (dtRow.Table.TableName != FunctionBlockColumn) && (dtRow.Table.TableName != FunctionColumn) && (dtRow.Table.TableName != PouVariablesColumn) && (dtRow.Table.TableName != GvlVariablesColumn) && (dtRow.Table.TableName != FunctionBlockVariablesColumn) && (dtRow.Table.TableName != FunctionVariablesColumn))
                        {
                            // ToList builds a new list for each row, so a name that
                            // CreateDeviceIndexed adds to it is not kept for the next row.
                            CreateDeviceIndexed(deviceAdapter, dtRow, subObjects.ToList(), progressCallback, isImportAllDevices, csvFileName);
                        }
                    }
                }

                progressCallback.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_FinishingImportProcess, csvFileName), 1, string.Empty);
                // All bindings gathered by both passes are saved in one call, before any POU or
                // GVL is touched.
                deviceAdapter.SaveDevices(_deviceBindings);

                ////Problem on import/export POUs with locked or externals files to the device.  
                string compruebaError = ImportPOUandGVL(csvFileName, oldCsvContent, projectHandle, listPouAndGvl);
                // A non-empty result from the POU and GVL import is thrown so that the catch below
                // reverts everything. That error was already shown there, so showUserMessages is
                // cleared to avoid a second dialog.
                if (!string.IsNullOrEmpty(compruebaError))
                {
                    showUserMessages = false;
                    throw new InvalidDataException((compruebaError));
                }

                // The no-content message is considered only when no binding was collected.
                if ((_deviceBindings != null) && (_deviceBindings.Count == 0))
                {
                    // With a selection, the message names the selected device, or the connector
                    // and its device; without one, it names only the file.
                    if ((selectedMetaObject != null) && !string.IsNullOrEmpty(csvContent) && !string.IsNullOrEmpty(listPouAndGvl.ToString()))
                    {
                        if (string.IsNullOrEmpty(connectorNameImportAll))
                        {
                            result = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImportByDevice, deviceNameImportAll, csvFileName);
                        }
                        else
                        {
                            result = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImportByConnector, connectorNameImportAll, deviceNameImportAll, csvFileName);
                        }
                    }
                    else if (string.IsNullOrEmpty(listPouAndGvl.ToString()))
                    {
                        result = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImport, csvFileName);
                    }
                    else
                    {
                        showUserMessages = false;
                    }

                    // The message is only informational; the import still ends normally and the
                    // undo action is closed.
                    if (showUserMessages)
                    {
                        AP.Deps.Engine.MessageService.Information(result);
                    }
                }

                // Closing the compound action on success keeps the whole import as one undo step.
                _undoManager.EndCompoundAction();
            }
            catch (Exception ex)
            {
                // The flag is set before EndCompoundAction, so OnActionPerformed, raised when the
                // action is recorded, undoes it.
                _isAborting = true;
                result = ex.Message;
                if (showUserMessages)
                {
                    AP.Deps.Engine.MessageService.Error(result);
                }

                // A task with zero steps only shows the reverting text.
                progressCallback.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_Reverting, csvFileName), 0, string.Empty);

                if (_undoManager != null)
                {
                    // The count of undo actions is taken before the compound action is closed, so
                    // a growth shows that closing it recorded a new entry.
                    int numOfUndoActions = _undoManager.UndoActions.Length;

                    _undoManager.EndCompoundAction();
                    // If that new entry is the next one to undo and carries this import's
                    // description, it is removed, so the reverted import leaves no undo step
                    // behind.
                    if (_undoManager.UndoActions.Length > numOfUndoActions && _undoManager.CanUndo && (_undoManager.NextUndoAction == ActionDescription))
                    {
                        _undoManager.RemoveLastAction();
                    }
                }
            }
            finally
            {
                // Finish runs on both success and failure.
                progressCallback.Finish();
            }

            // Returns an empty string, the no-content text, or the message of the exception that
            // stopped the import.
            return result;
        }

        /// <summary>  
        /// Checks if the row is from Gvl or Pou and verify if is necessary.  
        /// </summary>  
        /// <param name="line">CSV line split without delimiters.</param>  
        /// <returns>Returns if is necessary to export the file.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static bool VerifyTextLineGVLandPou(string[] line)
        {
            // Line feeds left from the block text are removed from the first field, and the change
            // is written back into the caller's array.
            line[0] = line[0].Replace("\n", string.Empty);

            // The first field must be non-empty, because its first character is read. Only the
            // eight header names of object and variable blocks return true.
            if (line[0][0] == '#')
            {
                if (line[0] == "#GVL")
                {
                    return true;
                }

                if (line[0] == "#GVL_Variables")
                {
                    return true;
                }

                if (line[0] == "#PROGRAM")
                {
                    return true;
                }

                if (line[0] == "#PROGRAM_Variables")
                {
                    return true;
                }

                if (line[0] == "#FUNCTION_BLOCK_Variables")
                {
                    return true;
                }

                if (line[0] == "#FUNCTION_BLOCK")
                {
                    return true;
                }

                if (line[0] == "#FUNCTION_Variables")
                {
                    return true;
                }

                if (line[0] == "#FUNCTION")
                {
                    return true;
                }
            }

            // Data lines and all other headers return false.
            return false;
        }

        /// <summary>  
        /// Method to parse a Csv Row.  
        /// </summary>  
        /// <param name="delimiter">The delimiter define in the CSV.</param>  
        /// <param name="input">The csv to convert into an array of strings.</param>  
        /// <returns>The array of strings.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static string[] ParseCsvRow(char delimiter, string input)
        {
            // A quote-aware splitter used on block texts and composed entries. It runs over the
            // whole string, so line breaks are kept inside the fields.
            List<string> list = new List<string>();
            string nextChar = string.Empty;
            bool isEnclosed = false;
            StringBuilder currentValueSb = new StringBuilder();

            int i = -1;

            // i starts at -1 because it is incremented before each test.
            while (++i < input.Length)
            {
                nextChar = input.Substring(i, 1);

                if (nextChar == "\"")
                {
                    // A quote opens a quoted field only when nothing has been collected yet for
                    // the current field and no quoted field is already open.
                    if (((currentValueSb.Length == 0) && (isEnclosed == false)))
                    {
                        ////First char of enclosed value = "
                        isEnclosed = true;
                        continue;
                    }

                    // Any later quote also consumes the next character. Example: the input "a;b";c
                    // gives a;b and c, and x""y gives x"y.
                    if (i + 1 < input.Length)
                    {
                        nextChar = input.Substring(++i, 1);
                    }
                    else
                    {
                        nextChar = string.Empty;
                    }

                    // A doubled quote yields one literal quote. A delimiter after a quote inside a
                    // quoted field closes the field and adds its value, and any other character
                    // after a quote is dropped.
                    if (nextChar == "\"")
                    {
                        ////Second "" inside Enclosed value = " escaped
                        currentValueSb.Append("\"");
                    }
                    else if (nextChar.Equals(delimiter.ToString()) & isEnclosed)
                    {
                        ////End of enclosed value
                        list.Add(currentValueSb.ToString());
                        currentValueSb.Clear();
                        isEnclosed = false;
                    }

                    continue;
                }

                // An unquoted delimiter ends the current field, so two delimiters in a row give an
                // empty field; callers often strip those with RemoveEmptyPositions.
                if (nextChar.Equals(delimiter.ToString()) && isEnclosed == false)
                {
                    list.Add(currentValueSb.ToString());
                    currentValueSb.Clear();
                    continue;
                }

                currentValueSb.Append(nextChar);
            }

            // The last field is always added, so an input ending in a delimiter yields a trailing
            // empty entry and an empty input yields one empty entry.
            list.Add(currentValueSb.ToString());

            return list.ToArray();
        }

        /// <summary>  
        /// Creates an instance of extra data class.  
        /// </summary>  
        /// <param name="deviceExportableAttribute">The attributes of the device, if it has.</param>  
        /// <param name="metaObject">The MetaObject.</param>  
        /// <returns>The instance of extra data.</returns>  
        private static ImportExport.Attributes.IDeviceExportableExtraData CreateExtraData(DeviceExportableAttribute deviceExportableAttribute, IMetaObject metaObject)
        {
            // The attribute's ExtraDataType is built through its assembly using its parameterless
            // constructor.
            ImportExport.Attributes.IDeviceExportableExtraData retValue = deviceExportableAttribute != null && deviceExportableAttribute.ExtraDataType != null ?
                deviceExportableAttribute.ExtraDataType.Assembly.CreateInstance(deviceExportableAttribute.ExtraDataType.FullName) as ImportExport.Attributes.IDeviceExportableExtraData : null;
            // A missing type, or a type that is not an IDeviceExportableExtraData, falls back to
            // ExportableExtraParameters.
            if (retValue == null)
            {
                retValue = new ExportableExtraParameters();
            }

            // Every instance is bound to the given object before use, both for reading values on
            // export and for writing them on import.
            retValue.SetDeviceBinding(metaObject);

            return retValue;
        }

        /// <summary>  
        /// Converts input string to a stream.  
        /// </summary>  
        /// <param name="input">The input string.</param>  
        /// <returns>The stream from the string.</returns>  
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
        private static Stream ToStream(string input)
        {
            // StreamWriter uses its default encoding, and neither object is disposed here, since
            // disposing the writer would also close the stream the reader needs.
            MemoryStream destination = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(destination);
            streamWriter.Write(input);
            streamWriter.Flush();
            // The stream is rewound after flushing, so the reader starts at the first byte.
            destination.Position = 0;
            return destination;
        }

        /// <summary>  
        /// Determines if connector has a valid connection with child device object.  
        /// </summary>  
        /// <param name="parentConnector">The parent connector.</param>  
        /// <param name="childDeviceObject">The child device object.</param>  
        /// <returns>True if connectors is valid with child device object.</returns>  
        private static bool IsValidConnection(IConnector parentConnector, IDeviceObject childDeviceObject)
        {
            // Only a connector in the parent role can take children. It matches when the child
            // device has any child-role connector with the same interface.
            if (parentConnector.ConnectorRole == ConnectorRole.Parent)
            {
                foreach (IConnector childConnector in childDeviceObject.Connectors)
                {
                    if (childConnector.ConnectorRole == ConnectorRole.Child && childConnector.Interface == parentConnector.Interface)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>  
        /// Determines if device object has a valid connection with child device object.  
        /// </summary>  
        /// <param name="parentDeviceObject">The parent connector.</param>  
        /// <param name="childDeviceObject">The child device object.</param>  
        /// <returns>True if parent device object is valid connection with child device.</returns>  
        private static bool IsValidConnection(IDeviceObject parentDeviceObject, IDeviceObject childDeviceObject)
        {
            // A parent device accepts the child if any one of its connectors does, each checked
            // with the connector overload.
            foreach (IConnector connector in parentDeviceObject.Connectors)
            {
                if (IsValidConnection(connector, childDeviceObject))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>  
        /// Gets a device binding type from the device attributes.  
        /// </summary>  
        /// <param name="tableName">The table name.</param>  
        /// <param name="deviceBindingTypes">The device binding types.</param>  
        /// <returns>The device binding type.</returns>  
        private static Type GetDeviceBindingType(string tableName, IEnumerable<Type> deviceBindingTypes)
        {
            // Returns the first type whose DeviceExportable table name equals the given name;
            // every type is expected to carry that attribute, since its TableName is read without
            // a null check.
            foreach (Type deviceBindingType in deviceBindingTypes)
            {
                DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindingType);
                if (deviceExportableAttribute.TableName == tableName)
                {
                    return deviceBindingType;
                }
            }

            // Null means no known type owns this table, which callers treat as a table or row to
            // skip.
            return null;
        }

        /// <summary>  
        /// Determines if input has a valid type.  
        /// </summary>  
        /// <param name="input">The input string.</param>  
        /// <param name="targetType">The target type.</param>  
        /// <returns>True if input string has the correct type.</returns>  
        private static bool IsType(object input, Type targetType)
        {
            // Null is never valid.
            if (input != null)
            {
                // String sequences are checked as a single string, because they arrive as one
                // comma-separated text.
                if (targetType == typeof(IEnumerable<string>))
                {
                    targetType = typeof(string);
                }

                // The type's TypeDescriptor converter decides validity: for an int property the
                // text 42 is valid and abc is not.
                return TypeDescriptor.GetConverter(targetType).IsValid(input);
            }

            return false;
        }

        /// <summary>  
        /// It Updates the propierties of a device binding.  
        /// </summary>  
        /// <param name="deviceAdapter">The device adapter.</param>  
        /// <param name="deviceBinding">The device binding.</param>  
        /// <param name="dataRow">The data row.</param>  
        /// <param name="csvFileName">The CSV file name.</param>  
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here.")]
        private static void UpdateDeviceBindingProperties(IDeviceAdapter deviceAdapter, IDeviceBinding deviceBinding, DataRow dataRow, string csvFileName)
        {
            // Works in three passes: reset every property that has a described default, copy
            // matching columns from the row, then ask the adapter's verifier about each column and
            // fail on any message that denies saving.
            Type deviceBindingType = deviceBinding.GetType();
            Dictionary<PropertyInfo, object> defaultValues = new Dictionary<PropertyInfo, object>();
            // Non-public properties are included here, unlike in Export, so defaults also reach
            // hidden properties.
            foreach (PropertyInfo propertyInfo in deviceBindingType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // SuspendPropertyReload is called on every mapping variable property before any
                // value is assigned.
                if (typeof(IMappingVariable).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    IMappingVariable value = (IMappingVariable)propertyInfo.GetValue(deviceBinding, null);
                    value.SuspendPropertyReload();
                }

                // A default is applied only when the adapter describes the property and the
                // default converts to the property's type. Each applied default is remembered for
                // the reset step after the copy.
                IPropertyDescription propertyDescription = deviceAdapter.GetPropertyDescription(deviceBinding, propertyInfo.Name);
                if (propertyDescription != null)
                {
                    bool isValid = IsType(propertyDescription.DefaultValue, propertyInfo.PropertyType);
                    if (isValid)
                    {
                        object propertyDescriptionDefaultValue = TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFrom(propertyDescription.DefaultValue);
                        propertyInfo.SetValue(deviceBinding, propertyDescriptionDefaultValue, null);
                        defaultValues.Add(propertyInfo, propertyDescriptionDefaultValue);
                    }
                }
            }

            // Columns are matched to public properties by exact name; LineNumber, Parent,
            // Connector and the name column only take part when a property has that name.
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                DataColumn column = dataRow.Table.Columns[i];
                string columnName = column.ColumnName;
                PropertyInfo propertyInfo = deviceBindingType.GetProperty(columnName);
                // Read-only properties are skipped here but still go through the verifier pass
                // below.
                if (propertyInfo != null && propertyInfo.CanWrite)
                {
                    object value = dataRow[columnName];
                    Type propertyType = propertyInfo.PropertyType;
                    // A value that does not convert stops the import, reporting value, line,
                    // column index and file; for example, abc in an int column fails.
                    bool isValid = IsType(value, propertyType);
                    if (isValid)
                    {
                        if (propertyType == typeof(IEnumerable<string>))
                        {
                            // Sequences are split on commas with empty parts removed, and each
                            // item is trimmed, so a, b,,c gives a, b and c.
                            string[] values = (value as string).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            // GetMaximumElements returns 0 when the property has no
                            // MaximumElements attribute, so for such a property any non-empty list
                            // exceeds the limit.
                            int maxNumberOfElements = GetMaximumElements(deviceBinding.GetType(), propertyInfo.Name);

                            // The reported column index i counts the LineNumber column, matching
                            // the table's own column order.
                            if (values.Length > maxNumberOfElements)
                            {
                                string message = string.Format(CultureInfo.InvariantCulture, CodeBaseUI.Strings.MultilineTextBoxCell_MaximumElementsWarning, maxNumberOfElements);
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueCannotAssigned, value.ToString(), dataRow[LineNumberColumnName], i, csvFileName, columnName, message));
                            }

                            // Items are trimmed only after the count check, so the check counts
                            // the pieces left once empty parts are removed.
                            for (int itemIndex = 0; itemIndex < values.Length; itemIndex++)
                            {
                                values[itemIndex] = values[itemIndex].Trim();
                            }

                            propertyInfo.SetValue(deviceBinding, values, null);
                        }
                        else
                        {
                            // Other types are converted from the cell text with the same converter
                            // that IsType used for the check.
                            propertyInfo.SetValue(deviceBinding, TypeDescriptor.GetConverter(propertyType).ConvertFrom(value), null);
                        }
                    }
                    else
                    {
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueNotMatch, value.ToString(), dataRow[LineNumberColumnName], i, csvFileName, columnName));
                    }
                }
            }

            // After all columns are set, the marked properties that report themselves active are
            // put back to the defaults recorded in the first pass.
            ResolveObfuscatedProperties(deviceBinding, defaultValues);

            // The verifier pass covers every column that names a public property, writable or not,
            // in column order.
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                DataColumn column = dataRow.Table.Columns[i];
                string columnName = column.ColumnName;
                PropertyInfo propertyInfo = deviceBindingType.GetProperty(columnName);
                if (propertyInfo != null)
                {
                    object value = dataRow[columnName];
                    IMessageEx message = deviceAdapter.Verifier(deviceBinding, columnName);
                    // Only messages flagged IsDeniedSave stop the import; other messages are
                    // ignored here.
                    if (message != null && message.IsDeniedSave)
                    {
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueCannotAssigned, value.ToString(), dataRow[LineNumberColumnName], i, csvFileName, columnName, message.Text));
                    }
                }
            }
        }

        /// <summary>  
        /// Method to get the correct value of Obfuscate KeyProperties.  
        /// </summary>  
        /// <param name="deviceBinding">The device binding.</param>  
        /// <param name="defaultValues">The default values stored in originalDeviceBinding.</param>  
        private static void ResolveObfuscatedProperties(IDeviceBinding deviceBinding, Dictionary<PropertyInfo, object> defaultValues)
        {
            // Resets properties that carry the CodeBaseUI.Grid marker attribute to the defaults
            // recorded by UpdateDeviceBindingProperties. Only properties that actually received a
            // default are considered.
            int defaultValuesCount = defaultValues.Count;
            var obfuscatedProperties = from pair in defaultValues
                                       let propertyInfo = pair.Key
                                       let defaultValue = pair.Value
                                       let obfuscate = propertyInfo.GetCustomAttributes(typeof(CodeBaseUI.Grid.IObfuscatedPropertyAttribute), true).Cast<IObfuscatedPropertyAttribute>().FirstOrDefault()
                                       where obfuscate != null
                                       select new { Info = propertyInfo, DefaultValue = defaultValue, Obfuscate = obfuscate };
            var properties = obfuscatedProperties.ToArray();
            // The loop runs at most once per recorded default, because resetting one property can
            // change whether another reports itself active; with three defaults there are up to
            // three passes.
            for (int counter = 0; counter < defaultValuesCount; counter++)
            {
                bool isChanged = false;
                // The query is lazy, so each pass tests the active state and the current value
                // against the binding as it is at that moment.
                var changedProperties = from property in properties
                                        where property.Obfuscate.IsObfuscated(deviceBinding)
                                        where !property.Info.GetValue(deviceBinding, null).Equals(property.DefaultValue)
                                        select property;

                // Any reset in a pass marks the pass as changed, which allows one more pass.
                foreach (var property in changedProperties)
                {
                    isChanged = true;
                    property.Info.SetValue(deviceBinding, property.DefaultValue, null);
                }

                // A pass that resets nothing ends the loop early.
                if (!isChanged)
                {
                    break;
                }
            }
        }

        /// <summary>  
        /// Method to get the maximum elements allowed.  
        /// </summary>  
        /// <param name="deviceBindingType">The device binding type.</param>  
        /// <param name="propertyName">The property name.</param>  
        /// <returns>The maximum number of items allowed.</returns>  
        private static int GetMaximumElements(Type deviceBindingType, string propertyName)
        {
            // Attributes are read through TypeDescriptor, so attributes supplied by a registered
            // type description provider count as well.
            PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(deviceBindingType)[propertyName];
            if (propertyDescriptor != null)
            {
                Attribute attr = propertyDescriptor.Attributes[typeof(MaximumElementsAttribute)];
                if (attr != null)
                {
                    MaximumElementsAttribute maxAttr = attr as MaximumElementsAttribute;
                    return maxAttr.MaximumElements;
                }
            }

            // A missing property or a missing attribute gives 0.
            return 0;
        }

        /// <summary>  
        /// Gets a formated text with double quote with wrapped text.  
        /// </summary>  
        /// <param name="text">The text.</param>  
        /// <returns>The text with a right format.</returns>  
        private static string GetTextWithDoubleQuote(string text)
        {
            // Wraps the text in one quote on each side without escaping; callers that need
            // escaping double the quotes first, as Export does for string properties.
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{0}", OneDoubleQuote, text);
        }

        /// <summary>  
        /// Determines if a type has import restrictions.  
        /// </summary>  
        /// <param name="deviceBindType">The device bind type.</param>  
        /// <returns>True if device binding type has restrictions.</returns>  
        private static bool HasImportRestrictions(Type deviceBindType)
        {
            // A type without the attribute counts as unrestricted. In CreateDevice a restricted
            // type is never created or checked for a name clash, so its device must already exist.
            DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindType);
            return deviceExportableAttribute != null && deviceExportableAttribute.RestrictedImport;
        }

        /// <summary>  
        /// Determines if an object has an exportable attribute.  
        /// </summary>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="objectGuid">The object guid.</param>  
        /// <returns>True if objects has an exportable attribute.</returns>  
        private static bool HasDeviceExportableAttribute(int projectHandle, Guid objectGuid)
        {
            // Uses the shared ExportableDeviceAdapter to list the binding types of the object; any
            // one of them carrying the attribute is enough.
            foreach (Type deviceBindingType in ExportableDeviceAdapter.Instance.GetDeviceTypes(projectHandle, objectGuid))
            {
                bool hasExportableAttribute = GetDeviceExportableAttribute(deviceBindingType) != null;
                if (hasExportableAttribute)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>  
        /// Get the Exportable attribute value from an object.  
        /// </summary>  
        /// <param name="deviceBindType">The object to search for an Exportable attribute.</param>  
        /// <returns>The value of the Exportable attribute.</returns>  
        private static DeviceExportableAttribute GetDeviceExportableAttribute(Type deviceBindType)
        {
            if (deviceBindType != null)
            {
                // Inherited attributes count and the first one found is used; a null type, or a
                // type without the attribute, gives null.
                object customAttribute = deviceBindType.GetCustomAttributes(typeof(DeviceExportableAttribute), true).FirstOrDefault();
                return customAttribute as DeviceExportableAttribute;
            }

            return null;
        }

        /// <summary>  
        /// Determines if a object can add more devices.  
        /// </summary>  
        /// <param name="connector">The connector.</param>  
        /// <param name="maxNumberDevices">The max number of devices allowed by the object.</param>  
        /// <returns>True if a object can add a device.</returns>  
        private static bool CanAddDevice(IConnector connector, out int maxNumberDevices)
        {
            // Every IVarAdapter of the connector must have room for one more module.
            // maxNumberDevices reports the limit of the last adapter checked, which is the full
            // one when false is returned.
            maxNumberDevices = 0;
            foreach (object o in connector.Adapters)
            {
                IVarAdapter varAdapter = o as IVarAdapter;
                if (varAdapter != null)
                {
                    int modulesCount = varAdapter.ModulesCount;
                    maxNumberDevices = varAdapter.MaxDevices;
                    // Example: ModulesCount 8 with MaxDevices 8 gives 9 > 8, so false. A connector
                    // without any IVarAdapter returns true and reports 0.
                    if ((modulesCount + 1) > maxNumberDevices)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>  
        /// Verify if the List is necessary Sort.  
        /// </summary>  
        /// <param name="listText">The csv of PousAndGvls.</param>  
        /// <returns>A correct sorted list.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static List<string> SortPOUsAndGVLs(List<string> listText)
        {
            // Header text for variable blocks, joined onto the object header's first field: #GVL
            // plus this text gives
            // #GVL_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;.
            string attributes = "_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;";
            List<string> stringList = new List<string>();
            List<string> stringPousAndGvlOrdered = new List<string>();
            List<string> stringVariables = new List<string>();

            string actualTitle = string.Empty;
            string actualBlock = string.Empty;

            // Each block is normalised by SignatureRoutines.GetCorrectCodeAndAttributes and split
            // into single rows, and empty lines are dropped.
            foreach (var item in listText)
            {
                string csvTextReplaced = SignatureRoutines.GetCorrectCodeAndAttributes(item);
                string[] singleRows = csvTextReplaced.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string row in singleRows)
                {
                    stringList.Add(row);
                }
            }

            // First pass classifies rows. A header sets the current block type; each data row
            // under an object header is stored after a copy of that header, and rows under a
            // variables header go, with the header, into one variables list.
            foreach (var item in stringList)
            {
                string[] line = ParseCsvRow(Delimiter[0], item);
                line = RemoveEmptyPositions(line);
                // The block type is reset before the row is stored, so a header line is never
                // stored as data of the previous block. Each row must keep a non-empty field after
                // empty ones are stripped, since its first character is read.
                if (line[0][0] == '#')
                {
                    actualBlock = string.Empty;
                }

                // Object rows are stored as header-then-row pairs, so the second pass can emit
                // each object under its own header.
                if (actualBlock.Equals("Object"))
                {
                    stringPousAndGvlOrdered.Add(actualTitle);
                    stringPousAndGvlOrdered.Add(item);
                }
                else if (actualBlock.Equals("Variable"))
                {
                    stringVariables.Add(item);
                }

                // The switch runs after the storing step, so the new block type applies only from
                // the next row on.
                if (line[0][0] == '#')
                {
                    switch (line[0])
                    {
                        case "#GVL":
                        case "#PROGRAM":
                        case "#FUNCTION":
                        case "#FUNCTION_BLOCK":
                            {
                                actualTitle = item;
                                actualBlock = "Object";
                                break;
                            }

                        case "#GVL_Variables":
                        case "#PROGRAM_Variables":
                        case "#FUNCTION_BLOCK_Variables":
                        case "#FUNCTION_Variables":
                            {
                                actualTitle = item;
                                stringVariables.Add(actualTitle);
                                actualBlock = "Variable";
                                break;
                            }
                    }
                }
            }

            string result = string.Empty;
            bool existsVariables = false;
            string lastCode = string.Empty;
            string lastText = string.Empty;

            // Second pass builds the output. Each object header starts a new piece marked by the
            // literal text /r/n, and each object row is followed by the variable rows whose first
            // field equals the object's name after its last backslash.
            foreach (var item in stringPousAndGvlOrdered)
            {
                if (item[0] != '#')
                {
                    // Example: an object row whose first field is \Folder\Main collects the
                    // variable rows whose first field is Main.
                    string codePou = ParseCsvRow(Delimiter[0], item)[0];
                    string[] lastTitle = codePou.Split(new[] { '\\' });
                    string finalTitle = lastTitle[lastTitle.Length - 1];

                    result = result + item + "\r\n";
                    for (int i = 0; i < stringVariables.Count; i++)
                    {
                        if (stringVariables[i][0] != '#')
                        {
                            string codeVar = ParseCsvRow(Delimiter[0], stringVariables[i])[0];
                            if (finalTitle == codeVar)
                            {
                                // A variables header, built from the object header type plus the
                                // attribute list, is written before the first matching variable of
                                // each new object name.
                                if ((finalTitle != lastCode) || string.IsNullOrEmpty(lastCode))
                                {
                                    result = result + lastText + attributes + "\r\n";
                                }

                                result = result + stringVariables[i] + "\r\n";
                                existsVariables = true;
                                lastCode = finalTitle;
                            }
                        }
                    }

                    // Until some object has had matching variables, each object gets a variables
                    // header with no rows under it.
                    if (!existsVariables)
                    {
                        result = result + lastText + attributes + "\r\n";
                    }
                }
                else
                {
                    // The header's first field is kept for building the variables header, and the
                    // marker before the header separates the pieces.
                    lastText = ParseCsvRow(Delimiter[0], item)[0];
                    result = result + "/r/n" + item + "\r\n";
                }
            }

            // Splitting on the marker gives one string per object header, holding the header, its
            // rows and their variables, each line ending in CRLF; empty pieces, such as the one
            // before the first marker, are dropped.
            string[] resultado = result.Split(new string[] { "/r/n" }, StringSplitOptions.RemoveEmptyEntries);
            return resultado.ToList();
        }

        /// <summary>  
        /// Extracts the POU and GVL blocks of the CSV content.  
        /// </summary>  
        /// <param name="csvContent">The CSV file.</param>  
        /// <returns>The POU and GVL blocks of the CSV content.</returns>  
        private static List<string> RemovePousAndGvl(string csvContent)
        {
            // The whole content is split on CRLF with blank lines dropped, then grouped: every
            // header line starts a new block, and every other line is appended to the current
            // block.
            List<string> listFullContent = new List<string>((csvContent).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
            List<string> listEndRow = new List<string>(listFullContent.Count);

            foreach (string t in listFullContent)
            {
                string[] lines = ParseCsvRow(Delimiter[0], t);
                if (lines != null)
                {
                    // Lines whose first field is empty belong to no block and are skipped.
                    if (lines[0].Length > 0)
                    {
                        if (lines[0][0] == '#')
                        {
                            // Every case, the default included, starts a block the same way, so
                            // device headers also start blocks here; the filtering happens after
                            // grouping.
                            switch (lines[0])
                            {
                                case "#GVL":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#GVL_Variables":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#PROGRAM":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#PROGRAM_Variables":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#FUNCTION_BLOCK_Variables":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#FUNCTION_BLOCK":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#FUNCTION_Variables":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                case "#FUNCTION":
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }

                                default:
                                    {
                                        listEndRow.Add(t + "\r\n");
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // A data line must come after some header, because it is appended to
                            // the last block.
                            listEndRow[listEndRow.Count - 1] = listEndRow[listEndRow.Count - 1] + t + "\r\n";
                        }
                    }
                }
            }

            List<string> pousAndGvl = new List<string>();
            // Only blocks whose first non-empty field is one of the eight POU or GVL headers are
            // returned; device blocks stay in the content for CsvFileReader.
            foreach (string t in listEndRow.ToList())
            {
                string[] splittedLine = ParseCsvRow(Delimiter[0], t);
                splittedLine = RemoveEmptyPositions(splittedLine);
                if (VerifyTextLineGVLandPou(splittedLine))
                {
                    pousAndGvl.Add(t);
                }
            }

            return pousAndGvl;
        }

        /// <summary>  
        /// Gets where the folder is.  
        /// </summary>  
        /// <param name="type">The type of the item.</param>  
        /// <param name="line">The CSV row.</param>  
        /// <returns>The folder name where the folder is.</returns>  
        private static string GetFolderInCSV(string type, string[] line)
        {
            // Strips CR and LF from every field, changing the caller's array. The object's full
            // path is then taken from a fixed field, counted after empty fields were removed.
            string folderCsv = string.Empty;
            for (int i = 0; i < line.Length; i++)
            {
                line[i] = line[i].Replace("\n", string.Empty);
                line[i] = line[i].Replace("\r", string.Empty);
            }

            string[] folder;
            // Field 2 holds the path for GVL, field 4 for FUNCTION, and field 3 for every other
            // type.
            if (type == "#GVL")
            {
                string[] lastFolder = line[2].Split(new char[] { '\\' });
                folder = lastFolder;
            }
            else if (type == "#FUNCTION")
            {
                string[] lastFolder = line[4].Split(new char[] { '\\' });
                folder = lastFolder;
            }
            else
            {
                string[] lastFolder = line[3].Split(new char[] { '\\' });
                folder = lastFolder;
            }

            // Everything before the last backslash is kept, each part followed by a backslash.
            // Example: \A\B\Main yields \A\B\, A\Main yields A\, and a plain Main yields an empty
            // string.
            for (int i = 0; i < folder.Length - 1; i++)
            {
                folderCsv = folderCsv + folder[i] + "\\";
            }

            return folderCsv;
        }

        /// <summary>  
        /// Gets the name Pou or Gvl.  
        /// </summary>  
        /// <param name="type">The type of the item.</param>  
        /// <param name="line">The CSV row.</param>  
        /// <returns>The name Pou or Gvl.</returns>  
        private static string GetPouAndGvlName(string type, string[] line)
        {
            // Returns the path including folders; callers remove the folder part themselves, so
            // \A\B\Main with folder \A\B\ becomes Main.
            string pouAndGvlName = string.Empty;

            for (int i = 0; i < line.Length; i++)
            {
                line[i] = line[i].Replace("\n", string.Empty);
                line[i] = line[i].Replace("\r", string.Empty);
            }

            if (type == "#GVL")
            {
                pouAndGvlName = line[2];
            }
            else if (type == "#FUNCTION")
            {
                // FUNCTION takes the first non-empty field from index 4, other POU types from
                // index 3, and GVL takes field 2 as it is.
                for (int i = 4; i < line.Length; i++)
                {
                    if (!string.IsNullOrEmpty(line[i]))
                    {
                        pouAndGvlName = line[i];
                        break;
                    }
                }
            }
            else
            {
                for (int i = 3; i < line.Length; i++)
                {
                    if (!string.IsNullOrEmpty(line[i]))
                    {
                        pouAndGvlName = line[i];
                        break;
                    }
                }
            }

            return pouAndGvlName;
        }

        /// <summary>  
        /// Organize the csv=s list of Gvl and Pou.  
        /// </summary>  
        /// <param name="csvPouAndGvl">List of Gvl and Pou's in the CSV.</param>  
        /// <returns>A organized list of Gvl and Pou's in the CSV.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static List<string> OrganizeFoldersOfCSV(List<string> csvPouAndGvl)
        {
            // Reduces the CSV folder list to distinct deepest paths: empty entries are dropped, a
            // leading backslash is added where missing, repeats are removed, and any path that is
            // a prefix of another is discarded.
            List<string> auxlistwithoutrepeats = new List<string>();
            List<string> auxlist = null;
            foreach (string s in csvPouAndGvl)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (auxlistwithoutrepeats.Count == 0)
                    {
                        if (!s.Substring(0, 1).Equals("\\"))
                        {
                            auxlistwithoutrepeats.Add("\\" + s);
                        }
                        else
                        {
                            auxlistwithoutrepeats.Add(s);
                        }
                    }
                    else
                    {
                        // Each new path is compared with every kept path and is appended only
                        // after the last one was reached without a match; a form differing only by
                        // the added backslash counts as a repeat.
                        for (int i = 0; i < auxlistwithoutrepeats.Count; i++)
                        {
                            if (string.IsNullOrEmpty(s))
                            {
                                continue;
                            }

                            if (auxlistwithoutrepeats[i].Equals(s) || (!s.Substring(0, 1).Equals("\\") && auxlistwithoutrepeats[i].Equals("\\" + s)))
                            {
                                break;
                            }

                            if (i == auxlistwithoutrepeats.Count - 1)
                            {
                                if (!s.Substring(0, 1).Equals("\\"))
                                {
                                    auxlistwithoutrepeats.Add("\\" + s);
                                }
                                else
                                {
                                    auxlistwithoutrepeats.Add(s);
                                }
                            }
                        }
                    }
                }
            }

            // A path is marked when some other path starts with it. Example: \A\ and \A\B\ mark
            // \A\, so only \A\B\ remains; \AB\ does not mark \A\.
            auxlist = new List<string>();
            foreach (string t in auxlistwithoutrepeats)
            {
                foreach (string t1 in auxlistwithoutrepeats)
                {
                    if (!t.Equals(t1) && t1.IndexOf(t, StringComparison.Ordinal) == 0)
                    {
                        auxlist.Add(t);
                        break;
                    }
                }
            }

            List<string> csvOrganized = new List<string>();
            bool compareItemList = false;
            // Unmarked paths are kept in their original order. compareItemList holds the result of
            // the last comparison, which is why it is set back to false on every mismatch.
            foreach (string t in auxlistwithoutrepeats)
            {
                foreach (string s in auxlist)
                {
                    if (t.Equals(s))
                    {
                        compareItemList = true;
                        break;
                    }

                    compareItemList = false;
                }

                if (!compareItemList)
                {
                    csvOrganized.Add(t);
                }
            }

            return csvOrganized;
        }

        /// <summary>  
        /// Compares the folders names of CSV and project and discards incorrect results.  
        /// </summary>  
        /// <param name="foldersOfCsv">The folders list into the CSV.</param>  
        /// <param name="foldersOfProject">The folder list into the project tree.</param>  
        /// <returns>List of folders checked with the project's architecture.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static List<string> GetNecessaryFolders(List<string> foldersOfCsv, List<string> foldersOfProject)
        {
            List<string> filteredList = new List<string>();

            // With no leaf folders in the project, the first path is entered followed by a
            // backslash, a semicolon and a space. Each later path is checked against the entries
            // built so far, through recursion.
            if (foldersOfProject.Count == 0)
            {
                foreach (string folder in foldersOfCsv)
                {
                    if (filteredList.Count == 0)
                    {
                        filteredList.Add(folder + "\\; ");
                    }
                    else
                    {
                        List<string> folderAdded = new List<string>();
                        folderAdded.Add(folder);
                        filteredList.AddRange(GetNecessaryFolders(folderAdded, filteredList));
                    }
                }

                return filteredList;
            }

            // Otherwise each CSV path is split into backslash-prefixed parts and compared,
            // case-insensitively, with each project leaf path to find how much of it already
            // exists.
            foreach (string folder in foldersOfCsv)
            {
                string[] foldersLastFolder = folder.Split(new char[] { '\\' });
                List<string> formattedFolder = new List<string>();
                foreach (string f in foldersLastFolder.ToList())
                {
                    if (!string.IsNullOrEmpty(f))
                    {
                        formattedFolder.Add("\\" + f);
                    }
                }

                bool correctFolder = false;
                for (int i = 0; i < foldersOfProject.Count; i++)
                {
                    if (correctFolder)
                    {
                        break;
                    }

                    string folders = string.Empty;

                    foreach (string t in formattedFolder)
                    {
                        // A part equal to the whole project path minus its trailing backslash
                        // counts as existing.
                        if (foldersOfProject[i].ToUpper(CultureInfo.InvariantCulture).Equals(t.ToUpper(CultureInfo.InvariantCulture) + "\\"))
                        {
                            folders = folders + t + string.Empty;
                            continue;
                        }

                        // The first part counts as existing when the project path starts with it.
                        if (foldersOfProject[i].ToUpper(CultureInfo.InvariantCulture).IndexOf(t.ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal) == 0 && (string.IsNullOrEmpty(folders)))
                        {
                            folders = folders + t + string.Empty;
                            continue;
                        }

                        // Further parts count while the project path starts with the parts matched
                        // so far. When the last part also matches, the whole path exists and
                        // nothing is added for it.
                        if (!string.IsNullOrEmpty(folders) && foldersOfProject[i].ToUpper(CultureInfo.InvariantCulture).IndexOf(folders.ToUpper(CultureInfo.InvariantCulture) + t.ToUpper(CultureInfo.InvariantCulture) + "\\", StringComparison.Ordinal) == 0)
                        {
                            folders = folders + t + string.Empty;
                            if ((formattedFolder[formattedFolder.Count - 1].ToUpper(CultureInfo.InvariantCulture).Equals(t.ToUpper(CultureInfo.InvariantCulture)) && (foldersOfProject[i].ToUpper(CultureInfo.InvariantCulture).IndexOf(folders.ToUpper(CultureInfo.InvariantCulture) + "\\", StringComparison.Ordinal) != -1)))
                            {
                                correctFolder = true;
                                break;
                            }

                            continue;
                        }

                        // At the first part that does not continue the match, an entry of that
                        // part, a backslash, a semicolon and the matched prefix is added. Example:
                        // CSV \A\C\ against project \A\B\ adds \C\;\A.
                        if (!string.IsNullOrEmpty(folders))
                        {
                            filteredList.Add(t + "\\;" + folders);
                            folders = t;
                            correctFolder = true;
                        }
                        else if (i == foldersOfProject.Count - 1)
                        {
                            for (int n = 0; n < foldersOfProject.Count; n++)
                            {
                                if (folder.ToUpper(CultureInfo.InvariantCulture).Equals(foldersOfProject[n].ToUpper(CultureInfo.InvariantCulture)))
                                {
                                    correctFolder = false;
                                    break;
                                }

                                correctFolder = true;
                            }

                            if (correctFolder)
                            {
                                if (filteredList.Count == 0)
                                {
                                    filteredList.Add(folder + ";" + folders);
                                }
                                else
                                {
                                    List<string> folderAdded = new List<string>();
                                    folderAdded.Add(folder);
                                    filteredList.AddRange(GetNecessaryFolders(folderAdded, filteredList));
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return filteredList;
        }

        /// <summary>  
        /// Creates the folders that are missing in the project tree.  
        /// </summary>  
        /// <param name="createFoldersList">The folders to create, each one with the existing path it hangs from.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static void CreateFolders(List<string> createFoldersList, int projectHandle)
        {
            // Each entry has the form folders-to-create;existing-path. The parent starts as the
            // active application, moves to the existing folder when it is found, and then to each
            // folder found or created along the path.
            string createdPath = string.Empty;
            string lastFolderPath = string.Empty;
            foreach (string folderEntry in createFoldersList)
            {
                IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                // The active application is the parent for paths that have no existing prefix.
                Guid parentGuid = AP.Deps.OnlineMgr.GetApplication(AP.Deps.Engine.Projects.PrimaryProject.ActiveApplication).ApplicationGuid;
                string existingPath = folderEntry.Split(new char[] { ';' })[1];
                // createdPath is kept from the previous entry only when this entry's existing
                // prefix equals the path that entry created; otherwise it starts empty.
                if (!lastFolderPath.ToUpper(CultureInfo.InvariantCulture).Equals((existingPath + "\\").ToUpper(CultureInfo.InvariantCulture)))
                {
                    createdPath = string.Empty;
                }

                // The folders to create become single names with empty parts removed, so \C\ gives
                // C.
                string[] folderNames = RemoveEmptyPositions(folderEntry.Split(new char[] { ';' })[0].Split(new char[] { '\\' }));
                lastFolderPath = folderEntry.Split(new char[] { ';' })[0];

                // The existing folder is found by its last name and its full tree path, which must
                // equal createdPath plus the existing path with a trailing backslash; the match
                // becomes the parent.
                if (!string.IsNullOrEmpty(existingPath))
                {
                    string[] existingFolders = existingPath.Split(new char[] { '\\' });
                    int lastIndex = existingFolders.Length - 1;
                    foreach (Guid guid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
                    {
                        IMetaObjectStub mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                        if (mos.Name.ToUpper(CultureInfo.InvariantCulture) == existingFolders[lastIndex].ToUpper(CultureInfo.InvariantCulture))
                        {
                            IPSNode psNode = ps.FindNode(mos.ObjectGuid, true);
                            string folderTree = GetFolderOfPOUandGvl(psNode, projectHandle, string.Empty) + "\\" + psNode.ToString() + "\\";
                            if ((createdPath + existingPath + "\\").ToUpper(CultureInfo.InvariantCulture).Equals(folderTree.ToUpper(CultureInfo.InvariantCulture)))
                            {
                                parentGuid = mos.ObjectGuid;
                                createdPath += existingPath;
                                break;
                            }
                        }
                    }
                }

                int folderIndex = 0;
                bool folderExists = false;
                string levelPath = createdPath;
                // Walks the names to create level by level. A folder of the same name whose tree
                // path equals the level reached so far is reused; otherwise FolderHelper creates
                // it under the current parent.
                while (folderNames.Length > folderIndex)
                {
                    folderExists = false;
                    foreach (Guid guid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
                    {
                        IMetaObjectStub mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                        if (mos.Name.ToUpper(CultureInfo.InvariantCulture) == folderNames[folderIndex].ToUpper(CultureInfo.InvariantCulture))
                        {
                            IPSNode psNode = ps.FindNode(mos.ObjectGuid, true);
                            string folderTree = GetFolderOfPOUandGvl(psNode, projectHandle, string.Empty);
                            if (folderTree.ToUpper(CultureInfo.InvariantCulture) == levelPath.ToUpper(CultureInfo.InvariantCulture))
                            {
                                folderExists = true;
                                parentGuid = mos.ObjectGuid;
                                break;
                            }
                        }
                    }

                    // A created or reused folder becomes the parent of the next level either way.
                    if (!folderExists)
                    {
                        IPSNode newFolder = FolderHelper.CreateFolder(projectHandle, parentGuid, folderNames[folderIndex]);
                        parentGuid = newFolder.ObjectGuid;
                    }

                    // Example: creating C under the existing \A starts at level \A, looks for a C
                    // whose path above is \A, and then moves to \A\C.
                    levelPath += "\\" + folderNames[folderIndex];
                    folderIndex++;
                }
            }
        }

        /// <summary>  
        /// Gets the paths of the project folders that have no subfolders.  
        /// </summary>  
        /// <param name="selectedFolders">The folders of the project.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <returns>The list of folder paths.</returns>  
        private static List<string> GetFoldersInProject(List<IMetaObjectStub> selectedFolders, int projectHandle)
        {
            // Returns, for each folder that contains no folder, its tree path with a leading and a
            // trailing backslash, such as \A\B\ for B inside A; GetNecessaryFolders compares CSV
            // paths against these.
            List<string> foldersList = new List<string>();
            foreach (IMetaObjectStub folder in selectedFolders)
            {
                IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                IPSNode psNode = ps.FindNode(folder.ObjectGuid, true);
                string folderList = string.Empty;
                string folderTree = GetFolderOfPOUandGvl(psNode, projectHandle, folderList) + "\\" + psNode.ToString() + "\\";
                bool hasSubFolders = true;
                // A folder with children counts as a leaf only when none of them has the type name
                // FolderObject; an empty folder is a leaf too.
                if (psNode.GetNodes().Length != 0)
                {
                    for (int i = 0; i < psNode.GetNodes().Length; i++)
                    {
                        if (psNode.GetNodes()[i].ObjectType.Name == "FolderObject")
                        {
                            hasSubFolders = true;
                            break;
                        }

                        hasSubFolders = false;
                    }
                }
                else
                {
                    hasSubFolders = false;
                }

                if (!hasSubFolders)
                {
                    foldersList.Add(folderTree);
                }
            }

            return foldersList;
        }

        /// <summary>  
        /// Imports the POUs and GVLs of the CSV into the project.  
        /// </summary>  
        /// <param name="csvFileName">The CSV file name.</param>  
        /// <param name="csvContent">The CSV content.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <param name="csvPouAndGvl">The POU and GVL blocks of the CSV.</param>  
        /// <returns>The error of the import, or empty if there is none.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET.")]
        private static string ImportPOUandGVL(string csvFileName, string csvContent, int projectHandle, List<string> csvPouAndGvl)
        {
            // Runs in order: create missing folders, match blocks to project objects, create
            // objects that are missing, move objects into their folders, then import each object's
            // text. The first failing row ends the run.
            string importError = string.Empty;
            string wrongLine = string.Empty;
            // The full content is normalised the same way as the blocks, so block lines can be
            // found in it when line numbers are needed.
            csvContent = SignatureRoutines.GetCorrectCodeAndAttributes(csvContent);
            try
            {
                IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                List<IMetaObjectStub> pousAndGvls = new List<IMetaObjectStub>();
                List<IMetaObjectStub> folders = new List<IMetaObjectStub>();
                // Project objects are sorted by type name into POUs and GVLs on one side and
                // folders on the other.
                foreach (Guid guid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
                {
                    IMetaObjectStub mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                    if (mos.ObjectType.Name == "POUObject" || mos.ObjectType.Name == "GVLObject")
                    {
                        pousAndGvls.Add(mos);
                    }
                    else if (mos.ObjectType.Name == "FolderObject")
                    {
                        folders.Add(mos);
                    }
                }

                List<string> foldersOfCsv = new List<string>();
                // Collects the folder part of each block's path for folder creation.
                foreach (string pouAndGvl in csvPouAndGvl)
                {
                    string[] line = ParseCsvRow(Delimiter[0], pouAndGvl);
                    line = RemoveEmptyPositions(line);
                    string type = line[0];
                    string folder = GetFolderInCSV(type, line);
                    foldersOfCsv.Add(folder);
                }

                List<string> foldersOfProject = GetFoldersInProject(folders, projectHandle);
                List<string> organizedFolders = OrganizeFoldersOfCSV(foldersOfCsv);
                List<string> necessaryFolders = GetNecessaryFolders(organizedFolders, foldersOfProject);
                // Missing folders are created before any object is created or moved, so that
                // objects can be placed in them.
                CreateFolders(necessaryFolders, projectHandle);

                List<IMetaObjectStub> existingObjects = new List<IMetaObjectStub>();
                List<string> lockedRows = new List<string>();
                // Each block is matched by name, case-insensitively, against the project's POUs
                // and GVLs; each stub enters the existing list at most once.
                foreach (string pouAndGvl in csvPouAndGvl)
                {
                    string[] line = ParseCsvRow(Delimiter[0], pouAndGvl);
                    line = RemoveEmptyPositions(line);
                    string type = line[0];
                    string folder = GetFolderInCSV(type, line);
                    string name = string.Empty;
                    if (!string.IsNullOrEmpty(folder))
                    {
                        name = GetPouAndGvlName(type, line).Replace(folder, string.Empty);
                    }
                    else
                    {
                        name = GetPouAndGvlName(type, line);
                    }

                    foreach (IMetaObjectStub mos in pousAndGvls)
                    {
                        if (mos.Name.ToUpper(CultureInfo.InvariantCulture) == name.ToUpper(CultureInfo.InvariantCulture) && existingObjects.IndexOf(mos) < 0)
                        {
                            IPreventObjectModification manager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
                            ModificationOption modificationOption = manager.GetModificationOption(projectHandle, mos.ObjectGuid);
                            // Objects with both modification flags set, and the PidRetainGVL, mark
                            // their block as locked instead, and such blocks are never created or
                            // written.
                            if (!modificationOption.HasFlag(ModificationOption.ExportModify | ModificationOption.SetModify) && !IsPidRetainGVL(mos))
                            {
                                existingObjects.Add(mos);
                            }
                            else
                            {
                                lockedRows.Add(pouAndGvl);
                            }
                        }
                    }
                }

                List<string> objectsToCreate = new List<string>();
                // New objects are needed only when there are more blocks than matched objects.
                if (csvPouAndGvl.Count > existingObjects.Count)
                {
                    foreach (string pouAndGvl in csvPouAndGvl)
                    {
                        if (!lockedRows.Contains(pouAndGvl))
                        {
                            string[] line = ParseCsvRow(Delimiter[0], pouAndGvl);
                            line = RemoveEmptyPositions(line);
                            string type = line[0];
                            string folder = GetFolderInCSV(type, line);
                            string name = string.Empty;
                            int lineNumber = 0;
                            // The block's second line, its first data row, is searched in the
                            // content split at CR with LF removed. The last match gives the
                            // one-based line number used in messages.
                            string[] csvLines = csvContent.Split(new char[] { '\r' });
                            string[] pouLines = pouAndGvl.Split(new char[] { '\r' });
                            for (int i = 0; i < csvLines.Length; i++)
                            {
                                csvLines[i] = csvLines[i].Replace("\n", string.Empty);
                                pouLines[1] = pouLines[1].Replace("\n", string.Empty);
                                if (csvLines[i] == pouLines[1])
                                {
                                    lineNumber = i + 1;
                                }
                            }

                            if (!string.IsNullOrEmpty(folder))
                            {
                                name = GetPouAndGvlName(type, line).Replace(folder, string.Empty);
                            }
                            else
                            {
                                name = GetPouAndGvlName(type, line);
                            }

                            // The folder gets a leading backslash so that it matches tree paths
                            // built by GetFolderOfPOUandGvl.
                            if (!string.IsNullOrEmpty(folder) && !folder.Substring(0, 1).Equals("\\"))
                            {
                                folder = "\\" + folder;
                            }

                            string newObjectName = string.Empty;
                            // With no existing objects, every unlocked block is queued as
                            // name;type;folder;line.
                            if (existingObjects.Count == 0)
                            {
                                objectsToCreate.Add(name + ";" + type + ";" + folder + ";" + lineNumber.ToString(CultureInfo.InvariantCulture));
                                continue;
                            }

                            // Otherwise a block is queued only when its name differs from every
                            // existing object. newObjectName holds the name after each
                            // non-matching comparison and is cleared by a match.
                            foreach (IMetaObjectStub mos in existingObjects)
                            {
                                if (mos.Name.ToUpper(CultureInfo.InvariantCulture) == name.ToUpper(CultureInfo.InvariantCulture))
                                {
                                    newObjectName = string.Empty;
                                    break;
                                }

                                newObjectName = name;
                            }

                            if (!string.IsNullOrEmpty(newObjectName))
                            {
                                objectsToCreate.Add(newObjectName + ";" + type + ";" + folder + ";" + lineNumber.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }

                // Queued entries are parsed back with the same splitter.
                foreach (string objectToCreate in objectsToCreate)
                {
                    string[] fields = ParseCsvRow(Delimiter[0], objectToCreate);
                    fields = RemoveEmptyPositions(fields);
                    string name = fields[0];
                    string type = fields[1];
                    // With an empty folder that field drops out after RemoveEmptyPositions, so the
                    // line number sits at index 2 instead of 3. Example: Main;#PROGRAM;;12 gives
                    // Main, #PROGRAM and 12.
                    string lineInCsv = fields.Length == 3 ? fields[2] : fields[3];
                    IMetaObjectStub newObject = null;
                    Guid applicationGuid = AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle).ActiveApplication;
                    string[] typeLine = new string[1];
                    typeLine[0] = type;
                    // A type that is not one of the known headers records its line and stops
                    // creating objects; it is reported at the end unless an import error came
                    // first.
                    if (!VerifyTextLineGVLandPou(typeLine) && string.IsNullOrEmpty(wrongLine))
                    {
                        wrongLine = lineInCsv;
                        break;
                    }

                    // Every type other than #GVL is created as a POU, directly under the active
                    // application.
                    if (type != "#GVL")
                    {
                        IPOUObject pouObject = AddPou(name, applicationGuid, projectHandle, csvFileName, lineInCsv);
                        newObject = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, pouObject.MetaObject.ObjectGuid);
                    }
                    else
                    {
                        IGVLObject gvlObject = AddGVL(name, applicationGuid, projectHandle, csvFileName, lineInCsv);
                        newObject = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, gvlObject.MetaObject.ObjectGuid);
                    }

                    // The new stub joins the existing objects, so the move and import steps below
                    // handle it too.
                    existingObjects.Add(newObject);
                }

                // Moves each object into the folder its block names, or to the application when
                // the block has no folder; only objects whose current parent differs are moved.
                foreach (string pouAndGvl in csvPouAndGvl)
                {
                    string[] line = ParseCsvRow(Delimiter[0], pouAndGvl);
                    line = RemoveEmptyPositions(line);
                    string type = line[0];
                    string folder = GetFolderInCSV(type, line);
                    string name = string.Empty;
                    Guid parentGuid = Guid.Empty;
                    if (!string.IsNullOrEmpty(folder))
                    {
                        name = GetPouAndGvlName(type, line).Replace(folder, string.Empty);
                        if (!string.IsNullOrEmpty(folder) && !folder.Substring(0, 1).Equals("\\"))
                        {
                            folder = "\\" + folder;
                        }

                        // GetFolderOfObject returns Guid.Empty when no folder path matches.
                        parentGuid = GetFolderOfObject(folder, projectHandle);
                    }
                    else
                    {
                        parentGuid = AP.Deps.OnlineMgr.GetApplication(AP.Deps.Engine.Projects.PrimaryProject.ActiveApplication).ApplicationGuid;
                        name = GetPouAndGvlName(type, line);
                    }

                    // An object named NonSkippedPrg is never moved.
                    if (name != "NonSkippedPrg")
                    {
                        foreach (IMetaObjectStub mos in existingObjects)
                        {
                            IPSNode psNode = ps.FindNode(mos.ObjectGuid, true);
                            Guid currentParentGuid = psNode.ParentNode != null ? psNode.ParentNode.ObjectGuid : Guid.Empty;
                            // Unlike the earlier matching, this name check is case-sensitive.
                            if (mos.Name.Equals(name) && parentGuid != currentParentGuid)
                            {
                                IPSNode targetNode = ps.FindNode(parentGuid, true);
                                psNode.Move(targetNode, -1);
                            }
                        }
                    }
                }

                // Finally, each object's content is imported from the block with its name, and
                // both loops stop at the first failure.
                foreach (IMetaObjectStub mos in existingObjects)
                {
                    if (!string.IsNullOrEmpty(importError))
                    {
                        break;
                    }

                    foreach (string pouAndGvl in csvPouAndGvl)
                    {
                        if (!string.IsNullOrEmpty(importError))
                        {
                            break;
                        }

                        string[] line = ParseCsvRow(Delimiter[0], pouAndGvl);
                        line = RemoveEmptyPositions(line);
                        string type = line[0];
                        string folder = GetFolderInCSV(type, line);
                        string name = string.Empty;
                        if (!string.IsNullOrEmpty(folder))
                        {
                            name = GetPouAndGvlName(type, line).Replace(folder, string.Empty);
                        }
                        else
                        {
                            name = GetPouAndGvlName(type, line);
                        }

                        if (mos.Name.ToUpper(CultureInfo.InvariantCulture) == name.ToUpper(CultureInfo.InvariantCulture))
                        {
                            IPreventObjectModification manager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
                            ModificationOption modificationOption = manager.GetModificationOption(projectHandle, mos.ObjectGuid);
                            string failedRow = string.Empty;
                            // Objects with both modification flags set are not written; failedRow
                            // stays empty and counts as success.
                            if (!modificationOption.HasFlag(ModificationOption.ExportModify | ModificationOption.SetModify))
                            {
                                // SignatureRoutines.Import returns the failing row, or an empty
                                // string on success.
                                failedRow = SignatureRoutines.Import(csvFileName, pouAndGvl, projectHandle, mos.ObjectGuid, folder, true);
                            }

                            if (string.IsNullOrEmpty(failedRow))
                            {
                                break;
                            }

                            // If the failing row appears in the content, its one-based line is
                            // reported through an exception. Otherwise the row text itself becomes
                            // the returned error.
                            string[] csvLines = csvContent.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < csvLines.Length; i++)
                            {
                                if (csvLines[i] == failedRow)
                                {
                                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, i + 1, csvFileName));
                                }
                            }

                            importError = failedRow;
                            break;
                        }
                    }
                }

                // The unknown-type line is reported only when no import error was found.
                if (!string.IsNullOrEmpty(wrongLine) && string.IsNullOrEmpty(importError))
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, wrongLine, csvFileName));
                }
            }
            catch (InvalidDataException ex)
            {
                // Data errors are shown here and returned as text, so Import raises them again and
                // reverts; exceptions of any other type go straight to Import's catch.
                AP.Deps.Engine.MessageService.Error(ex.Message);
                importError = ex.Message;
            }

            return importError;
        }

        /// <summary>  
        /// Removes the empty positions of an array.  
        /// </summary>  
        /// <param name="lines">The array of strings.</param>  
        /// <returns>The array without empty positions.</returns>  
        private static string[] RemoveEmptyPositions(string[] lines)
        {
            // Keeps non-empty entries in their order, while whitespace-only entries stay. Field
            // positions shift as a result, and the fixed indexes used with these arrays count
            // positions after this removal.
            List<string> filteredLines = new List<string>();
            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    filteredLines.Add(line);
                }
            }

            return filteredLines.ToArray();
        }

        /// <summary>  
        /// Gets the guid where the device object is a folder.  
        /// </summary>  
        /// <param name="folderName">The folder name.</param>  
        /// <param name="projectHandle">The project handle.</param>  
        /// <returns>The folder guid.</returns>  
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static Guid GetFolderOfObject(string folderName, int projectHandle)
        {
            // Collects every object with the type name FolderObject before comparing paths.
            Guid folderGuid = Guid.Empty;
            List<IMetaObjectStub> listfolders = new List<IMetaObjectStub>();
            foreach (Guid guid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub folder = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

                if (folder.ObjectType.Name == "FolderObject")
                {
                    listfolders.Add(folder);
                }
            }

            // The requested path is compared, ignoring case, with each folder's full tree path in
            // the \A\B\ form. The last match wins, and no match gives Guid.Empty.
            foreach (IMetaObjectStub folder in listfolders)
            {
                IProjectStructure ps = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
                IPSNode psnode = ps.FindNode(folder.ObjectGuid, true);
                string folderTree = GetFolderOfPOUandGvl(psnode, projectHandle, string.Empty) + "\\" + psnode.ToString() + "\\";
                if (folderTree.ToUpper(CultureInfo.InvariantCulture).Equals(folderName.ToUpper(CultureInfo.InvariantCulture)))
                {
                    folderGuid = psnode.ObjectGuid;
                }
            }

            return folderGuid;
        }

        /// <summary>  
        /// Adds a Gvl to the project  
        /// </summary>  
        /// <param name="gvlName">The name of the Gvl</param>  
        /// <param name="parentGuid">The parent's Guid of the Gvl </param>  
        /// <param name="projectHandle">The projct's handle</param>  
        /// <returns>An object <see cref="IGVLObject"/></returns>  
        private static IGVLObject AddGVL(string gvlName, Guid parentGuid, int projectHandle, string csvFileName, string lineInCsv)
        {
            // Creates a GVL through the GVL object factory under a new guid, placed under
            // parentGuid at position -1.
            IGVLObject gvlObject;

            try
            {
                IObjectFactory factory = AP.Deps.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid);
                IObject newGvl = factory.Create();
                Guid gvlGuid = Guid.NewGuid();
                AP.Deps.ObjectMgr.AddObject(projectHandle, parentGuid, gvlGuid, newGvl, gvlName, -1);

                // The new object is fetched for modification and immediately written back with
                // SetObject.
                gvlObject = AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, gvlGuid).Object as IGVLObject;
                AP.Deps.ObjectMgr.SetObject(gvlObject.MetaObject, true);
            }
            catch (ObjectNameNotUniqueException ex)
            {
                // A name clash is turned into an InvalidDataException naming the object, file and
                // CSV line.
                string message = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_BrokenObject, gvlName, csvFileName, lineInCsv);
                throw new InvalidDataException(message, ex);
            }

            return gvlObject;
        }

        /// <summary>  
        /// Adds a Pou to the project  
        /// </summary>  
        /// <param name="pouName">The name of the pou</param>  
        /// <param name="parentGuid">The parent's Guid of the pou</param>  
        /// <param name="projectHandle">The projct's handle</param>  
        /// <returns>An object <see cref="IPOUObject"/></returns>  
        private static IPOUObject AddPou(string pouName, Guid parentGuid, int projectHandle, string csvFileName, string lineInCsv)
        {
            // An existing POU with that name fails with the same message AddGVL uses for a name
            // clash.
            if (PouHelper.PouExists(projectHandle, pouName))
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_BrokenObject, pouName, csvFileName, lineInCsv);
                throw new InvalidDataException(message);
            }

            // PouHelper creates the POU under a new guid with empty strings for its last two
            // arguments, and the object is read from the returned node.
            IPSNode node = PouHelper.CreatePou(projectHandle, parentGuid, Guid.NewGuid(), pouName, string.Empty, string.Empty);
            return (IPOUObject)node.GetObject(false);
        }

        /// <summary>  
        /// Gets an enumeration of subobject of subobjects.  
        /// </summary>  
        /// <param name="name">The name of the object.</param>  
        /// <param name="isImportAllDevices">if set to <see langword="true"/> [is import all devices].</param>  
        /// <returns>An enumeration of subobjects.</returns>  
        private IEnumerable<string> GetSubObject(string name, string connectorName, bool isImportAllDevices)
        {
            // With a device selected and no connector, the device's own name is yielded first, so
            // it can be imported even when no row lists it as a child.
            if (!isImportAllDevices && string.IsNullOrEmpty(connectorName))
            {
                yield return name;
            }

            // With a connector selected, only rows whose Parent and Connector equal the selection
            // are followed, together with their descendants; the connector's device itself is not
            // yielded.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(connectorName))
            {
                foreach (DataTable table in _dataTableList.Where(table => table.Columns.Contains(ParentColumnName) && table.Columns.Contains(ConnectorColumnName)))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        string deviceName = row[DeviceNameColumnIndex].ToString();
                        string parent = row[ParentColumnName].ToString();
                        string connector = row[ConnectorColumnName].ToString();
                        if (parent == name && connector == connectorName)
                        {
                            foreach (string subObject in GetSubObject(deviceName, isImportAllDevices))
                            {
                                yield return subObject;
                            }
                        }
                    }
                }
            }
            else
            {
                // Otherwise the walk starts from the device name, or from an empty name when
                // importing everything.
                foreach (string subobject in GetSubObject(name, isImportAllDevices))
                {
                    yield return subobject;
                }
            }
        }

        /// <summary>
        /// Yields names below the given one. A selected name yields itself first; rows whose parent
        /// is the name yield their subtrees recursively, and a row whose own name matches yields
        /// that name. Example, importing all: rows A with no parent and B under A give A, B, B,
        /// which Distinct turns into A and B.
        /// </summary>
        private IEnumerable<string> GetSubObject(string name, bool isImportAllDevices)
        {
            if (!isImportAllDevices)
            {
                yield return name;
            }

            foreach (DataTable table in _dataTableList.Where(table => table.Columns.Contains(ParentColumnName)))
            {
                foreach (DataRow row in table.Rows)
                {
                    string deviceName = row[DeviceNameColumnIndex].ToString();
                    string parentDeviceName = row[ParentColumnName].ToString();
                    if (parentDeviceName == name || deviceName == name || string.IsNullOrEmpty(name))
                    {
                        if (parentDeviceName == name)
                        {
                            foreach (string subObject in GetSubObject(deviceName, isImportAllDevices))
                                yield return subObject;
                        }
                        else
                            yield return deviceName;
                    }
                }
            }
        }

        /// <summary>  
        /// Creates a devices indexed for simulate a mapping.  
        /// </summary>  
        /// <param name="deviceAdapter">The device adapter instance.</param>  
        /// <param name="dataRow">The data row.</param>  
        /// <param name="objectNames">The object names.</param>  
        /// <param name="progressCallback">The progress callback.</param>  
        /// <param name="isImportAllProject">if set to <see langword="true"/> [is import all devices].</param>  
        /// <param name="csvFileName">The CSV file name.</param>  
        private void CreateDeviceIndexed(IDeviceAdapter deviceAdapter, DataRow dataRow, List<string> objectNames, IProgressCallback progressCallback, bool isImportAllProject, string csvFileName)
        {
            // The device name comes from the name column, the one after LineNumber.
            string deviceName = dataRow[DeviceNameColumnIndex].ToString();
            // When importing everything, an unlisted name is accepted if the project has an object
            // of that name and stops the import otherwise; with a selection, rows for other
            // devices are skipped without error.
            if (!objectNames.Contains(deviceName) & isImportAllProject)
            {
                Guid[] objectGuids = AP.Deps.ObjectMgr.GetAllObjects(_projectHandle, deviceName);
                if (objectGuids.Any())
                {
                    objectNames.Add(deviceName);
                }
                else
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName));
                }
            }

            if (objectNames.Contains(deviceName))
            {
                progressCallback.TaskProgress(deviceName);
                string deviceBindTypeName = dataRow.Table.Columns[DeviceNameColumnIndex].ColumnName;
                // GetObjectByName returns the first project object with that name.
                IMetaObject metaObject = GetObjectByName(deviceName);
                if (metaObject != null)
                {
                    // A row whose table has no binding type is skipped.
                    Type deviceBindingType = GetDeviceBindingType(deviceBindTypeName, deviceAdapter.GetDeviceTypes());
                    if (deviceBindingType == null)
                    {
                        return;
                    }

                    // A new binding instance is created for each row with its parameterless
                    // constructor, attached to the object, filled from the row and queued for
                    // saving.
                    IDeviceBinding deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                    IDeviceIndexed deviceIndexed = deviceBinding as IDeviceIndexed;
                    if (deviceBinding != null)
                    {
                        deviceBinding.SetDeviceBinding(metaObject);
                        UpdateDeviceBindingProperties(deviceAdapter, deviceBinding, dataRow, csvFileName);
                        _deviceBindings.Add(deviceBinding);
                    }

                    // Rows for the same device and binding type get consecutive indexes 0, 1, 2 in
                    // file order. The first row of each pair also clears the device's existing
                    // parameter list of that type, so imported mappings replace the old ones.
                    if (deviceIndexed != null)
                    {
                        int nextIndex = 0;
                        string objectType = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", deviceName, deviceBindingType.ToString());
                        if (_objectMappingCount.ContainsKey(objectType))
                        {
                            nextIndex = ++_objectMappingCount[objectType];
                        }
                        else
                        {
                            _objectMappingCount.Add(objectType, nextIndex);
                            deviceAdapter.CleanParametersList(deviceBindingType, metaObject);
                        }

                        IParametersListHeader parametersListHeader = deviceAdapter.GetParametersListHeader(deviceBinding);
                        // Example: with MaxCount 4, the fifth row gets index 4 and stops the
                        // import.
                        if (nextIndex > parametersListHeader.MaxCount - 1)
                        {
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberMappings, dataRow[LineNumberColumnName], csvFileName, deviceName, parametersListHeader.MaxCount));
                        }

                        if (deviceIndexed != null)
                        {
                            // The index is assigned after the properties were copied and after the
                            // binding was queued.
                            deviceIndexed.Index = nextIndex;
                        }
                    }
                }
                else
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName));
                }
            }
        }

        /// <summary>  
        /// Creates a devices.  
        /// </summary>  
        /// <param name="deviceAdapter">The device adapter.</param>  
        /// <param name="dataRow">The data row.</param>  
        /// <param name="deviceNameList">The device name  list.</param>  
        /// <param name="progressCallback">The progress callback.</param>  
        /// <param name="csvFileName">The CSV file name.</param>  
        /// <returns>The metaobject.</returns>  
        private IMetaObject CreateDevice(IDeviceAdapter deviceAdapter, DataRow dataRow, IEnumerable<string> deviceNameList, IProgressCallback progressCallback, string csvFileName)
        {
            // Handles one device row. It returns the device's object, or null when the device is
            // not in the allowed list or its table has no binding type.
            string deviceName = dataRow[DeviceNameColumnIndex].ToString();

            // Device tables must have a Parent column; without one the import stops.
            if (!dataRow.Table.Columns.Contains(ParentColumnName))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MustHaveColumn, deviceName, dataRow[LineNumberColumnName], ParentColumnName, csvFileName));
            }

            bool hasConnectorColumn = dataRow.Table.Columns.Contains(ConnectorColumnName);
            string parentName = dataRow[ParentColumnName].ToString();
            string connectorName = hasConnectorColumn ? dataRow[ConnectorColumnName].ToString() : string.Empty;
            IMetaObject metaObject = null;

            // Names outside the allowed list are skipped without error.
            if (deviceNameList.Contains(deviceName))
            {
                progressCallback.TaskProgress(deviceName);
                string deviceBindTypeName = dataRow.Table.Columns[DeviceNameColumnIndex].ColumnName;
                Type deviceBindingType = GetDeviceBindingType(deviceBindTypeName, deviceAdapter.GetDeviceTypes());
                if (deviceBindingType != null)
                {
                    // GetParent resolves the parent by name, or the named explicit connector below
                    // it when a connector is given. A name found only on objects that are not
                    // devices is an error.
                    IMetaObject parent = GetParent(parentName, connectorName, int.Parse(dataRow[LineNumberColumnName].ToString(), CultureInfo.InvariantCulture), csvFileName);
                    if (parent == null)
                    {
                        ////Name of referenced device is not found in the project. Possibly it's in the csv file but
                        ////was defined on later line, so go and find it.  
                        DataRow parentDataRow = null;
                        // Each table contributes its first row with that name, and a later table
                        // replaces an earlier match; that row is then created first through
                        // recursion.
                        foreach (DataTable table in _dataTableList.Where(table => table.Columns.Contains(ParentColumnName)))
                        {
                            foreach (DataRow row in table.Rows)
                            {
                                if (parentName == row[DeviceNameColumnIndex].ToString())
                                {
                                    parentDataRow = row;
                                    break;
                                }
                            }
                        }

                        // If the parent appears nowhere in the file either, the error names the
                        // connector when the table has a Connector column, and the parent
                        // otherwise.
                        if (parentDataRow == null)
                        {
                            if (hasConnectorColumn)
                            {
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectorNotFound, connectorName, dataRow[LineNumberColumnName], dataRow.Table.Columns[ConnectorColumnName].Ordinal, csvFileName, parentName));
                            }

                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, parentName, dataRow[LineNumberColumnName], dataRow.Table.Columns[ParentColumnName].Ordinal, csvFileName));
                        }

                        // The recursive call creates the parent and returns its object. When the
                        // loop later reaches that parent's own row, the device is found by name
                        // and only updated.
                        parent = CreateDevice(deviceAdapter, parentDataRow, deviceNameList, progressCallback, csvFileName);
                    }

                    metaObject = GetObjectByName(deviceName);
                    // Restricted binding types skip both the conflict check and creation.
                    if (!HasImportRestrictions(deviceBindingType))
                    {
                        if (metaObject != null)
                        {
                            // An existing object with the device's name must already carry this
                            // binding type and sit directly under the resolved parent; otherwise
                            // the name clash stops the import.
                            Guid parentMetaObjectGuid = parent.ObjectGuid;
                            Guid parentGuidOfTreeDevice = metaObject.ParentObjectGuid;
                            bool hasSameDeviceBindingType = deviceAdapter.LoadDevices(metaObject).Any(binding => binding.GetType() == deviceBindingType);
                            if (!hasSameDeviceBindingType || parentMetaObjectGuid != parentGuidOfTreeDevice)
                            {
                                DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;
                                IDeviceDescription deviceDescription = DeviceHelper.GetNewestDeviceDescription(deviceBindAttribute.DeviceId, deviceBindAttribute.ModuleId);
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_DeviceSameNameConflict, deviceName, csvFileName));
                            }
                        }

                        // With no object of that name, a device is created from the DeviceBind
                        // attribute's device and module ids, after its parent's room and
                        // compatibility are checked.
                        if (metaObject == null)
                        {
                            DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;
                            IDeviceObject deviceObject = DeviceHelper.CreateDeviceObject(deviceBindAttribute.DeviceId, deviceBindAttribute.ModuleId);
                            // The parent is a connector when a Connector column named one, and a
                            // device otherwise.
                            IConnector parentIConnector = parent.Object as IConnector;
                            bool isValidConnection = false;
                            if (parentIConnector != null)
                            {
                                int maxNumberDevices = 0;
                                // A full connector stops the import, with a message that names the
                                // connector's interface when it is explicit.
                                if (!CanAddDevice(parentIConnector, out maxNumberDevices))
                                {
                                    if (parentIConnector is IExplicitConnector)
                                    {
                                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevicesExplicitConnector, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, parentIConnector.VisibleInterfaceName, maxNumberDevices));
                                    }

                                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevices, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, maxNumberDevices));
                                }

                                isValidConnection = IsValidConnection(parentIConnector, deviceObject);
                            }
                            else
                            {
                                // For a device parent, every connector must have room and none may
                                // be explicit, so a device with explicit connectors can only
                                // receive children through a Connector column.
                                IDeviceObject parentDeviceObject = parent.Object as IDeviceObject;
                                foreach (IConnector connector in parentDeviceObject.Connectors)
                                {
                                    int maxNumberDevices = 0;
                                    if (!CanAddDevice(connector, out maxNumberDevices))
                                    {
                                        if (connector is IExplicitConnector)
                                        {
                                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The device \"{0}\", declared in the line {1} and column {2}, cannot be inserted in \"{3}\". The maximum number of child devices allowed by the \"{4}\" connector is {5}. The import process will be canceled.", deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, parentName, connector.VisibleInterfaceName, maxNumberDevices));
                                        }

                                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevices, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, maxNumberDevices));
                                    }

                                    // An explicit connector on the parent device stops the import
                                    // even when it has room.
                                    if (connector.IsExplicit)
                                    {
                                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectionNotAllowed, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parent.Name));
                                    }
                                }

                                isValidConnection = IsValidConnection(parentDeviceObject, deviceObject);
                            }

                            if (!isValidConnection)
                            {
                                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectionNotAllowed, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parent.Name));
                            }

                            // AddObject places the new device under the parent with a new guid at
                            // position -1 and returns its guid, which is then read back.
                            Guid deviceObjectGuid = AP.Deps.ObjectMgr.AddObject(_projectHandle, parent.ObjectGuid, Guid.NewGuid(), deviceObject, deviceName, -1);
                            metaObject = AP.Deps.ObjectMgr.GetObjectToRead(_projectHandle, deviceObjectGuid);
                        }
                    }

                    // Whatever path was taken, the object must now exist and carry this binding
                    // type; a restricted type missing from the project fails here with a message
                    // naming the required device description.
                    List<IDeviceBinding> deviceBindingList = metaObject != null ?
                        deviceAdapter.LoadDevices(metaObject).ToList() : null;

                    if (metaObject == null || !deviceBindingList.Any(binding => binding.GetType() == deviceBindingType))
                    {
                        DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;
                        IDeviceDescription deviceDescription = DeviceHelper.GetNewestDeviceDescription(deviceBindAttribute.DeviceId, deviceBindAttribute.ModuleId);
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.CreateDevice_DeviceRequiredToImportProcessMessage, deviceDescription.DeviceInfo.Name, deviceName));
                    }

                    DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindingType);
                    // Every loaded binding of this type is updated from the row, gets its extra
                    // data columns copied, and is queued for saving.
                    foreach (IDeviceBinding deviceBinding in deviceBindingList)
                    {
                        if (deviceBinding != null && deviceBinding.GetType().Equals(deviceBindingType))
                        {
                            UpdateDeviceBindingProperties(deviceAdapter, deviceBinding, dataRow, csvFileName);

                            var extraData = CreateExtraData(deviceExportableAttribute, deviceBinding.MetaObject);
                            var extraDataColumns = extraData.Names.Where(name => dataRow.Table.Columns.Contains(name));
                            // columnIndex starts at the column count minus the number of extra
                            // data columns present, which treats them as the last columns; it is
                            // used only in the error text.
                            int columnIndex = dataRow.Table.Columns.Count - extraDataColumns.Count();
                            foreach (string name in extraDataColumns)
                            {
                                try
                                {
                                    extraData[name] = dataRow[name].ToString();
                                }
                                catch (InvalidDataException)
                                {
                                    // A rejected value calls Save(false) on the extra data before
                                    // the value, line, column and file are reported.
                                    extraData.Save(false);
                                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueNotMatch, dataRow[name].ToString(), dataRow[LineNumberColumnName], columnIndex, csvFileName, name));
                                }

                                columnIndex++;
                            }

                            // Save(true) is called after all extra data columns of the row were
                            // set.
                            extraData.Save(true);

                            _deviceBindings.Add(deviceBinding);
                        }
                    }
                }
            }

            return metaObject;
        }

        /// <summary>  
        /// Gets stack of parents object names of a child device.  
        /// </summary>  
        /// <param name="objectGuid">The child's device guid.</param>  
        /// <returns>The list of parents.</returns>  
        private IEnumerable<string> GetParentObjectNames(Guid objectGuid)
        {
            // Yields the object's own name, then its parent's, and so on until a parent guid is
            // Guid.Empty. Example: device D under A under root R gives D, A, R.
            if (objectGuid != Guid.Empty)
            {
                IMetaObjectStub metaObjectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid);
                Guid parentGuid = metaObjectStub.ParentObjectGuid;

                yield return metaObjectStub.Name;

                foreach (string objectName in GetParentObjectNames(parentGuid))
                {
                    yield return objectName;
                }
            }
        }

        /// <summary>  
        /// Gets a meta object by name, in project.  
        /// </summary>  
        /// <param name="name">The name of the device.</param>  
        /// <returns>The metaobject object.</returns>  
        private IMetaObject GetObjectByName(string name)
        {
            // Takes the first object with that name in the object manager's order; Guid.Empty,
            // meaning no match, gives null.
            Guid objectGuid = AP.Deps.ObjectMgr.GetAllObjects(_projectHandle, name).FirstOrDefault();
            if (objectGuid != Guid.Empty)
            {
                return AP.Deps.ObjectMgr.GetObjectToRead(_projectHandle, objectGuid);
            }

            return null;
        }

        /// <summary>  
        /// Gets a parent metaobject.  
        /// </summary>  
        /// <param name="parentName">The name of the object.</param>  
        /// <param name="lineIndex">The line index.</param>  
        /// <returns>The object parent.</returns>  
        /// <param name="connectorName">The connector name of the object.</param>  
        /// <param name="csvFileName">The CSV file name.</param>  
        /// <exception cref="InvalidDataException">Thrown when exists an error in a CSV.</exception>  
        private IMetaObject GetParent(string parentName, string connectorName, int lineIndex, string csvFileName)
        {
            // All objects named parentName are examined in order, and the first device object
            // among them decides the result.
            var mos = AP.Deps.ObjectMgr.GetAllObjects(_projectHandle, parentName).Select(objecGuid => new { objecGuid, mos = AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, objecGuid) }).Select(e => e.mos);
            bool parentExistsButWithInvalidParentType = false;
            foreach (var iMetaObjectStub in mos)
            {
                if (typeof(IDeviceObject).IsAssignableFrom(iMetaObjectStub.ObjectType))
                {
                    // With a connector name, the result is the explicit connector with that name
                    // directly below the device, or null when there is none; SingleOrDefault
                    // throws when two share the name.
                    if (!string.IsNullOrEmpty(connectorName))
                    {
                        IEnumerable<IMetaObject> iMetaObjects = from subObjects in iMetaObjectStub.SubObjectGuids.Select(objecGuid => new { objecGuid, mos = AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, objecGuid) }).Where(e => typeof(IExplicitConnector).IsAssignableFrom(e.mos.ObjectType))
                                                                where subObjects.mos.Name == connectorName
                                                                select subObjects.mos.ToMetaObject();
                        return iMetaObjects.SingleOrDefault();
                    }

                    return iMetaObjectStub.ToMetaObject();
                }

                // A non-device object with the name is remembered, and raises an error only if no
                // device of that name follows.
                parentExistsButWithInvalidParentType = true;
            }

            if (parentExistsButWithInvalidParentType)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_WrongObject, parentName, lineIndex, ParentColumnName, csvFileName));
            }

            // Null means nothing of that name exists, and CreateDevice then looks for the parent
            // in the file.
            return null;
        }

        /// <summary>  
        /// Event happens when an action was performed in the undo manager.  
        /// </summary>  
        /// <param name="sender">The sender.</param>  
        /// <param name="e">The <see cref="UndoEventArgs"/> instance containing the event data.</param>  
        private void OnActionPerformed(object sender, UndoEventArgs e)
        {
            // Runs whenever the undo manager records an action. During a failed import, the
            // compound action closed in the catch is undone once, and the flag is cleared so that
            // later actions are left alone.
            if (_isAborting && e.Action.Description == ActionDescription)
            {
                _isAborting = false;
                e.Action.Undo();
            }
        }

        /// <summary>
        /// Holds one adapter for the whole process, built once when the class is initialised.
        /// </summary>
        private static class ExportableDeviceAdapter
        {
            private static IDeviceAdapter CreateAdapter()
            {
                // The adapter knows exactly the binding types registered with the
                // IStoreExportableDeviceBinding system instance.
                IStoreExportableDeviceBinding storeExportableDeviceBinding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
                return AP.Deps.DeviceAdapterFactory.Create(storeExportableDeviceBinding.GetTypes().ToArray());
            }

            public static readonly IDeviceAdapter Instance = CreateAdapter();
        }

        /// <summary>
        /// A list of field values reused for every line; LineText keeps the raw line as read.
        /// </summary>
        private class CsvRow : List<string>
        {
            public string LineText
            {
                get;
                set;
            }
        }

        /// <summary>  
        /// Class that implements csv file reader.  
        /// </summary>  
        private class CsvFileReader : StreamReader
        {
            /// <summary>  
            /// Initializes a new instance of the <see cref="CsvFileReader"/> class.  
            /// </summary>  
            /// <param name="stream">The string to parse.</param>  
            public CsvFileReader(Stream stream)
                : base(stream)
            {
            }

            /// <summary>  
            /// Gets the index of the line of the CSV.  
            /// </summary>  
            public int CurrentLineNumber
            {
                get;
                private set;
            }

            /// <summary>  
            /// Reads a row of the CSV.  
            /// </summary>  
            /// <param name="row">The csv row.</param>  
            /// <returns>True if a row was correctly red.</returns>  
            [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
            public bool ReadRow(CsvRow row)
            {
                // ReadLine returns null at the end of the stream, which ends the caller's loop.
                row.LineText = ReadLine();
                // The counter is raised for every ReadLine call, including the last one that
                // returns null, so after a successful read it is the one-based number of the line
                // just read.
                CurrentLineNumber++;
                if (row.LineText == null)
                {
                    return false;
                }

                int pos = 0;
                int rows = 0;
                string lineToParse = row.LineText;

                // A line ending in the delimiter gets two quotes appended, so the empty last field
                // is read as a value. Example: a;b; is read as a, b and an empty field.
                if (row.LineText.EndsWith(Delimiter, StringComparison.OrdinalIgnoreCase))
                {
                    lineToParse += TwoDoubleQuote;
                }

                while (pos < lineToParse.Length)
                {
                    string columnValue = string.Empty;

                    // inline quote  
                    if (lineToParse[pos] == '"')
                    {
                        // Quoted field: the scan runs to a closing quote that is not followed by
                        // another quote, and doubled quotes inside are kept for now.
                        pos++;

                        int start = pos;
                        while (pos < lineToParse.Length)
                        {
                            // quote  
                            if (lineToParse[pos] == '"')
                            {
                                // A quote followed by another quote is an escaped quote, and the
                                // scan moves past both.
                                pos++;

                                // Stepping back leaves pos on the closing quote, so the value
                                // excludes it.
                                if (pos >= lineToParse.Length || lineToParse[pos] != '"')
                                {
                                    pos--;
                                    break;
                                }
                            }

                            pos++;
                        }

                        // Doubled quotes are reduced to one. Example: "x;""y""" gives x;"y", with
                        // the delimiter kept inside the value.
                        columnValue = lineToParse.Substring(start, pos - start);
                        columnValue = columnValue.Replace(TwoDoubleQuote, OneDoubleQuote);
                    }
                    else
                    {
                        // Unquoted field: the value runs to the next delimiter, and any quotes
                        // inside it are kept as they are.
                        int start = pos;
                        while (pos < lineToParse.Length && lineToParse[pos].ToString() != Delimiter)
                        {
                            pos++;
                        }

                        columnValue = lineToParse.Substring(start, pos - start);
                    }

                    // Slots of the reused row are overwritten first, and surplus slots left from a
                    // longer previous line are removed after the loop.
                    if (rows < row.Count)
                    {
                        row[rows] = columnValue;
                    }
                    else
                    {
                        row.Add(columnValue);
                    }

                    rows++;

                    // After a quoted value, any text between the closing quote and the delimiter
                    // is skipped.
                    while (pos < lineToParse.Length && lineToParse[pos].ToString() != Delimiter)
                    {
                        pos++;
                    }

                    if (pos < lineToParse.Length && lineToParse[pos].ToString() == Delimiter)
                    {
                        pos++;
                    }
                }

                // Trims the row to the fields of this line, so no values from the previous line
                // remain.
                while (row.Count > rows)
                {
                    row.RemoveAt(rows);
                }

                // An empty line yields an empty row and still counts as read, so ReadRow returns
                // false only at the end of the stream.
                return row.Count > 0 || string.IsNullOrEmpty(lineToParse);
            }
        }
    }
}
