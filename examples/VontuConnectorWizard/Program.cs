/*
 * Hosts the connector's account page in a two-step wizard window. ShowPage shows the page on Shown
 * and on Back: it calls OnControlEnter and then matches Next to the page's State, and StateChanged
 * keeps Next in step while the user types. Next asks OnControlLeave, and only a true result swaps
 * the page for a summary built from the account left in the shared execution context. Next on the
 * summary prints that account and closes. Main must set the product name first, because the
 * constructor reads it from the dictionary for the title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Alvovio.VELMERIX.VontuConnector.CA;
using CSI.Core;
using CSI.Core.UI;

namespace VontuConnectorWizard
{
    /// <summary>
    /// Does the host wizard's part for the connector's account page: shows it with Back and Next,
    /// follows its State for Next, and on Finish prints the account that it stored.
    /// </summary>
    internal class WizardForm : Form
    {
        private readonly VontuConnectorPage _page = new VontuConnectorPage();
        private readonly Label _summary = new Label();
        private readonly Button _back = new Button();
        private readonly Button _next = new Button();

        public WizardForm()
        {
            Text = PropertyBag.Instance.Properties["CSI.ProductName"];
            ClientSize = new Size(480, 290);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _summary.SetBounds(12, 12, 450, 60);
            _back.SetBounds(300, 255, 80, 25);
            _back.Anchor = _next.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _back.Text = "< &Back";
            _back.Click += delegate { ShowPage(WizardNavigationCommand.Back); };
            _next.SetBounds(388, 255, 80, 25);
            _next.Click += delegate { GoNext(); };
            _page.StateChanged += delegate { UpdateNext(); };
            Controls.AddRange(new Control[] { _page, _summary, _back, _next });
            // Once loaded, the client area takes the page's size plus a 50-pixel strip. The
            // bottom-right anchors set above keep Back and Next inside that strip.
            Load += delegate { ClientSize = new Size(_page.Width, _page.Height + 50); };
            // The first entry waits for Shown, so the page is entered with the window already on
            // screen, as forward navigation.
            Shown += delegate { ShowPage(WizardNavigationCommand.Next); };
        }

        [STAThread]
        private static void Main()
        {
            PropertyBag.Instance.Properties["CSI.ProductName"] = "Alvovio Data Loss Prevention Connector";
            Application.EnableVisualStyles();
            Application.Run(new WizardForm());
        }

        private void ShowPage(WizardNavigationCommand command)
        {
            _summary.Visible = false;
            _page.Visible = true;
            // Back stays disabled while the page shows and is only enabled on the summary.
            _back.Enabled = false;
            _next.Text = "&Next >";
            _page.OnControlEnter(this, new CSIUserControlCommandEventArgs(command));
            UpdateNext();
        }

        private void UpdateNext()
        {
            if (_page.Visible)
            {
                // Only DisableControl disables Next; Default and EnableControl both enable it. The
                // check is skipped while the summary shows, so Finish is left alone.
                _next.Enabled = _page.State != CSIUserControlState.DisableControl;
            }
        }

        private static string StoredAccount
        {
            get { return UIActivity.UIInstance.ExecutionContext.Properties["VELMERIX.VontuConnector.UserAccount"]; }
        }

        private void GoNext()
        {
            // A hidden page means the summary is up, so this click is Finish.
            if (!_page.Visible)
            {
                Console.WriteLine(StoredAccount);
                Close();
                return;
            }

            // A false result keeps the page where it is. The account is read only after a true
            // result, because the page tests expect the page to store it when it lets Next
            // through.
            if (_page.OnControlLeave(this, new CSIUserControlCommandEventArgs(WizardNavigationCommand.Next)))
            {
                _page.Visible = false;
                _summary.Text = "The connector service will run as " + StoredAccount + ".";
                _summary.Visible = true;
                _back.Enabled = true;
                _next.Text = "&Finish";
                _next.Enabled = true;
            }
        }
    }
}
