using System.Drawing;
using System.Windows.Forms;

namespace BradeBex
{
    /// <summary>
    /// Edits the quiz options in a property grid. OK validates and saves; Cancel reloads the
    /// saved values.
    /// </summary>
    public class QuizOptionsForm : Form
    {
        private QuizOptions _options;
        private PropertyGrid _grid = new PropertyGrid();

        public QuizOptionsForm(QuizOptions options)
        {
            _options = options;
            Text = "Quiz options";
            ClientSize = new Size(460, 520);
            StartPosition = FormStartPosition.CenterParent;

            _grid.Dock = DockStyle.Fill;
            _grid.PropertySort = PropertySort.Categorized;
            _grid.SelectedObject = options;
            _grid.PropertyValueChanged += delegate(object sender, PropertyValueChangedEventArgs e)
            {
                _options.PropertyChanged(e);
                _grid.Refresh();
            };

            Button ok = new Button();
            ok.Text = "OK";
            ok.Click += delegate { Accept(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.AddRange(new Control[] { cancel, ok });

            Controls.AddRange(new Control[] { _grid, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
            FormClosed += delegate
            {
                if (DialogResult != DialogResult.OK)
                {
                    _options.Load();
                }
            };
        }

        public PropertyGrid Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// Shows Validate's warning, if any, then saves.
        /// </summary>
        public void Accept()
        {
            string warning = _options.Validate();
            if (warning.Length > 0)
            {
                MessageBox.Show(this, warning, Text);
            }
            _options.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
