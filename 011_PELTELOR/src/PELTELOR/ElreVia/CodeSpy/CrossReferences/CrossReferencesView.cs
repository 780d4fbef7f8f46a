/*
 * Shows cross-reference results in a dockable view where each result set lives in its own tab,
 * found by an integer section ID that keys two dictionaries: one maps to the TabPage and one to
 * the CrossReferencePanel inside it. Requests enter through ShowCrossReferences and pass to a
 * CrossReferencesController that receives this view in its constructor. The
 * ICrossReferencesModelListener methods then add a section, fill it with a table model titled from
 * a VariableInformation or POUInformation, or close it. Section 0 is the designer-built default
 * tab. CrossReferenceUtils builds "library::parent.child" POU names and turns them into tree
 * paths, and the factory creates a fresh view per call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel;
using PELTELOR.ElreVia.CodeSpy.CrossReferences.TableModel;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CodeSpy.CrossReferences
{
	[TypeGuid("{07BBD5AE-1E81-45D8-892D-D218A7E14C6B}")]
	[SuppressMessage("AP.Patterns", "Pat002")]
	public class CrossReferencesView : AbstractCodeSpyView, IView, ICrossReferencesModelListener
	{
		#region data members
		/// <summary>
		/// Created in the constructor with this view, and the same instance is handed to every
		/// panel, so all tabs report to one controller.
		/// </summary>
		private ICrossReferencesViewListener _crossReferencesViewListener;

		private TabControl _tabControl;
		private CrossReferencePanel _crossReferencePanelDefault;
		private TabPage _tabPageDefault;

		/// <summary>
		/// Section ID to tab page, and below, section ID to panel; both maps are added to and
		/// removed from together, and FindAffectedControls requires the ID in both.
		/// </summary>
		private Dictionary<int, TabPage> _htIdToTabPage;
		private Dictionary<int, CrossReferencePanel> _htIdToCrossReferencePanel;
		/// <summary>
		/// Last ID handed out by AddCrossReferenceSection. It starts at 0, the default section, and
		/// only grows, so closed IDs are never reused: after adding 1 and 2 and closing 1, the next
		/// section is 3.
		/// </summary>
		private int _iCrossReferenceSection;
		#endregion

		#region Initialization
		public CrossReferencesView()
		{
			// Must run first: it creates _tabPageDefault and _crossReferencePanelDefault, which
			// the maps below store as section 0, and without it the maps would hold null.
			InitializeComponent();

			// map the default tab & grid for CrossReferenceSectionID = 0 which is the default
			this._htIdToTabPage = new Dictionary<int, TabPage>();
			this._htIdToTabPage[0] = this._tabPageDefault;
			this._htIdToCrossReferencePanel = new Dictionary<int, CrossReferencePanel>();
			this._htIdToCrossReferencePanel[0] = this._crossReferencePanelDefault;

			// maintain and init the controller
			this._crossReferencesViewListener = new CrossReferencesController(this);
			// The designer builds the default panel without a controller, so it is attached here;
			// panels made by AddCrossReferenceSection get it through their constructor instead.
			this._crossReferencePanelDefault.ParentController = this._crossReferencesViewListener;
		}

		/// <summary>
		/// The view only forwards all arguments to the controller and keeps no state of its own for
		/// the query.
		/// </summary>
		internal void ShowCrossReferences(ICodeSpyViewListener codeSpyViewListener, 
			SignatureNode signatureNode, 
			ILMCompiledApplicationSet lmCompiledApplicationSet,
			IVariable var,  ISignature sign, IScope3 localScope, IExpression4 expr)
		{
			// call the controller to update the result table
			this._crossReferencesViewListener.ShowCrossReferences(
				codeSpyViewListener, signatureNode,
				lmCompiledApplicationSet, var, sign, localScope, expr);
		}
		#endregion

		#region implementation of ICrossReferencesModelListener

		#region Windows Forms Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferencesView));
			_tabControl = new System.Windows.Forms.TabControl();
			_tabPageDefault = new System.Windows.Forms.TabPage();
			_crossReferencePanelDefault = new CrossReferencePanel();
			_tabControl.SuspendLayout();
			_tabPageDefault.SuspendLayout();
			SuspendLayout();
			// 
			// _tabControl1
			// 
			resources.ApplyResources(_tabControl, "_tabControl1");
			_tabControl.Controls.Add(_tabPageDefault);
			_tabControl.Name = "_tabControl1";
			_tabControl.SelectedIndex = 0;
			// 
			// _tabPage1
			// 
			_tabPageDefault.Controls.Add(_crossReferencePanelDefault);
			resources.ApplyResources(_tabPageDefault, "_tabPage1");
			_tabPageDefault.Name = "_tabPage1";
			_tabPageDefault.UseVisualStyleBackColor = true;
			// 
			// crossReferencePanel1
			// 
			resources.ApplyResources(_crossReferencePanelDefault, "crossReferencePanel1");
			_crossReferencePanelDefault.Name = "crossReferencePanel1";
			// 
			// CrossReferencesView
			// 
			Controls.Add(_tabControl);
			MinimumSize = new System.Drawing.Size(200, 100);
			Name = "CrossReferencesView";
			resources.ApplyResources(this, "$this");
			_tabControl.ResumeLayout(false);
			_tabPageDefault.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Looks up both controls of a section and returns false when either map lacks the ID, for
		/// example after the section was closed; callers must check the result before using the out
		/// values.
		/// </summary>
		private bool FindAffectedControls(int iCrossReferenceSectionID, out CrossReferencePanel affectedCrossReferencePanel, out TabPage affectedTabPage)
		{
			affectedCrossReferencePanel = null;
			affectedTabPage = null;

			if (_htIdToTabPage.TryGetValue(iCrossReferenceSectionID, out affectedTabPage) == false)
				return false;
			if (_htIdToCrossReferencePanel.TryGetValue(iCrossReferenceSectionID, out affectedCrossReferencePanel) == false)
				return false;

			return true;
		}


		private void _menuButtonExport_Activate(object sender, EventArgs e)
		{		
		}


		#region IView Members
		/// <summary>
		/// Die große Ansicht dieses Symbols wird für kleine Komponenten verwendet.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		/// <summary>
		/// Gibt den Namen des Fensters, der im Fenstermenü angezeigt werden soll.
		/// </summary>
		public string Caption
		{
			get { return Strings.CrossReferencesView_Title; }
		}
		/// <summary>
		/// Gibt die Beschreibung des Fensters, die dem Benutzer in einer ScreenTip-Tooltips-Hilfe angezeigt wird
		/// </summary>
		public string Description
		{
			get { return Caption; }
		}
		/// <summary>
		/// Gibt die bevorzugte Verankerung für dieses Ansichtsfenster an
		/// </summary>
		public override DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}
		/// <summary>
		/// Gibt die möglichen Verankerungspositionen für dieses Ansichtsfenster an
		/// </summary>
		public override DockingPosition PossibleDockingPositions
		{
			get
			{
				// Top is left out, so the view can dock at the bottom or either side but not at
				// the top.
				return DockingPosition.Left | DockingPosition.Right | DockingPosition.Bottom;
			}
		}
		/// <summary>
		/// Die kleine Ansicht dieses Symbols wird im Fenstermenü verwendet
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return Utils.GetIcon(Utils.ICON_CROSSREF);
			}
		}
		#endregion
		#region ICrossReferencesModelListener Members
		/// <summary>
		/// Creates a tab and panel for a new section and returns its ID. The panel copies the
		/// default panel's Bounds and Anchor and the tab copies the default tab's Bounds, so it
		/// lays out like section 0. The ID is the counter after incrementing: with no sections
		/// added yet, the first call returns 1.
		/// </summary>
		public int AddCrossReferenceSection()
		{
			// setup new controls
			TabPage newTabPage = new TabPage();
			CrossReferencePanel newCrossReferencePanel = new CrossReferencePanel(this._crossReferencesViewListener);
			newCrossReferencePanel.Bounds = this._crossReferencePanelDefault.Bounds;
			newCrossReferencePanel.Anchor = this._crossReferencePanelDefault.Anchor;

			newTabPage.SuspendLayout();
			// move new tabpage into the location of the default page
			newTabPage.Bounds = this._tabPageDefault.Bounds;
			_tabControl.Controls.Add(newTabPage);

			newTabPage.Controls.Add(newCrossReferencePanel);
			newTabPage.UseVisualStyleBackColor = true;
			newTabPage.ResumeLayout(false);

			// The counter advances only after the controls exist, so a returned ID always has
			// entries in both maps.
			this._iCrossReferenceSection++;
			this._htIdToTabPage[this._iCrossReferenceSection] = newTabPage;
			this._htIdToCrossReferencePanel[this._iCrossReferenceSection] = newCrossReferencePanel;

			return _iCrossReferenceSection;
		}
		/// <summary>
		/// Removes the section's tab and both map entries, returning false for an unknown ID, so a
		/// second close of the same ID returns false. Section 0 can be closed like any other, and
		/// the counter is left unchanged.
		/// </summary>
		public bool CloseSection(int iCrossReferenceSectionID)
		{
			CrossReferencePanel closeCrossReferencePanel;
			TabPage closeTabPage;
			// find relevant controls
			if (this.FindAffectedControls(iCrossReferenceSectionID, out closeCrossReferencePanel, out closeTabPage) == false)
				return false;

			// close the relevant tab
			this._tabControl.TabPages.Remove(closeTabPage);
			this._htIdToTabPage.Remove(iCrossReferenceSectionID);
			this._htIdToCrossReferencePanel.Remove(iCrossReferenceSectionID);

			return true;
		}
		/// <summary>
		/// Titles the tab with the variable name, brings it to the front and passes the model to
		/// its panel; an unknown section ID is ignored without error.
		/// </summary>
		public void SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel,
			VariableInformation varInfo, SignatureNode signatureNode)
		{
			CrossReferencePanel affectedCrossReferencePanel;
			TabPage affectedTabPage;
			// find relevant controls
			if (this.FindAffectedControls(iCrossReferenceSectionID, out affectedCrossReferencePanel, out affectedTabPage) == false)
				return;

			affectedTabPage.Text = varInfo.VariableName;
			this._tabControl.SelectedTab = affectedTabPage;
			affectedCrossReferencePanel.SetTableModel(codeSpyViewListener, iCrossReferenceSectionID, tableModel, varInfo, signatureNode);
		}

		/// <summary>
		/// Same as the variable overload, but the tab title is the POU's TypeName, which is only
		/// set once POUInformation.GenerateInformation has run.
		/// </summary>
		public void SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel,
			POUInformation pouInfo, SignatureNode signatureNode)
		{
			CrossReferencePanel affectedCrossReferencePanel;
			TabPage affectedTabPage;
			// find relevant controls
			if (this.FindAffectedControls(iCrossReferenceSectionID, out affectedCrossReferencePanel, out affectedTabPage) == false)
				return;

			affectedTabPage.Text = pouInfo.TypeName;
			this._tabControl.SelectedTab = affectedTabPage;
			affectedCrossReferencePanel.SetTableModel(codeSpyViewListener, iCrossReferenceSectionID, tableModel, pouInfo, signatureNode);
		}
		#endregion
	}

	[TypeGuid("{E2A72BDE-583F-4863-869A-5F407FE03294}")]
	public class CrossReferencesViewFactory : IViewFactory
	{
		#region IViewFactory Members
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		public string Description
		{
			get { return Strings.CrossReferencesViewFactory_Description; }
		}
		public IView Create()
		{
			return new CrossReferencesView();
		}
		public string Name
		{
			get { return Strings.CrossReferencesViewFactory_Name; }
		}
		public System.Drawing.Icon SmallIcon
		{
			get { return Utils.GetIcon(Utils.ICON_CROSSREF); }
		}
		#endregion
		/// <summary>
		/// Reads the GUID from the TypeGuid attribute declared on this class itself, not inherited
		/// ones, taking the first one found.
		/// </summary>
		internal static Guid TypeGuid
		{
			get
			{
				object[] attributes =
					typeof(CrossReferencesViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)attributes[0]).Guid;
			}
		}
	}

	/// <summary>
	/// Pairs a signature node with a section ID; both are set once in the constructor and only
	/// readable afterwards.
	/// </summary>
	public sealed class CrossReferenceContext
	{
		#region properties
		private SignatureNode _signatureNode;
		private int _iCrossReferenceSectionID;
		#endregion properties

		internal CrossReferenceContext(SignatureNode signatureNode, int iCrossReferenceSectionID)
		{
			_signatureNode = signatureNode;
			_iCrossReferenceSectionID = iCrossReferenceSectionID;
		}

		internal int CrossReferenceSectionID
		{
			get { return _iCrossReferenceSectionID; }
		}

		internal SignatureNode SignatureNode
		{
			get { return _signatureNode; }
		}
	}

	/// <summary>
	/// Holds a signature and, once GenerateInformation has run, its original name as TypeName;
	/// before that call TypeName is null.
	/// </summary>
	public sealed class POUInformation
	{
		#region private members
		private ISignature4 _sign;
		private string _typeName;
		#endregion private members

		internal void GenerateInformation(ILMCompiledApplicationSet lmCompiledApplicationSet)
		{
			_typeName = _sign.OrgName;
		}

		internal string TypeName
		{
			get { return _typeName; }
		}

		internal POUInformation(ISignature4 sign)
		{
			_sign = sign;
		}
	}

	internal static class CrossReferenceUtils
	{
		/// <summary>
		/// Prefixes the POU name with the library path and "::" when a library path exists.
		/// Example: library "LibA", parent "FB", method "M" gives "LibA::FB.M"; without a library
		/// it stays "FB.M", and an unresolved ID gives an empty string.
		/// </summary>
		internal static string CreateCompletePOUName(ILMCompiledApplicationSet lmCompiledApplicationSet, int iSignatureId)
		{
			string stPouName = "";
			string stDummy = "";
			stPouName = CreateCompletePOUName(lmCompiledApplicationSet, iSignatureId, out stDummy);
			if (!string.IsNullOrEmpty(stDummy))
				stPouName = stDummy + "::" + stPouName;
			return stPouName;
		}

		/// <summary>
		/// Builds "parent.child" when the parent signature resolves to an ISignature4, and then
		/// reports the parent's library path; otherwise it uses the signature's own name and
		/// library path. If the ID does not resolve to an ISignature4, both results are empty
		/// strings.
		/// </summary>
		internal static string CreateCompletePOUName(ILMCompiledApplicationSet lmCompiledApplicationSet, int iSignatureId, out string stLibraryPath)
		{
			string stPouName = "";
			stLibraryPath = "";
			ISignature4 sign = lmCompiledApplicationSet.GetSignatureById(iSignatureId) as ISignature4;
			ISignature4 parentSign = null;
			if (sign != null)
				parentSign = lmCompiledApplicationSet.GetSignatureById(sign.ParentSignatureId) as ISignature4;

			if(parentSign != null)
			{
				stPouName = parentSign.OrgName + "." + sign.OrgName;
				stLibraryPath = parentSign.LibraryPath;
			}
			else if(sign != null)
			{
				stPouName = sign.OrgName;
				stLibraryPath = sign.LibraryPath;
			}
			return stPouName;
		}

		/// <summary>
		/// The part before the first "::" becomes a prefix ending in ".", and the dots in the rest
		/// become backslashes. Example: "LibA::FB.M" becomes "LibA.FB\M", and "FB.M" becomes
		/// "FB\M". A null name throws at IndexOf.
		/// </summary>
		internal static string ConvertCompletePOUNameToTreePath(string pouName)
		{
			string stLibraryTreePath = "";
			string stPath = pouName;
			int iPos = pouName.IndexOf("::");
			if (iPos != -1)
			{
				stLibraryTreePath = pouName.Substring(0, iPos) + ".";
				stPath = pouName.Substring(iPos + 2);
			}
			
			return stLibraryTreePath + stPath.Replace(".", "\\");
		}
	}

	public sealed class VariableInformation
	{
		#region private query methods
		private IVariable3 _variable;
		private int _declarerSignatureId = -1;
		private string _stNameOfDeclaringPOU = "";
		#endregion private query methods

		/// <summary>
		/// VariableName, Area and AreaOffset fall back to null or empty when the expression does
		/// not resolve to an IVariable3; NameOfDeclaringPOU stays empty until GenerateInformation
		/// runs.
		/// </summary>
		internal VariableInformation(IExpression4 expr, IScope3 localScope)
		{
			this._variable = expr.GetVariable(localScope) as IVariable3;
			this._declarerSignatureId = GetSignatureIdFromExpression(expr);
		}

		internal void GenerateInformation(ILMCompiledApplicationSet lmCompiledApplicationSet)
		{
			this._stNameOfDeclaringPOU = CrossReferenceUtils.CreateCompletePOUName(lmCompiledApplicationSet, this._declarerSignatureId);
		}

		/// <summary>
		/// Walks the expression to the variable whose signature ID is wanted: a plain variable
		/// gives its own ID, a component access uses its right side, and index and dereference
		/// accesses descend into their base until a variable expression is found. Example: a
		/// dereference whose base is an index access on a variable ends at that variable's ID. Any
		/// other shape gives -1.
		/// </summary>
		private int GetSignatureIdFromExpression(IExpression4 expr)
		{
			if (expr is IVariableExpression2)
			{
				IVariableExpression2 varExpr = (IVariableExpression2)expr;
				return varExpr.SignatureId;
			}
			if (expr is ICompoAccessExpression)
			{
				ICompoAccessExpression compoExpr = (ICompoAccessExpression)expr;
				// Right is cast without a type test, so for a component access it has to be an
				// IVariableExpression2.
				IVariableExpression2 varExpr = (IVariableExpression2)compoExpr.Right;
				return varExpr.SignatureId;
			}
			if (expr is IIndexAccessExpression)
			{
				IIndexAccessExpression indexExpr = (IIndexAccessExpression)expr;
				IVariableExpression varExpr = indexExpr.Var as IVariableExpression2;
				if (varExpr != null)
					return varExpr.SignatureId;
				IExpression4 baseExpr = indexExpr.Var as IExpression4;
				return baseExpr != null ? GetSignatureIdFromExpression(baseExpr) : -1;
			}
			if (expr is IDeRefAccessExpression)
			{
				IDeRefAccessExpression deRefExpr = (IDeRefAccessExpression)expr;
				IVariableExpression varExpr = deRefExpr.Base as IVariableExpression2;
				if (varExpr != null)
					return varExpr.SignatureId;
				IExpression4 baseExpr = deRefExpr.Base as IExpression4;
				return baseExpr != null ? GetSignatureIdFromExpression(baseExpr) : -1;
			}
			return -1;
		}

		internal string VariableName
		{
			get { return _variable != null ? _variable.OrgName : null; }
		}
		internal string NameOfDeclaringPOU
		{
			get { return _stNameOfDeclaringPOU; }
		}
		internal string Area
		{
			get { return _variable != null && _variable.DataLocation != null ? Convert.ToString(_variable.DataLocation.Area) : string.Empty; }
		}
		internal string AreaOffset
		{
			get { return _variable != null && _variable.DataLocation != null ? Convert.ToString(_variable.DataLocation.Offset) : string.Empty; }
		}
		/// <summary>
		/// Unlike the properties above, TypeName and IsTypeUserDefined dereference _variable
		/// directly and need a resolved variable.
		/// </summary>
		internal string TypeName
		{
			get { return _variable.Type.ToString(); }
		}

		internal bool IsTypeUserDefined()
		{
			return _variable.Type.Class == TypeClass.UserDef;
		}
	}
}
