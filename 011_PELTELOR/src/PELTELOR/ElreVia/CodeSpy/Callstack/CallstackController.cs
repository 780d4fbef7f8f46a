using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CodeSpy.Callstack.Nodes;
using PELTELOR.ElreVia.CodeSpy.Callstack.TableModel;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
  #region class SortedSignatureList
  /// <summary>
  /// This list contains all POUs of an application that have a compiled code. 
  /// The list is sorted by the code offsets of the POUs.
  /// </summary>
  internal class SortedSignatureList
  {
    #region members
    /// <summary>
    /// Null when the view was not initialized with an application set; the list then stays empty.
    /// </summary>
    private ILMCompiledApplicationSet       _compiledApplicationSet                 = null ;
    /// <summary>
    /// Keys are the boxed int code offsets of each POU and values are their ISignature. The
    /// SortedList keeps the keys ascending, which FindByOffset relies on.
    /// </summary>
    private SortedList                      _slSignatures                           = new SortedList();
    #endregion
    #region constructor
    /// <summary>
    /// Built once, on first use, with the application set known at that time. Later changes to the
    /// compiled code are not reflected.
    /// </summary>
    internal SortedSignatureList (ILMCompiledApplicationSet compiledApplicationSet)
    {
      _compiledApplicationSet = compiledApplicationSet ;
      FillList () ;
    }
    #endregion
    #region internal methods
    /// <summary>Determine the code offset belonging to a given POU start address</summary>
    /// <param name="iOffset">a POU start address</param>
    /// <returns>The code offset or -1, if iOffset is not a POU start address</returns>
    internal int GetCodeOffsetByOffset (int iOffset)
    {
      // The index returned is that of the POU whose start offset is the greatest one not above
      // iOffset.
      int iIndex = FindByOffset (iOffset) ;
      if (iIndex != -1)
      {
        System.Diagnostics.Debug.Assert (iIndex < _slSignatures.Count) ;
        // Offset relative to the POU start. Example: keys 0x100 and 0x200 with iOffset 0x150 give
        // index 0 and result 0x50.
        return iOffset - (int) _slSignatures.GetKey (iIndex) ;
      }
      // -1 here means iOffset lies before the first POU or the list is empty. A real offset of 0,
      // at a POU start, is a valid result.
      return -1 ;
    }
    /// <summary>Find a signature for a given POU start address</summary>
    /// <param name="iOffset">a POU start address</param>
    /// <returns>The signature belonging to the POU</returns>
    internal ISignature GetSignatureByOffset (int iOffset)
    {
      ISignature sgnSignature = null ;
      int iIndex = FindByOffset (iOffset) ;
      if (iIndex != -1)
      {
        System.Diagnostics.Debug.Assert (iIndex < _slSignatures.Count) ;
        sgnSignature = (ISignature) _slSignatures.GetByIndex (iIndex) ;
      }
      return sgnSignature ;
    }
    #endregion
    #region private methods
    /// <summary>Find the index of the signature for a given POU start address</summary>
    /// <param name="iOffset">a POU start address</param>
    /// <returns>The index of the signature</returns>
    private int FindByOffset (int iOffset)
    {
      // Stays -1 for an empty list.
      int iIndex = -1 ;
      // Keys come in ascending order, so the first key above iOffset ends the search.
      foreach (int iOffsetAsIntContainedInList in _slSignatures.Keys)
      {
        iIndex = _slSignatures.IndexOfKey (iOffsetAsIntContainedInList) ;
        if (iOffsetAsIntContainedInList > iOffset)
        {
          // Steps back to the preceding POU. When the very first key is already above iOffset,
          // this yields -1. Example: keys 0x100, 0x200 and iOffset 0x50 give -1.
          --iIndex ;
          break ;
        }
      }
      // If no key is above iOffset, the loop leaves the last index. An offset past the last POU
      // start therefore maps to the last POU.
      return iIndex < _slSignatures.Count 
           ? iIndex 
           : -1 ;
    }
    /// <summary>Fill the already empty list with all sorted signatures of all POUs of a given compiled application set.</summary>
    private void FillList ()
    {
      // A null set leaves the list empty, so every lookup returns -1 or null.
      if (null == _compiledApplicationSet)
        return ;
      foreach (ISignature sgn in _compiledApplicationSet.SignatureSet)
      {
        ICompiledPOU pouCompiled = _compiledApplicationSet.GetCompiledPOUById (sgn.Id) ;
        // POUs without code or with a code size of 0 get no entry, so an address never resolves to
        // them.
        if (null != pouCompiled 
            && pouCompiled.CompiledCode != null 
            && pouCompiled.CompiledCode.CodeSize != 0)
        {
          // SortedList.Add throws ArgumentException on a duplicate key. Two signatures with the
          // same code offset would abort filling.
          _slSignatures.Add (pouCompiled.CompiledCode.Location.Offset, sgn) ;
        }
        // Sub signatures are added next to their parent, not nested. The zero-size check above is
        // applied to them as well.
        foreach (ISignature sgnSub in sgn.SubSignatures)
        {
          ICompiledPOU pouCompiledSub = _compiledApplicationSet.GetCompiledPOUById (sgnSub.Id) ;
          if (null != pouCompiledSub 
              && pouCompiledSub.CompiledCode != null 
              && pouCompiledSub.CompiledCode.CodeSize != 0)
          {
            _slSignatures.Add (pouCompiledSub.CompiledCode.Location.Offset, sgnSub) ;
          }
        }
      }
    }
    #endregion
  }
  #endregion

  #region CallstackController
  /// <summary>
  /// An instance of the callstack controller implements ICallstackViewListener and listens to the GUI of a callstack view.
  /// </summary>
  internal sealed class CallstackController : AbstractCodeSpyController, ICallstackViewListener
  {
    #region members
    private ICallstackModelListener         _callstackModelListener                 = null ;
    private ICodeSpyViewListener            _codeSpyViewListener                    = null ;
    private ILMCompiledApplicationSet       _compiledApplicationSet                 = null ;
    private SortedSignatureList             _ssl                                    = null ;
    private int                           _iStartAddress                          = 0 ;
    private CallstackTableModel _tableModel                             = null ;
    private CallstackNode _selectedNode                          = null ;
    #endregion
    #region constructor
    /// <summary>
    /// Create a new callstack controller.
    /// </summary>
    /// <param name="callstackModelListener"> the callstack view as a callstack model listener </param>
    internal CallstackController (ICallstackModelListener callstackModelListener)
    {
      // Assigned first because AreaStartAddressChanged and SetEnabled below call back into the
      // view.
      _callstackModelListener = callstackModelListener ;
      // Parsing the empty string fails, so the view shows the "no start address" error from the
      // start and the start address stays 0.
      AreaStartAddressChanged (string.Empty) ;
      _callstackModelListener.SetEnabled (EEditorPosition.PasteAddressesFromClipboard, false) ;
      _callstackModelListener.SetEnabled (EEditorPosition.GotoPou, false) ;
      _callstackModelListener.SetEnabled (EEditorPosition.Export, false) ;
    }
    #endregion
    #region internal methods
    /// <summary>
    /// Decimal is tried before hexadecimal, so "10" means ten, not 0x10. Only strings that fail as
    /// decimal, such as "1A" or "0x1A", are read as hex. On failure iAddress is 0 and the result is
    /// false.
    /// </summary>
    internal bool TryParseAddress (string stAddress, out int iAddress)
    {
      bool blIsParseable = true ;
      iAddress = 0 ;
      try
      {
        iAddress = Convert.ToInt32 (stAddress, 10) ;
      }
      catch
      {
        try
        {
          iAddress = Convert.ToInt32 (stAddress, 16) ;
        }
        catch
        {
          blIsParseable = false ;
        }
      }
      return blIsParseable ;
    }
    #region Callstack
    internal bool FindSignatureAndOffset (int iAddress, out ISignature signature, out int iCodeOffset)
    {
      // The address is made relative to the code area start. Example: start 0x1000 and address
      // 0x1150 give offset 0x150, which a POU at key 0x100 maps to offset 0x50.
      int iOffset = iAddress - _iStartAddress ;
      // _ssl must already exist; PasteAddressesFromClipboard and AddRow create it before use.
      signature = _ssl.GetSignatureByOffset (iOffset) ;
      iCodeOffset = _ssl.GetCodeOffsetByOffset (iOffset);
      return null != signature && -1 != iCodeOffset ;
    }
    //addresses in clipboard
    private ICollection<int> GetAddressesFromClipboard ()
    {
      // Stays null when the clipboard holds no text. Callers must handle null as well as an empty
      // list.
      List<int> lstIntResult = null ;
      IDataObject dataObject = Clipboard.GetDataObject () ;
      if (dataObject.GetDataPresent (typeof (string)))
      {
        // Only '\n' splits lines. A trailing '\r' on Windows line ends is removed by the filter
        // below.
        string [] stTempAddresses = ((string) dataObject.GetData (typeof (string))).Split ('\n') ;
        lstIntResult = new List<int>();
        foreach (string stHexadecimalValue in stTempAddresses)
        {
          // Every line is read as hexadecimal, unlike the start address text box. Example:
          // "0x1A2B\r" becomes "01A2B", since only 'x' and '\r' are dropped.
          string stCalcString = stHexadecimalValue ;
          for (int ii = 0 ; stCalcString.Length > 0 && ii < stCalcString.Length ; ii++)
          {
            //--------------------------
            //remove all characters that are no hexadecimal digits
            char ch = stCalcString [ii] ;
            if (!char.IsDigit (ch)
             && ch != 'a' && ch != 'A' && ch != 'b' && ch != 'B' && ch != 'c' && ch != 'C' && ch != 'd' && ch != 'D' && ch != 'e' && ch != 'E' && ch != 'f' && ch != 'F')
            {
              stCalcString = stCalcString.Remove (ii, 1) ;
              // Steps back because Remove shifted the next character into position ii.
              ii-- ;
            }
          }
          // Lines with no hex digit at all are skipped rather than read as 0.
          if (stCalcString.Length > 0)
          {
            // More than eight significant hex digits overflow Int32, and Convert.ToInt32 throws.
            lstIntResult.Add (Convert.ToInt32 (stCalcString, 16)) ;
          }
        }
      }
      return lstIntResult ;
    }
    private bool IsValidClipboardContent ()
    {
      ICollection<int> iAddresses = null ;
      // Exceptions from clipboard access or overflowing values count as invalid content here.
      try
      {
        iAddresses = GetAddressesFromClipboard () ;
      }
      catch { }
      return null != iAddresses && 0 < iAddresses.Count ;
    }
    #endregion
    #endregion
    #region ICodeSpyViewListener Members
    /// <summary>
    /// The controller determines if the project contains code.
    /// Then he allows the callstack view to become visible.
    /// </summary>
    /// <returns>true if the application contains compiled code</returns>
    public bool CanDetermineCallstack ()
    {
      if (null == this._compiledApplicationSet)
        return false ;
      // Stops at the first POU or sub POU that has a code location. Only existence is checked, not
      // code size.
      foreach (ISignature sgnPOU in this._compiledApplicationSet.SignatureSet)
      {
        ICompiledPOU compiledPOU = this._compiledApplicationSet.GetCompiledPOUById (sgnPOU.Id) ;
        if (null != compiledPOU?.CompiledCode?.Location)
        {
          return true ;
        }
        foreach (ISignature sgnPOUSub in sgnPOU.SubSignatures)
        {
          if (this._compiledApplicationSet.GetCompiledPOUById (sgnPOUSub.Id)?.CompiledCode?.Location != null)
          {
            return true ;
          }
        }
      }
      return false ;
    }

    /// <summary>Initializes the controller</summary>
    /// <param name="codeSpyViewListener">The code spy view control</param>
    /// <param name="compiledApplicationSet">The compiled application set the memory view containing is associated with</param>
    public void Initialize (ICodeSpyViewListener codeSpyViewListener, ILMCompiledApplicationSet compiledApplicationSet)
    {
      this._codeSpyViewListener = codeSpyViewListener ;
      this._compiledApplicationSet = compiledApplicationSet ;
    }
    #endregion
    #region ICallstackViewListener Members
    /// <summary>
    /// Read the string the user has typed into the start address text box, validates it and finally sets the start address in the model.
    /// </summary>
    public void AreaStartAddressChanged (string stStartAddress)
    {
      // Reset so a failed parse leaves the start address at 0. EnablePopupMenuEntries treats 0 as
      // "no start address".
      this._iStartAddress = 0 ;
      bool blIsParseable = this.TryParseAddress (stStartAddress, out this._iStartAddress) ;
      string stErrorMessage = string.Empty ;
      if (!blIsParseable)
      {
        // An empty box and an unparseable entry get different messages.
        stErrorMessage = string.IsNullOrEmpty (stStartAddress) 
                       ? Strings.NoStartAddressError 
                       : string.Format (Strings.NoValidAddressError, stStartAddress) ;
      }
      // Called on success too, with an empty message, which clears a previously shown error.
      _callstackModelListener.ShowError (EEditorPosition.StartAddress, stErrorMessage) ;
    }

    /// <summary>
    /// Reads the addresses from the clipboard
    //  and adds them to the table model
    /// </summary>
    public void PasteAddressesFromClipboard ()
    {
      // Created lazily here, so the application set passed to Initialize must be set before the
      // first paste.
      if (null == this._ssl)
        this._ssl = new SortedSignatureList (_compiledApplicationSet) ;
      ICollection<int> iAdresses = this.GetAddressesFromClipboard () ;
      // Each paste replaces the whole table instead of appending rows. Addresses that map to no
      // POU are silently left out.
      this._tableModel = new CallstackTableModel () ;
      foreach (int iAdress in iAdresses)
      {
        ISignature sgn = null ;
        int iOffset = -1 ;
        if (this.FindSignatureAndOffset (iAdress, out sgn, out iOffset))
        {
          CallstackNode nodeNew = new CallstackNode (this, this._tableModel, this._compiledApplicationSet, iAdress, sgn, iOffset);
          this._tableModel.AddNode (nodeNew) ;
        }
      }
      this._callstackModelListener.SetTableModel (this._tableModel) ;
    }
    /// <summary>
    /// A row will be added into callstack and updates the model, too.
    /// </summary>
    public void AddRow ()
    {
      // The list is created even though the empty row has no address yet. This is presumably for
      // the node's later lookups through this controller.
      if (null == this._ssl)
        this._ssl = new SortedSignatureList (_compiledApplicationSet) ;
      // Unlike the paste, the existing table is kept and the row is appended.
      if (null == this._tableModel)
        this._tableModel = new CallstackTableModel () ;
      this._tableModel.AddNode (new CallstackNode (this, this._tableModel, this._compiledApplicationSet)) ;
      this._callstackModelListener.SetTableModel (this._tableModel) ;
    }
    /// <summary>
    /// The current selected node will be removed from the callstack and updates the model, too.
    /// </summary>
    public void RemoveRow ()
    {
      // _selectedNode keeps pointing to the removed node until the view reports a new selection.
      if (null != this._selectedNode)
        this._tableModel.RemoveNode (this._selectedNode) ;
    }
    /// <summary>
    /// The context menu in the callstack table gets disabled or enabled
    /// </summary>
    public void EnablePopupMenuEntries ()
    {
      // Pasting needs both a start address above 0 and at least one parseable clipboard line.
      // Otherwise no row could be resolved.
      bool active = 0 < _iStartAddress && IsValidClipboardContent () ;
      _callstackModelListener.SetEnabled (EEditorPosition.PasteAddressesFromClipboard, active) ;
      active = null != this._selectedNode ;
      _callstackModelListener.SetEnabled (EEditorPosition.GotoPou, active) ;
      // Export is offered only when rows exist.
      active = null != this._tableModel && !_tableModel.IsEmpty ;
      _callstackModelListener.SetEnabled (EEditorPosition.Export, active) ;
    }
    /// <summary>
    /// Set the member variable to the new selected node, it could be null if  
    //the row will be deselected, and enables the delete button if the row is
    //selected.
    /// </summary>
    /// <param name="selectedNode">The current selected callstack.</param>
    public void CallstackNodeSelected (CallstackNode selectedNode)
    {
      this._selectedNode = selectedNode ;
      bool enableButton = false ;
      if (selectedNode != null)
      {
        enableButton = true ;
      }
      _callstackModelListener.SetDeleteButtonActive (enableButton) ;
    }
    /// <summary>
    /// Let the codespy view listener show the POU details specified by the currently selected callstack.
    /// </summary>
    public void GoToPouForSelectedNode ()
    {
      if (null != this._selectedNode)
      {
        ILanguageModelNode node = _codeSpyViewListener.FindNode (this._compiledApplicationSet, this._selectedNode.Signature) ;
        if (null != node)
          _codeSpyViewListener.ShowDetails (node, true, this._selectedNode.OffsetInPOU, true) ;
      }
    }

    /// <summary>
    /// Export callstack.
    /// </summary>
    /// <param name="stFilePath">export file path</param>
    public void Export (string stFilePath)
    {
      Export (this._tableModel, stFilePath) ;
    }
    /// <summary>
    /// Determines the start address of the current code segment and sets it in the model.
    /// </summary>
    public void DetermineStartAddress ()
    {
      // Stays 0 and the text box is left unchanged if the controller cannot be read.
      ulong ulStartAddress = 0 ;
      IOnlineApplication onlineApplcation = GetOnlineApplication () ;
      // The address is written into the text box, and its change event then parses the "0x..."
      // text via the hex fallback of TryParseAddress.
      if (AreaStartAddressReader.TryGetAreaStartAddress (onlineApplcation, GetPointerSize (), GetCodeAreaIndex (), out ulStartAddress))
        _callstackModelListener.SetStartAddress (ulStartAddress) ;
    }
    #endregion

    #region private methods
    private int GetPointerSize ()
    {
      if (null == this._compiledApplicationSet)
      {
        // -1 signals that no application set is known.
        return -1 ;
      }
      return APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet (this._compiledApplicationSet.ApplicationGuid).PointerSize ;
    }

    private IOnlineApplication GetOnlineApplication ()
    {
      try
      {
        // Any failure while querying the online manager is reported as no online application, that
        // is null.
        if (null != this._compiledApplicationSet && null != this._compiledApplicationSet)
        {
          Guid guidCompiledApplicationSet = this._compiledApplicationSet.ApplicationGuid ;
          return APEnvironment.OnlineMgr.GetApplication (guidCompiledApplicationSet) ;
        }
        return null ;
      }
      catch
      {
        return null ;
      }
    }

    private int GetCodeAreaIndex ()
    {
      int iCodeDataSegmentNumber = -1 ;
      // Returns -1 when the data manager lacks IDataManager4 or no segment is flagged as code.
      IDataManager4 dm4 = APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet (this._compiledApplicationSet.ApplicationGuid)?.DataManager as IDataManager4 ;
      if (null != dm4)
      {
        IDataSegmentSet segments = dm4.DataSegments ;
        foreach (IDataSegment segment in segments)
        {
          // The first segment carrying the code flag is taken, even if several do.
          if ((segment.Flags & EDataSegmentFlags.CONTAINS_CODE) != 0)
          {
            iCodeDataSegmentNumber = segment.Area ;
            break ;
          }
        }
      }
      return iCodeDataSegmentNumber ;
    }
    #endregion
  }
  #endregion
}
