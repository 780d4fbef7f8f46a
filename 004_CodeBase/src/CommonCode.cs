namespace CodeBase
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using CodeBase.Expressions;
    using CodeBase.Extensions;
    using CodeBase.Guids;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    /// Common code is a collection of utility methods and constants for code assistant
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "TODO: Fix and remove this when possible.")]
    public static class CommonCode
    {
        /// <summary>
        /// Default name of Program
        /// </summary>
        public const string MainPrg = "MainPrg";

        /// <summary>
        /// Default name of Program
        /// </summary>
        public const string PlcPrg = "PLC_PRG";

        /// <summary>
        /// Project fast profile name.
        /// </summary>
        public const string ProjectFastProfileName = "Fast";

        /// <summary>
        /// Project fast xtorm profile name.
        /// </summary>
        public const string ProjectFastXtormProfileName = "FastXtorm";

        /// <summary>
        /// Project process profile name.
        /// </summary>
        public const string ProjectProcessProfileName = "Process";

        /// <summary>
        /// Default name of Task Configuration task
        /// </summary>
        public const string ConfigurationTaskName = "Configuration";

        /// <summary>
        /// Default name of ModbusTask
        /// </summary>
        public const string ModbusTaskPrefix = "ATModbus";

        /// <summary>
        /// Default name of Task Configuration
        /// </summary>
        public const string MainTask = "MainTask";

        /// <summary>
        /// Default name of Task Configuration
        /// </summary>
        public const string TaskConfigurationObjectName = "Task Configuration";

        /// <summary>
        /// Default name of Visualization Task
        /// </summary>
        public const string VisualizationTaskName = "VISU_TASK";

        /// <summary>
        /// Default name of Alarm Manager task name
        /// </summary>
        public const string AlarmManagerTaskName = "AlarmManagerTask";

        /// <summary>
        /// Default name of Trend Recording task name
        /// </summary>
        public const string TrendRecordingTaskName = "TrendRecordingTask";

        /// <summary>
        /// Default name prefix of PID Task
        /// </summary>
        public const string PidTaskPrefix = "ATPid11efa6fa_";

        /// <summary>
        /// Quality element name of LibDataTypes.
        /// </summary>
        private const string QualityElement = "VALIDITY";

        /// <summary>
        /// DBP element name of LibDataTypes.
        /// </summary>
        private const string DbpElement = "ON";

        /// <summary>
        /// Expected libDataTypes library descriptor.
        /// </summary>
        private static readonly Regex _expectedLibraryPath = new Regex(@"(LibDataTypes, )(([0-9.]+))( \(Manufacturer\))", RegexOptions.IgnoreCase);

        /// <summary>
        /// Expected containing base type. (e.g 0 .. 15).
        /// </summary>
        private static readonly Regex _expectedBaseType = new Regex(@"(?<Start>[0-9]+)\s*(..)\s*(?<End>[0-9]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Expected byte address with offset. (e.g. %PB22.12)
        /// </summary>
        private static readonly Regex _expectedByteAddress = new Regex(@"^.*?(?<Offset>\d+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Expected name of variable when is array. (e.g. arrTest[a,b,c])
        /// </summary>
        private static readonly Regex _expectedArrayVariableName = new Regex(@"(?<Variable>[\w.]+)\[([\w,]*)\]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Flag to indicate if the Function Block is initializing from import plcOpenXml.
        /// </summary>
        private static bool isSystemImportFBInit = false;

        /// <summary>
        /// Gets a value indicating whether import FB is initializing.
        /// </summary>
        public static bool IsSystemImportFBInit
        {
            get
            {
                return isSystemImportFBInit;
            }
        }

        /// <summary>
        /// Check if the variable is declared in Libdatatype.
        /// </summary>
        /// <param name="signatureName">Signature name of the POU.</param>
        /// <param name="variableName">Variable name in POU.</param>
        /// <param name="elementName">Name of element.</param>
        /// <param name="variableType">Variable type.</param>
        /// <returns>True if variable is in Libdatatype.</returns>
        public static bool IsLibDataTypeVariable(string signatureName, string variableName, string elementName, out string variableType)
        {
            // Without a primary project nothing is searched, and the method returns false with an
            // empty type.
            IProject project = AP.Deps.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                int projectHandle = project.Handle;
                Guid activeApplication = project.ActiveApplication;
                // Every signature of the active application's precompile context is scanned, so
                // this costs time in proportion to the size of the project.
                IPreCompileContext precompileContext = AP.Deps.LanguageModelMgr.GetPrecompileContext(activeApplication);
                string applicationName = GetApplicationName(projectHandle, activeApplication);
                foreach (ISignature sig in precompileContext.AllSignatures)
                {
                    // Names are compared ignoring case, as identifiers in the project are.
                    bool isUpperSignature = sig.Name.Equals(signatureName, StringComparison.OrdinalIgnoreCase);
                    // A caller may pass the application name instead of a POU name; then only the
                    // signature of type tc_PLC_APPLICATION for that name matches.
                    bool isApplication = signatureName.Equals(applicationName, StringComparison.OrdinalIgnoreCase) && sig.POUType == Operator.tc_PLC_APPLICATION;
                    // Global variable lists always take part, so a variable declared globally is
                    // found whatever signatureName is.
                    bool isGlobal = sig.POUType == Operator.tc_GLOBALS;

                    if (isUpperSignature || isApplication || isGlobal)
                    {
                        foreach (var variable in sig.All)
                        {
                            // The first variable that matches by name and resolves to a signature
                            // decides the result; later matches are not looked at.
                            if (variable.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                            {
                                // The access path is built in the same text form the precompile
                                // context resolves, so the element type can be looked up.
                                string variableAccessName = string.Empty;
                                var arrayType = variable.Type as IArrayType;
                                if (arrayType != null)
                                {
                                    var border = new List<int>();
                                    // Each dimension is indexed at its lower border, so the path
                                    // always names an element that exists. For ARRAY[1..4, 0..2]
                                    // the path is "var[1, 0].elem".
                                    foreach (var dimension in arrayType.Dimensions)
                                    {
                                        // The lower border is parsed as a plain integer; a border
                                        // given by a constant name throws a FormatException here.
                                        var d = int.Parse(dimension.LowerBorder.ToString(), CultureInfo.InvariantCulture);
                                        border.Add(d);
                                    }

                                    var bordersList = border.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
                                    variableAccessName = string.Format(CultureInfo.InvariantCulture, "{0}[{1}].{2}", variableName, string.Join(", ", bordersList), elementName);
                                }
                                else
                                {
                                    variableAccessName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", variableName, elementName);
                                }

                                // The lookup is run in the scope of the signature where the
                                // variable was found, not the one the caller named.
                                var identifiersAccessInfo = precompileContext.GetIdentifierInfo(sig.ObjectGuid, variableAccessName);
                                var info = identifiersAccessInfo.FirstOrDefault();
                                // A null signature means the path did not resolve to a structured
                                // type; the search then goes on with the next variable.
                                if (info.Signature != null)
                                {
                                    // The out value is set to the type name even when the library
                                    // check below returns false.
                                    variableType = info.Signature.Name;
                                    return IsLibDataTypeDeclaration(info);
                                }
                            }
                        }
                    }
                }
            }

            variableType = string.Empty;
            return false;
        }

        /// <summary>
        /// Check if the variable is declared in Libdatatype.
        /// </summary>
        /// <param name="variableAccessName">Variable access name with QUALITY.VALIDITY.</param>
        /// <returns>True if variable is in Libdatatype.</returns>
        public static bool IsLibDataTypeQualityVariable(string variableAccessName)
        {
            // The path must end in QUALITY.VALIDITY, and the QUALITY part must resolve to a type
            // named "QUALITY" from LibDataTypes.
            return IsLibDataTypeVariable(variableAccessName, "QUALITY", QualityElement);
        }

        /// <summary>
        /// Check if the variable is declared in Libdatatype.
        /// </summary>
        /// <param name="variableAccessName">Variable access name with DBP.ON.</param>
        /// <returns>True if variable is in Libdatatype.</returns>
        public static bool IsLibDataTypeDbpVariable(string variableAccessName)
        {
            // Works like the QUALITY check, but for a DBP variable whose element is ON.
            return IsLibDataTypeVariable(variableAccessName, "DBP", DbpElement);
        }

        /// <summary>
        /// Get variable type Ex: anbytes : ARRAY[0..3] OF BYTE.
        /// </summary>
        /// <param name="baseType">String with anbytes and last index.</param>
        /// <returns>Array size.</returns>
        public static int GetArraySize(string baseType)
        {
            // Only the first "start..end" range in the text is read, so for a multi-dimensional
            // array only the first dimension counts. "ARRAY[0..3] OF BYTE" gives 3 - 0 + 1 = 4.
            Match match = _expectedBaseType.Match(baseType);
            // A text with no numeric range, for example one using constant names, gives 0 and not
            // an exception.
            if (match.Length > 0)
            {
                // The digit groups can hold values too large for int; int.Parse then throws an
                // OverflowException.
                int start = int.Parse(match.Groups["Start"].ToString(), CultureInfo.InvariantCulture);
                int end = int.Parse(match.Groups["End"].ToString(), CultureInfo.InvariantCulture);

                return end - start + 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets byte offset by parsing address.
        /// </summary>
        /// <param name="byteAddress">Byte address.</param>
        /// <returns>Offset of the address.</returns>
        public static int GetByteOffset(string byteAddress)
        {
            // The lazy prefix stops at the first run of digits, so only the first number is
            // returned. "%PB22.12" gives 22.
            Match match = _expectedByteAddress.Match(byteAddress);
            if (match.Length > 0)
            {
                return int.Parse(match.Groups["Offset"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                // An address without digits gives offset 0, which cannot be told apart from a real
                // offset of 0.
                return 0;
            }
        }

        /// <summary>
        /// Gets variable name without indexes.
        /// </summary>
        /// <param name="variable">Variable name.</param>
        /// <returns>Variable name without byte number.</returns>
        public static string GetVariableNameWithoutIndexes(string variable)
        {
            // Only the first indexed name is matched. "arrTest[a,b,c]" gives "arrTest", and a name
            // without brackets is returned unchanged.
            Match match = _expectedArrayVariableName.Match(variable);
            if (match.Length > 0)
            {
                return match.Groups["Variable"].ToString();
            }
            else
            {
                return variable;
            }
        }

        /// <summary>
        /// Gets interval of the task parsing my interval.
        /// </summary>
        /// <param name="intervalText">Interval string.</param>
        /// <returns>Integer with interval.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static double ParseInterval(string intervalText)
        {
            // Expects IEC time text such as "T#10ms". The result is in microseconds: "T#10ms"
            // gives 10 * 1000 = 10000.
            string[] intervalStringList = intervalText.Split('#');
            // Only a "T" prefix, in either case, is read; "TIME#..." or text without '#' returns
            // 0.
            if (intervalStringList[0].ToUpper(CultureInfo.InvariantCulture).Equals("T"))
            {
                // The number is the text before the first lowercase letter, read with the
                // invariant culture so '.' is the decimal separator. The unit letters must be
                // lowercase.
                double intervalValue = Convert.ToDouble(Regex.Split(intervalStringList[1], "[a-z]")[0], CultureInfo.InvariantCulture);
                // The unit is what follows the numeric part. Any unit not listed below, including
                // "us", returns 0.
                string[] r = Regex.Split(intervalStringList[1], "[0-9.]+");
                string postfix = r[r.Length - 1];
                switch (postfix)
                {
                    case "h":
                        // One hour is 3600 s, so "T#1h" gives 3 600 000 000 µs; double keeps this
                        // exact.
                        return intervalValue * 3600 * 1000 * 1000;
                    case "m":
                        return intervalValue * 60 * 1000 * 1000;
                    case "s":
                        return intervalValue * 1000 * 1000;
                    case "ms":
                        return intervalValue * 1000;
                }
            }
            else
            {
                // Here means that the postfix is #0. Meaning that the task o unique or deactivated.
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Closes all opened views, except those that are needed even without a project.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void CloseAllViews()
        {
            // The cast assumes the frame implements IFrame11; otherwise frame is null and the loop
            // throws.
            IFrame11 frame = AP.Deps.Engine.Frame as IFrame11;
            var views = new List<IView>();

            // Views are first collected and closed after the loop, so the collection returned by
            // GetViews is not changed while it is enumerated.
            foreach (IView view in frame.GetViews())
            {
                Type type = view.GetType();
                // Views are matched by the simple name of their runtime type. These views stay
                // open because they are needed even without a project.
                if (!type.Name.Equals("PropertyView") &&
                    !type.Name.Equals("DiagramEditor") &&
                    !type.Name.Equals("MessageView") &&
                    !type.Name.Equals("LibraryBrowserWrapper") &&
                    !type.Name.Equals("NavigatorControl") &&
                    !type.Name.Equals("DiagramEditorWrapper") &&
                    !type.Name.Equals("StartPageView") &&
                    !type.Name.Equals("ToolBoxView"))
                {
                    views.Add(view);
                }
                else if (type.Name.Equals("DiagramEditorWrapper"))
                {
                    // A diagram editor wrapper is opened again from its factory and instance data,
                    // so it comes back in a fresh state.
                    IViewInfo info = frame.GetViewInfo(view);
                    frame.OpenView(info.FactoryGuid, info.InstanceData);
                }
            }

            foreach (IView view in views)
            {
                frame.CloseView(view);
            }
        }

        /// <summary>
        /// Gets the name of the application by their project handle and the guid given.
        /// </summary>
        /// <param name="projectHandle">Handle of the project.</param>
        /// <param name="applicationGuid">Guid of the application to search.</param>
        /// <returns>The name of the application or string.Empty.</returns>
        public static string GetApplicationName(int projectHandle, Guid applicationGuid)
        {
            // A guid that does not resolve to a stub gives string.Empty, which never matches a
            // real application name.
            IMetaObjectStub objectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
            if (objectStub != null)
            {
                return objectStub.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the PLC device.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>PLC device.</returns>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom()")]
        public static IObject GetTargetObject(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = null;
            // Walks up the parent chain to the root object, which is the one whose parent guid is
            // Guid.Empty. For an empty input guid, null is returned.
            while (objectGuid != Guid.Empty)
            {
                // Each object in the chain must exist; a missing stub throws on the next line.
                stub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                objectGuid = stub.ParentObjectGuid;
            }

            if (stub != null)
            {
                // Only the object of the topmost ancestor is returned, read without locking it for
                // change.
                return stub.ToMetaObject(false).Object;
            }

            return null;
        }

        /// <summary>
        /// Split original value in Unit and Interval values.
        /// </summary>
        /// <param name="originalValue">Value of the interval.</param>
        /// <param name="interval">Interval.</param>
        /// <param name="unit">Unit.</param>
        public static void GetIntervalAndUnit(long originalValue, out string interval, out string unit)
        {
            // Only whole milliseconds above 1000 µs are shown in ms: 20000 gives "20" "ms", while
            // 1000 gives "1000" "µs" and 1500 gives "1500" "µs".
            if (originalValue > 1000 && originalValue % 1000 == 0)
            {
                // Integer division; the modulo test above makes sure nothing is cut off.
                interval = string.Format("{0}", originalValue / 1000);
                unit = "ms";
                return;
            }

            interval = string.Format("{0}", originalValue);
            unit = "µs";
        }

        /// <summary>
        /// Gets all the parameters that are different and replcae it.
        /// </summary>
        /// <param name="oldParameterSet">Old PS.</param>
        /// <param name="newParameterSet">New PS.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet)
        {
            // IDs are collected first and written in a second pass, so the parameter set is not
            // changed while it is enumerated.
            List<long> parameterIds = new List<long>();

            foreach (IParameter parameter in oldParameterSet)
            {
                long currentId = parameter.Id;
                // Only parameters that exist in both sets are copied; parameters that are only in
                // the new set are ignored.
                if (newParameterSet.Contains(currentId))
                {
                    // A parameter is written only if one of the two access-right views of it, the
                    // offline and the online one, allows writing.
                    if (!parameter.GetAccessRight(true).Equals(AccessRight.Write) &&
                        !parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite) &&
                        !parameter.GetAccessRight(false).Equals(AccessRight.Write) &&
                        !parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite))
                    {
                        continue;
                    }

                    parameterIds.Add(currentId);
                }
            }

            foreach (var id in parameterIds)
            {
                IParameter oldParameter = oldParameterSet.GetParameter(id);
                IParameter newParameter = newParameterSet.GetParameter(id);

                // The whole value is copied, structured values included.
                oldParameter.Value = newParameter.Value;
            }
        }

        /// <summary>
        /// Gets all the parameters that are different and replcae it.
        /// </summary>
        /// <param name="oldParameterSet">Old PS.</param>
        /// <param name="newParameterSet">New PS.</param>
        /// <param name="parametersToIgnore">Parameters ids that must not be updated.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet, long[] parametersToIgnore)
        {
            List<long> parameterIds = new List<long>();

            foreach (IParameter parameter in oldParameterSet)
            {
                long currentId = parameter.Id;
                if (newParameterSet.Contains(currentId))
                {
                    if (!parameter.GetAccessRight(true).Equals(AccessRight.Write) &&
                        !parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite) &&
                        !parameter.GetAccessRight(false).Equals(AccessRight.Write) &&
                        !parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite))
                    {
                        continue;
                    }

                    parameterIds.Add(currentId);
                }
            }

            // Filtering the ignored IDs here keeps the collection pass the same as in the overload
            // above.
            foreach (var id in parameterIds)
            {
                // An empty array ignores nothing; a null array throws.
                if (parametersToIgnore.Contains(id))
                {
                    continue;
                }

                IParameter oldParameter = oldParameterSet.GetParameter(id);
                IParameter newParameter = newParameterSet.GetParameter(id);

                // Parameters with sub-elements are skipped in this overload, so only scalar values
                // are copied.
                if (!oldParameter.HasSubElements && !newParameter.HasSubElements)
                {
                    oldParameter.Value = newParameter.Value;
                }
            }
        }

        /// <summary>
        /// Gets the size of a simple variable.
        /// </summary>
        /// <param name="variableArray">Simple array.</param>
        /// <param name="signature">Signature where variables lives.</param>
        /// <param name="scope">Scope.</param>
        /// <param name="projectHandle">Project handle.</param>
        /// <returns>The size of a simple variable.</returns>
        [Obsolete("MULTI-TARGET. Use Evsatro.CodeBase.CommonCode.GetSimpleVarSize().")]
        public static int GetSimpleVarSize(IVariable variableArray, ISignature signature, IScope scope, int projectHandle)
        {
            // The variable must implement IVariable3; the cast is not checked before OrgName is
            // read.
            var arrayVariable = variableArray as IVariable3;
            ExpressionResumeFactory factory = new ExpressionResumeFactory(projectHandle);
            // The name is looked up as "Signature.Variable" through the expression factory; when
            // that fails, the size comes from the type.
            ExpressionResume resume = factory.GetExpression(string.Join(".", signature.OrgName, arrayVariable.OrgName));

            // The compiled type is used first, and the declared type only when no compiled type
            // exists, for example before a build.
            if (resume == null && arrayVariable.CompiledType != null)
            {
                return arrayVariable.CompiledType.BaseType.Size(scope);
            }
            else if (resume == null && arrayVariable.CompiledType == null)
            {
                return arrayVariable.OriginalType.BaseType.Size(scope);
            }
            else
            {
                return resume.Size;
            }
        }

        /// <summary>
        /// Gets the size of a simple variable.
        /// </summary>
        /// <param name="applicationStub">Application PLC.</param>
        /// <param name="variableArray">Simple array.</param>
        /// <param name="signature">Signature where variables lives.</param>
        /// <param name="scope">Scope.</param>
        /// <returns>The size of a simple variable.</returns>
        public static int GetSimpleVarSize(IMetaObjectStub applicationStub, IVariable variableArray, ISignature signature, IScope scope)
        {
            var arrayVariable = variableArray as IVariable3;
            // Works like the obsolete overload, but resolves through the application stub instead
            // of the project handle, so it can pick the right application when there are several.
            ExpressionResumeFactory factory = new ExpressionResumeFactory(applicationStub);
            ExpressionResume resume = factory.GetExpression(string.Join(".", signature.OrgName, arrayVariable.OrgName));

            if (resume == null && arrayVariable.CompiledType != null)
            {
                return arrayVariable.CompiledType.BaseType.Size(scope);
            }
            else if (resume == null && arrayVariable.CompiledType == null)
            {
                return arrayVariable.OriginalType.BaseType.Size(scope);
            }
            else
            {
                return resume.Size;
            }
        }

        /// <summary>
        /// Gets the size of a specific array.
        /// </summary>
        /// <param name="variableArray">Simple array.</param>
        /// <param name="signature">Signature where variables lives.</param>
        /// <param name="scope">Scope.</param>
        /// <param name="projectHandle">Project handle.</param>
        /// <returns>The size of a specific array.</returns>
        [Obsolete("MULTI-TARGET. Use Evsatro.CodeBase.CommonCode.GetArrayVarSize().")]
        public static int GetArrayVarSize(IVariable3 variableArray, ISignature signature, IScope scope, int projectHandle)
        {
            var arrayVariable = variableArray;
            ExpressionResumeFactory factory = new ExpressionResumeFactory(projectHandle);
            // When the expression resolves, its size is used; the fallback below is taken only
            // when it does not.
            ExpressionResume resume = factory.GetExpression(string.Join(".", signature.OrgName, arrayVariable.OrgName));
            if (resume == null)
            {
                return GetArraySizeFromDimensions(arrayVariable, scope);
            }
            else
            {
                return resume.Size;
            }
        }

        /// <summary>
        /// Gets the size of a specific array.
        /// </summary>
        /// <param name="applicationStub">Application PLC.</param>
        /// <param name="variableArray">Simple array.</param>
        /// <param name="signature">Signature where variables lives.</param>
        /// <param name="scope">Scope.</param>
        /// <returns>The size of a specific array.</returns>
        public static int GetArrayVarSize(IMetaObjectStub applicationStub, IVariable3 variableArray, ISignature signature, IScope scope)
        {
            var arrayVariable = variableArray;
            ExpressionResumeFactory factory = new ExpressionResumeFactory(applicationStub);
            // Works like the obsolete overload, but the lookup goes through the given application
            // stub.
            ExpressionResume resume = factory.GetExpression(string.Join(".", signature.OrgName, arrayVariable.OrgName));
            if (resume == null)
            {
                return GetArraySizeFromDimensions(arrayVariable, scope);
            }
            else
            {
                return resume.Size;
            }
        }

        /// <summary>
        /// Imports and prepares VF init function block and adds to project.
        /// </summary>
        /// <param name="project">Project.</param>
        [Obsolete("MULTI-TARGET.")]
        public static void ImportAndPrepareVFInitFB(IProject project)
        {
            // The public flag stays true for the whole import, so handlers that fire during it can
            // tell a system import from a user action.
            isSystemImportFBInit = true;
            string vfInitGvopName = "GvlVFInit";

            // The function block is imported under the active application from PLCopen XML text
            // held in resources.
            PlcOpenXmlService.ImportFBExecuteAllVFinit(project.Handle, project.ActiveApplication, Strings.FB_Execute_All_VFinit);

            // The GVL is created after the import and its declaration text is replaced entirely by
            // the resource text.
            var gvl = GvlHelper.CreateGvl(project.Handle, project.ActiveApplication, vfInitGvopName);
            var gvlITextDeclaration = gvl.Interface as ITextVarDeclObject;
            gvlITextDeclaration.TextDocument.Text = Strings.GVLVFInitText;

            // Add build property.
            var buildProperty = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty3>(ObjectGuids.BuildPropertyGuid);
            // Link Always keeps the GVL in the compiled application even when no code refers to
            // it.
            buildProperty.LinkAlways = true;
            var editMetaObject = (gvl as IObject).MetaObject;
            // Changes are made on a copy taken for modification and take effect only when
            // SetObject stores it.
            var metaObjectToModify = AP.Deps.ObjectMgr.GetObjectToModify(editMetaObject);
            metaObjectToModify.AddProperty(buildProperty);
            AP.Deps.ObjectMgr.SetObject(metaObjectToModify, true, null);

            // If any step above throws, this line is not reached and the flag stays true.
            isSystemImportFBInit = false;
        }

        /// <summary>
        /// Gets literal value of an expression.
        /// </summary>
        /// <param name="arrayBorder">Border expression.</param>
        /// <param name="signature">Signature owner of the global constant.</param>
        /// <param name="activeApplication">Active applicaton</param>
        /// <returns>Value of expression.</returns>
        public static int GetLiteralValueFromArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication)
        {
            // A precompile scope of the owning signature is needed so that constant names in the
            // border can be resolved.
            var scope = AP.Deps.LanguageModelMgr.GetPrecompileContext(activeApplication).CreatePrecompileScope(signature.ObjectGuid);
            // The border must implement IExpression2. Its value is cut to int; a value outside the
            // int range throws an OverflowException.
            return Convert.ToInt32((arrayBorder as IExpression2).Literal(scope).SignedLong);
        }

        /// <summary>
        /// Gets border of a variable.
        /// </summary>
        /// <param name="arrayBorder">Border expression.</param>
        /// <param name="signature">Signature owner of the expression.</param>
        /// <param name="activeApplication">Active application.</param>
        /// <returns>Value parsed.</returns>
        public static int ParseArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication)
        {
            int value = 0;
            // A literal is parsed from its text; anything else, for example a constant name, is
            // evaluated in the signature's scope.
            if (arrayBorder.IsLiteral)
            {
                // Literal text with a type prefix or base prefix, such as 16#FF, throws a
                // FormatException here.
                value = int.Parse(arrayBorder.ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                value = GetLiteralValueFromArrayBorder(arrayBorder, signature, activeApplication);
            }

            return value;
        }

        /// <summary>
        /// Gets the assembly of UserManagement.UI.
        /// </summary>
        /// <param name="searchAssemblyName">Assembly name.</param>
        /// <returns>Assembly of UserManagement.UI.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "TODO: Fix and remove this when possiible.")]
        public static Assembly GetUserManagementUIAssembly(string searchAssemblyName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies have no Location, so they are skipped before the path is
                // read.
                if (!assembly.IsDynamic)
                {
                    // Only the file name is compared, so the same name in any folder matches. The
                    // first loaded match is returned.
                    string assemblyName = Path.GetFileName(assembly.Location);

                    if (assemblyName.Equals(searchAssemblyName, StringComparison.OrdinalIgnoreCase))
                    {
                        return assembly;
                    }
                }
            }

            // Assembly not found
            return null;
        }

        /// <summary>
        /// Disables the close button from the form window.
        /// </summary>
        /// <param name="form">Form.</param>
        public static void DisableCloseButton(Form form)
        {
            // The system menu is taken without resetting it, so the change stays on the form's own
            // menu until it is enabled again.
            SetMenuItemState(GetFormMenuByHandle(form.Handle, false), 0xF060, 1);
        }

        /// <summary>
        /// Enables the close button from the form window.
        /// </summary>
        /// <param name="form">Form.</param>
        public static void EnableCloseButton(Form form)
        {
            // Reverses DisableCloseButton on the same menu item.
            SetMenuItemState(GetFormMenuByHandle(form.Handle, false), 0xF060, 0);
        }

        /// <summary>
        /// Gets the system menu of a window.
        /// </summary>
        /// <param name="windowHandle">Window handle.</param>
        /// <param name="revert">Whether the menu is reset to its default state.</param>
        /// <returns>Handle of the system menu.</returns>
        [DllImport("user32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetFormMenuByHandle(IntPtr windowHandle, bool revert);

        /// <summary>
        /// Enables or disables a menu item.
        /// </summary>
        /// <param name="menuHandle">Menu handle.</param>
        /// <param name="itemId">Menu item identifier.</param>
        /// <param name="itemState">State flags of the menu item.</param>
        /// <returns>Result of the native call.</returns>
        [DllImport("user32", EntryPoint = "EnableMenuItem")]
        private static extern bool SetMenuItemState(IntPtr menuHandle, uint itemId, uint itemState);

        /// <summary>
        /// Check if the variable is declared in Libdatatype.
        /// </summary>
        /// <param name="variableAccessName">Variable access name with e.g. QUALITY.VALIDITY.</param>
        /// <param name="typeName">Expected type name e.g. QUALITY.</param>
        /// <param name="elementName">Expected element name e.g. VALUE.</param>
        /// <returns>True if variable is in Libdatatype.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static bool IsLibDataTypeVariable(string variableAccessName, string typeName, string elementName)
        {
            if (variableAccessName != null)
            {
                // Only the last two segments of the dotted path count: in
                // "a.b.QUALITY.VALIDITY[0]", "QUALITY" is the variable and "VALIDITY" the element
                // once its indexes are removed.
                var arrayPath = variableAccessName.Split('.');

                if (arrayPath.Length >= 2)
                {
                    // The last segment, without indexes, is passed where a variable name is
                    // expected, and the segment before it where a POU name is expected.
                    var elementVariable = CommonCode.GetVariableNameWithoutIndexes(arrayPath[arrayPath.Length - 1]);
                    var variable = arrayPath[arrayPath.Length - 2];
                    var variableType = string.Empty;
                    // Both checks must hold: the element resolves to a LibDataTypes type, and that
                    // type's name matches typeName exactly, case included.
                    return IsLibDataTypeVariable(variable, elementVariable, elementName, out variableType) && typeName.Equals(variableType);
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the type of the variable is declared in Libdatatype.
        /// </summary>
        /// <param name="identifierInfo">Variable to check.</param>
        /// <returns>True if the variable is declared in Libdatatype.</returns>
        private static bool IsLibDataTypeDeclaration(IIdentifierInfo identifierInfo)
        {
            string libraryPath = identifierInfo.Signature.LibraryPath;
            return CommonCode._expectedLibraryPath.IsMatch(libraryPath);
        }

        /// <summary>
        /// Gets the size of an array from its declared dimensions, for when its expression does not
        /// resolve.
        /// </summary>
        /// <param name="arrayVariable">Simple array.</param>
        /// <param name="scope">Scope.</param>
        /// <returns>The size of the array.</returns>
        private static int GetArraySizeFromDimensions(IVariable3 arrayVariable, IScope scope)
        {
            int x = 0;
            // The variable's type is assumed to be an array; any other type throws a
            // NullReferenceException on Dimensions.
            var idx = (arrayVariable.Type as IArrayType).Dimensions;
            for (int j = 0; j < idx.Length; j++)
            {
                int count = Convert.ToInt32(idx[j].UpperBorder.Literal(scope).SignedLong)
                    - Convert.ToInt32(idx[j].LowerBorder.Literal(scope).SignedLong)
                    + 1;
                x = j == 0 ? count : x * count;
            }

            if (x != 0)
            {
                return ((IVariable)arrayVariable).CompiledType.BaseType.Size(scope) * x;
            }

            // An array type with no dimensions gives size 0.
            return 0;
        }
    }
}
