/*
 * Collects a comment in a fixed-size dialog whose Create and Cancel buttons close it with Yes or
 * No. CreateRestorePointArchiveItem then writes an archive for the primary project into its
 * restore point folder, passing the text of txtComment as the comment. It builds a
 * RestorePointItem from the written file, so that property stays null until this method has run.
 */
using PELTELOR.ElreVia.Core;
using RestorePoints.Helper;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace RestorePoints.RestorePoint
{
    /// <summary>
    /// Asks for the comment of a new restore point; Yes makes it, No leaves.
    /// </summary>
    public class NewRestorePointForm : Form
    {
        private readonly TextBox txtComment = new TextBox();

        public NewRestorePointForm()
        {
            Text = RestorePoints.Resources.Strings.NewRestorePointTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 150);

            var lblComment = new Label { Text = RestorePoints.Resources.Strings.CommentLabel, Location = new Point(12, 12), AutoSize = true };
            txtComment.SetBounds(12, 32, 336, 70);
            txtComment.Multiline = true;
            var btnCreate = new Button { Text = RestorePoints.Resources.Strings.CreateButton, DialogResult = DialogResult.Yes, Location = new Point(192, 114) };
            var btnCancel = new Button { Text = RestorePoints.Resources.Strings.CancelButton, DialogResult = DialogResult.No, Location = new Point(273, 114) };
            Controls.AddRange(new Control[] { lblComment, txtComment, btnCreate, btnCancel });
            // Enter closes the dialog with Yes and Escape with No, through these button bindings.
            AcceptButton = btnCreate;
            CancelButton = btnCancel;
        }

        public string Comment
        {
            get { return txtComment.Text; }
            set { txtComment.Text = value; }
        }

        /// <summary>
        /// The restore point made by CreateRestorePointArchiveItem; null before.
        /// </summary>
        public RestorePointItemView RestorePointItem { get; private set; }

        /// <summary>
        /// Writes the primary project's restore point into its restore point folder, named after
        /// the project, the time and the project id.
        /// </summary>
        public void CreateRestorePointArchiveItem()
        {
            IProject project = AP.PrimaryProject;
            string folder = RestorePointHelper.GetRestorePointsFolder(project.Path);
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(folder);

            DateTime now = DateTime.Now;
            // Drops the fractional seconds, so 14:05:09.734 becomes 14:05:09. The file name and
            // the item view then get the same time value.
            DateTime time = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            string name = Path.GetFileNameWithoutExtension(project.Path);
            string projectId = RestorePointHelper.GetProjectId();
            string path = Path.Combine(folder, RestorePointHelper.GetRestorePointFileName(name, time, projectId));

            NewRestorePoint.CreateArchiveItem(path, Comment);
            // The size is read from the file written just above, so this call must come after
            // CreateArchiveItem.
            RestorePointItem = NewRestorePoint.CreateRestorePointItemView(time, name, Environment.UserName, RestorePointHelper.GetFileSize(path), Comment, path, projectId);
        }
    }
}
