// Stand-in for Care Suite's UI controls (Nokia.CareSuite.UI.Controls): plain Windows Forms controls that show
// their texts and children the way a plug-in's designer code lays them out.
using System;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.UI.Controls.Buttons;
using Nokia.CareSuite.UI.Controls.Plugin;

namespace Nokia.CareSuite.UI.Controls
{
    public enum ProgressBarState
    {
        Normal,

        Faulted,

        Completed
    }

    public class CareSuiteButton : Button
    {
    }

    public class CareSuiteButtonPanel : Panel
    {
    }

    /// <summary>The area that a plug-in fills: its name on top, its content panel and its button panel below.</summary>
    public class PlugInArea : UserControl
    {
        protected Panel panel1;
        protected CareSuiteButtonPanel careSuiteButtonPanel;
        private readonly Label nameLabel;

        public PlugInArea()
        {
            this.panel1 = new Panel { Dock = DockStyle.Fill };
            this.nameLabel = new Label { Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 14F, FontStyle.Bold, GraphicsUnit.Pixel) };
            this.careSuiteButtonPanel = new CareSuiteButtonPanel { Dock = DockStyle.Bottom, Padding = new Padding(10) };
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.careSuiteButtonPanel);
        }

        public string PlugInName
        {
            get { return this.nameLabel.Text; }
            set { this.nameLabel.Text = value; }
        }
    }

    /// <summary>A section with a header, the plug-in's overview text and, when the warning is visible, its note.</summary>
    public class PlugInOverview : Panel
    {
        private readonly Label text = new Label { Dock = DockStyle.Fill };
        private string overviewText;
        private string noteText;
        private bool warningVisible;

        public PlugInOverview()
        {
            this.Header = new SectionHeader();
            this.InternalPanel = new Panel { Dock = DockStyle.Fill };
            this.InternalPanel.Controls.Add(this.text);
            this.Controls.Add(this.InternalPanel);
            this.Controls.Add(this.Header);
        }

        public SectionHeader Header { get; private set; }

        public Panel InternalPanel { get; private set; }

        public bool IsBusy { get; set; }

        public bool IsExpanded { get; set; }

        public HeaderSectionStyle SectionStyle { get; set; }

        public string OverviewText
        {
            get { return this.overviewText; }
            set { this.overviewText = value; this.UpdateText(); }
        }

        public string NoteText
        {
            get { return this.noteText; }
            set { this.noteText = value; this.UpdateText(); }
        }

        public bool WarningVisible
        {
            get { return this.warningVisible; }
            set { this.warningVisible = value; this.UpdateText(); }
        }

        private void UpdateText()
        {
            this.text.Text = this.overviewText + (this.warningVisible ? Environment.NewLine + Environment.NewLine + this.noteText : string.Empty);
        }
    }

    /// <summary>A section that holds a plug-in's property labels in its controls container.</summary>
    public class PluginProperties : Panel
    {
        public PluginProperties()
        {
            this.ControlsContainer = new Panel();
            this.Controls.Add(this.ControlsContainer);
        }

        public Panel ControlsContainer { get; private set; }
    }

    /// <summary>A status area with a progress bar and the bar's text below it.</summary>
    public class PlugInStatus : Panel
    {
        private readonly Label text = new Label { Dock = DockStyle.Fill };

        public PlugInStatus()
        {
            this.ProgressBar = new PlugInProgressBar { Dock = DockStyle.Top };
            this.ProgressBar.TextChanged += (sender, e) => this.text.Text = this.ProgressBar.Text;
            this.Controls.Add(this.text);
            this.Controls.Add(this.ProgressBar);
        }

        public PlugInProgressBar ProgressBar { get; private set; }
    }
}

namespace Nokia.CareSuite.UI.Controls.Plugin
{
    /// <summary>A progress bar that also holds a state and a text.</summary>
    public class PlugInProgressBar : ProgressBar
    {
        public ProgressBarState ProgressBarState { get; set; }
    }
}

namespace Nokia.CareSuite.UI.Controls.Buttons
{
    public enum HeaderSectionStyle
    {
        NormalSectionStyle
    }

    /// <summary>The header button of a section.</summary>
    public class SectionHeader : Button
    {
        public bool IsExpanded { get; set; }

        public Color LineColor { get; set; }

        public HeaderSectionStyle Style { get; set; }
    }
}
