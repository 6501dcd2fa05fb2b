using System.Drawing;
using System.Windows.Forms;

namespace BradeBex
{
    /// <summary>
    /// Asks for the details that a registration sends to the licence server.
    /// </summary>
    public class RegisterForm : Form
    {
        private TextBox _firstName = new TextBox();
        private TextBox _lastName = new TextBox();
        private TextBox _email = new TextBox();
        private TextBox _activationCode = new TextBox();

        public RegisterForm()
        {
            Text = "Register";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 170);

            // Labels and boxes are paired by index, so the two arrays must keep the same length
            // and order.
            string[] labels = { "First name", "Last name", "Email", "Activation code" };
            TextBox[] boxes = { _firstName, _lastName, _email, _activationCode };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                // Rows are 30 pixels apart, and each label sits 3 pixels lower than its box. The
                // last box starts at y 102 and ends at 122.
                label.Bounds = new Rectangle(12, 15 + 30 * i, 110, 20);
                boxes[i].Bounds = new Rectangle(125, 12 + 30 * i, 220, 20);
                Controls.AddRange(new Control[] { label, boxes[i] });
            }

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            // The buttons sit at y 135, below the last row, and end at 160, inside the client
            // height of 170.
            ok.Bounds = new Rectangle(189, 135, 75, 25);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Bounds = new Rectangle(270, 135, 75, 25);
            Controls.AddRange(new Control[] { ok, cancel });
            // Enter clicks OK and Escape clicks Cancel. Both buttons close the dialog with their
            // own DialogResult.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// These return the raw box text, with no trimming or checks.
        /// </summary>
        public string FirstName { get { return _firstName.Text; } }
        public string LastName { get { return _lastName.Text; } }
        public string Email { get { return _email.Text; } }
        public string ActivationCode { get { return _activationCode.Text; } }
    }
}
