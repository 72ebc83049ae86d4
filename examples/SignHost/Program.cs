using PdfiumViewer;
using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace SignHost
{
    /// <summary>
    /// Does the container's part for SignControl (a web page in IE on Windows): a window with the control,
    /// its properties set, and the PDF on the command line opened.
    /// Usage: SignHost.exe [file.pdf] [Password=...] [ServerUrl=... KeySN=... AdminAccount=... IsKeySign=... IsUseKeySign=... KeyType=...]
    /// </summary>
    public static class Program
    {
        private static readonly string[] Properties = { "ServerUrl", "KeySN", "AdminAccount", "IsKeySign", "IsUseKeySign", "KeyType" };

        public static Form CreateHost(string[] args)
        {
            Form form = new Form { Text = "SignHost", Width = 1100, Height = 800 };
            SignControl control = new SignControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            foreach (string name in Properties)
            {
                string value = Argument(args, name) ?? ConfigurationManager.AppSettings[name];
                if (!string.IsNullOrEmpty(value))
                {
                    var property = typeof(SignControl).GetProperty(name);
                    property.SetValue(control, Convert.ChangeType(value, property.PropertyType));
                }
            }
            string file = args.FirstOrDefault(a => !a.Contains("="));
            if (file != null)
            {
                form.Shown += (s, e) => control.OpenFile(file, Argument(args, "Password") ?? "");
            }
            return form;
        }

        private static string Argument(string[] args, string name)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase));
            return arg == null ? null : arg.Substring(name.Length + 1);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(CreateHost(args));
        }
    }
}
