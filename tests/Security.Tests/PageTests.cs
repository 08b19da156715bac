/*
 * Drives VontuConnectorPage the way the wizard would, against the stub account directory. Each
 * test gets a fresh temp file listing three accounts and points STUB_ACCOUNTS at it. It also
 * clears the process-wide execution context, so values stored by an earlier test cannot leak in,
 * and Dispose undoes the variable and the file. EnterPage hosts a new page on a shown form and
 * enters it forward, and Leave and Check call the page's navigation and validation hooks.
 * WhenAWindowOpens answers modal windows from a timer, because ShowDialog blocks the test thread
 * until they close.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Alvovio.VELMERIX.VontuConnector.CA;
using CSI.Core;
using CSI.Core.UI;
using Xunit;

namespace Security.Tests
{
    public class PageTests : IDisposable
    {
        private const string AccountKey = "VELMERIX.VontuConnector.UserAccount";
        private const string PasswordKey = "VELMERIX.VontuConnector.Password";
        /// <summary>
        /// These texts are compared exactly, and Check returns each one with a trailing line break.
        /// </summary>
        private const string InvalidAccount = "The user name is not in a valid form. Enter it as username@domain.com or domain\\username.";
        private const string InaccessibleAccount = "The user account cannot be found, or it is a local account. Enter a domain user account.";
        private const string InvalidCredentials = "The user name or password is incorrect.";

        private readonly string _directory = Path.GetTempFileName();
        private readonly Form _host = new Form();

        public PageTests()
        {
            // Each line holds a name, one space and the password. Alice's password contains a
            // space, and the third entry is an account on this machine.
            File.WriteAllLines(_directory, new[] { @"CORP\alice correct horse", "bob@corp.example s3cret", Environment.MachineName + @"\local pw" });
            Environment.SetEnvironmentVariable("STUB_ACCOUNTS", _directory);
            PropertyBag.Instance.Properties["CSI.ProductName"] = "Tests";
            // The execution context is a static singleton, so it is emptied for each test.
            UIActivity.UIInstance.ExecutionContext.Properties.Clear();
        }

        public void Dispose()
        {
            _host.Dispose();
            Environment.SetEnvironmentVariable("STUB_ACCOUNTS", null);
            File.Delete(_directory);
        }

        private VontuConnectorPage EnterPage()
        {
            var page = new VontuConnectorPage();
            _host.Controls.Add(page);
            _host.Show();
            page.OnControlEnter(_host, new CSIUserControlCommandEventArgs(WizardNavigationCommand.Next));
            return page;
        }

        private static bool Leave(VontuConnectorPage page, WizardNavigationCommand command)
        {
            // ParentForm is the host form, passed as sender the way the wizard passes itself.
            return page.OnControlLeave(page.ParentForm, new CSIUserControlCommandEventArgs(command));
        }

        private static string Check(VontuConnectorPage page, string userName, string password)
        {
            page.UserName = userName;
            page.Password = password;
            StringBuilder message;
            // A passing check gives null, and a failing one gives the message text the page built.
            return page.ValidateInputs(out message) ? null : message.ToString();
        }

        private void WhenAWindowOpens(Action<Form> act)
        {
            // A Windows Forms timer ticks on this thread's message loop, which keeps running
            // inside a modal dialog. On each tick it acts on the first open form other than the
            // host, then stops.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                var window = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != _host);
                if (window == null)
                    return;
                timer.Stop();
                act(window);
            };
            timer.Start();
        }

        [Fact]
        public void FirstEntryShowsTheCurrentUserAndLaterEntriesTheStoredAccount()
        {
            Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, EnterPage().UserName);

            // Once values are stored in the context, a new page shows them instead, password
            // included.
            UIActivity.UIInstance.ExecutionContext.Properties[AccountKey] = @"CORP\alice";
            UIActivity.UIInstance.ExecutionContext.Properties[PasswordKey] = "correct horse";
            var page = EnterPage();
            Assert.Equal(@"CORP\alice", page.UserName);
            Assert.Equal("correct horse", page.Password);
        }

        [Fact]
        public void NextFollowsTheFormatOfTheName()
        {
            var page = EnterPage();
            // State follows the name's format alone. A bare name, an empty part or both separators
            // disable Next, and either complete form enables it.
            foreach (var name in new[] { "alice", "", @"CORP\", "@corp.example", @"CORP\alice@corp.example" })
            {
                page.UserName = name;
                Assert.Equal(CSIUserControlState.DisableControl, page.State);
            }
            foreach (var name in new[] { @"CORP\alice", "bob@corp.example" })
            {
                page.UserName = name;
                Assert.Equal(CSIUserControlState.EnableControl, page.State);
            }
        }

        [Fact]
        public void NextWithAWorkingLogonStoresTheAccountAndPassword()
        {
            var page = EnterPage();
            // Surrounding spaces are trimmed from the name before it is stored, while the password
            // is stored as typed.
            page.UserName = @" CORP\alice ";
            page.Password = "correct horse";

            Assert.True(Leave(page, WizardNavigationCommand.Next));
            Assert.Equal(@"CORP\alice", UIActivity.UIInstance.ExecutionContext.Properties[AccountKey]);
            Assert.Equal("correct horse", UIActivity.UIInstance.ExecutionContext.Properties[PasswordKey]);
        }

        [Fact]
        public void NextStaysWhenTheDirectoryCannotBeRead()
        {
            var page = EnterPage();
            page.UserName = @"CORP\alice";
            page.Password = "correct horse";
            // Holding the file with FileShare.None makes reading the directory fail. The page is
            // expected to open a window, which the timer closes, and to refuse to leave without
            // storing anything.
            WhenAWindowOpens(message => message.Close());

            using (new FileStream(_directory, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.False(Leave(page, WizardNavigationCommand.Next));
            Assert.Empty(UIActivity.UIInstance.ExecutionContext.Properties);
        }

        [Fact]
        public void BackLeavesWithoutChecksOrStoring()
        {
            // Back returns true even for an invalid name and stores nothing.
            var page = EnterPage();
            page.UserName = "not a name";

            Assert.True(Leave(page, WizardNavigationCommand.Back));
            Assert.Empty(UIActivity.UIInstance.ExecutionContext.Properties);
        }

        [Fact]
        public void EachCheckFailsWithItsOwnMessage()
        {
            var page = EnterPage();
            string line = Environment.NewLine;

            // Each failure gets its own message. The cases are a bare name, a name absent from the
            // directory, and this machine's account, which is refused although its password
            // matches. The rest are a password with a trailing space and a UPN with the wrong
            // password. The last line passes because the stub matches names ignoring case.
            Assert.Equal(InvalidAccount + line, Check(page, "alice", "correct horse"));
            Assert.Equal(InaccessibleAccount + line, Check(page, @"CORP\nobody", "correct horse"));
            Assert.Equal(InaccessibleAccount + line, Check(page, Environment.MachineName + @"\local", "pw"));
            Assert.Equal(InvalidCredentials + line, Check(page, @"CORP\alice", "correct horse "));
            Assert.Equal(InvalidCredentials + line, Check(page, "bob@corp.example", "correct horse"));
            Assert.Null(Check(page, "BOB@corp.example", "s3cret"));
        }

        [Fact]
        public void PickingAUserFillsTheBoxAndMovesOnToThePassword()
        {
            var page = EnterPage();
            // The picker is modal, so the timer fills its first text box and clicks OK while
            // PerformClick below is still blocked inside it.
            WhenAWindowOpens(picker =>
            {
                picker.Controls.OfType<TextBox>().First().Text = @"CORP\carol";
                ((Button)picker.AcceptButton).PerformClick();
            });

            ((Button)page.Controls["button_PickUserName"]).PerformClick();

            Assert.Equal(@"CORP\carol", page.UserName);
            Assert.Same(page.Controls["textBox_Password"], page.ActiveControl);
        }
    }
}
