using System.Collections.Generic;
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ProjectDatabase;
using PELTELOR.ElreVia.DataSourceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Interface for arrays
	/// </summary>
	[ReleasedInterface]
	public interface IArrayDataSourceDimension
    {
		/// <summary>
		/// Lower bound
		/// </summary>
		int LowerBound { get; }

		/// <summary>
		/// Upper bound
		/// </summary>
		int UpperBound { get; }    
    }   
	
	/// <summary>
	/// Interface for array data source item
	/// </summary>
	[ReleasedInterface]
	public interface IArrayDataSourceItem: IDataSourceItem
	{
		/// <summary>
		/// Array dimensions
		/// </summary>
		IArrayDataSourceDimension[] Dimensions { get; }

		/// <summary>
		/// Underlying type
		/// </summary>
		string BaseType { get; }		
	}
	
	/// <summary>
	/// DataSource Flags for DataSourceObject
	/// </summary>
	[Flags]
	public enum DataSourceObjectFlags
    {
		/// <summary>
		/// No flags
		/// </summary>
		[ReleasedEnumMember]
		None	= 0,
		
		/// <summary>
		/// Object data source shall be used for integrated visu
		/// </summary>
		[ReleasedEnumMember]
		[Obsolete("This flag is obsolete and will no longe be evaluated because this implementation of the integrated visu is no longer existing.")]
		ForIntegratedVisu = 1
	}
	
	/// <summary>
	/// Interface to complex DataSource Refresh Provider
	/// </summary>
	[ReleasedInterface]
	public interface IComplexRefreshProvider
	{
		/// <summary>
		/// Will be called before every refreshing process
		/// </summary>
		/// <param name="tag">Any object that can be used to transfer information from this method to GetItemsDuringRefresh</param>
		/// <param name="stMessage">Message text that can be shown to the user if BeforeRefreshing returns false</param>
		/// <returns>Returning false will canceling the refresh process, the text in stMessage will be shown to the user</returns>
		bool BeforeRefreshing(out object tag, out string stMessage);
		
		/// <summary>
		/// Will be called during refreshing to retrieve the data.
		/// </summary>
		/// <param name="tag">The tag, that was returned by BeforeRefreshing</param>
		IDataSourceItem[] GetItemsDuringRefresh(bool bStructuredView, object tag);
	}
	
	/// <summary>
	/// Data source interface(to be implemented by all data source providers).
	/// </summary>
	[ReleasedInterface]
	public interface IDataSource
	{
		/// <summary>Retrieves the variables <em>from the data source</em>.</summary>
		/// <param name="bStructuredView">If FALSE: add all variables of type "elementary", "pointer" or "reference". If TRUE: all variable
		/// otherwise the array is consisting of objects that can be of the classes <c>ArrayVariable</c> and <c>StructVariable</c>. For
		/// <c>StructVariable</c> the childs can be added to the tree.</param>
		/// <remarks>In addition to calling <c>AddItem</c>, you can call <c>RemoveItem</c> and <c>RemoveAllItems</c> to remove items from
		/// the tree, allowing you to establish nodes without any variables.</remarks>
		IDataSourceItem[] GetItems(bool bStructuredView);
		
		/// <summary>
		/// Adds a LanguageModel snippet to the given writer.
		/// </summary>
		/// <param name="writer">XmlWriter to write LanguageModel snippet into.</param>
		bool AddLanguageModelSnippet(XmlWriter writer);
	} 
	
	/// <summary>
	/// Communication Information e.g. Cycle Time, Update Distribution
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceCommunication
	{
		/// <summary>
		/// Cycle Time
		/// </summary>
		int CycleTime { get; set; }
		
		/// <summary>
		/// Address
		/// </summary>
		string Address { get; set; }
	}
	
	/// <summary>
	/// LoginType of Provider for many devices 
	/// </summary>
	public enum LoginType
	{
		/// <summary>
		/// All Credentials are saved inside DataSourceSelect
		/// </summary>
		[ReleasedEnumMember]
		LoginUsingCredentials, 
		
		/// <summary>
		/// No Credentials are needed
		/// </summary>
		[ReleasedEnumMember]
		LoginUsingRuntimeCredentials,
		
		/// <summary>
		/// Kept only so that stored settings which use this value can still be read. It is marked
		/// obsolete, so referencing it gives a compiler warning. Its numeric value is its position
		/// after the two members above, so inserting a member before it would change how stored
		/// login types are interpreted.
		/// </summary>
		[ReleasedEnumMember]
		[Obsolete("This Loginmode is no longer supported as it does not work with runtimes of versions of at least 3.5.2.0")]
		WithoutDeviceLogin
	}
	
	/// <summary>
	/// Communication Information e.g. Cycle Time, Update Distribution
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceCommunicationWithCredentials
	{
		/// <summary>
		/// Logintype
		/// </summary>
		LoginType LoginType { get; set; }
		
		/// <summary>
		/// UserName
		/// </summary>
		string Username { get; set; }
		
		/// <summary>
		/// Password
		/// </summary>
		string Password { set; }
	}
	
	/// <summary>
	/// Communication Information e.g. Cycle Time, Update Distribution
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceCommunicationWithCredentials2: IDataSourceCommunicationWithCredentials
	{
		/// <summary>
		/// Password(Method to avoid so called 'duck typing' error), which is not possible in FX
		/// </summary>
		/// <returns>Password of user</returns>
		string GetPassword();
	}
	
	/// <summary>
	/// EditorPage created by the Provider for Customizing in the DataSource Editor.
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceEditorPage 
	{
		/// <summary>
		/// Page Name shown in the Tab
		/// </summary>
		string PageName { get; }
		
		/// <summary>
		/// Icon shown on the Tab (16x16).
		/// </summary>
		System.Drawing.Icon Icon { get; }
		
		/// <summary>
		/// Control to show on the Tab.
		/// </summary>
		System.Windows.Forms.Control Control { get; }
		
		/// <summary>
		/// The UserControl shall reload the Vars of the DataSource to react on recent modifications (e.g. Cycle-Time,...)
		/// </summary>
		void Reload();
	}
	
	/// <summary>
	/// DataSource Provider Extension.
	/// If a DataSource Provider implements this interface, the DataSourceExtensionProvider will be ran after the DataSourceProvider.
	/// This is needed for adding global variables.
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceExtensionProvider
	{
		/// <summary>
		/// Variables to Add
		/// </summary>
		ICollection<IDataSourceItem> GetExtensionToAdd(ICompileContext ccAppl, IDataSourceItem dataSourceItem, IDataSourceItemFactory dataSourceItemFactory, IDataSourceSelection dataSourceSelection, IDataSourceItem originallyInsertedItem);
		
		/// <summary>
		/// Items that should be removed from DataSourceSelection
		/// </summary>
		ICollection<IDataSourceItem> GetExtensionToRemove(IDataSourceItem dataSourceItem);
	}
	
	/// <summary>
	/// DataSource Provider Extension.
	/// If a DataSource Provider implements this interface, the DataSourceExtensionProvider will be ran after the DataSourceProvider.
	/// This is needed for adding global variables.
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceExtensionProvider2: IDataSourceExtensionProvider
	{
		/// <summary>
		/// Initialize with ProjectHandle
		/// </summary>
		void Initialize(int iProjectHandle);
	}
	
	/// <summary>
	/// Data source item interface(to be implemented by all data source providers)
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceItem: IGenericObject, IArchivable
	{
		/// <summary>
		/// The icon of the data source item, that should be used in the UI
		/// </summary>
		System.Drawing.Icon Icon { get; }

		/// <summary>
		/// The name of the data source item
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// The qualified name of the data source item
		/// </summary>
		string QualifiedName { get; }

		/// <summary>
		/// Path
		/// </summary>
		string Path { get; }
		
		/// <summary>
		/// Type
		/// </summary>
		string Type { get; }
		
		/// <summary>
		/// Guid
		/// </summary>
		System.Guid Guid { get; }
		 
		/// <summary>
		/// Set when the item is part of a structured (tree) view rather than the flat list. The
		/// flag is settable, so a consumer may switch an item between the two views after creation.
		/// GetItems(bool bStructuredView) on IDataSource is the call that decides which view is
		/// being built.
		/// </summary>
		bool Structured { get; set; }				
		
		/// <summary>
		/// returns a string that contains HTML which can be used as documentation
		/// to be shown in the ElreVia documentation window
		/// </summary>
		string HtmlDocumentation { get; }
		
		/// <summary>
		/// Retrieves the number of children
		/// </summary>
		int ChildCount { get; }
		
		/// <summary>
		/// Returns a child item.
		/// </summary>
		IDataSourceItem GetChild(int nIndex);
		
		/// <summary>
		/// Gets/Sets the (transient) parent.
		/// </summary>
		IDataSourceItem Parent { get; set; }

		/// <summary>Adds a subitem (for container items).</summary>
		/// <param name="item">The item to add.</param>
		/// <remarks>Whenever you want an item to appear in the device editor, call this method of the parent item.</remarks>
		void AddItem(IDataSourceItem item);
		
		/// <summary>Removes a subitem (for container items).</summary>
		/// <param name="item">The item to remove.</param>
		void RemoveItem(IDataSourceItem item);

		/// <summary>Removes all subitems (for container items).</summary>
		void RemoveAllItems();

		/// <summary>Gets all subitems.</summary>
		IDataSourceItem[] GetItems();

		/// <summary>
		/// Creates a duplicate of an object.
		/// </summary>
		/// <returns>A duplicate object</returns>
		IDataSourceItem Duplicate();
				
		/// <param name="stAttr">Attribute</param>
		/// <returns>true if the item has the given attribute</returns>
		bool HasAttribute(string stAttr);
		
		/// <summary>
		/// Returns the value of an attribute.
		/// </summary>
		/// <param name="stAttr">Attribute</param>
		/// <returns>The value of the attribute, or null if the attributes does not exist</returns>
		string GetAttributeValue(string stAttr);
		
		/// <summary>
		/// Adds an attribute.
		/// </summary>
		/// <param name="stAttribute">Attribute</param>
		/// <param name="stValue">Value</param>
		void AddAttribute(string stAttribute, string stValue);
		
		/// <summary>
		/// Removes an attribute
		/// </summary>
		/// <param name="stAttribute">Attribute</param>
		void RemoveAttribute(string stAttribute);
		
		/// <summary>
		/// Tag 
		/// </summary>
		object Tag{ set; get;}
	}

	/// <summary>
	/// Factory to create DataSourceItems
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceItemFactory
	{
		/// <summary>
		/// Creates a instance, which will be added to the given parent node
		/// </summary>
		/// <param name="parentItem">DataSourceItem acting as parent item</param>
		/// <param name="signature">Signature</param>
		/// <returns>A DataSourceItem</returns>
		IDataSourceItem CreateInstance(IDataSourceItem parentItem, ISignature signature);
		/// <summary>
		/// Overload that also passes the variable the item stands for, in addition to the parent
		/// item and signature. Implementers should give the same result as the two-argument form
		/// when the variable adds no information, so callers can use either overload.
		/// </summary>
		IDataSourceItem CreateInstance(IDataSourceItem parentItem, ISignature signature, IVariable variable);
	}

	/// <summary>
	/// Information, of a Library one DataSourceItem belongs to
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceItemLibraryInfo
	{
		/// <summary>
		/// The guid-Srting generated from BLobalID
		/// </summary>
		string LibraryId{ get;}
	}
	
	/// <summary>
	/// A DataSourceObject
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceObject : IObject, ILanguageModelProvider
	{
		/// <summary>
		/// Provider
		/// </summary>
		IDataSourceProvider Provider { get; set; }
		
		/// <summary>
		/// Selection
		/// </summary>
		IDataSourceSelection Selection { get; set; }
	}

	/// <summary>
	/// Generic flags on IDataSourceObject
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceObjectWithFlags
	{
		/// <summary>
		/// Gets a given flag value
		/// </summary>
		/// <param name="flag">Flags to retrieve</param>
		/// <returns>See DataSourceObjectFlags for more details</returns>
		bool HasFlag(DataSourceObjectFlags flag);
		
		/// <summary>
		/// Sets a given flag
		/// </summary>
		/// <param name="flag">Flags to set/unset</param>
		/// <param name="value">Value to set</param>
		void SetFlag(DataSourceObjectFlags flag, bool value);
	}
	
	/// <summary>
	/// Names of the attributes that can be stored on an IDataSourceItem through AddAttribute,
	/// HasAttribute and GetAttributeValue. The class is abstract and has only static members, so it
	/// is never instantiated and serves purely as a container of names. The string values are what
	/// gets stored with items, so renaming a value breaks the lookup of attributes already saved
	/// under the old text.
	/// </summary>
	[ReleasedClass]
	public abstract class DataSourceItemAttributes
	{
		/// <summary>
		/// Unlike the other names this is a static readonly field, not a const. Its value is read
		/// at run time, not copied into calling assemblies at compile time, and it cannot be used
		/// where a constant expression is required, such as a switch case.
		/// </summary>
		public static readonly string Invalid = "Invalid";
		/// <summary>
		/// Consts are copied into every assembly compiled against them. Changing one of these
		/// values has no effect on a plug-in until that plug-in is rebuilt.
		/// </summary>
		public const string Writable = "Writable";
		/// <summary>
		/// The attribute only has to be present; it is tested with HasAttribute, and any value
		/// stored with it is not checked by this class.
		/// </summary>
		public const string MonitorByDefault = "MonitorByDefault";
		
		//This attribute is need to indentify a DataSourceItem and a metaobject
		//e.g. for the ErrorHandling of AlarmConfiguration
		public const string DataSource = "DataSource";
		
		/// <summary>
		/// Kept separate from DataSourceHiddenItem below, so an item's visibility in the editor and
		/// its hidden state are two independent attributes.
		/// </summary>
		public const string DataSourceShowInEditor = "DataSourceShowInEditor";
		/// <summary>
		/// The constant name and the stored text differ. Items carry the key
		/// "OriginalDataSourceType", so code searching stored data by the member name will not find
		/// it.
		/// </summary>
		public const string OriginalType = "OriginalDataSourceType";
		/// <summary>
		/// Allows a single item to be left out of type generation while the rest of the selection
		/// is still generated.
		/// </summary>
		public const string IgnoreDutGeneration = "IgnoreDutGeneration";
		/// <summary>
		/// Allows a single item to be left out of property variable handling, independently of
		/// IgnoreDutGeneration above.
		/// </summary>
		public const string IgnorePropertyVariable = "IgnorePropertyVariable";

		/// <summary>
		/// Required for IO-Mapping from ElreVia to Manager as the DataSourceItems are only known by the Manager
		/// </summary>
		public const string DataSourceLanguageModelProvider = "DataSourceLanguageModelProvider";

		/// <summary>
		/// Key used to store, on an item, the extension provider that belongs to it. The matching
		/// interfaces are IDataSourceExtensionProvider and IDataSourceExtensionProvider2.
		/// </summary>
		public const string DataSourceExtensionProvider = "DataSourceExtensionProvider";
		
		/// <summary>
		/// Key for items that exist in the selection but are hidden from the user.
		/// </summary>
		public const string DataSourceHiddenItem = "DataSourceHiddenItem";
		
		/// <summary>
		/// Key marking items used by the alarm configuration.
		/// </summary>
		public const string AlarmConfiguration = "AlarmConfiguration";
		
		/// <summary>
		/// Marks the item itself as ignored. Its children are covered by DataSourceIgnoreChilds
		/// instead.
		/// </summary>
		public const string DataSourceIgnore = "DataSourceIgnore";
		
		/// <summary>
		/// The misspelling "Childs" is part of the stored key. Correcting it would stop existing
		/// items from being recognised, so it must stay as written.
		/// </summary>
		public const string DataSourceIgnoreChilds = "DataSourceIgnoreChilds";
		
		/// <summary>
		/// If the attribute DataSourceForceSignature is used to cause that a given PType is used instead of the computed one
		/// </summary>
		/// <remarks>CAUTION: This will be deleted by TypeLoader if the root of the LanguageModelContent (method LanguageModelBase::GenerateLanguageModelContent) isn't a TypeDeclaration but a UnionDeclaration or a StructDeclaration</remarks>
		public const string DataSourceForceSignature = "DataSourceForceSignature";
		
		/// <summary>
		/// Key that affects the item's relation to its parent. It pairs with DataSourceIgnore and
		/// DataSourceIgnoreChilds, which act on the item and on its children.
		/// </summary>
		public const string DataSourceIgnoreParent = "DataSourceIgnoreParent";
	}
	
	/// <summary>
	/// Views supported by a data source provider
	/// </summary>
	public enum DataSourceStructuredProvider
	{
		/// <summary>
		/// Only the flat view is supported
		/// </summary>
		[ReleasedEnumMember]
		NoStructuredView,
		
		/// <summary>
		/// Only the structured view is supported
		/// </summary>
		[ReleasedEnumMember]
		NoFlatView,
		
		/// <summary>
		/// Flat and structured view are supported
		/// </summary>
		[ReleasedEnumMember]
		BothViews
	}
	
	/// <summary>
	/// Data source provider interface(to be implemented by all data source providers).
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceProvider : IDataSource
	{
		/// <summary>
		/// Name of Type of Provider
		/// </summary>
		string TypeName { get; } 
		
		/// <summary>
		/// the qualified Name of the DataSource, that shall be used to create an instance of it
		/// </summary>
		string QualifiedName{ get; set; }
		
		/// <summary>
		/// the icon of the DataSource
		/// </summary>
		System.Drawing.Icon Icon { get; }
		
		/// <summary>
		/// Structured flag
		/// </summary>
		DataSourceStructuredProvider StructuredView { get; }
		
		/// <summary>
		/// Creates a editor for this provider
		/// </summary>
		IDataSourceEditorPage CreateCommunicationPage(PELTELOR.ElreVia.Core.Objects.IEditor editor);
		
		/// <summary>Sets possible source selection.</summary>
		/// <param name="nProjectHandle">Project database handle</param>
		/// <param name="guidObject">Object GUID</param>
		IDataSourceProviderSourceNode[] GetPossibleProviderSources(int nProjectHandle, Guid guidObject);

		/// <summary>
		/// This property has a setter only, so a provider cannot be asked for its current source
		/// through this interface. Candidate values come from GetPossibleProviderSources; nodes
		/// whose Selectable is false are not meant to be chosen by the user.
		/// </summary>
		IDataSourceProviderSourceNode ProviderSource { set; }

		/// <summary>
		/// Returns the MetaObject associated with this Provider.
		/// </summary>
		IMetaObject MetaObject { get; set; }
	}
	
	/// <summary>
	/// Data source provider with communication information
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceProvider2 : IDataSourceProvider
	{
		/// <summary>
		/// Communication information of the provider
		/// </summary>
		IDataSourceCommunication Communication { get; }
	}
	
	/// <summary>
	/// Notify created Callback for provider implementing this interface
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceProviderNotifyCreated
	{
		///<summary>
        ///This method will be called by the IOEditor when a object is foreseen to be created.
        ///The given object may already exist.
        ///</summary>
        ///<param name="nProjectHandle">Project database handle</param>
        ///<param name="gdObject">The Guid of the object foreseen to be created</param>
		void ObjectCreated(int nProjectHandle, Guid gdObject);
	}
	
	/// <summary>
	/// Node in the source selection tree.
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceProviderSourceNode
	{
		/// <summary>
		/// Icon
		/// </summary>
		Icon Icon { get; }

		/// <summary>
		/// Name
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// The child nodes of this node in the source selection tree, which is the same tree as the
		/// Parent property below.
		/// </summary>
		IDataSourceProviderSourceNode[] Children { get; }

		/// <summary>
		/// The parent node of this node. The root node of the tree has no parent to return.
		/// </summary>
		IDataSourceProviderSourceNode Parent { get; }

		/// <summary>
		/// Returns true, if the node can be selected by the user, false otherwise.
		/// </summary>
		bool Selectable { get; }
	}
	
	/// <summary>
	/// Provider that can report missing dependencies
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceProviderWithDependencies
	{
		/// <summary>
		/// Returns the Missing Dependencines, can be checked with IDependencyList
		/// </summary>
		string[] GetMissingDependencies();
	}
	
	/// <summary>
	/// The selected items of a data source
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceSelection : IDataSource
	{
		/// <summary>
		/// Adds an item to the selection
		/// </summary>
		void AddItem(IDataSourceItem item);
		
		/// <summary>
		/// Removes an item from the selection
		/// </summary>
		void RemoveItem(IDataSourceItem item);
		
		/// <summary>
		/// Updates the given items
		/// </summary>
		void UpdateItems(IDataSourceItem[] items);
		
		/// <summary>
		/// Finds an item by its path
		/// </summary>
		IDataSourceItem FindItemByPath(string stPath);
		
		/// <summary>
		/// Retrieves the global variable list entries of the selection
		/// </summary>
		bool GetGlobalVarEntries(out string stGvl, out Guid gvlGuid, out string[] stVariables, out string[] stTypes);
		
		/// <summary>
		/// Returns the MetaObject associated with this Selection.
		/// </summary>
		IMetaObject MetaObject { get; set; }
	}
	
	/// <summary>
	/// Selection with data types
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceSelection2 : IDataSourceSelection
	{
		/// <summary>
		/// Data types
		/// </summary>
		System.Collections.ArrayList DataTypes { get; }
	}
	
	/// <summary>
	/// Selection that knows the originally inserted item
	/// </summary>
	[ReleasedInterface]
	public interface IDataSourceSelection3 : IDataSourceSelection2
	{
		/// <summary>
		/// Adds an item to the selection
		/// </summary>
		void AddItem(IDataSourceItem item, IDataSourceItem originallyInsertedItem);
	}
	
	/// <summary>
	/// The access rights
	/// </summary>
	[TypeGuid("{27C60CCF-876B-4925-B9DF-9FDEDC423830}")] 
	public enum DataSourceAccessRights
    {
		/// <summary>
		/// Read-Write (default)
		/// </summary>
		[ReleasedEnumMember]
		ReadWrite, 
		
		/// <summary>
		/// Read-Only
		/// </summary>
		[ReleasedEnumMember]
		Read, 
		
		/// <summary>
		/// None
		/// </summary>
		[ReleasedEnumMember]
		None
	}
	
	/// <summary>
	/// Kind of selection for the networkscan service.
	/// </summary>
	[Flags]
	public enum PlcCommNetworkScanSearchTypeFlags : uint
	{
		/// <summary>
		/// None
		/// </summary>
		[ReleasedEnumMember]
		None = 0, 
		
		/// <summary>
		/// Search references devices by type
		/// </summary>
       	[ReleasedEnumMember]
       	ByType = 0x00000001,        /* search: using type - type selection must be possible */
		
       	/// <summary>
		/// Search references devices by their versions
		/// </summary>
		[ReleasedEnumMember]
       	ByVersion = 0x00000002,      /* search: using version - version selection must be possible */
		
		/// <summary>
		/// Search references devices by group id
		/// </summary>
       	[ReleasedEnumMember]
       	ById = 0x00000004,           /* search: by group id */

       	/// <summary>
		/// Search references devices by their name
		/// </summary>
       	[ReleasedEnumMember]
       	ByNodeName = 0x00000008,     /* search: by node name */

       	/// <summary>
		/// Search for direct children of the root
		/// </summary>
       	[ReleasedEnumMember]
       	ForDirectChildOfUs = 0x00000010,    /* search: direct child of root */
       	
       	/// <summary>
		/// Search for direct children of the address
		/// </summary>
       	[ReleasedEnumMember]
       	ForDirectChildOfAddr = 0x00000020,  /* search: direct child of address */
		
		/// <summary>
		/// Unknown
		/// </summary>
       	[ReleasedEnumMember]
       	ForFirstMatch = 0x00010000,         /* not implemented yet */
		
		/// <summary>
		/// Unknown
		/// </summary>
       	[ReleasedEnumMember]
       	 ForExactMatch = 0x00020000          /* not implemented yet */
	}
	
	/// <summary>
	/// Description of address derivation method to use for the plc communication channel.
	/// </summary>
	public enum PlcCommAddressDerivation
	{
		/// <summary>
		/// Address given by user at configuration time
		/// </summary>
		[ReleasedEnumMember]
		ExplicitlyAssigned = 0,		/* address given by user at configuration time */

		/// <summary>
		/// Address has to be resolved at run-time
		/// </summary>
		[ReleasedEnumMember]
		NetworkScan,			/* address has to be resolved at run-time */
		
		/// <summary>
		/// With help of TargetIdTable
		/// </summary>
		[ReleasedEnumMember]
		AutomaticallyConfigured,  /* .. with help of (legacy) TargetIdTable     */
		
		/// <summary>
		/// With help of TargetIdTable TargetIdTable2
		/// </summary>
		[ReleasedEnumMember]
		AutomaticallyConfigured2, /* .. with help of new    TargetIdTable2      */
		
		/// <summary>
		/// Address is given by a TCP/IP Address
		/// </summary>
		[ReleasedEnumMember]
		ByTCPAddress
	}

	/// <summary>
	/// Communication Information e.g. Cycle Time, Update Distribution
	/// </summary>
	[ReleasedInterface]
	public interface IPlcDataSourceCommunication
	{
		/// <summary>
		/// CommunicationBufferSize
		/// </summary>
		int CommunicationBufferSize { get; set; }
		
		/// <summary>
		/// ServiceBufferSize
		/// </summary>
		int ServiceBufferSize { get; set; }
	}
	
	/// <summary>
	/// Communication Information e.g. Cycle Time, Update Distribution
	/// </summary>
	[ReleasedInterface]
	public interface IPlcDataSourceCommunication2: IPlcDataSourceCommunication
	{
		/// <summary>
		/// AddressDerivationType
		/// </summary>
		PlcCommAddressDerivation AddressDerivationType{get; set;}
		
		/// <summary>
		/// NetworkScanFlags
		/// </summary>
		PlcCommNetworkScanSearchTypeFlags NetworkScanFlags{get; set;}
		
		/// <summary>
		/// NetworkScanNodeName
		/// </summary>
		string NetworkScanNodeName{get; set;}
		
		/// <summary>
		/// NetworkScanTargetType
		/// </summary>
		int NetworkScanTargetType{get; set;}
		
		/// <summary>
		/// NetworkScanTargetId
		/// </summary>
		string NetworkScanTargetId{get; set;}
		
		/// <summary>
		/// NetworkScanTargetVersion
		/// </summary>
		string NetworkScanTargetVersion{get; set;}
		
		/// <summary>
		/// NetworkScanChildOf
		/// </summary>
		string NetworkScanChildOf{get; set;}
	}
	
	/// <summary>
	/// AddressDerivationType = PlcCommAddressDerivation.ByTCPAddress
	/// </summary>
	[ReleasedInterface]
	public interface IPlcDataSourceCommunication3: IPlcDataSourceCommunication2, IPlcDataSourceCommunication
	{
		/// <summary>
		/// AddressDerivationType = PlcCommAddressDerivation.ByTCPAddress
		/// </summary>
		string TCPConnectionIPAddressAndPort{get; set;}
	}

	/// <summary>
	/// A special DataSourceProvider for ElreVia Devices
	/// </summary>
	[ReleasedInterface]
	public interface IPlcDataSourceProvider
	{
		/// <summary>
		/// Retrieves the possible variables used for PlcCommunication
		/// </summary>
		/// <param name="bStructuredView">Format of the Variables</param>
		/// <param name="bWithAddressInfo">Variables with or without address information</param>
		/// <returns>A array of all possible variables for a DataSourceProvider</returns>
		IDataSourceItem[] GetItems(bool bStructuredView, bool bWithAddressInfo);
	}
	
	/// <summary>
	/// DataSourceProvider implementing this can create UniqueName and Mapping data needed for the VisuProvider
	/// </summary>
	[ReleasedInterface]
	public interface IStructuredDataSourceLanguageModelProvider
	{
		/// <summary>
		/// Called by the ILanguageModelBuilder to get the data model for the VisuProvider
		/// to create a structured view.
		/// </summary>
		/// <param name="stPrefix">Prefix, that will be written to every variable</param>
		/// <param name="stAppPath">The Application Path of the Provider e.g Device_1.Application</param>
		/// <param name="dutMembers">Structered Members of the DataSourceSelection DUT</param>
		/// <param name="languageModel">Language ModelInfo</param>
		void GetLanguageModel(string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers, ILanguageModel languageModel, ILanguageModelBuilder3 builder);
	}
	
	/// <summary>
	/// Provider that adds structured content to the language model
	/// </summary>
	[ReleasedInterface]
	public interface IStructuredLanguageModelContentProvider
	{
		/// <summary>
		/// Adds the content to the given language model
		/// </summary>
		/// <param name="languageModel">Language ModelInfo</param>
		/// <param name="lmBuilder">Language model builder</param>
		void AddLanguageModelContent(ILanguageModel languageModel, ILanguageModelBuilder3 lmBuilder);
	}

	/// <summary>
	/// DataSourceProvider implementing this can support extremely optimized memory allocation of visualizations using the IO Mapping functionality
	/// </summary>
	[ReleasedInterface]
	public interface ITextualDataSourceLanguageModelProvider
	{
		/// <summary>
		/// Called by the ILanguageModelBuilder to get the data model for the VisuProvider.
		/// </summary>
		/// <param name="stPrefix">Prefix, that will be written to every variable</param>
		/// <param name="stAppPath">The Application Path of the Provider e.g Device_1.Application</param>
		/// <param name="dutMembers">Structered Members of the DataSourceSelection DUT</param>
		/// <returns>The language model(as code content)</returns>
		string GetLanguageModel(string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers);
	}
	
	/// <summary>
	/// DataSource Provider with Parameterized Properties e.g by Xml File. Provider gets Constructed by a empty Constructor.
	/// </summary>
	[ReleasedInterface]
	public interface IParameterizableDataSourceProvider
	{
		/// <summary>
		/// Passes all Parameters Only Working if IsParameterizable returns true
		/// </summary>
		/// <param name="stArguments">Arguments in the Format ('Key1=Value1';'Key2=Value2')</param>
		void Initialize(string[] stArguments);
	}
	
	/// <summary>
	/// Extends IParameterizableDataSourceProvider so the provider can also return the arguments it
	/// was configured with. ConfigurationArguments is expected to use the same 'Key=Value' format
	/// that Initialize accepts, so the values can be passed back to a new instance.
	/// </summary>
	[ReleasedInterface]
	public interface IParameterizableDataSourceProvider2: IParameterizableDataSourceProvider
	{
		/// <summary>
		/// Configuration Arguments returning with Initialize
		/// </summary>
		string[] ConfigurationArguments{ get;}
	}

	/// <summary>
	/// Interface for a proprietary data source (must be implemented by most extensions
	/// which provide communicate with field devices)
	/// </summary>
	[ReleasedInterface]
	public interface IVariableDataSourceItem: IDataSourceItem
	{
		/// <summary>
		/// The TypeClass of the variable
		/// </summary>
		TypeClass TypeClass { get; }
		
		/// <summary>
		/// The access right of the variable 
		/// </summary>
		DataSourceAccessRights AccessRight { get; set; }
		
		/// <summary>
		/// The address information for the variabl
		/// </summary>
		PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo { get; set; }
	}

	/// <summary>
	/// Interface for a proprietary data source, that inherits from a structure variable
	/// via a pointer
	/// </summary>
	[ReleasedInterface]
	public interface IVolatileVariablePathItem: IVariableDataSourceItem
	{
		/// <summary>
		/// The offset within the structure, the path-component references
		/// </summary>
		int Offset { get; }
	}
	
	/// <summary>
	/// DataSource Member, that represents one member of the DataSource Dut
	/// </summary>
	[ReleasedInterface]
	public interface IDutEntryMember
	{
		/// <summary>
		/// Name of Variable
		/// </summary>
		/// <returns>Name of Variable of the selected in the DataSource</returns>
		string GetVariable();
		
		/// <summary>
		/// Type (lower case)
		/// </summary>
		/// <returns>Type of Variable of the selected in the DataSource</returns>
		string GetType();	
		
		/// <summary>
		/// The Offset
		/// </summary>
		/// <returns>Returns the Offset of the Variable</returns>
		int GetOffset();
	}
}
