using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Reaches the controls and handlers of the program's forms, as a user's clicks would.
    /// </summary>
    internal static class Ui
    {
        internal static readonly ResourceManager Messages = new ResourceManager("TrayApplication.Resources.MessageStrings", typeof(TrayApplication.FormWork).Assembly);

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Runs the action on the modal dialog of type T (or of the named type) as soon as it is shown.
        /// </summary>
        internal static void WhenShown<T>(Action<T> action, string typeName = null) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                if (form != null)
                {
                    timer.Stop();
                    action(form);
                }
            };
            timer.Start();
        }
    }

    /// <summary>
    /// The shell stand-ins of stubs/ (robocopy, the open handler), copied beside the tests.
    /// </summary>
    internal static class Stubs
    {
        internal static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(Stubs).Assembly.Location), "stubs-bin");

        internal static void OnPath()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(Folder))
            {
                System.Diagnostics.Process.Start("chmod", "+x " + Folder + "/xdg-open " + Folder + "/robocopy.exe " + Folder + "/rsync.exe").WaitForExit();
                Environment.SetEnvironmentVariable("PATH", Folder + Path.PathSeparator + path);
            }
        }
    }
}
