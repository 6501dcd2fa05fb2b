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
        private object _selectedValue;

        public QuizOptionsForm(QuizOptions options)
        {
            _options = options;
            Text = "Quiz options";
            ClientSize = new Size(460, 520);
            StartPosition = FormStartPosition.CenterParent;

            _grid.Dock = DockStyle.Fill;
            _grid.PropertySort = PropertySort.Categorized;
            _grid.SelectedObject = options;
            _grid.SelectedGridItemChanged += delegate(object sender, SelectedGridItemChangedEventArgs e)
            {
                _selectedValue = (e.NewSelection == null) ? null : e.NewSelection.Value;
            };
            _grid.PropertyValueChanged += delegate(object sender, PropertyValueChangedEventArgs e)
            {
                // Mono's grid hands on the new value as OldValue, so the value that the item had
                // when it was selected is handed on instead.
                _options.PropertyChanged(new PropertyValueChangedEventArgs(e.ChangedItem, _selectedValue));
                _grid.Refresh();
                _selectedValue = e.ChangedItem.PropertyDescriptor.GetValue(_options);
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

        /// <summary>
        /// Shows Validate's warning, if any, then saves.
        /// </summary>
        private void Accept()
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
