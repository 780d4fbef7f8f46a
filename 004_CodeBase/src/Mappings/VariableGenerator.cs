/*
 * Fills empty, writable binding properties on a device's mappings with generated unique variable
 * names and declares those variables in a named GVL, creating the GVL if none exists. Both
 * generation methods check or create the GVL and load all bindings into shared static storage.
 * They then name and declare variables per mapping inside a GVL transaction, close it, and save
 * the devices only if every step succeeded. Names take the form object name, model name and a
 * four-digit counter joined by underscores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CodeBase.Gvl;
using CodeBase.Helper;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.SavingDevices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Redundancy;

namespace CodeBase.Mappings
{
    public class VariableGenerator
    {
        private int _projectHandle;
        private Guid _deviceObjectGuid;
        private string _gvlName;
        private string _modelName;
        /// <summary>
        /// Optional type name; GenerateVariablesByMappingVariable falls back to the resolved
        /// identifier type when it is null, while GenerateVariables passes it unchanged.
        /// </summary>
        private string _type;
        /// <summary>
        /// Set by MaintainsGvlObject, which both generation methods call before opening the
        /// transaction on this GVL.
        /// </summary>
        private Guid _gvlId;

        /// <summary>
        /// Incremented before each name attempt and never reset, so later calls on the same
        /// instance continue the numbering.
        /// </summary>
        private int _counter;
        private Guid _applicationGuid;
        private IPreCompileContext _preCompileContext;
        private GvlHelper _helper;

        public VariableGenerator(IEditor editor, string gvlName, string modelName, string type = null)
            : this(editor.ProjectHandle, editor.ObjectGuid, gvlName, modelName, type)
        {
        }

        public VariableGenerator(int projectHandle, Guid deviceObjectGuid, string gvlName, string modelName, string type = null)
        {
            _counter = 0;
            _projectHandle = projectHandle;
            _deviceObjectGuid = deviceObjectGuid;
            // The precompile context is fetched once here and reused by every identifier and
            // existence lookup later.
            _preCompileContext = GvlHelper.GetPrecompileContext(projectHandle);
            _gvlName = gvlName;
            _modelName = modelName;
            _type = type;
            _helper = new GvlHelper();

            var project = AP.Deps.Engine.Projects.GetProjectByHandle(_projectHandle);
            // The active application at construction time; it receives a newly created GVL and is
            // used to resolve access names.
            _applicationGuid = project.ActiveApplication;
        }

        /// <summary>
        /// Resolves each mapping's current access name: plain types are declared as a variable and
        /// array types as an array with the same dimension borders. If the identifier or its type
        /// can't be resolved, nothing is declared or stored.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariablesByMappingVariable(Type bindingType, string propertyName)
        {
            // Stops without changes if the GVL name is ambiguous or names a non-GVL object.
            if (!MaintainsGvlObject())
                return;

            // Loads fresh static storage for this call, replacing whatever a previous call or
            // instance left behind.
            GenerationStorage.LoadGenerationStorage(_projectHandle, _deviceObjectGuid, bindingType, propertyName);

            var changedElements = new List<IDeviceBinding>();
            bool success = true;
            try
            {
                _helper.OpenTransaction(_projectHandle, _gvlId);
                var savingDeviceRepository = AP.Deps.DeviceAdapterFactory.CreateSavingDeviceRepository();

                foreach (var element in GenerationStorage.Mappings)
                {
                    // Get object for saving
                    var mapping = element;
                    var saveMode = SaveMode.SaveWithDependencies;
                    ISavingDevice savingDevice = savingDeviceRepository.GetSavingDevice2(mapping, saveMode);
                    // Each mapping's device must yield a modifiable object; the first one that
                    // doesn't rolls back everything generated so far and ends the loop with
                    // success false.
                    success = (savingDevice.DeviceEditor as IEditor).GetObjectToModify() != null;
                    if (!success)
                    {
                        _helper.RollbackTransaction();
                        break;
                    }

                    // Generate variable 
                    string nextValue = Convert.ToString(GenerationStorage.PropInfo.GetValue(element, null), CultureInfo.InvariantCulture);
                    // Only empty values are generated, and only where no read-only attribute
                    // applies; mappings with existing names are still added to the saved list.
                    if (string.IsNullOrEmpty(nextValue) && !GenerationStorage.IsPropertyReadonly(element))
                    {
                        nextValue = GetNextVariable(element);

                        var tempElement = element as IHasMappingVariable;
                        IIdentifierInfo varIdent;

                        if (tempElement.MappingVariable.AccessName.Split('.').Length <= 1)
                        {
                            tempElement.MappingVariable.VariableName = tempElement.MappingVariable.VariableName;
                        }
                        // A null identifier or null type leaves the generated name unstored and
                        // undeclared, though it stays reserved in UsedNames.
                        varIdent = GvlHelper.GetVariableIdentifierInfo(_applicationGuid, _preCompileContext, tempElement.MappingVariable.AccessName);

                        if (varIdent?.Type != null)
                        {
                            var arrayType = varIdent.Type as IArrayType;
                            if (arrayType == null)
                            {
                                // An explicit _type takes precedence over the text of the resolved
                                // type.
                                string sTypes = _type ?? varIdent.Type.ToString();
                                nextValue = _helper.CreateVariable(nextValue, sTypes);
                            }
                            else
                            {
                                // One border pair per dimension, each taken as the text of that
                                // dimension's lower and upper border.
                                var siArrayDim = new ArrayDimensionPair[arrayType.Dimensions.Length];
                                for (int i = 0; i < arrayType.Dimensions.Length; i++)
                                {
                                    string sLBorder = arrayType.Dimensions[i].LowerBorder.ToString();
                                    string sUBorder = arrayType.Dimensions[i].UpperBorder.ToString();

                                    siArrayDim[i] = new ArrayDimensionPair(sLBorder, sUBorder);
                                }

                                string sType = _type ?? arrayType.Base.ToString();
                                nextValue = _helper.CreateArray(nextValue, sType, siArrayDim);
                            }
                            // The string returned by the helper, not the generated name itself, is
                            // written to the property.
                            GenerationStorage.PropInfo.SetValue(element, nextValue, null);
                        }
                    }

                    // Every mapping that reaches this point is saved later, whether or not its
                    // value changed.
                    changedElements.Add(mapping);
                }
            }
            catch (Exception)
            {
                // Any exception rolls back and clears success, so no devices are saved below.
                success = false;
                _helper.RollbackTransaction();
            }
            finally
            {
                // Runs on every path, closing the transaction only while InTransaction reports one
                // open.
                if (_helper.InTransaction)
                    _helper.CloseTransaction();
            }

            // Saving happens after the transaction is closed, and only if no mapping failed the
            // modifiable-object check and no exception occurred.
            if (success)
                GenerationStorage.Adapter.SaveDevices(changedElements);

            return;
        }

        /// <summary>
        /// Same flow as GenerateVariablesByMappingVariable, but each generated name is declared
        /// with _type directly and stored without resolving an existing identifier.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariables(Type bindingType, string propertyName)
        {
            if (!MaintainsGvlObject())
                return;

            GenerationStorage.LoadGenerationStorage(_projectHandle, _deviceObjectGuid, bindingType, propertyName);

            var changedElements = new List<IDeviceBinding>();
            bool isSuccess = true;
            try
            {
                _helper.OpenTransaction(_projectHandle, _gvlId);
                var savingDeviceRepository = AP.Deps.DeviceAdapterFactory.CreateSavingDeviceRepository();

                foreach (var element in GenerationStorage.Mappings)
                {
                    // Get object for saving
                    var mapping = element;
                    var saveMode = SaveMode.SaveWithDependencies;
                    ISavingDevice savingDevice = savingDeviceRepository.GetSavingDevice2(mapping, saveMode);
                    // Reassigned for each mapping; a failure breaks out with isSuccess false, and
                    // the method then saves nothing.
                    isSuccess = (savingDevice.DeviceEditor as IEditor).GetObjectToModify() != null;
                    if (!isSuccess)
                    {
                        _helper.RollbackTransaction();
                        break;
                    }

                    // Generate variable
                    var varValue = Convert.ToString(GenerationStorage.PropInfo.GetValue(element, null), CultureInfo.InvariantCulture);
                    if (string.IsNullOrEmpty(varValue) && !GenerationStorage.IsPropertyReadonly(element))
                    {
                        varValue = GetNextVariable(element);

                        varValue = _helper.CreateVariable(varValue, _type);
                        GenerationStorage.PropInfo.SetValue(element, varValue, null);
                    }

                    changedElements.Add(element);
                }
            }
            catch
            {
                // Unlike the other method, the rollback here is guarded by InTransaction.
                isSuccess = false;
                if (_helper.InTransaction)
                    _helper.RollbackTransaction();
            }
            finally
            {
                if (_helper.InTransaction)
                    _helper.CloseTransaction();
            }

            if (isSuccess)
                GenerationStorage.Adapter.SaveDevices(changedElements);
        }

        /// <summary>
        /// Compares the candidate with the names from this load by their last dotted segment, and
        /// reserves an unused name immediately so it can't be handed out twice. E.g. with
        /// "Dev_Ax_0001" stored, "Gvl.Dev_Ax_0001" counts as in use.
        /// </summary>
        private static bool NameInUse(string variableName)
        {
            var comparer = new VariableNameEqualityComparer();
            if (GenerationStorage.UsedNames.Contains(variableName, comparer))
                return true;

            GenerationStorage.UsedNames.Add(variableName);
            return false;
        }

        /// <summary>
        /// Static state shared by every generator instance; each LoadGenerationStorage call
        /// overwrites all of it, so overlapping generations would see each other's data.
        /// </summary>
        private static class GenerationStorage
        {
            public static IDeviceAdapter Adapter { get; private set; }
            public static Type BindingType { get; private set; }
            public static System.Reflection.PropertyInfo PropInfo { get; private set; }
            public static List<string> UsedNames { get; private set; }
            public static IEnumerable<IDeviceBinding> Mappings { get; private set; }
            public static IReadOnlyPropertyAttribute[] ReadOnlyAttributes { get; private set; }

            /// <summary>
            /// True when any read-only attribute on the property reports the binding read-only;
            /// with no such attributes it is always false.
            /// </summary>
            public static bool IsPropertyReadonly(IDeviceBinding deviceBinding)
            {
                return ReadOnlyAttributes.Any(attrib => attrib.IsReadOnly(deviceBinding));
            }

            public static void LoadGenerationStorage(int projectHandle, Guid deviceObjectGuid,  Type bindingType, string propertyName)
            {
                BindingType = bindingType;
                Adapter = AP.Deps.DeviceAdapterFactory.Create();
                Adapter.AddDeviceBindType(BindingType);
                // Instance, static, public and non-public properties are all searched; an unknown
                // name leaves PropInfo null, and the reads below then fail.
                PropInfo = BindingType.GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                Mappings = Adapter.LoadDevices(projectHandle, deviceObjectGuid);

                UsedNames = new List<string>();
                ReadOnlyAttributes = PropInfo.GetCustomAttributes()
                    .Select(attrib => attrib as IReadOnlyPropertyAttribute)
                    .Where(readOnlyAttrib => readOnlyAttrib != null)
                    .ToArray();
                // Seeds UsedNames with every non-empty current value, so generated names avoid
                // names already present.
                foreach (var element in Mappings)
                {
                    var varValue = Convert.ToString(PropInfo.GetValue(element, null), CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(varValue))
                        UsedNames.Add(varValue);
                }
            }
        }

        /// <summary>
        /// Treats two names as equal when their last dotted segments match exactly,
        /// case-sensitively, e.g. "A.B.x" equals "x".
        /// </summary>
        private class VariableNameEqualityComparer : IEqualityComparer<string>
        {
            [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
            public bool Equals(string x, string y)
            {
                var xWords = x.Split(new char[] { '.' });
                var yWords = y.Split(new char[] { '.' });
                return xWords[xWords.Length - 1].Equals(yWords[yWords.Length - 1]);
            }

            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Stops with an error and false if more than one object is named _gvlName or the object
        /// found is not a GVL; if none exists, it creates one in the active application. It then
        /// records the GVL's GUID in _gvlId and reloads the open editors whose objects are
        /// redundancy objects, skipping views with the listed type names.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private bool MaintainsGvlObject()
        {
            IGVLObject gvlObject = null;
            var gvlGuids = AP.Deps.ObjectMgr.GetAllObjects(_projectHandle, _gvlName);
            if (gvlGuids.Length > 1)
            {
                AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Strings.VariableGenerator_OnlyOneObject, _gvlName));
                return false;
            }
            if (gvlGuids.Length == 1)
            {
                IMetaObject metaObject = AP.Deps.ObjectMgr.GetObjectToRead(_projectHandle, gvlGuids[0]);
                gvlObject = metaObject.Object as IGVLObject;
                if (metaObject != null && gvlObject == null)
                {
                    AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Strings.VariableGenerator_IncorrectObjectType, _gvlName));
                    return false;
                }
            }

            if (gvlObject == null)
            {
                gvlObject = GvlHelper.CreateGvl(_projectHandle, _applicationGuid, _gvlName);
            }

            _gvlId = gvlObject.MetaObject.ObjectGuid;

            foreach (IView view in AP.Deps.Engine.Frame.GetViews())
            {
                Type viewType = view.GetType();
                if (!(viewType.Name.Equals("DiagramEditor") || viewType.Name.Equals("MessageView") || viewType.Name.Equals("LibraryBrowserWrapper")
                    || viewType.Name.Equals("NavigatorControl") || viewType.Name.Equals("DiagramEditorWrapper") || viewType.Name.Equals("StartPageView")))
                {
                    IEditorView editorView = view as IEditorView;
                    if (editorView != null)
                    {
                        IMetaObject meta = AP.Deps.ObjectMgr.GetObjectToRead(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
                        if (meta != null && meta.Object is IRedundancyObject)
                        {
                            editorView.Editor.Reload();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Repeats name generation until the GVL has no variable of that name; each rejected name
        /// stays reserved in UsedNames and uses up a counter step.
        /// </summary>
        private string GetNextVariable(IDeviceBinding mapping)
        {

            string varName = GenerateNextName(mapping);
            while (GvlHelper.ExistsVariable(_gvlId, _preCompileContext, varName))
            {
                varName = GenerateNextName(mapping);
            }

            return varName;
        }

        /// <summary>
        /// Increments the counter until the composed name is unused in storage, e.g. object "Dev",
        /// model "Ax" and counter 7 give "Dev_Ax_0007".
        /// </summary>
        private string GenerateNextName(IDeviceBinding mapping)
        {

            string res = string.Empty;
            do
            {
                ++_counter;
                // The "0000" format pads to four digits: 7 becomes "0007", while 12345 stays
                // "12345".
                var index = _counter.ToString("0000", CultureInfo.InvariantCulture);

                res = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", _modelName, index);
                res = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", mapping.MetaObject.Name, res);
            } while (NameInUse(res));

            return res;
        }
    }
}
