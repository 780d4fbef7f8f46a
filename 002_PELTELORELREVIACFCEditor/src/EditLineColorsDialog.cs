using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class EditLineColorsDialog : System.Windows.Forms.Form
    {
    }
}
