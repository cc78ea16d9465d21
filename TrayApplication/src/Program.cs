/*
 * Starts the tray application at most once per machine, because the Global\ mutex name is shared
 * across sessions and only the process that creates the mutex runs a form. A /Support argument
 * opens the support form; anything else opens the main work form with the message-string
 * resources. A second instance only shows the already-running message.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using TrayApplication.Properties;
using TrayApplication.Support;

namespace TrayApplication
{
    internal static class Program
    {
        private static string _safeName = "Global\\CA3F6DC2-DFA7-4239-835B-46634FCAE207";

        [STAThread]
        private static void Main(string[] args)
        {
            var resourceManager = new System.Resources.ResourceManager(
                "TrayApplication.Resources.MessageStrings",
                typeof(Program).Assembly);
            //is tray application already running?
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool createdNew;

            // The mutex stays open while Application.Run blocks and is disposed when the form's
            // loop ends, so a later start can succeed.
            using (new Mutex(true, _safeName, out createdNew))
            {
                if (createdNew)
                {
                    if (Array.IndexOf(args, "/Support") >= 0)
                    {
                        Application.Run(new FormSupport());
                    }
                    else
                    {
                        Application.Run(new FormWork(resourceManager));
                    }
                }
                else
                {
                    MessageBox.Show(resourceManager.GetString(Resources.AlreadyRunning), "ALMELIA HiDrive");
                }
            }
        }
    }
}
