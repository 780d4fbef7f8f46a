using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Summary description for GvlVarDecl.
	/// </summary>
	[TypeGuid("{61194F3F-8163-4D26-A763-0C863897CA38}")]
	[StorageVersion("3.5.16.0")]
	public class GvlVarDecl : ICFCRoutedConnMarkGlobVarDecl, IVarDeclaration2
    {
		/// <summary>
		/// Leaves every field null and the scope at the enum's zero value. It is used when the
		/// state is filled in from storage.
		/// </summary>
		public GvlVarDecl()
		{
		}

		public GvlVarDecl( string stHostObjectGuid, string stConnMarkName, string stType )
		{
			Debug.Assert( stConnMarkName != null && 
                          stConnMarkName != String.Empty && 
                          stType != null && 
                          stType != String.Empty );

            // The variable name is derived from the host object and the mark name, while the mark
            // name itself is kept as given.
            m_stName = Common.CreateRoutedConnectionMarkVariableName(stHostObjectGuid, stConnMarkName);
            m_stConnMarkName = stConnMarkName;
			m_stType = stType;
            m_Scope = VarDeclarationScope.GLOBAL_VAR | VarDeclarationScope.INIT | VarDeclarationScope.CONST;
        }

        /// <summary>
        /// Takes a name of the form "qualifier.name" and keeps only the part after the first dot.
        /// Example: "G.V" stores the name "V" and derives the mark name from it. An input without a
        /// dot fails at index 1, and any text after a second dot is dropped.
        /// </summary>
        public GvlVarDecl(string stQualifiedConnMarkName, string stType)
        {
            Debug.Assert(stQualifiedConnMarkName != null &&
                          stQualifiedConnMarkName != String.Empty &&
                          stType != null &&
                          stType != String.Empty);

            // В 3.5.16 имя в объявлении хранится без квалификатора
            //        : Конструктор GvlVarDecl(string stHostObjectGuid, string stConnMarkName, string stType) 
            //          создает правильный m_stName.
            m_stName = stQualifiedConnMarkName.Split('.')[1];
            m_stConnMarkName = Common.GetRoutedConnectionMarkName(m_stName);
            m_stType = stType;
            m_Scope = VarDeclarationScope.GLOBAL_VAR | VarDeclarationScope.INIT | VarDeclarationScope.CONST;
        }

        #region IVarDeclaration2
        public string[] Pragmas
        {
            get
            {
                // A new empty array is returned on every call, so callers may change it freely.
                List<string> pragmas = new List<string>();
                return pragmas.ToArray();
            }
        }
        #endregion

        #region IVarDeclaration Members

        public VarDeclarationScope Scope
        {
            get { return m_Scope; }
        }
        /// <summary>
        /// The three string fields are stored under the names "Name", "ConnMarkName" and "Type";
        /// the scope field has no such attribute.
        /// </summary>
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CreateErrorInDestCtx)]
        private string m_stName = null;
        public string Name
        {
            get { return m_stName; }
        }
        [DefaultSerialization("ConnMarkName")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CreateErrorInDestCtx)]
        private string m_stConnMarkName = null;
        public string ConnMarkName
        {
            get { return m_stConnMarkName; }
        }
        [DefaultSerialization("Type")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CreateErrorInDestCtx)]
        private string m_stType = null;
        public string Type
        {
            get { return m_stType; }
        }

		public string InitValue
		{
			get	{ return null; }
		}

		public string Address
		{
			get	{ return null; }
		}

        public string Comment
		{
			get	{ return null; }
		}

		public VarDeclarationFlags Flags
		{
			get	{ return VarDeclarationFlags.Null; }
		}

        /// <summary>
        /// Example: a name "V" gives the qualified name that joins the fixed qualifier, a dot and
        /// "V". Passing that result to the second constructor stores "V" again.
        /// </summary>
        public string QualifiedName
        {
            get { return Qualifier + "." + Name; }
        }

        public string Qualifier
        {
            get { return Common.ST_ROUTED_CONNECTIONMARK_GVL; }
        }

        #endregion

        private VarDeclarationScope m_Scope;
    }
}
