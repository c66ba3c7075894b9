using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SolidWorks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace vericut.tests
{
    /// <summary>
    /// Starts the macro through the host stand-in, as a user does, and plays the user: the setup
    /// dialog goes to the test's handler, message boxes are read and closed, and a dialog that the
    /// handler left open is closed on a later tick.
    /// </summary>
    internal sealed class MacroRun
    {
        public static readonly string Root = FindRoot();
        public readonly List<string> Messages = new List<string>();
        public bool DialogOpened, DialogLeftOpen;

        public static MacroRun Start(string partPath, Action<Form> onDialog, bool camAddIn = true, string buildDate = "2013/58")
        {
            MacroRun run = new MacroRun();
            FieldInfo messageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            Form dialog = null;
            bool handling = false;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form.GetType() == messageText.DeclaringType)
                        {
                            run.Messages.Add((string)messageText.GetValue(form));
                            form.Close();
                        }
                        else if (form.Name == "VericutUI" && dialog == null)
                        {
                            dialog = form;
                            run.DialogOpened = true;
                            handling = true;
                            // after this tick, so that the timer ticks in the dialogs that the handler opens
                            form.BeginInvoke((MethodInvoker)delegate
                            {
                                onDialog(form);
                                handling = false;
                            });
                        }
                        else if (form == dialog && !handling && form.Visible && !run.DialogLeftOpen)
                        {
                            run.DialogLeftOpen = true;
                            form.Close();
                        }
                    }
                };
                timer.Start();
                MacroHost.Run(Path.Combine(Root, "bin", "vericut.dll"), partPath, camAddIn, buildDate);
            }
            return run;
        }

        /// <summary>A copy of a sample part in a folder of its own, where the export writes by default.</summary>
        public static string CopySample(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "vericut-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string part = Path.Combine(folder, name);
            File.Copy(Path.Combine(Root, "stubs", "samples", name), part);
            return part;
        }

        public static void ForgetSettings()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Ralbeto", false);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        private static string FindRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "vericut.csproj")))
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            return folder;
        }
    }
}
