using System.Drawing;
using System.Windows.Forms;

namespace BradeBex
{
    /// <summary>
    /// Asks whether the licence may be checked with the licence server now. ShowDialog answers
    /// Yes or No.
    /// </summary>
    public class ConnectToServerConfirmationDialog : Form
    {
        /// <summary>
        /// Selects which message the dialog shows.
        /// </summary>
        public enum Reason
        {
            ServerDown,
            DebugLicense
        }

        private CheckBox _dontAskAgain;

        public ConnectToServerConfirmationDialog(Form parent, Reason reason)
        {
            // The dialog takes its caption from parent, so parent must not be null.
            Text = parent.Text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 150);

            Label message = new Label();
            message.Bounds = new Rectangle(12, 12, 396, 70);
            message.Text = (reason == Reason.ServerDown)
                ? "The licence server could not be reached the last times it was tried. Connect to it now to check your licence?"
                : "Your licence needs to be checked with the licence server. Connect to it now?";

            _dontAskAgain = new CheckBox();
            _dontAskAgain.Bounds = new Rectangle(12, 85, 396, 24);
            _dontAskAgain.Text = "Don't ask again";

            Button yes = new Button();
            yes.Bounds = new Rectangle(252, 115, 75, 25);
            yes.Text = "Yes";
            // Setting DialogResult on a button closes the modal dialog with that result.
            yes.DialogResult = DialogResult.Yes;

            Button no = new Button();
            no.Bounds = new Rectangle(333, 115, 75, 25);
            no.Text = "No";
            no.DialogResult = DialogResult.No;

            Controls.AddRange(new Control[] { message, _dontAskAgain, yes, no });
            // Enter answers Yes and Escape answers No.
            AcceptButton = yes;
            CancelButton = no;
        }

        /// <summary>
        /// Read this after ShowDialog returns. The dialog itself stores nothing.
        /// </summary>
        public bool DontAskAgain
        {
            get { return _dontAskAgain.Checked; }
        }
    }
}
