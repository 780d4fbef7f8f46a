/*
 * Offers a choice of certificate application, or all applications, and of request encoding, and
 * exposes both as properties read after the dialog closes; the constructor seeds the radio buttons
 * from Options.CsrEncoding, handlers track changes, and OK saves the encoding back to Options.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
  public partial class CreateCsrForm : Form
  {
    private readonly Dictionary<RadioButton, String> _encodings = new Dictionary<RadioButton, String>();
    private SortedDictionary<String, String> _certAppList;

    /// <summary>
    /// Holds the selected combo box key; the empty key stands for all applications.
    /// </summary>
    public String CsrComponentId
    {
      get; private set;
    }

    public String CsrEncoding
    {
      get; private set;
    } = "ASN.1";

    public CreateCsrForm(SortedDictionary<String, String> certAppList)
    {
      InitializeComponent();

      // Copied so the added all-applications entry leaves the caller's dictionary unchanged.
      _certAppList = new SortedDictionary<string, string>(certAppList);
      _encodings[_radioEncodingASN1] = "ASN.1";
      _encodings[_radioEncodingBase64] = "Base64";
      foreach (KeyValuePair<RadioButton, String> pair in _encodings)
      {
        // Setting Checked raises CheckedChanged, so a saved Base64 choice reaches CsrEncoding; a
        // saved value matching neither leaves both buttons unchecked and CsrEncoding at ASN.1.
        pair.Key.Checked = pair.Value.Equals(Options.CsrEncoding);
      }

      InitComponentComboBox();
    }

    private void InitComponentComboBox()
    {
      // Add the default value for "all applications"
      _certAppList.Add("", Resources.Csr_CreateAppIdAll);

      _cbComponent.ValueMember = "Key";
      _cbComponent.DisplayMember = "Value";
      _cbComponent.DataSource = new BindingSource(_certAppList, null);
    }

    private void _cbComponent_SelectedIndexChanged(Object sender, EventArgs e)
    {
      CsrComponentId = _cbComponent.SelectedValue.ToString();
    }

    private void _radioButtonEncoding_Checked(Object sender, EventArgs e)
    {
      if (!(sender is RadioButton radioButton) || _encodings.ContainsKey(radioButton) == false)
      {
        return;
      }
      CsrEncoding = _encodings[radioButton];
    }

    private void _btnOk_Click(Object sender, EventArgs e)
    {
      Options.CsrEncoding = CsrEncoding;
    }
  }
}
