// The host's window: the add-in's ribbon tab as one row of buttons (label and image). A click raises the ribbon
// button's Click; a new label or image, set on whichever thread, shows at once. Closing shuts the add-in down.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace DraviBexHost
{
    public sealed class HostWindow : Form
    {
        private readonly string dataFile;
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private AddInHost host;

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: DraviBexHost.exe <Outlook data file>");
                return 2;
            }
            // As the VSTO runtime does in Outlook: an exception from the add-in's work on this thread doesn't end the host.
            Application.ThreadException += (sender, e) => Console.Error.WriteLine(e.Exception.Message);
            Application.Run(new HostWindow(args[0]));
            return 0;
        }

        private HostWindow(string dataFile)
        {
            this.dataFile = dataFile;
            ClientSize = new Size(5 * 126 + 6, 96);
            Controls.Add(panel);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            host = new AddInHost(dataFile);
            foreach (RibbonTab tab in host.Tabs)
            {
                Text = tab.Label;
                foreach (RibbonButton ribbonButton in tab.Groups.SelectMany(group => group.Items).OfType<RibbonButton>())
                {
                    panel.Controls.Add(CreateButton(ribbonButton));
                }
            }
        }

        private Button CreateButton(RibbonButton ribbonButton)
        {
            Button button = new Button { Size = new Size(120, 84), TextImageRelation = TextImageRelation.ImageAboveText };
            Show(button, ribbonButton);
            button.Click += (sender, e) => ribbonButton.PerformClick();
            ribbonButton.PropertyChanged += (sender, e) =>
            {
                if (!IsDisposed)
                {
                    BeginInvoke((Action)(() => Show(button, ribbonButton)));
                }
            };
            return button;
        }

        private static void Show(Button button, RibbonButton ribbonButton)
        {
            button.Text = ribbonButton.Label;
            button.Image = ribbonButton.ShowImage ? ribbonButton.Image : null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            host?.Shutdown();
            base.OnFormClosed(e);
        }
    }
}
