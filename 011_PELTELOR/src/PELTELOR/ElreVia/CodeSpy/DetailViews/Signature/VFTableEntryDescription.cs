/*
 * Builds the rows of a tree-table view of virtual function table entries. MiscTableModel sets up
 * two left-aligned text columns and takes the rows, while each VFTableEntryDescription turns one
 * entry into plain and link-label strings plus a background color. Clicking a link label calls
 * back through the details-view listener to show the entry's own signature or its parent by ID.
 * SetColor has to be called before BackgroundColor is read, or the color stays at its default,
 * Color.Empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{

  public class MiscTableModel : AbstractTreeTableModel
  {
    #region methods

      /// <summary>
      /// Both columns use the same renderer and editor with the same flag; only the titles differ.
      /// </summary>
      internal MiscTableModel()
      {
        this.UnderlyingModel.AddColumn(Strings.ColumnMiscCriterion_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        this.UnderlyingModel.AddColumn(Strings.ColumnMiscValue_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      }

      /// <summary>
      /// Each node is added as a root node of the underlying model, and no parent is given here.
      /// </summary>
      internal void AddNode(ITreeTableNode node)
      {
        UnderlyingModel.AddRootNode(node);
      }

    #endregion

  }

  internal sealed class VFTableEntryDescription : TreeTableViewNode, ILinkLabelControlContentProvider, ILinkLabelControlBackgroundProvider
  {
    #region Member variables

      private ISignatureDetailsViewListener _signatureDetailsViewListener = null;
      private EVFTableEntry _eKindOf = EVFTableEntry.Method;
      private string _stSignatureName = string.Empty;
      private string _stParentSignatureName = null;
      private Color _cColor;
      private ISignature _Signature = null;
      private int _iSignatureID = 0;
      /// <summary>
      /// A value of -1 marks an entry with no parent; the shorter constructor passes it together
      /// with a null parent name.
      /// </summary>
      private int _iParentSignatureID = -1; 

    #endregion

    #region c'tor

      internal VFTableEntryDescription(ISignatureDetailsViewListener signatureDetailsViewListener, EVFTableEntry eKindOf, string stSignatureName, string stParentSignatureName, int iSignatureID, int iParentSignatureID, ISignature signature)
      {
        _signatureDetailsViewListener = signatureDetailsViewListener;
        _eKindOf = eKindOf;
        _stSignatureName = stSignatureName;
        _stParentSignatureName = stParentSignatureName;
        _iSignatureID = iSignatureID;
        _iParentSignatureID = iParentSignatureID;
        _Signature = signature;
        // For getters and setters the parent name is always derived from the signature name,
        // replacing any parent name that was passed in.
        if (eKindOf == EVFTableEntry.Getter || eKindOf == EVFTableEntry.Setter)
        {
          // The first five characters are dropped: a ten-character name keeps its last five. A
          // name shorter than five characters makes Substring throw ArgumentOutOfRangeException.
          _stParentSignatureName = stSignatureName.Substring(5);
        }
      }

      internal VFTableEntryDescription(ISignatureDetailsViewListener signatureDetailsViewListener, EVFTableEntry eKindOf, string stSignatureName, int iSignatureID, ISignature signature)
        : this(signatureDetailsViewListener, eKindOf, stSignatureName, null, iSignatureID, -1, signature)
      {
      }

    #endregion

    #region properties

      public Color BackgroundColor
      {
        get { return _cColor; }
      }
 
    #endregion

    #region methods

      internal void SetColor()
      {
        // Interface offsets and interface methods go through the overload. Predefined internal
        // methods get their own fixed RGB value, and every other kind, including any not listed,
        // ends up white.
        if (_eKindOf == EVFTableEntry.InterfaceOffset || _eKindOf == EVFTableEntry.InterfaceMethod)
          SetColor(Color.FromArgb(255, 255, 0));
        else if (_eKindOf == EVFTableEntry.Method)
          _cColor = Color.White;
        else if (_eKindOf == EVFTableEntry.PredefinedInternalMethod)
          _cColor = Color.FromArgb(227, 255, 227);
        else if (_eKindOf == EVFTableEntry.Getter)
          _cColor = Color.White;
        else if (_eKindOf == EVFTableEntry.Setter)
          _cColor = Color.White;
        else
          _cColor = Color.White;
      }

      internal void SetColor(Color color)
      {
        _cColor = color;
      }

      public void LinkLabelClicked(AttributedString attributedString)
      {
        // The checks run in order and stop at the first match, so a text equal to both names opens
        // the signature itself rather than its parent.
        if (attributedString.Text.Equals(_stSignatureName))
        {
          _signatureDetailsViewListener.ShowDetails(_iSignatureID, _iParentSignatureID);
          return;
        }

        if (attributedString.Text.Equals(_stParentSignatureName))
        {
          // The parent is opened as a top-level signature, so -1 is passed as its own parent ID.
          _signatureDetailsViewListener.ShowDetails(_iParentSignatureID, -1);
          return;
        }

        // Getter and setter links show a label instead of a name, so they are matched separately
        // and open the entry's own signature with its parent.
        if ((EVFTableEntry.Getter == _eKindOf) && Strings.Getter.Equals(attributedString.Text))
        {
          _signatureDetailsViewListener.ShowDetails(_iSignatureID, _iParentSignatureID);
          return;
        }

        if ((EVFTableEntry.Setter == _eKindOf) && Strings.Setter.Equals(attributedString.Text))
        {
          _signatureDetailsViewListener.ShowDetails(_iSignatureID, _iParentSignatureID);
        }
      }

      /// <summary>
      /// Every kind listed puts its fixed wording in normal text and its names in link labels.
      /// Getter and setter instead link their label and show the property name as plain text, cut
      /// with the same five-character Substring as the constructor. A kind not listed returns an
      /// empty list.
      /// </summary>
      public IEnumerable<AttributedString> GetStringTokens()
      {
        var tokens = new List<AttributedString>();
        switch (_eKindOf)
        {
          case EVFTableEntry.InterfaceOffset:
            tokens.Add(AttributedString.CreateNormalString(Strings.VftOffsetOfInterface + " "));
            tokens.Add(AttributedString.CreateLinkLabelString(_stSignatureName));
            break;

          case EVFTableEntry.InterfaceMethod:
            tokens.Add(AttributedString.CreateNormalString(Strings.Method + " "));
            tokens.Add(AttributedString.CreateLinkLabelString(_stSignatureName));
            tokens.Add(AttributedString.CreateNormalString(" " + Strings.VftOfInterface + " "));
            tokens.Add(AttributedString.CreateLinkLabelString(_stParentSignatureName));
            break;

          case EVFTableEntry.Method:
            tokens.Add(AttributedString.CreateNormalString(Strings.Method + " "));
            tokens.Add(AttributedString.CreateLinkLabelString(_stSignatureName));
            break;

          case EVFTableEntry.PredefinedInternalMethod:
            tokens.Add(AttributedString.CreateNormalString(Strings.ImplicitMethod + " "));
            tokens.Add(AttributedString.CreateLinkLabelString(_stSignatureName));
            break;

          case EVFTableEntry.Getter:
            tokens.Add(AttributedString.CreateLinkLabelString(Strings.Getter));
            tokens.Add(AttributedString.CreateNormalString(" " + Strings.VftOfProperty + " "));
            tokens.Add(AttributedString.CreateNormalString(_stSignatureName.Substring(5)));
            break;

          case EVFTableEntry.Setter:
            tokens.Add(AttributedString.CreateLinkLabelString(Strings.Setter));
            tokens.Add(AttributedString.CreateNormalString(" " + Strings.VftOfProperty + " "));
            tokens.Add(AttributedString.CreateNormalString(_stSignatureName.Substring(5)));
            break;
        }
        return tokens;
      }

    #endregion

  }
}
