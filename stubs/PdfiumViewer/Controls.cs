// Stands in for the PdfiumViewer library: its tree view and password form.
using System.Drawing;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public class NativeTreeView : TreeView
    {
        public NativeTreeView()
        {
            HideSelection = false;
        }
    }

    public class PasswordForm : Form
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 32), Width = 256 };

        public PasswordForm()
        {
            Text = "文档密码";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(280, 100);
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(112, 64) };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(193, 64) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { new Label { Text = "请输入文档密码：", Location = new Point(12, 10), AutoSize = true }, _password, ok, cancel });
        }

        public string Password
        {
            get { return _password.Text; }
        }
    }
}
