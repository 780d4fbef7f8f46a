using System.Drawing;
using System.Windows.Forms;

namespace Evsatro.Forms
{
    /// <summary>
    /// The about box: it shows the product name, icon and logo that the product sets at start.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Text = ProductNameAbout;
            Icon = ProductLogoIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = ProductNameAbout, Dock = DockStyle.Top });
            Controls.Add(new PictureBox { Image = ProductLogoImage, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage });
        }

        public static string ProductNameAbout { get; set; }

        public static Icon ProductLogoIcon { get; set; }

        public static Image ProductLogoImage { get; set; }
    }
}
