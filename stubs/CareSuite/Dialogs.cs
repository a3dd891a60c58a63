// Stand-in for Care Suite's dialogs: a worker dialog that closes itself when its work is done, and message,
// warning and exception dialogs that show their texts and return the DialogResult of the button clicked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Nokia.CareSuite.UI.Controls.Dialogs
{
    /// <summary>A modal dialog that shows the progress of a piece of work.</summary>
    public class WorkerDialog : Form
    {
        public void CloseWorkerDialog()
        {
            this.Close();
        }
    }
}

namespace Nokia.CareSuite.UI.Controls.WarningDialog
{
    /// <summary>A dialog with an icon, a message and the buttons that it is given.</summary>
    public class WarningDialog : Form
    {
        public WarningDialog(string message, string title, MessageBoxButtons buttons, Icon icon)
        {
            this.Text = title;
            this.Icon = icon;
            this.ClientSize = new Size(420, 160);
            this.StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            foreach (DialogResult result in GetResults(buttons))
            {
                Button button = new Button { Text = result.ToString(), DialogResult = result };
                buttonPanel.Controls.Add(button);
                if (result == DialogResult.Cancel)
                {
                    this.CancelButton = button;
                }
            }

            this.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(10) });
            this.Controls.Add(buttonPanel);
        }

        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Cancel, DialogResult.Retry };
                default:
                    return new[] { DialogResult.OK };
            }
        }
    }
}

namespace Nokia.CareSuite.UI.Controls
{
    /// <summary>A dialog that shows a message under its title.</summary>
    public class MessageDialog : WarningDialog.WarningDialog
    {
        public MessageDialog(string message, string title)
            : base(title + Environment.NewLine + Environment.NewLine + message, title, MessageBoxButtons.OK, null)
        {
        }
    }

    /// <summary>A dialog that shows a message and the exception's message.</summary>
    public class ExceptionDialog : WarningDialog.WarningDialog
    {
        public ExceptionDialog(string message, Exception exception)
            : base(message + Environment.NewLine + Environment.NewLine + exception.Message, "Error", MessageBoxButtons.OK, null)
        {
        }
    }
}
