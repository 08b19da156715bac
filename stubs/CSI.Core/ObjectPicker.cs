// Stand-in for the CSI wizard framework: its directory object picker, a small dialog in which the
// user names an account as DOMAIN\user, and the directory objects that it returns.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CSI.Core
{
    public enum ObjectScope
    {
        Users
    }

    public class ADObject
    {
        public ADObject(string adsPath)
        {
            ADsPath = adsPath;
        }

        /// <summary>
        /// The object's path, as WinNT://DOMAIN/user.
        /// </summary>
        public string ADsPath { get; private set; }
    }

    public class ADUser : ADObject
    {
        private const string Provider = "WinNT://";

        public ADUser(string adsPath)
            : base(adsPath)
        {
            string[] parts = adsPath.Substring(adsPath.StartsWith(Provider, StringComparison.OrdinalIgnoreCase) ? Provider.Length : 0).Split('/');
            DomainName = parts[0];
            SamAccountName = parts[parts.Length - 1];
        }

        public string DomainName { get; private set; }

        public string SamAccountName { get; private set; }
    }
}

namespace CSI.Core.UI
{
    public class ObjectPickerWrapper
    {
        /// <summary>
        /// Shows the picker modally over the owner; OK returns the named account, Cancel nothing.
        /// </summary>
        public ADObject[] ShowObjectPicker(IntPtr owner, ObjectScope scope)
        {
            using (var dialog = new Form())
            {
                var label = new Label { Text = "Enter the account name (DOMAIN\\user):", Location = new Point(12, 12), AutoSize = true };
                var textBox = new TextBox { Location = new Point(12, 36), Width = 300 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 70) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 70) };
                dialog.Text = "Select User";
                dialog.ClientSize = new Size(324, 105);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                dialog.Controls.AddRange(new Control[] { label, textBox, ok, cancel });

                string account = dialog.ShowDialog(Control.FromHandle(owner)) == DialogResult.OK ? textBox.Text.Trim() : string.Empty;
                if (account.Length == 0)
                {
                    return new ADObject[0];
                }

                return new[] { new ADObject("WinNT://" + account.Replace('\\', '/')) };
            }
        }
    }
}
