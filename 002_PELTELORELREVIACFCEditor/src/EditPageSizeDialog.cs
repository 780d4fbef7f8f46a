using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class EditPageSizeDialog : System.Windows.Forms.Form
    {
    }
}
