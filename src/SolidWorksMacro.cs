/*
 * Entry object for a macro hosted by the SolidWorks add-in runtime. The host calls
 * FinishInitialization, which wires the Startup and Shutdown events and raises Startup. The
 * startup handler gets the SolidWorks application either from the host or, when that cast fails,
 * from the running object table entry of the parent sldworks process found through WMI, and stores
 * it in the static swApp. Main then creates the CAMWorks application object. It requires at least
 * one open document and a CAMWorks build date that passes IsVersionValid, and only then shows the
 * VericutUI dialog modally.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;

using SolidWorks.Interop.sldworks;
using CWApp = CAMWORKSLib.CWAppClass;

using System.Runtime.InteropServices.ComTypes;

namespace vericut.csproj
{
    [Microsoft.VisualStudio.Tools.Applications.Contract.EntryPointAttribute(0)]
    public sealed class SolidWorksMacro : SolidWorks.OuterDispProxy
    {

        /// <summary>
        /// Used only on the fallback path of SolidWorksMacro_Startup, to look up the SolidWorks
        /// instance registered in the running object table under a per-process name.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int CreateItemMoniker([MarshalAs(UnmanagedType.LPWStr)] string lpszDelim, [MarshalAs(UnmanagedType.LPWStr)] string lpszItem, out IMoniker ppmk);

        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        // Member Variables
        public CAMWORKSLib.ICWApp4 cwApp;

        /// <summary>
        /// Static so that the value set during startup is visible to Main and to code reading swA;
        /// it stays null if neither lookup succeeds, which Main reports as no active document.
        /// </summary>
        public static SldWorks swApp; // non editor

        public static SldWorks swA  //for the editor (do not change this)
        {
            get { return swApp; }
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SolidWorksMacro(System.AddIn.Contract.Collections.IRemoteArgumentArrayContract initArgs)
            : base(initArgs)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override string PrimaryCookie
        {
            get { return "SolidWorksAddinApplication"; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override void OnStartup()
        {
            base.OnStartup();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            // Order matters: InternalStartup must subscribe SolidWorksMacro_Startup before the
            // handler field is checked, otherwise the field is still null here and the macro body
            // never runs.
            base.FinishInitialization();
            this.InternalStartup();
            if (m_OnStartupHandler != null)
            {
                m_OnStartupHandler(this, System.EventArgs.Empty);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override void OnShutdown()
        {
            if (m_OnShutdownHandler != null)
            {
                // Subscribers get the event before the base class shuts down.
                m_OnShutdownHandler(this, System.EventArgs.Empty);
            }
            base.OnShutdown();
        }

        /// <summary>
        /// Each failed check shows an error box and returns, so the dialog opens only when the
        /// CAMWorks object was created, a document is open and the build date passes
        /// IsVersionValid.
        /// </summary>
        public void Main()
        {
            try
            {
                cwApp = new CWApp();
            }
            catch (Exception)
            {
                utilFunctions.ShowError("CAMWorks addin not available. Please install the latest version and try again");
                return;
            }

            // Do we have an open part for origin template? Without the CAD application there is none.
            if (swApp == null || swApp.GetDocumentCount() == 0)
            {
                utilFunctions.ShowError("No active document available. Please load the document and try again");
                return;
            }

            bool bRes = false;

            string strBuildDate = cwApp.GetBuildDate();
            bRes = IsVersionValid(strBuildDate);
            if (bRes == true) //if the version is proper then proceed with the UI
            {
                VericutUI dlg = new VericutUI();
                dlg.ShowDialog();
            }
            else
            {
                utilFunctions.ShowError("This macro requires CAMWORKS 2011 PR1 or above. Please install the latest version and try again");
                return;
            }


        }

        /// <summary>
        /// Expects the build date as exactly two slash-separated integers; any other part count
        /// returns false, and a non-numeric part makes Convert.ToInt32 throw. Year 2011 passes only
        /// when the second number is at least 106, later years always pass and earlier ones fail:
        /// "2011/106" and "2012/1" give true, while "2011/105" and "2010/300" give false.
        /// </summary>
        private bool IsVersionValid(string strBuildDate)
        {
            bool bRes = false;

            string[] sINWord = strBuildDate.Split('/');
            int iWordCount = sINWord.GetLength(0);

            if (iWordCount != 2) return bRes;

            int iYear = Convert.ToInt32(sINWord[0]);
            int iDay = Convert.ToInt32(sINWord[1]);

            if (iYear == 2011)
            {
                if (iDay >= 106)
                    bRes = true;
            }
            else if (iYear > 2011)
            {
                bRes = true;
            }

            return bRes;
        }

        /// <summary>
        /// There are two paths. If casting the host's SolidWorksApplication succeeds, the macro
        /// goes through RunMacro with setup and cleanup around Main. If the cast throws, swApp is
        /// found through the parent process instead, and Main runs without RunMacro, setup or
        /// cleanup.
        /// </summary>
        private void SolidWorksMacro_Startup(object sender, System.EventArgs e)
        {

            bool isSwApllicationNull = false;

            try
            {
                swApp = (SldWorks)this.SolidWorksApplication;
            }
            catch (Exception)
            {
                isSwApllicationNull = true;
            }

            if (isSwApllicationNull == false)
            {
                SolidWorks.RunMacroResult eRes = this.RunMacro();
                // Main runs only when RunMacro reports completion; exceptions from SwMacroSetup
                // and SwMacroCleanup are swallowed, so a failure there does not stop Main or the
                // return to the host.
                if (eRes == SolidWorks.RunMacroResult.RunMacroCompleted)
                {
                    try
                    {
                        this.SwMacroSetup();
                    }
                    catch (Exception)
                    {
                        ;
                    }

                    Main();
                    try
                    {
                        this.SwMacroCleanup();
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }
            }
            else
            {
                try
                {
                    /// Need to find teh parent process of the current one.
                    /// This will find the right instance of SLDWORKS in case there are multiple instances running in the system
                    Process ProccessParent;

                    // Climbs the parent chain, comparing names case-insensitively, so a macro
                    // started through intermediate processes still reaches the sldworks process
                    // above it.
                    ProccessParent = GetParentProcess(Process.GetCurrentProcess());

                    while (ProccessParent != null)
                    {
                        if (string.Compare(ProccessParent.ProcessName, "sldworks", true) == 0)
                            break;
                        else
                            ProccessParent = GetParentProcess(ProccessParent);
                    }

                    IRunningObjectTable prot;

                    IMoniker pmon;

                    // The item name joins a fixed prefix with the found process id, so only the
                    // instance that owns this process is looked up, not just any running one.
                    CreateItemMoniker(null, "SolidWorks_PID_" + ProccessParent.Id.ToString(), out pmon);

                    GetRunningObjectTable(0, out prot);

                    object obj = null;

                    prot.GetObject(pmon, out obj);

                    // If the table has no entry for that name, swApp stays as it was; Main reports
                    // no document when it is null.
                    if (obj != null)
                    { swApp = (SldWorks)obj; }
                }
                catch (Exception eX)
                {
                    throw eX;
                }

                Main();
            }
        }

        private void SolidWorksMacro_Shutdown(object sender, System.EventArgs e)
        {
        }

        private System.EventHandler m_OnStartupHandler;  // Do not make this public
        private System.EventHandler m_OnShutdownHandler; // Do not make this public
        public event System.EventHandler Startup
        {
            add
            {
                m_OnStartupHandler += value;
            }
            remove
            {
                m_OnStartupHandler -= value;
            }
        }
        public event System.EventHandler Shutdown
        {
            add
            {
                m_OnShutdownHandler += value;
            }
            remove
            {
                m_OnShutdownHandler -= value;
            }
        }

        private void InternalStartup()
        {
            Startup += new System.EventHandler(SolidWorksMacro_Startup);
            Shutdown += new System.EventHandler(SolidWorksMacro_Shutdown);
        }

        /// <summary>
        /// Queries WMI Win32_Process for the row with this process id and returns the process named
        /// by its ParentProcessId; returns null when no row is found or the id does not parse as an
        /// int.
        /// </summary>
        private Process GetParentProcess(Process childProc)
        {
            int ProcessId = childProc.Id;

            ObjectQuery query1 = new WqlObjectQuery("Select * from Win32_Process where ProcessID=" + ProcessId.ToString());
            ManagementObjectSearcher mSearcher = new ManagementObjectSearcher(query1);
            if (mSearcher == null)
                return null;

            foreach (ManagementObject item in mSearcher.Get())
            {
                int parentId = 0;

                if (int.TryParse(item.GetPropertyValue("ParentProcessId").ToString(), out parentId))
                {
                    return Process.GetProcessById(parentId);
                }
            }

            return null;
        }
    }
}
