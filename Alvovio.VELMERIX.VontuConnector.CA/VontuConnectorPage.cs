/*
 * Provides a wizard page that collects a domain user account and password, checks them, and passes
 * them on through the wizard's shared execution context. On entering the page, the user name box
 * is filled with the default account if it is empty, and then both boxes are overwritten by any
 * non-empty values already stored in the execution context. Typing in either box re-runs a
 * format-only check that enables or disables the wizard buttons through State. Leaving with Next
 * runs the full validation (format, account existence, local-machine rejection, logon test), and
 * the values are stored into the execution context only after it passes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CSI.Core;
using CSI.Core.UI;
namespace Alvovio.VELMERIX.VontuConnector.CA
{
    public class VontuConnectorPage : CSIUserControl
    {
        private IContainer components;
        private Label label_ContentDescription;
        private Label label_Example;
        private TextBox textBox_Password;
        private Label label_Password;
        private Button button_PickUserName;
        private TextBox textBox_UserName;
        private Label label_UserName;
        /// <summary>
        /// Reused across picker clicks; its domain and user fields are overwritten on each
        /// selection and then formatted into the user name box.
        /// </summary>
        private UserInfo _userInfo = new UserInfo();
        /// <summary>
        /// Filled in the Load handler from Util.GetDefaultDomainUserAccount and read by
        /// SetDefaultValues when the user name box is empty.
        /// </summary>
        private string _defaultUserName = string.Empty;
        #region C/D-TOR
        public VontuConnectorPage()
            : base()
        {
            InitializeComponent();
            State = CSIUserControlState.Default;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Properties
        public string DefaultUserName
        {
            get { return _defaultUserName; }
            set { _defaultUserName = value; }
        }
        public string UserName
        {
            get { return textBox_UserName.Text.Trim(); }
            set { textBox_UserName.Text = value; }
        }
        public string Password
        {
            get { return textBox_Password.Text; }
            set { textBox_Password.Text = value; }
        }
        #endregion
        #region User Interface Events and Helpers
        private void FocusUserName()
        {
            textBox_UserName.Focus();
        }
        public override void OnControlEnter(Object sender, CSIUserControlCommandEventArgs ea)
        {
            // Order matters: the default goes in first, and any value stored on an earlier Next
            // then overrides it, so returning to the page shows what was last accepted.
            SetDefaultValues();
            LoadUserAccountParameters();
        }
        public override bool OnControlLeave(Object sender, CSIUserControlCommandEventArgs ea)
        {
            // Starts true so that Back or any other command skips validation and defers to the
            // base class.
            bool isValid = true;
            using (ScopeLogger scopeLogger = new ScopeLogger("VontuConnectorPage"))
            {
                if (ea.NavigationCommand == WizardNavigationCommand.Next)
                {
                    try
                    {
                        StringBuilder errorMessage;
                        isValid = ValidateInputs(out errorMessage);
                        if (!isValid)
                        {
                            Log.Error(errorMessage.ToString());
                            MessageBox.Show(errorMessage.ToString(),
                                            PropertyBag.Instance.Properties["CSI.ProductName"], MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                            // Leaves without calling base.OnControlLeave, so the wizard stays on
                            // this page; the using block still disposes the logger.
                            return false;
                        }
                        // Reached only after validation passes, so this path never writes rejected
                        // values into the execution context.
                        StoreUserAccountParameters();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                        Log.Error(ex);
                        MessageBox.Show(ex.Message, PropertyBag.Instance.Properties["CSI.ProductName"],
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        isValid = false;
                    }
                }
            }
            // A check or store that threw keeps the page, as a failed check does.
            return isValid && base.OnControlLeave(sender, ea);
        }
        #endregion
        #region Configuration Parameter Methods
        /// <summary>
        /// The method stores the user account parameters in Execution Context
        /// </summary>
        private void StoreUserAccountParameters()
        {
            Log.Verbose("Storing vontu user account parameters.");
            UIActivity.UIInstance.ExecutionContext.Properties["VELMERIX.VontuConnector.UserAccount"] = UserName;
            UIActivity.UIInstance.ExecutionContext.Properties["VELMERIX.VontuConnector.Password"] = Password;
        }
        private void LoadUserAccountParameters()
        {
            Log.Verbose("Reading vontu user account parameters.");
            string value = GetPropertyValueString("VELMERIX.VontuConnector.UserAccount");
            // Empty or missing values are skipped so they do not blank out the default that
            // SetDefaultValues just set.
            if (!string.IsNullOrEmpty(value))
            {
                UserName = value;
            }
            value = GetPropertyValueString("VELMERIX.VontuConnector.Password");
            if (!string.IsNullOrEmpty(value))
            {
                Password = value;
            }
        }
        private void SetDefaultValues()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                UserName = DefaultUserName;
            }
        }
        private string GetPropertyValueString(string propertyKey)
        {
            string propertyValue;
            if (UIActivity.UIInstance.ExecutionContext.Properties.TryGetValue(propertyKey, out propertyValue))
            {
                return propertyValue;
            }
            // A missing key yields an empty string, which callers treat the same as a stored empty
            // value.
            return string.Empty;
        }
        #endregion
        #region User Input Validation Methods
        private void button_PickUserName_Click(object sender, EventArgs e)
        {
            try
            {
                ObjectPickerWrapper objectPicker = new ObjectPickerWrapper();
                // The page's window handle is passed as the owner of the picker dialog.
                ADObject[] adObjects = objectPicker.ShowObjectPicker(Handle, ObjectScope.Users);
                // A cancelled or empty selection leaves the user name box unchanged and returns
                // focus to it.
                if (adObjects == null || adObjects.Length <= 0)
                {
                    Log.Verbose("No results returned by object picker");
                    textBox_UserName.Focus();
                    return;
                }
                Log.Verbose("ADsPath: {0}", adObjects[0].ADsPath);
                // Only the first selected object is used, even if several are returned.
                ADUser adUser = new ADUser(adObjects[0].ADsPath);
                _userInfo.DomainOrComputerName = adUser.DomainName;
                _userInfo.UserName = adUser.SamAccountName;
                // Format the userName into the required form.
                UserName = _userInfo.ToString();
                // Focus moves on to the password box only when the formatted name is non-empty.
                if (string.IsNullOrEmpty(UserName))
                {
                    textBox_UserName.Focus();
                    return;
                }
                textBox_Password.Focus();
            }
            catch (Exception ex)
            {
                // Picker failures are shown to the user but not logged, unlike failures in
                // OnControlLeave.
                MessageBox.Show(ex.Message, PropertyBag.Instance.Properties["CSI.ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// This method validates User's input
        /// </summary>
        /// <returns>
        /// true on success
        /// false on failure</returns>
        public bool ValidateInputs(out StringBuilder ErrorMessage)
        {
            // A new builder on each call, so messages from earlier attempts do not pile up.
            ErrorMessage = new StringBuilder();
            // Validate User Account
            if (!ValidateUserAccount(ref ErrorMessage))
            {
                // Focus goes to the user name box on any failure, including a wrong password.
                FocusUserName();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Validates the user account information.  All fields has to be filled in to proceed.
        /// </summary>
        /// <param name="ErrorMessage"></param>
        /// <returns></returns>
        private bool ValidateUserAccount(ref StringBuilder ErrorMessage)
        {
            // Check for empty domain or username 
            string domainOrComputer, userAccount;
            UserAccountFormat userAccountFormat;
            // Splits UserName into account, domain-or-computer and format; a malformed name stops
            // here, before any lookup or logon attempt.
            if (!Util.ValidateUserAccountFormat(UserName, out userAccount, out domainOrComputer, out userAccountFormat))
            {
                ErrorMessage.AppendLine(Resources.INVALID_USER_ACCOUNT);
                return false;
            }
            // Check for non-existing user account
            if (!Util.IsValidUserAccount(UserName))
            {
                ErrorMessage.AppendLine(Resources.INACCESSABLE_USER_ACCOUNT);
                return false;
            }
            // Check if username and password is valid
            bool logonStatus;
            // A UPN (user@domain) is passed whole to the logon test; the other form is tested with
            // its split account and domain parts.
            if (userAccountFormat == UserAccountFormat.UPN)
            {
                logonStatus = Util.CanLogonUser(UserName, Password);
            }
            else
            {
                if (Util.IsLocalMachine(domainOrComputer))
                {
                    ErrorMessage.AppendLine(Resources.INACCESSABLE_USER_ACCOUNT);
                    return false;
                }
                logonStatus = Util.CanLogonUser(userAccount, domainOrComputer, Password);
            }
            if (!logonStatus)
            {
                // Only a failed logon adds a message; on success the builder stays empty and true
                // is returned.
                ErrorMessage.AppendLine(Resources.INVALID_USER_CREDENTIALS);
            }
            return logonStatus;
        }
        #endregion
        #region UI Routines
        /// <summary>
        /// Invokes the ValidateUI method so that the Finish/Next buttons are enabled/disabled programmatically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_UserName_TextChanged(object sender, EventArgs e)
        {
            ValidateUI();
        }
        /// <summary>
        /// Invokes the ValidateUI method so that the Finish/Next buttons are enabled/disabled programmatically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_Password_TextChanged(object sender, EventArgs e)
        {
            ValidateUI();
        }
        /// <summary>
        /// Method sets the Next/Finish button status in VELMERIXWizard's button panel
        /// depending on proper/improper input data
        /// </summary>
        private void ValidateUI()
        {
            // Uses the single-argument format check only, with no lookup or logon, so the buttons
            // can be enabled for a well-formed name that does not exist.
            if (!Util.ValidateUserAccountFormat(UserName))
            {
                State = CSIUserControlState.DisableControl;
                return;
            }
            State = CSIUserControlState.EnableControl;
        }
        private void VontuConnectorPage_Load(object sender, EventArgs e)
        {
            // Replaces whatever is in the box at load time with the default; setting Text raises
            // TextChanged when the text changes, which runs ValidateUI and updates State.
            DefaultUserName = Util.GetDefaultDomainUserAccount();
            UserName = DefaultUserName;
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Lays out the labels, boxes and picker button, masks the password with '*', and wires the
        /// two TextChanged handlers, the picker Click and the page's Load event.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_ContentDescription = new System.Windows.Forms.Label();
            this.label_Example = new System.Windows.Forms.Label();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.label_Password = new System.Windows.Forms.Label();
            this.button_PickUserName = new System.Windows.Forms.Button();
            this.textBox_UserName = new System.Windows.Forms.TextBox();
            this.label_UserName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_ContentDescription
            // 
            this.label_ContentDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_ContentDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_ContentDescription.Location = new System.Drawing.Point(12, 11);
            this.label_ContentDescription.Name = "label_ContentDescription";
            this.label_ContentDescription.Size = new System.Drawing.Size(437, 42);
            this.label_ContentDescription.TabIndex = 0;
            this.label_ContentDescription.Text = "Provide the user account (domain user) information, which is used to configure the Alvovio Data Loss Prevention Connector Service. ";
            // 
            // label_Example
            // 
            this.label_Example.AutoSize = true;
            this.label_Example.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_Example.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Example.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Example.Location = new System.Drawing.Point(164, 93);
            this.label_Example.Name = "label_Example";
            this.label_Example.Size = new System.Drawing.Size(221, 13);
            this.label_Example.TabIndex = 4;
            this.label_Example.Text = "username@domain.com or domain\\username";
            // 
            // textBox_Password
            // 
            this.textBox_Password.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBox_Password.Location = new System.Drawing.Point(167, 121);
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(250, 20);
            this.textBox_Password.TabIndex = 6;
            this.textBox_Password.TextChanged += new System.EventHandler(this.textBox_Password_TextChanged);
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_Password.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Password.Location = new System.Drawing.Point(12, 125);
            this.label_Password.Name = "label_Password";
            this.label_Password.Size = new System.Drawing.Size(56, 13);
            this.label_Password.TabIndex = 5;
            this.label_Password.Text = "&Password:";
            // 
            // button_PickUserName
            // 
            this.button_PickUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button_PickUserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_PickUserName.Location = new System.Drawing.Point(429, 73);
            this.button_PickUserName.Name = "button_PickUserName";
            this.button_PickUserName.Size = new System.Drawing.Size(30, 20);
            this.button_PickUserName.TabIndex = 3;
            this.button_PickUserName.Text = "...";
            this.button_PickUserName.UseVisualStyleBackColor = true;
            this.button_PickUserName.Click += new System.EventHandler(this.button_PickUserName_Click);
            // 
            // textBox_UserName
            // 
            this.textBox_UserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBox_UserName.Location = new System.Drawing.Point(167, 73);
            this.textBox_UserName.Name = "textBox_UserName";
            this.textBox_UserName.Size = new System.Drawing.Size(250, 20);
            this.textBox_UserName.TabIndex = 2;
            this.textBox_UserName.TextChanged += new System.EventHandler(this.textBox_UserName_TextChanged);
            // 
            // label_UserName
            // 
            this.label_UserName.AutoSize = true;
            this.label_UserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_UserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_UserName.Location = new System.Drawing.Point(12, 77);
            this.label_UserName.Name = "label_UserName";
            this.label_UserName.Size = new System.Drawing.Size(61, 13);
            this.label_UserName.TabIndex = 1;
            this.label_UserName.Text = "&User name:";
            // 
            // VontuConnectorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_ContentDescription);
            this.Controls.Add(this.label_Example);
            this.Controls.Add(this.textBox_Password);
            this.Controls.Add(this.label_Password);
            this.Controls.Add(this.button_PickUserName);
            this.Controls.Add(this.textBox_UserName);
            this.Controls.Add(this.label_UserName);
            this.Name = "VontuConnectorPage";
            this.Size = new System.Drawing.Size(465, 240);
            this.Load += new System.EventHandler(this.VontuConnectorPage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
