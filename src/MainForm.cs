using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BradeBex
{
    /// <summary>
    /// The main window: a game file, the chart models and the game's action nodes, and the chart
    /// of the chosen model and node.
    /// </summary>
    public class MainForm : Form
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MainForm));
        /// <summary>
        /// Shown as the first key entry. RunChart maps it to the empty key.
        /// </summary>
        private const string TOP_LEVEL = "Top level";

        private AppOptions _appOptions;
        private QuizOptions _quizOptions;
        private Game _game;
        private bool _running;

        private ComboBox _modelList = new ComboBox();
        private ListBox _keyList = new ListBox();
        private ProgressBar _progressBar = new ProgressBar();
        private ChartControl _chart = new ChartControl();
        private ToolTip _toolTip = new ToolTip();
        private ToolStripMenuItem _extendTrialItem;

        #region Constructor(s)
        public MainForm(AppOptions appOptions)
        {
            _appOptions = appOptions;
            _quizOptions = new QuizOptions(new PokerSiteManager(), appOptions);

            Text = "BradeBex";
            ClientSize = new Size(900, 560);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, delegate { OpenGameFromDialog(); });
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            ToolStripMenuItem options = new ToolStripMenuItem("&Options");
            options.DropDownItems.Add("&Quiz options...", null, delegate { new QuizOptionsForm(_quizOptions).ShowDialog(this); });
            ToolStripMenuItem help = new ToolStripMenuItem("&Help");
            help.DropDownItems.Add("&Register...", null, delegate { Register(); });
            _extendTrialItem = (ToolStripMenuItem)help.DropDownItems.Add("&Extend trial", null, delegate { ExtendTrial(); });
            help.DropDownItems.Add("&Deactivate licence", null, delegate { DeactivateLicense(); });
            help.DropDownItems.Add("&Check for updates", null, delegate { CheckForUpdates(); });
            // Refreshed each time the Help menu opens, because whether the trial can be extended
            // may change while the program runs.
            help.DropDownOpening += delegate { _extendTrialItem.Enabled = LicenseManager.CanTrialBeExtended; };
            menu.Items.AddRange(new ToolStripItem[] { file, options, help });

            Panel side = new Panel();
            side.Dock = DockStyle.Left;
            side.Width = 220;
            _modelList.Dock = DockStyle.Top;
            _modelList.DropDownStyle = ComboBoxStyle.DropDownList;
            // The order is fixed: 0 is DiffDataModel and 1 is GameSimulationDataModel. OpenGame
            // and ShowChart rely on these positions.
            _modelList.Items.AddRange(new object[] { new DiffDataModel(), new GameSimulationDataModel() });
            _modelList.SelectedIndexChanged += delegate
            {
                _toolTip.SetToolTip(_modelList, ((IDataModel)_modelList.SelectedItem).ToolTip);
                RunChart();
            };
            _keyList.Dock = DockStyle.Fill;
            _keyList.SelectedIndexChanged += delegate { RunChart(); };
            _progressBar.Dock = DockStyle.Bottom;
            side.Controls.AddRange(new Control[] { _keyList, _modelList, _progressBar });

            _chart.Dock = DockStyle.Fill;
            // WinForms docks the last control in the collection first: the menu at the top, then
            // the side panel on the left, and the chart fills what is left. The side panel works
            // the same way, so _keyList is listed first to fill its remainder.
            Controls.AddRange(new Control[] { _chart, side, menu });
            MainMenuStrip = menu;
            // This raises SelectedIndexChanged, which sets the tooltip. RunChart returns because
            // no game is open yet.
            _modelList.SelectedIndex = 0;

            FormClosed += delegate
            {
                _quizOptions.Save();
                _appOptions.Save();
                Properties.Settings.Default.Save();
            };
        }
        #endregion

        public ChartControl Chart
        {
            get { return _chart; }
        }

        /// <summary>
        /// Reads a game and lists the top level and its action nodes.
        /// </summary>
        public void OpenGame(string path)
        {
            // Each game gets models of its own, as a model keeps its series per key; the chosen one stays chosen.
            _game = null;
            // While _game is null, RunChart returns at once, so any selection event raised here
            // runs nothing. If Game.Load throws, _game stays null.
            _modelList.Items[0] = new DiffDataModel();
            _modelList.Items[1] = new GameSimulationDataModel();
            using (StreamReader reader = new StreamReader(path))
            {
                _game = Game.Load(reader);
            }
            Text = "BradeBex - " + Path.GetFileName(path);
            _keyList.Items.Clear();
            _keyList.Items.Add(TOP_LEVEL);
            foreach (PlayerActionTreeNode node in _game.PlayerActionTree.Nodes)
            {
                _keyList.Items.Add(node.Label);
            }
            // Clear left the selection at -1, so this always changes it and charts the top level.
            _keyList.SelectedIndex = 0;
        }

        /// <summary>
        /// Chooses a model and a key, by their positions in the lists, and charts them.
        /// </summary>
        public void ShowChart(int modelIndex, int keyIndex)
        {
            // Each assignment runs RunChart only if it changes the selection, and the first one
            // runs with the old key. If neither index changes, nothing is charted.
            _modelList.SelectedIndex = modelIndex;
            _keyList.SelectedIndex = keyIndex;
        }

        private void OpenGameFromDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Games (*.xml)|*.xml|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenGame(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Runs the chosen model on the game one step at a time, keeping the window answering,
        /// then draws its series.
        /// </summary>
        private void RunChart()
        {
            // DoEvents can deliver clicks in the middle of the loop, so _running stops a second
            // run from starting inside the first.
            if ((_game == null) || _running || (_keyList.SelectedIndex < 0) || (_modelList.SelectedItem == null))
            {
                return;
            }
            _running = true;
            IDataModel model = (IDataModel)_modelList.SelectedItem;
            string key = (_keyList.SelectedIndex == 0) ? string.Empty : (string)_keyList.SelectedItem;
            log.DebugFormat("RunChart model={0} key={1}", model.Title, key);
            try
            {
                _modelList.Enabled = false;
                _keyList.Enabled = false;
                model.Game = _game;
                model.ResetData();
                int progress = 0;
                // 100 means done and -1 means stopped. Any other value loops again, so the model
                // must eventually return one of the two.
                while ((progress != 100) && (progress != -1))
                {
                    progress = model.ComputeData(key);
                    // ProgressBar.Value throws outside 0 to 100, and -1 is a possible result, so
                    // the value is clamped.
                    _progressBar.Value = Math.Max(0, Math.Min(100, progress));
                    Application.DoEvents();
                }
                // This is also reached after -1, so the chart then shows whatever the model holds.
                _chart.SetData(model, model.GetChartSeriesDataModels(key));
            }
            finally
            {
                _modelList.Enabled = true;
                _keyList.Enabled = true;
                _running = false;
            }
        }

        #region Licence
        private void Register()
        {
            using (RegisterForm form = new RegisterForm())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    bool submitted = LicenseManager.Register(form.FirstName, form.LastName, form.Email, form.ActivationCode);
                    MessageBox.Show(this, submitted ? "Your registration has been submitted." : "Your registration could not be submitted. Please try again later.", Text);
                }
            }
        }

        private void ExtendTrial()
        {
            LicenseManager.ExtendTrial();
            MessageBox.Show(this, string.Format("Licence: {0}, {1} days left.", LicenseManager.CurrentState, LicenseManager.ActiveDaysRemaining), Text);
        }

        private void DeactivateLicense()
        {
            if (MessageBox.Show(this, "Deactivate the licence on this computer?", Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                bool deactivated = LicenseManager.DeactivateLicense();
                MessageBox.Show(this, deactivated ? "The licence has been deactivated." : "The licence server did not confirm the deactivation.", Text);
            }
        }

        private void CheckForUpdates()
        {
            string latest = LicenseManager.GetLastestRelease();
            string message;
            if (string.IsNullOrEmpty(latest))
            {
                message = "The download page could not be reached.";
            }
            else if (latest == Application.ProductVersion)
            {
                message = "You have the latest version, " + latest + ".";
            }
            else
            {
                message = string.Format("Version {0} is available. You have version {1}.", latest, Application.ProductVersion);
            }
            MessageBox.Show(this, message, Text);
        }
        #endregion
    }
}
