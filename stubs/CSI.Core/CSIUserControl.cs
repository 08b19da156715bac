// Stand-in for the CSI wizard framework: the base of the pages that its wizard hosts.
using System;
using System.Windows.Forms;

namespace CSI.Core.UI
{
    public enum CSIUserControlState
    {
        Default,
        EnableControl,
        DisableControl
    }

    public enum WizardNavigationCommand
    {
        Back,
        Next
    }

    public class CSIUserControlCommandEventArgs : EventArgs
    {
        public CSIUserControlCommandEventArgs(WizardNavigationCommand navigationCommand)
        {
            NavigationCommand = navigationCommand;
        }

        public WizardNavigationCommand NavigationCommand { get; private set; }
    }

    /// <summary>
    /// A wizard page. The host calls OnControlEnter when it shows the page and OnControlLeave
    /// when the user navigates away, and follows State to enable or disable its Next button.
    /// </summary>
    public class CSIUserControl : UserControl
    {
        private CSIUserControlState _state;

        public event EventHandler StateChanged;

        public CSIUserControlState State
        {
            get { return _state; }
            set
            {
                _state = value;
                if (StateChanged != null)
                {
                    StateChanged(this, EventArgs.Empty);
                }
            }
        }

        public virtual void OnControlEnter(object sender, CSIUserControlCommandEventArgs ea)
        {
        }

        /// <summary>
        /// Returns whether navigation may go on.
        /// </summary>
        public virtual bool OnControlLeave(object sender, CSIUserControlCommandEventArgs ea)
        {
            return true;
        }
    }
}
