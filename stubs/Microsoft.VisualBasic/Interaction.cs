// Stand-in for Microsoft.VisualBasic's Interaction.InputBox, which Debian's Mono does not ship:
// a small WinForms dialog with a prompt, a text box and OK/Cancel; Cancel returns "".
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
    public static class Interaction
    {
        public static string InputBox(string Prompt, string Title = "", string DefaultResponse = "", int XPos = -1, int YPos = -1)
        {
            // Title is used as it stands, so an empty one leaves the title bar blank here;
            // Microsoft.VisualBasic's InputBox shows the application name instead.
            using (var form = new Form { Text = Title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(360, 120) })
            {
                var label = new Label { Text = Prompt, Location = new Point(10, 10), Size = new Size(340, 40) };
                var textBox = new TextBox { Text = DefaultResponse, Location = new Point(10, 55), Width = 340 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 85) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 85) };
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (XPos >= 0 && YPos >= 0)
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Location = new Point(XPos, YPos);
                }
                else
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                }
                return form.ShowDialog() == DialogResult.OK ? textBox.Text : "";
            }
        }
    }
}
