namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    #region Using Directives

    using System.Drawing;
    using System.Windows.Forms;
    using Nokia.CareSuite.UI.Controls;
    using Nokia.CareSuite.UI.Controls.Plugin;

    #endregion
    
    public partial class PapiSoftwareUpdateView
    {
        #region Fields

        private System.ComponentModel.IContainer components;

        private CareSuiteButton startButton;
        private PlugInOverview PlugInOverview;
        private System.Windows.Forms.Label currentSoftwareVesionLabel;
        private PluginProperties pluginProperties;
        private System.Windows.Forms.Label newSoftwareVersionLabel;
        private System.Windows.Forms.Label currentSoftwareVesionValue;
        private System.Windows.Forms.Label newSoftwareVersionValue;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.startButton = new Nokia.CareSuite.UI.Controls.CareSuiteButton();
            this.PlugInOverview = new Nokia.CareSuite.UI.Controls.PlugInOverview();
            this.pluginProperties = new Nokia.CareSuite.UI.Controls.PluginProperties();
            this.currentSoftwareVesionLabel = new System.Windows.Forms.Label();
            this.currentSoftwareVesionValue = new System.Windows.Forms.Label();
            this.newSoftwareVersionLabel = new System.Windows.Forms.Label();
            this.newSoftwareVersionValue = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.careSuiteButtonPanel.SuspendLayout();
            this.PlugInOverview.SuspendLayout();
            this.pluginProperties.ControlsContainer.SuspendLayout();
            this.pluginProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pluginProperties);
            this.panel1.Controls.Add(this.PlugInOverview);
            this.panel1.Size = new System.Drawing.Size(640, 397);
            // 
            // careSuiteButtonPanel
            // 
            this.careSuiteButtonPanel.Controls.Add(this.startButton);
            this.careSuiteButtonPanel.Location = new System.Drawing.Point(0, 425);
            this.careSuiteButtonPanel.Size = new System.Drawing.Size(640, 55);
            // 
            // startButton
            // 
            this.startButton.BackColor = System.Drawing.Color.Transparent;
            this.startButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.startButton.Enabled = false;
            this.startButton.Location = new System.Drawing.Point(536, 10);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(94, 35);
            this.startButton.TabIndex = 0;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.HandleSoftwareUpdateButtonClick);
            // 
            // PlugInOverview
            // 
            this.PlugInOverview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PlugInOverview.BackColor = System.Drawing.Color.Transparent;
            this.PlugInOverview.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // PlugInOverview.Header
            // 
            this.PlugInOverview.Header.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PlugInOverview.Header.BackColor = System.Drawing.Color.Transparent;
            this.PlugInOverview.Header.DialogResult = System.Windows.Forms.DialogResult.No;
            this.PlugInOverview.Header.Dock = System.Windows.Forms.DockStyle.Top;
            this.PlugInOverview.Header.Enabled = true;
            this.PlugInOverview.Header.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PlugInOverview.Header.Height = 35;
            this.PlugInOverview.Header.Image = null;
            this.PlugInOverview.Header.IsExpanded = true;
            this.PlugInOverview.Header.LineColor = System.Drawing.Color.Black;
            this.PlugInOverview.Header.Location = new System.Drawing.Point(0, 0);
            this.PlugInOverview.Header.Margin = new System.Windows.Forms.Padding(0);
            this.PlugInOverview.Header.Name = "SectionHeader";
            this.PlugInOverview.Header.Size = new System.Drawing.Size(560, 35);
            this.PlugInOverview.Header.Style = Nokia.CareSuite.UI.Controls.Buttons.HeaderSectionStyle.NormalSectionStyle;
            this.PlugInOverview.Header.TabIndex = 0;
            this.PlugInOverview.Header.Text = "Overview";
            this.PlugInOverview.Header.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.PlugInOverview.Header.UseVisualStyleBackColor = true;
            // 
            // PlugInOverview.InternalPanel
            // 
            this.PlugInOverview.InternalPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PlugInOverview.InternalPanel.BackColor = System.Drawing.Color.Transparent;
            this.PlugInOverview.InternalPanel.Margin = new System.Windows.Forms.Padding(0);
            this.PlugInOverview.InternalPanel.Name = "InternalPanel";
            this.PlugInOverview.IsBusy = false;
            this.PlugInOverview.IsExpanded = true;
            this.PlugInOverview.Location = new System.Drawing.Point(40, 30);
            this.PlugInOverview.Margin = new System.Windows.Forms.Padding(0);
            this.PlugInOverview.Name = "PlugInOverview";
            this.PlugInOverview.NoteText = "NOTE: Please take backup from user data before updating software. Do not disconne" +
                "ct the device during update until update has finished and device has restarted.";
            this.PlugInOverview.OverviewText = "System updates software on the connected device.";
            this.PlugInOverview.SectionStyle = Nokia.CareSuite.UI.Controls.Buttons.HeaderSectionStyle.NormalSectionStyle;
            this.PlugInOverview.Size = new System.Drawing.Size(560, 110);
            this.PlugInOverview.TabIndex = 1;
            this.PlugInOverview.WarningVisible = true;
            // 
            // pluginProperties.ControlsContainer
            // 
            this.pluginProperties.ControlsContainer.Controls.Add(this.currentSoftwareVesionLabel);
            this.pluginProperties.ControlsContainer.Controls.Add(this.currentSoftwareVesionValue);
            this.pluginProperties.ControlsContainer.Controls.Add(this.newSoftwareVersionLabel);
            this.pluginProperties.ControlsContainer.Controls.Add(this.newSoftwareVersionValue);
            this.pluginProperties.ControlsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pluginProperties.ControlsContainer.Location = new System.Drawing.Point(0, 31);
            this.pluginProperties.ControlsContainer.Name = "ControlsContainer";
            this.pluginProperties.ControlsContainer.Size = new System.Drawing.Size(560, 196);
            this.pluginProperties.ControlsContainer.TabIndex = 1;
            this.pluginProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pluginProperties.Location = new System.Drawing.Point(40, 140);
            this.pluginProperties.Name = "pluginProperties";
            this.pluginProperties.Size = new System.Drawing.Size(560, 227);
            this.pluginProperties.TabIndex = 2;
            // 
            // currentSoftwareVesionLabel
            // 
            this.currentSoftwareVesionLabel.AutoSize = true;
            this.currentSoftwareVesionLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentSoftwareVesionLabel.Location = new System.Drawing.Point(3, 0);
            this.currentSoftwareVesionLabel.Name = "currentSoftwareVesionLabel";
            this.currentSoftwareVesionLabel.Size = new System.Drawing.Size(144, 15);
            this.currentSoftwareVesionLabel.TabIndex = 3;
            this.currentSoftwareVesionLabel.Text = "Current software version:";
            // 
            // currentSoftwareVesionValue
            // 
            this.currentSoftwareVesionValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.currentSoftwareVesionValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentSoftwareVesionValue.Location = new System.Drawing.Point(153, 0);
            this.currentSoftwareVesionValue.Name = "currentSoftwareVesionValue";
            this.currentSoftwareVesionValue.Size = new System.Drawing.Size(404, 15);
            this.currentSoftwareVesionValue.TabIndex = 5;
            this.currentSoftwareVesionValue.Text = "Not available";
            // 
            // newSoftwareVersionLabel
            // 
            this.newSoftwareVersionLabel.AutoSize = true;
            this.newSoftwareVersionLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newSoftwareVersionLabel.Location = new System.Drawing.Point(19, 30);
            this.newSoftwareVersionLabel.Name = "newSoftwareVersionLabel";
            this.newSoftwareVersionLabel.Size = new System.Drawing.Size(128, 15);
            this.newSoftwareVersionLabel.TabIndex = 4;
            this.newSoftwareVersionLabel.Text = "New software version:";
            // 
            // newSoftwareVersionValue
            // 
            this.newSoftwareVersionValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.newSoftwareVersionValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newSoftwareVersionValue.Location = new System.Drawing.Point(153, 30);
            this.newSoftwareVersionValue.Name = "newSoftwareVersionValue";
            this.newSoftwareVersionValue.Size = new System.Drawing.Size(404, 15);
            this.newSoftwareVersionValue.TabIndex = 6;
            this.newSoftwareVersionValue.Text = "Not available";
            // 
            // PapiSoftwareUpdateView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PapiSoftwareUpdateView";
            this.Size = new System.Drawing.Size(640, 480);
            this.panel1.ResumeLayout(false);
            this.careSuiteButtonPanel.ResumeLayout(false);
            this.PlugInOverview.ResumeLayout(false);
            this.pluginProperties.ControlsContainer.ResumeLayout(false);
            this.pluginProperties.ControlsContainer.PerformLayout();
            this.pluginProperties.ResumeLayout(false);
            this.pluginProperties.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
