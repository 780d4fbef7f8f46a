using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.SFCObject
{
    internal abstract class Common
    {
        /// <summary>
        /// Returns an action object from the object guid and an sfc action reference string.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="sfcActionAttribute"></param>
        /// <returns></returns>
        internal static IMetaObjectStub GetActionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcActionAttribute)
        {
            // An attribute that does not parse as an operand gives an empty name, so the lookup
            // below is skipped and null is returned.
            string stAction = GetIdentifier(sfcActionAttribute);
            if (stAction.Length > 0)
            {
                IMetaObjectStub mos = GetPOUObject(nProjectHandle, objGuid);
                if (mos != null)
                {
                    // The name match is case-insensitive, so a child named "Act1" is found for the
                    // reference "ACT1". A child of another type with the same name still gives
                    // null because of the type check below.
                    IMetaObjectStub mosChild = GetSubObjectOfPOU(mos, stAction);
                    if ((mosChild != null) && typeof(IActionObject).IsAssignableFrom(mosChild.ObjectType))
                    {
                        return mosChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a transition object from the object guid and an sfc transition name reference string.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="sfcTransitionNameAttribute"></param>
        /// <returns></returns>
        internal static IMetaObjectStub GetTransitionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcTransitionNameAttribute)
        {
            // Same rules as for actions: an empty or unparsable name, no owning POU, or a child
            // that is not a transition object all give null.
            string stTransition = GetIdentifier(sfcTransitionNameAttribute);
            if (stTransition.Length > 0)
            {
                IMetaObjectStub mos = GetPOUObject(nProjectHandle, objGuid);
                if (mos != null)
                {
                    IMetaObjectStub mosChild = GetSubObjectOfPOU(mos, stTransition);
                    if ((mosChild != null) && typeof(ITransitionObject).IsAssignableFrom(mosChild.ObjectType))
                    {
                        return mosChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true if action object is embedded object.
        /// </summary>
        /// <param name="mosAction"></param>
        /// <returns></returns>
        internal static bool IsActionObjectEmbedded(IMetaObjectStub mosAction)
        {
            Debug.Assert(mosAction != null);
            Debug.Assert(typeof(IActionObject).IsAssignableFrom(mosAction.ObjectType));
            // A missing or differently typed duplication mode property counts as not embedded.
            IActionObjectDuplicationModeProperty aomp = mosAction.GetProperty(GUID_ACTION_DUPLICATION_MODE_PROPERTY) as IActionObjectDuplicationModeProperty;
            return (aomp != null) && aomp.Deep;
        }

        /// <summary>
        /// Returns true if transition object is embedded object.
        /// </summary>
        /// <param name="mosTransition"></param>
        /// <returns></returns>
        internal static bool IsTransitionObjectEmbedded(IMetaObjectStub mosTransition)
        {
            Debug.Assert(mosTransition != null);
            Debug.Assert((typeof(ITransitionObject).IsAssignableFrom(mosTransition.ObjectType) || typeof(IPropertyObject).IsAssignableFrom(mosTransition.ObjectType)));
            // A missing property means not embedded; this also covers property objects, which the
            // assertion above allows besides transitions.
            ITransitionObjectDuplicationModeProperty tomp = mosTransition.GetProperty(GUID_TRANSITION_DUPLICATION_MODE_PROPERTY) as ITransitionObjectDuplicationModeProperty;
            return (tomp != null) && tomp.Deep;
        }

        /// <summary>
        /// Return the TransitionObject's monitoring type
        /// </summary>
        /// <param name="mosTransition">meta object providing the transition object</param>
        /// <returns></returns>
        internal static TransitionMonitoringType TransitionMonitoringType(IMetaObjectStub mosTransition)
        {
            Debug.Assert(mosTransition != null);
            Debug.Assert((typeof(ITransitionObject).IsAssignableFrom(mosTransition.ObjectType) || typeof(IPropertyObject).IsAssignableFrom(mosTransition.ObjectType)));
            // Monitoring must be enabled before the by-call flag is read; with monitoring off the
            // result is NoMonitoring whatever MonitoringByCall holds.
            ITransitionMonitoringProperty tomp = mosTransition.GetProperty(GUID_TRANSITION_MONITORING_PROPERTY) as ITransitionMonitoringProperty;
            if (tomp != null && tomp.EnableMonitoring)
            {
                if (tomp.MonitoringByCall)
                {
                    return PELTELOR.ElreVia.TransitionObject.TransitionMonitoringType.MonitoringByCall;
                }
                return PELTELOR.ElreVia.TransitionObject.TransitionMonitoringType.MonitoringByDirectAccess;
            }
            return PELTELOR.ElreVia.TransitionObject.TransitionMonitoringType.NoMonitoring;
        }
        
        /// <summary>
        /// Returns the POU object meta object that owns an implementation object.
        /// </summary>
        internal static IMetaObjectStub GetPOUObject(ISFCImplementationObject impl)
        {
            // The implementation is an embedded object, so its owner carries the project handle
            // and guid from which the POU search starts.
            IObject objSFC = ((IEmbeddedObject)impl).OwnerObject;
            return GetPOUObject(objSFC.MetaObject.ProjectHandle, objSFC.MetaObject.ObjectGuid);
        }
        
        /// <summary>
        /// Returns the POU object meta object of an object.
        /// </summary>
        internal static IMetaObjectStub GetPOUObject(int nProjectHandle, Guid objGuid)
        {
            // Walks up the parent chain until a POU is found; the object itself is checked first,
            // so a POU guid returns its own stub. Reaching an empty parent guid ends the walk with
            // null.
            while (objGuid != Guid.Empty)
            {
                // Each guid on the chain is taken to resolve to a stub; the result is dereferenced
                // without a null check.
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
                objGuid = mos.ParentObjectGuid;
            }
            return null;
        }
        
        /// <summary>
        /// Tries to find a POU child with a specific name
        /// </summary>
        internal static IMetaObjectStub GetSubObjectOfPOU(IMetaObjectStub mosPOU, string stChild)
        {
            // Only direct children are searched, not deeper levels, and the first name match in
            // SubObjectGuids order wins.
            Debug.Assert(typeof(IPOUObject).IsAssignableFrom(mosPOU.ObjectType));
			int nProject = mosPOU.ProjectHandle;
            foreach (Guid guidSubObject in mosPOU.SubObjectGuids)
            {
                IMetaObjectStub mosSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidSubObject);
                if (string.Compare(mosSubObject.Name, stChild, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return mosSubObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a list of ISFCObjectReferences found in SFC attributes.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="collectorMode"></param>
        /// <returns></returns>
        internal static LList<ISFCObjectReference> FindActionAndTransitionReferences(int nProjectHandle, Guid objGuid, ObjectsCollectorModes collectorMode)
        {
            IMetaObjectStub metaPOU = GetPOUObject(nProjectHandle, objGuid);
            LList<ISFCObjectReference> llReferences = new LList<ISFCObjectReference>();
            if (metaPOU != null)
            {
                Type[] embeddedTypes = metaPOU.EmbeddedObjectTypes;
                // A POU with an SFC body has exactly two embedded types, the SFC implementation
                // being the second; anything else is taken as a non-SFC POU and its body is not
                // scanned.
                if (embeddedTypes != null && embeddedTypes.Length == 2 && typeof(ISFCImplementationObject).IsAssignableFrom(embeddedTypes[1]))
                {
					IPOUObject pouImpl = APEnvironment.ObjectMgr.GetObjectToRead(metaPOU.ProjectHandle, metaPOU.ObjectGuid).Object as IPOUObject;
					Debug.Assert(pouImpl != null);
					ISFCImplementationObject implPOU = pouImpl.Implementation as ISFCImplementationObject;
					Debug.Assert(implPOU != null);
					SFCEmbeddedObjectsReferenceCollector coll = new SFCEmbeddedObjectsReferenceCollector();
					// The collector is bound to the object whose chart it walks, so each reference
					// can be traced back to the POU or the action it came from.
					coll.Initialize(metaPOU.ProjectHandle, metaPOU.ObjectGuid, collectorMode, false);
					implPOU.Root.Accept(coll);
					llReferences.AddRange(coll.References);
                }
                // Action children are scanned even when the POU body itself is not SFC, so SFC
                // actions of such a POU are still found.
                foreach (Guid guidAction in metaPOU.SubObjectGuids)
                {
                    IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(metaPOU.ProjectHandle, guidAction);
                    if (mosChild != null && typeof(IActionObject).IsAssignableFrom(mosChild.ObjectType))
                    {
                        embeddedTypes = mosChild.EmbeddedObjectTypes;
                        // An action with an SFC body has exactly one embedded type; actions in
                        // other languages are passed over.
                        if (embeddedTypes != null && embeddedTypes.Length == 1 && typeof(ISFCImplementationObject).IsAssignableFrom(embeddedTypes[0]))
                        {
							IActionObject actionObj = APEnvironment.ObjectMgr.GetObjectToRead(mosChild.ProjectHandle, guidAction).Object as IActionObject;
							Debug.Assert(actionObj != null);
							ISFCImplementationObject implAction = actionObj.Implementation as ISFCImplementationObject;
							Debug.Assert(implAction != null);
							// A new collector per action keeps references of one chart from mixing
							// with another's state; the results are appended in child order after
							// the POU's own.
							SFCEmbeddedObjectsReferenceCollector coll = new SFCEmbeddedObjectsReferenceCollector();
							coll.Initialize(mosChild.ProjectHandle, mosChild.ObjectGuid, collectorMode, false);
							implAction.Root.Accept(coll);
							llReferences.AddRange(coll.References);
                        }
                    }
                }
            }
            return llReferences;
        }

        /// <summary>
        /// Returns a string resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static string GetString(string id)
        {
            // Ids are tried as given first; on a miss the dots are replaced by underscores, so
            // "A.B" is also looked up as "A_B". Null is returned when both forms are missing.
            string st = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id);
            if (st == null)
            {
                id = id.Replace('.', '_');
                st = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id);
            }

            return st;
        }

        /// <summary>
        /// Returns an icon resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static Icon GetIcon(string id)
        {
            // Icon ids are relative to the plugin's resource folder; "x.ico" becomes
            // "PELTELOR.ElreVia.SFCObject.Resources.x.ico".
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Strings), "PELTELOR.ElreVia.SFCObject.Resources." + id);
        }

		/// <summary>
		/// The localization compare helper used to compare translated texts.
		/// </summary>
		internal static ILocalizationHelper TranslationHelper
		{
			get
			{
				// Created on first use only, so the localization manager is not touched when no
				// translated text is compared.
				return s_translationHelper.Value;
			}
		}

        #region Language model

        /// <summary>
        /// Generates a warning pragma with the text out of the string resource file.
        /// The string 'idWarning' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <example>
        /// '{0}' found . 
        /// </example>
        /// <param name="idWarning"> A resource-ID on a warning. </param>
        /// <param name="idItem"> The is of the item</param>
        /// <param name="parameters"> Parameters matching the resource-Id.</param>
        /// <returns> A string with warning pragma and a position pragma. </returns>
        public static string GetWarningPragma(string idWarning, long idItem, params object[] parameters)
        {
            return string.Format("{0}{1}", GetPositionPragma(idItem), GetWarningPragma(idWarning, parameters));
        }

        /// <summary>
        /// Generates a warning pragma with the text out of the string resource file.
        /// The string 'idWarning' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <example>
        /// '{0}' found . 
        /// </example>
        /// <param name="idWarning"> A resource-ID on a warning. </param>
        /// <param name="parameters"> Parameters matching the resource-Id.</param>
        /// <returns> A string with warning pragma. </returns>
        public static string GetWarningPragma(string idWarning, params object[] parameters)
        {
            if (idWarning == null)
            {
                throw new ArgumentNullException("idWarning");
            }
            // The resource text is the format string; a missing resource id makes GetString return
            // null, which string.Format rejects.
            return GetWarningPragma(string.Format(GetString(idWarning), parameters));
        }

        /// <summary>
        /// Generates a warning pragma with the text.
        /// </summary>
        /// <param name="stWarning"> The text of the warning. </param>
        /// <returns> A string with warning pragma. </returns>
        public static string GetWarningPragma(string stWarning)
        {
            // Plain warning, without the show_compile flag.
            return InternalWarningPragma(stWarning, false);
        }

        /// <summary>
        /// Generates a compile warning pragma with the text.
        /// The string 'idWarning' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <param name="idWarning"> A resource-ID on a warning. </param>
        /// <param name="parameters">Parameters matching the resource-Id.</param>
        /// <returns> A string with compile warning pragma. </returns>
        public static string GetCompileWarningPragma(string idWarning, params object[] parameters)
        {
            if (idWarning == null)
            {
                throw new ArgumentNullException("idWarning");
            }
            return GetCompileWarningPragma(string.Format(GetString(idWarning), parameters));
        }

        /// <summary>
        /// Generates a compile warning pragma with the text.
        /// </summary>
        /// <param name="stWarning"> The text of the warning. </param>
        /// <returns> A string with compile warning pragma. </returns>
        public static string GetCompileWarningPragma(string stWarning)
        {
            return InternalWarningPragma(stWarning, true);
        }

        /// <summary>
        /// Internal method that generates a warning pragma with the text.
        /// </summary>
        private static string InternalWarningPragma(string stWarning, bool bCompileOnly)
        {
            if (stWarning == null)
            {
                throw new ArgumentNullException("stWarning");
            }

            LStringBuilder builder = new LStringBuilder(stWarning.Length);
            foreach (char chr in stWarning)
            {
                switch (chr)
                {
                    // Escape character
                    case '\'':
                        builder.Append("$'");
                        break;
                    default:
                        builder.Append(chr);
                        break;
                }
            }
            return bCompileOnly
                ? "{warning '" + builder + "' show_compile}\r\n"
                : "{warning '" + builder + "'}\r\n";
        }

        /// <summary>
        /// Generates an error pragma with the text out of the string resource file.
        /// The string 'idError' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <example>
        /// '{0}' found . 
        /// </example>
        /// <param name="idError"> A resource-ID on a error. </param>
        /// <param name="idItem"> The is of the item</param>
        /// <param name="parameters"> Parameters matching the resource-Id.</param>
        /// <returns> A string with error pragma and a position pragma. </returns>
        public static string GetErrorPragma(string idError, long idItem, params string[] parameters)
        {
            return string.Format("{0}{1}", GetPositionPragma(idItem), GetErrorPragma(idError, parameters));
        }

        /// <summary>
        /// Generates an error pragma with the text out of the string resource file.
        /// The string 'idError' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <param name="idError"> A resource-ID on a error. </param>
        /// <param name="parameters"> Parameters matching the resource-Id.</param>
        /// <returns> A string with error pragma. </returns>
        public static string GetErrorPragma(string idError, params string[] parameters)
        {
            if (idError == null)
            {
                throw new ArgumentNullException("idError");
            }
            // Parameters are strings here, unlike the object parameters of the warning overloads.
            return GetErrorPragma(string.Format(GetString(idError), parameters));
        }

        /// <summary>
        /// Generates an error pragma with the text.
        /// </summary>
        /// <param name="stError"> The text of the error. </param>
        /// <returns> A string with error pragma. </returns>
        public static string GetErrorPragma(string stError)
        {
            return InternalErrorPragma(stError, false);
        }

        /// <summary>
        /// Generates a compile error pragma with the text.
        /// The string 'idError' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <param name="idError"> A resource-ID on a error. </param>
        /// <param name="idItem"> The is of the item</param>
        /// <param name="parameters">Parameters matching the resource-Id.</param>
        /// <returns> A string with compile error pragma and position pragma. </returns>
        public static string GetCompileErrorPragma(string idError, long idItem, params string[] parameters)
        {
            // The compile variant keeps the same position-then-message order as the other
            // overloads.
            return string.Format("{0}{1}", GetPositionPragma(idItem), GetCompileErrorPragma(idError, parameters));
        }

        /// <summary>
        /// Generates a compile error pragma with the text.
        /// The string 'idError' is a resource-ID.
        /// The 'parameters' have to be placed in the resource-string as '{0}', '{1}.. .etc.
        /// </summary>
        /// <param name="idError"> A resource-ID on a error. </param>
        /// <param name="parameters">Parameters matching the resource-Id.</param>
        /// <returns> A string with compile error pragma. </returns>
        public static string GetCompileErrorPragma(string idError, params string[] parameters)
        {
            if (idError == null)
            {
                throw new ArgumentNullException("idError");
            }
            return GetCompileErrorPragma(string.Format(GetString(idError), parameters));
        }

        /// <summary>
        /// Generates a compile error pragma with the text.
        /// </summary>
        /// <param name="stError"> The text of the error. </param>
        /// <returns> A string with compile error pragma. </returns>
        public static string GetCompileErrorPragma(string stError)
        {
            return InternalErrorPragma(stError, true);
        }

        /// <summary>
        /// Internal method that generates an error pragma with the text.
        /// </summary>
        private static string InternalErrorPragma(string stError, bool bCompileOnly)
        {
            if (stError == null)
            {
                throw new ArgumentNullException("stError");
            }

            LStringBuilder builder = new LStringBuilder(stError.Length);
            foreach (char chr in stError)
            {
                switch (chr)
                {
                    // Escape character
                    case '\'':
                        // Only the single quote is escaped; a $ in the text is written through
                        // unchanged.
                        builder.Append("$'");
                        break;
                    default:
                        builder.Append(chr);
                        break;
                }
            }
            return bCompileOnly
                ? "{error '" + builder + "' show_compile}\r\n"
                : "{error '" + builder + "'}\r\n";
        }

        /// <summary>
        /// Generates the position pragma.
        /// </summary>
        /// <param name="id"> The is of the item</param>
        /// <returns> A string with position pragma. </returns>
        public static string GetPositionPragma(long id)
        {
            return "{p " + id + "}";
        }

        /// <summary>
        /// Test if an SFC element is a step element
        /// </summary>
        /// <param name="element"> of type ISFCElement </param>
        /// <returns> true if the element is a step element</returns>
        public static bool IsStepElement(ISFCElement element)
        {
            Debug.Assert(element != null);

            // Jumps count as step elements, since in the chart sequence they stand where a step
            // would stand.
            if (element is ISFCStep || element is ISFCJump)
            {
                return (true);
            }

            if (element is ISFCMacro)
            {
                ISFCMacro macro = element as ISFCMacro;
                // A macro is classed by its first inner element. An empty macro counts as a step
                // element here and as a transition element below, so it can fit either position.
                return (macro.GetSegment().ElementCount > 0 ? IsStepElement(macro.GetSegment().GetElement(0)) : true);
            }
                
            // A parallel branch counts as a step element; an alternative branch counts as a
            // transition element in IsTransitionElement.
            return (element is ISFCBranch && ((ISFCBranch)element).Parallel);
        }

        /// <summary>
        /// Test if an SFC element is a transition element
        /// </summary>
        /// <param name="element"> of type ISFCElement </param>
        /// <returns> true if the element is a transition element</returns>
        public static bool IsTransitionElement(ISFCElement element)
        {
            Debug.Assert(element != null);

            if (element is ISFCTransition) 
            {
                return true;
            }

            if (element is ISFCMacro)
            {
                ISFCMacro macro = element as ISFCMacro;
                return (macro.GetSegment().ElementCount > 0 ? IsTransitionElement(macro.GetSegment().GetElement(0)) : true);
            }
                
            // Any element type not matched above, other than a branch, is neither a step nor a
            // transition element.
            return (element is ISFCBranch && !((ISFCBranch)element).Parallel);
        }

        /// <summary>
        /// Converts an SFC attribute value to an IEC identifier.
        /// </summary>
        /// <example>
        /// 'ABC$'DEF' => ABC_DEF
        /// </example>
        /// <param name="attribute"> The attribute to convert. </param>
        /// <returns> The valid IEC identifier. </returns>
        public static string EncodeIdentifier(ISFCAttribute attribute)
        {
            // Null attribute value text gives an empty string in the overload below.
            return EncodeIdentifier(attribute.Value.Value);
        }

        /// <summary>
        /// Converts an SFC attribute value to an IEC identifier.
        /// </summary>
        /// <example>
        /// 'ABC$'DEF' => ABC_DEF
        /// </example>
        /// <param name="st"> The value to convert. </param>
        /// <returns> The valid IEC identifier. </returns>
        public static string EncodeIdentifier(string st)
        {
            // Builds an identifier from only the identifier, underscore and integer tokens of an
            // operand; dots, brackets, quotes and other punctuation are dropped. Text that is not
            // a single allowed operand gives an empty string.
            if (null != st)
            {
                string stEncoded = "";
                IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                IParser pParser = APEnvironment.LanguageModelMgr.CreateParser(pScanner);
                Debug.Assert(pParser != null);

                // The whole text must be one operand: the token after the operand has to be EOF,
                // so "A B" or "A+B" encode to an empty string.
                IExpression pExpr = pParser.ParseOperand();
                IToken token;
                pScanner.GetNext(out token);
                if (pExpr != null && token.Type == TokenType.EOF) // Is the expression really an operand and the end of a statement?
                {
                    if (pExpr is IVariableExpression || 
                        pExpr is ICompoAccessExpression || 
                        pExpr is ICallExpression || 
                        pExpr is IIndexAccessExpression || 
                        pExpr is IGlobalScopeExpression) // Allowed operands
                    {
                        // A fresh scanner re-reads the text from the start, because the first
                        // scanner has already been advanced past the operand.
                        IScanner pScannerKeywords = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                        while (pScannerKeywords.GetNext(out token) != TokenType.EOF)
                        {
                            // Is keyword an identifier?
                            switch (token.Type)
                            {
                                case TokenType.Identifier:
                                    stEncoded += pScannerKeywords.GetIdentifier(token);
                                    break;
                                case TokenType.Underline:
                                    stEncoded += "_";
                                    break;
                                // Integer tokens matter for index accesses such as A[-1]; see
                                // EncodeInteger for how the sign is written.
                                case TokenType.Integer:
                                    stEncoded += EncodeInteger(pScannerKeywords, token);
                                    break;
                            }
                        }
                    }
                }

                return stEncoded;
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts an SFC integer value to an IEC identifier.
        /// The sign of the integer is converted to valid character string.
        /// </summary>
        /// <param name="scanner"> A IScanner interface. </param>
        /// <param name="token"> A IToken interface of type TokenType.Integer.</param>
        /// <returns> The string representing the integer value of the token.</returns>
        public static string EncodeInteger(IScanner scanner, IToken token)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20) && token.Type == TokenType.Integer)
            {
                ulong nValue;
                bool bIsNegative;
                Operator op;
                bool bHasSign;
                scanner.GetInteger(token, out nValue, out bIsNegative, out op, out bHasSign);
                // A minus sign is not valid in an identifier, so negative values get a leading
                // "m": -5 becomes "m5", 5 stays "5".
                return string.Format("{0}{1}", bIsNegative ? "m" : "", nValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the identifier of an SFC attribute.
        /// </summary>
        /// <example>
        /// ' foo ' => foo
        /// Note : The identifier can be a task or a step or an action or a transition name.
        /// </example>
        /// <param name="attribute"> The attribute to get. </param>
        /// <returns> The valid IEC identifier. </returns>
        public static string GetIdentifier(ISFCAttribute attribute)
        {
            return GetIdentifier(attribute.Value.Value);
        }

        /// <summary>
        /// Returns the identifier of an SFC attribute.
        /// </summary>
        /// <example>
        /// ' foo ' => foo
        /// Note : The identifier can be a task or a step or an action or a transition name.
        /// </example>
        /// <param name="st"> The value to get. </param>
        /// <returns> The valid IEC identifier. </returns>
        public static string GetIdentifier(string st)
        {
            // Null or empty text gives an empty string. Otherwise the operand is parsed and
            // printed back, which drops surrounding blanks, e.g. " foo " gives "foo".
            if (!string.IsNullOrEmpty(st))
            {
                IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                // Several underscores in a row are accepted here so that such names still yield an
                // identifier instead of an empty string.
                pScanner.AllowMultipleUnderlines = true; // robust identifier
                IParser pParser = APEnvironment.LanguageModelMgr.CreateParser(pScanner);
                Debug.Assert(pParser != null);

                // Try parser.Operand, anything else is invalid
                IExpression expr = pParser.ParseOperand();
                if (expr == null)
                {
                    return string.Empty;
                }

                // Only the first operand is used; text after it is ignored, unlike
                // EncodeIdentifier, which requires EOF after the operand.
                return expr.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first token of an SFC attribute.
        /// </summary>
        /// <param name="attribute"> The attribute to use. </param>
        /// <returns> The first token of attribute. </returns>
        public static string GetToken(ISFCAttribute attribute)
        {
            return GetToken(attribute.Value.Value);
        }

        /// <summary>
        /// Returns the first token of an SFC attribute.
        /// </summary>
        /// <param name="st"> The value to use. </param>
        /// <returns> The first token of value. </returns>
        public static string GetToken(string st)
        {
            // Only null is rejected here; an empty string is still passed to the scanner.
            if (st != null)
            {
                // Get the first token of the property
                IToken token = null;
                IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                // The first token only, e.g. "foo bar" gives "foo".
                pScanner.GetNext(out token);
                return pScanner.GetTokenText(token);
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts an SFC attribute value to an IEC expression.
        /// The expression is not checked for correct semantics.
        /// </summary>
        /// <example>
        /// 'A.B' => A.B
        /// </example>
        /// <param name="stExpression"> The value to convert. </param>
        /// <returns> The valid IEC expression. </returns>
        public static string GetExpressionText(string stExpression)
        {
            // Empty result when the text is null, empty or does not parse as an expression.
            string stExpr = string.Empty;
            if (!string.IsNullOrEmpty(stExpression))
            {
                IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
                // Not the best solution but no time for more:
#pragma warning disable 0252    // This warning documents that the comparison of reference types (or classes) is done on reference level and not on contents. Ignore this warning if this is the desired behaviour.
                IParser2 pParser = APEnvironment.LanguageModelMgr.CreateParser(pScanner) as IParser2;
#pragma warning restore 0252
                Debug.Assert(pParser != null);

                // The expression is rebuilt from its parse tree, so spacing and layout may differ
                // from the input; names are not resolved.
                IExpression pExpr = pParser.ParseExpression();
                if (pExpr != null)
                {
                    stExpr = pExpr.ToString();
                }
            }

            return stExpr;
        }

        /// <summary>
        /// Converts a string containing a version (for example '1.2.3.4') to an IVersion interface.
        /// </summary>
        /// <param name="stValue"> The value to convert. </param>
        /// <returns> A valid IVersion Interface. </returns>
        public static IVersion StringToVersion(string stValue)
        {
            // The conversion result of FromString is not checked; the version is returned as
            // filled in.
            IVersion version = APEnvironment.CreateVersionImpl();
            Debug.Assert(version != null);
            version.FromString(stValue);
            return version;
        }
        #endregion

        /// <summary>
        /// Converts an IEC string to an IEC encoded string.
        /// </summary>
        /// <param name="st">The string to convert.</param>
        /// <returns> Converted string or null on error.</returns>
        public static string BuildIECString(string st)
        {
            // Wraps the text in single quotes with IEC escapes: tab $T, form feed $P, line feed
            // $N, carriage return $R, quote $', dollar $$, other control characters as $ plus two
            // hex digits, e.g. vertical tab gives $0B. A null argument throws.
            LStringBuilder stDest = new LStringBuilder();
            stDest.Append("'");
            for (int i = 0; i < st.Length; i++)
            {
                char c = st[i];
                switch (c)
                {
                    case '\t':
                        stDest.Append("$T");
                        break;

                    case (char)0x0C:  // CRTL+L
                        stDest.Append("$P");
                        break;

                    case '\n':
                        stDest.Append("$N");
                        break;

                    case '\r':
                        stDest.Append("$R");
                        break;

                    case '\'':
                        stDest.Append("$'");
                        break;

                    // The dollar sign is the escape character itself, so it has to be doubled to
                    // stay literal.
                    case '$':
                        stDest.Append("$$");
                        break;

                    case (char)0x0B: // CRTL+K
                    default:
                        // Only characters below 0x20 are hex-escaped; characters from 0x20 upward,
                        // including non-ASCII, are copied as they are.
                        if (c < (char)0x20 && c >= (char)0x0)
                        {
                            stDest.AppendFormat("${0:X2}", (int)c);
                        }
                        else
                        {
                            stDest.Append(c);
                        }
                        break;
                }
            }
            stDest.Append("'");

            return stDest.ToString();
        }

        /// <summary>
        /// Storage versions named in the [StorageVersion] attributes of the SFC classes
        /// </summary>
        public const string VERSION_3_3_0_0 = "3.3.0.0";
        public const string VERSION_3_5_3_0 = "3.5.3.0";
        public const string VERSION_3_5_3_40 = "3.5.3.40";
        public const string VERSION_4_0_0_0 = "4.0.0.0";

        /// <summary>
        /// Default bound for new "step bound" attribute
        /// </summary>
        public static readonly int CURRENT_STEPS_UPPER_BOUND = 15;

        /// <summary>
        /// Guid of the comment attribute 
        /// </summary>
        public static readonly Guid GUID_ATTRIBUTE_COMMENT = new Guid("{7D894980-AEEA-405c-A0F6-E2B26429C58F}");

        /// <summary>
        /// Global unique id for the action object duplication mode property.
        /// </summary>
        public static readonly Guid GUID_ACTION_DUPLICATION_MODE_PROPERTY = new Guid("{6A58C9AE-B0E2-4127-8D9C-CBFC36A09580}");

        /// <summary>
        /// Global unique id for the transition object duplication mode property.
        /// </summary>
        public static readonly Guid GUID_TRANSITION_DUPLICATION_MODE_PROPERTY = new Guid("{B692D244-1E38-4327-8158-14155DCD4996}");

        /// <summary>
        /// Global unique id for the transition monitoring property
        /// </summary>
        public static readonly Guid GUID_TRANSITION_MONITORING_PROPERTY = new Guid("{15B32D66-2B98-4CDD-9006-3C5FA5520AA8}");

        /// <summary>
        /// Translator helper for for localization
        /// </summary>
        private static readonly Lazy<ILocalizationHelper> s_translationHelper =
			new Lazy<ILocalizationHelper>(() => APEnvironment.LocalizationManagerOrNull.Helper);

        /// <summary>
        /// Reads the OEM customization 'SFC' / 'IecSfcUsePouLibrary' and the compiler version.
        /// </summary>
        /// <returns>True if 'SFC' / 'IecSfcUsePouLibrary' is not set to 'true' and the compiler
        /// version is at least 3.4.4.0. False otherwise.</returns>
        public static bool UseSimpleLibraryHandling
        {
            get
            {
                bool bValue = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcUsePouLibrary"))
                {
                    bValue = APEnvironment.Engine.OEMCustomization.GetBoolValue("SFC", "IecSfcUsePouLibrary");
                }

                if (APEnvironment.CompilerVersionMgr.
                        CompilerVersionGreaterEq(3, 4, 4, 0) && !bValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the OEM customization 'SFC' / 'AnalyzationLibraryDisabled' and the compiler version.
        /// </summary>
        /// <returns>False if 'SFC' / 'AnalyzationLibraryDisabled' is set to 'true'
        /// or the compiler version is less than 3.5.2.0.
        /// True otherwise.</returns>
        public static bool UseAnalyzationFeature
        {
            get
            {
                bool bValue = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue("SFC", "AnalyzationLibraryDisabled"))
                {
                    bValue = APEnvironment.Engine.OEMCustomization.GetBoolValue("SFC", "AnalyzationLibraryDisabled");
                }

                if (APEnvironment.CompilerVersionMgr.
                        CompilerVersionGreaterEq(3, 5, 2, 0) && !bValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// This method returns if the meta step feature is active. Meta steps are feature that duplicates step
        /// within macro when they are called by another macro. With disabled Meta Step feature this duplication is 
        /// disabled. This method reads the setting 'SFC' / 'UseMetaStepsEnabled' from the OEM customization
        /// or the project information.
        /// </summary>
        /// <param name="projectHandle">A valid project handle. Could be (int)Const.PrimaryProjectHandle</param>
        /// <returns> Returns the value of setting 'SFC' / 'UseMetaStepsEnabled'.</returns>
        public static bool MetaStepsFeatureEnabled(int projectHandle = -1)
        {
            //If non value is given for projectHandle use primary project
            if (projectHandle == -1)
            {
                // Without an open primary project the feature counts as off.
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    return false;
                }
                projectHandle = project.Handle;
            }

            //First check the OEM customization: If the OEM customization states a value, use this one.
            if (APEnvironment.Engine.OEMCustomization.HasValue("SFC", "UseMetaStepsEnabled"))
            {
                // A value in the OEM customization overrides the project setting, whichever of the
                // two is true.
                return APEnvironment.Engine.OEMCustomization.GetBoolValue("SFC", "UseMetaStepsEnabled");
            }
            //If no OEM customization is given, read the project information.
            IProjectInfoObject projectInfoObject = GetProjectInfoObject(projectHandle);
            if (projectInfoObject == null)
            {
                return false;
            }

            if (projectInfoObject.ContainsValue("UseMetaStepsEnabled"))
            {
                object value = projectInfoObject.GetValue("UseMetaStepsEnabled");
                // A stored value that is not a bool counts as false.
                return value is bool && (bool)value;
            }

            return false;
        }
        /// <summary>
        /// Returns the first project information object in the order GetAllObjects lists them, or
        /// null when the project has none.
        /// </summary>
        private static IProjectInfoObject GetProjectInfoObject(int nProjectHandle)
        {
            Guid[] projectObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid projectObjectGuid in projectObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, projectObjectGuid);
                if (typeof(IProjectInfoObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, projectObjectGuid).Object as IProjectInfoObject;
                }
            }
            return null;
        }

		internal static string EscapeIdentifier(string stOrigin)
		{
			// Doubles each dollar so the text keeps its literal dollars inside IEC text, e.g.
			// "a$b" gives "a$$b".
			return stOrigin.Replace("$", "$$");
		}
	}
}
