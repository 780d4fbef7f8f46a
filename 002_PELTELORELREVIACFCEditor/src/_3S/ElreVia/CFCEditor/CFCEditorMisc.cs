using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.LanguageModel.Declaration;
using _3S.ElreVia.Core.Controls;
using _3S.ElreVia.Core.ImplementationObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PouImage;
using _3S.ElreVia.CFCObject;
using _3S.ElreVia.Commands;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.LanguageModelUtilities;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.OptionStorage;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.MethodEditor;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.Extension;
using _3S.ElreVia.Core.Projects;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.PropertyEditor;
using _3S.ElreVia.Online;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.ProjectLocalization;

namespace _3S.ElreVia.CFCEditor
{
    /// <summary>
    /// Compares identifiers without regard to case.
    /// </summary>
    internal class CaseInsensitiveEqualityComparer : IEqualityComparer<string>
    {
        internal static readonly CaseInsensitiveEqualityComparer Singleton = 
            new CaseInsensitiveEqualityComparer();

        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes the lowercase form so that strings equal by OrdinalIgnoreCase get equal hashes. A
        /// null argument throws here.
        /// </summary>
        public int GetHashCode(string obj)
        {
            return obj.ToLowerInvariant().GetHashCode();
        }
    }
    
    /// <summary>
    /// Describes a pin's variable: instance path, type and namespace, as used when forcing values.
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
        internal static readonly IInputAssistantArgumentsFormatter SINGLETON =
            new EmptyInputAssistantArgumentsFormatter();

        /// <summary>
        /// Always returns an empty string, so no argument text is inserted.
        /// </summary>
        public string FormatString(ISignature signature)
        {
            return string.Empty;
        }
    }     
}
