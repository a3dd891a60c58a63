using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.UI.Controls;

namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate.SoftwareUpdateDialog
{
    public partial class SoftwareUpdateDialogView
    {
        private IContainer components;
        private PlugInStatus status;
        private CareSuiteButton cancelButton;
        private CareSuiteButtonPanel careSuiteButtonPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SoftwareUpdateDialogView));
            this.status = new PlugInStatus();
            this.cancelButton = new CareSuiteButton();
            this.careSuiteButtonPanel = new CareSuiteButtonPanel();
            this.careSuiteButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // status
            // 
            this.status.AutoSize = true;
            this.status.Dock = DockStyle.Fill;
            this.status.Location = new Point(0, 0);
            this.status.Name = "status";
            this.status.Padding = new Padding(10);
            this.status.Size = new Size(394, 100);
            this.status.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = Color.Transparent;
            this.cancelButton.Dock = DockStyle.Right;
            this.cancelButton.Location = new Point(290, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(94, 35);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.HandleCancelButtonClick);
            // 
            // careSuiteButtonPanel
            // 
            this.careSuiteButtonPanel.Controls.Add(this.cancelButton);
            this.careSuiteButtonPanel.Dock = DockStyle.Bottom;
            this.careSuiteButtonPanel.Location = new Point(0, 100);
            this.careSuiteButtonPanel.Name = "careSuiteButtonPanel";
            this.careSuiteButtonPanel.Padding = new Padding(10);
            this.careSuiteButtonPanel.Size = new Size(394, 55);
            this.careSuiteButtonPanel.TabIndex = 3;
            // 
            // SoftwareUpdateDialogView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(394, 155);
            this.Controls.Add(this.status);
            this.Controls.Add(this.careSuiteButtonPanel);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "SoftwareUpdateDialogView";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Software Update";
            this.Load += new System.EventHandler(this.HandleSoftwareUpdateDialogViewLoad);
            this.careSuiteButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
