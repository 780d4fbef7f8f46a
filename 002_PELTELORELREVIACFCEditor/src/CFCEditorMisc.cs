/*
 * Holds three small helpers with no shared state: a case-insensitive string comparer, a read-only
 * record describing one item, and an arguments formatter that always returns an empty string. Each
 * one stands alone and none calls another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModelUtilities;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CaseInsensitiveEqualityComparer : IEqualityComparer<string>
    {
        /// <summary>
        /// One shared instance is enough because the comparer keeps no state.
        /// </summary>
        internal static readonly CaseInsensitiveEqualityComparer Singleton = 
            new CaseInsensitiveEqualityComparer();

        /// <summary>
        /// Uses ordinal comparison that ignores case, so "Motor" equals "MOTOR". Two nulls are
        /// equal, and null never equals a non-null string.
        /// </summary>
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            // Lowercases the string before hashing so that "Motor" and "MOTOR" get the same hash.
            // A null argument throws here.
            return obj.ToLowerInvariant().GetHashCode();
        }
    }
    
    /// <summary>
    /// An immutable record: all five fields are set once in the constructor and never change
    /// afterwards.
    /// </summary>
    internal class ItemInfo
    {
        internal readonly string          LocalInstancePath;
        internal readonly string          Info;
        internal readonly IType           Type;
        internal readonly string          Namespace;
        internal readonly bool            QualifiedOnly;
        
        internal ItemInfo(string stLocalInstancePath, string stInfo, IType stType, string stNamespace, bool bQualifiedOnly)
        {
            LocalInstancePath = stLocalInstancePath;
            Info              = stInfo;
            Type              = stType;
            Namespace         = stNamespace;
            QualifiedOnly     = bQualifiedOnly;
        }
    }
    // Just to make C# happy. In VB it's also possible to omit method and indexed property arguments.
    // This also means, in C# you need to always specify somtething.
    // Therefore we create this singleton.
    internal class EmptyInputAssistantArgumentsFormatter : IInputAssistantArgumentsFormatter
    {
        /// <summary>
        /// The formatter is stateless, so every caller can share this single instance.
        /// </summary>
        internal static readonly IInputAssistantArgumentsFormatter SINGLETON =
            new EmptyInputAssistantArgumentsFormatter();

        public string FormatString(ISignature signature)
        {
            // The signature is ignored, so every call gives an empty string.
            return string.Empty;
        }
    }     
}
