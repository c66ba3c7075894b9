// Stand-in for the CAD host's part of a macro's start: swhost.exe opens the part file given on its
// command line (none: no document open), loads the built macro assembly, creates the class marked
// EntryPoint with init arguments that carry the application, and runs its startup and shutdown.
//   swhost.exe [--no-addin] [--build-date YEAR/DAY] [--macro PATH] [PART]
// --no-addin runs the host without the CAM add-in; --build-date sets the add-in's build (default
// 2013/58); --macro names the macro assembly (default: vericut.dll beside swhost.exe).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.Tools.Applications.Contract;
using SolidWorks.Interop.sldworks;

namespace SolidWorks
{
    public static class MacroHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            bool camAddIn = true;
            string buildDate = "2013/58";
            string macroPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vericut.dll");
            string partPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--no-addin")
                    camAddIn = false;
                else if (args[i] == "--build-date" && i + 1 < args.Length)
                    buildDate = args[++i];
                else if (args[i] == "--macro" && i + 1 < args.Length)
                    macroPath = args[++i];
                else
                    partPath = args[i];
            }
            Run(macroPath, partPath, camAddIn, buildDate);
            return 0;
        }

        public static void Run(string macroPath, string partPath, bool camAddIn, string camBuildDate)
        {
            SldWorks app = new SldWorks(camAddIn, camBuildDate);
            if (partPath != null)
                app.OpenPart(Path.GetFullPath(partPath));

            Assembly macro = Assembly.LoadFrom(macroPath);
            Type entryPoint = macro.GetTypes().First(t => t.IsDefined(typeof(EntryPointAttribute), false));
            OuterDispProxy proxy = (OuterDispProxy)Activator.CreateInstance(entryPoint, new InitArguments(app));
            proxy.RunStartup();
            proxy.RunShutdown();
        }
    }
}
