/*
 * Turns CAMWorks machine and mill-tool objects into fixed text labels, splits a file path into
 * folder and bare name, persists three text settings under a chain of HKEY_CURRENT_USER subkeys,
 * and collects the names of SolidWorks features of one type. The machine helpers take the machine
 * as an untyped object and decide from the document type whether it may be cast at all. The
 * registry getter and setter walk the same key chain, so what setVericutAppValues writes is what
 * getVericutAppValues reads back, with vcRunCheck kept as the string "true" or "false".
 */
using System.Collections.Generic;
using System.Windows.Forms;

using CAMWORKSLib;
using SolidWorks.Interop.sldworks;
using System.IO;
using Microsoft.Win32;



namespace vericut.csproj
{
    partial class utilFunctions
    {

        #region Machine Related

        /// <summary>
        /// Only machining documents cast iMachine to ICWMachine. CutCom documents always yield
        /// "Milling" and other document types yield "None" without touching iMachine, so iMachine
        /// may be null for those. Example: a machining document whose MachType is CWTurn returns
        /// "Turning", and any value not listed returns "None".
        /// </summary>
        public static string getMachineType(object iMachine, CWDocumentTypes_e docType)
        {
            int iMachType = 0;
            if (docType == CWDocumentTypes_e.CWDocMachining)
                iMachType = ((ICWMachine)iMachine).MachType;
            else if (docType == CWDocumentTypes_e.CWDocCutCom)
                return "Milling";
            else
                return "None";

            switch (iMachType)
            {
                case (int)CWMachineTypes_e.CWMachineTypeNone:
                    return "None";
                case (int)CWMachineTypes_e.CWMill:
                    return "Milling";
                case (int)CWMachineTypes_e.CWTurn:
                    return "Turning";
                case (int)CWMachineTypes_e.CWMillTurn:
                    return "Mill_Turn";
                case (int)CWMachineTypes_e.CWWireEDM:
                    return "Wire_Edm";
                default:
                    return "None";
            }
        }

        /// <summary>
        /// CutCom documents are mapped to CWMill so they share the mill case, where the Machining
        /// check keeps the ICWMillMachine cast from running on them and returns "CWMill3Axis"
        /// directly. The CWTurn case casts without such a check; that case is reached only for
        /// machining documents, since no other document type produces CWTurn here.
        /// </summary>
        public static string getMachineName(object iMachine, CWDocumentTypes_e docType)
        {
            int iMachType = 0;
            if (docType == CWDocumentTypes_e.CWDocMachining){
                iMachType = ((ICWMachine)iMachine).MachType;}
            else if (docType == CWDocumentTypes_e.CWDocCutCom){
                iMachType =(int)CWMachineTypes_e.CWMill;}
            else{
                iMachType = 0;}

            switch (iMachType)
            {
                case (int)CWMachineTypes_e.CWMachineTypeNone:
                    return "None";
                case (int)CWMachineTypes_e.CWMill:
                    if (docType == CWDocumentTypes_e.CWDocMachining)
                    {
                        ICWMillMachine iMillMachine = (ICWMillMachine)iMachine;
                        int iMachIndexType = iMillMachine.IndexType;
                        // Mill index types other than 3-axis, 4-axis A and 5-axis give "None".
                        if (iMachIndexType == (int)CWMillMachineTypes_e.CW3Axis)
                            return "CWMill3Axis";
                        else if (iMachIndexType == (int)CWMillMachineTypes_e.CW4AxisA)
                            return "CWMill4AxisA";
                        else if (iMachIndexType == (int)CWMillMachineTypes_e.CW5Axis)
                            return "CWMill5Axis";
                        else
                            return "None";
                    }
                    else
                        return "CWMill3Axis";
                case (int)CWMachineTypes_e.CWUnknown2Machine:
                    return "None";
                case (int)CWMachineTypes_e.CWTurn:
                    ICWTurnMachine iTurnMachine = (ICWTurnMachine)iMachine;
                    // Turn machines expose their axis count as a CWMachineNoOfAxis value rather
                    // than an int; only CW2Axis and CW4Axis have labels.
                    CWMachineNoOfAxis iNoOfAxis = iTurnMachine.IndexType;
                    if (iNoOfAxis == CWMachineNoOfAxis.CW2Axis)
                        return "CWTurn2Axis";
                    else if (iNoOfAxis == CWMachineNoOfAxis.CW4Axis)
                        return "CWTurn4Axis";
                    else
                        return "None";
                case (int)CWMachineTypes_e.CWMillTurn:
                    return "CWMillTurn";
                // Unlike getMachineType, wire EDM machines fall to this default and return "None".
                default:
                    return "None";
            }
       }
        # endregion Machine Related

        #region Tool related

        /// <summary>
        /// Maps the tool's MillToolType to a label. Flat, ball and bull end tools are the only
        /// types recognized, and anything else returns "NONE".
        /// </summary>
        public static string getMillToolType(ICWMillTool iMillTool)
        {
            long iToolType = iMillTool.MillToolType;
            switch (iToolType)
            {
                case (int)CWMillToolTypes_e.CWMillFlatEnd:
                    return "Flat End";
                case (int)CWMillToolTypes_e.CWMillBallEnd:
                    return "BALL END";
                case (int)CWMillToolTypes_e.CWMillBullEnd:
                    return "BULL END";
                default:
                    return "NONE";

            }
        }

        #endregion Tools related

        /// <summary>
        /// The file name is taken from the original path before io_strPath is overwritten with its
        /// directory; reversing the order would derive the name from the folder. Example:
        /// C:\jobs\part.sldprt leaves io_strPath as C:\jobs and o_strFileName as part.
        /// </summary>
        public static void seperatePathAndFile(ref string io_strPath, ref string o_strFileName)
        {
            string strPath = System.IO.Path.GetDirectoryName(io_strPath);
            o_strFileName = System.IO.Path.GetFileNameWithoutExtension(io_strPath);
            io_strPath = strPath;

        }

        /// <summary>
        /// Any missing value comes back as an empty string, so callers get "" rather than null for
        /// unset settings.
        /// </summary>
        public static void getVericutAppValues(out string vcTmplPath, out string vcExePath, out string vcRunCheck)
        {
            string appVcTmplPath = "";
            string appVcExePath = "";
            string appVcRunCheck = "";

                // CreateSubKey opens each level or creates it when absent, so even reading builds
                // the whole key chain under HKEY_CURRENT_USER. The if is the body of this using,
                // and the nested usings dispose each key in reverse order.
                using (RegistryKey pSoftwareKey = Registry.CurrentUser.CreateSubKey("Software"))
                if (pSoftwareKey != null)
                {
                    using (RegistryKey pRalbetoKey = pSoftwareKey.CreateSubKey("Ralbeto"))
                    {
                        using (RegistryKey pCAMWorksKey = pRalbetoKey.CreateSubKey("CAMWorks"))
                        {
                            using (RegistryKey pUtilitiesKey = pCAMWorksKey.CreateSubKey("Utilities"))
                            {
                                using (RegistryKey pVericutKey = pUtilitiesKey.CreateSubKey("Vericut"))
                                {
                                    //read the location of the Vericut template file
                                    appVcTmplPath = (string)pVericutKey.GetValue("vcTmplPath", "");

                                    //read the location of the Vericut executable
                                    appVcExePath = (string)pVericutKey.GetValue("vcExePath", "");

                                    //read whether Vericut should be run after the export
                                    appVcRunCheck = (string)pVericutKey.GetValue("vcRunCheck", "");
                                }
                            }
                        }
                    }
                }

            vcTmplPath = appVcTmplPath;
            vcExePath = appVcExePath;
            vcRunCheck = appVcRunCheck;
            
        }
        /// <summary>
        /// The bool is written as the text "true" or "false", so getVericutAppValues, which reads
        /// vcRunCheck as a string, gets it back in that form; both paths are stored unchanged,
        /// empty strings included.
        /// </summary>
        public static void setVericutAppValues(string vcTmplPath,string vcExePath, bool vcRunCheck)
        {
            using (RegistryKey pSoftwareKey = Registry.CurrentUser.CreateSubKey("Software"))
            if (pSoftwareKey != null)
            {
                using (RegistryKey pRalbetoKey = pSoftwareKey.CreateSubKey("Ralbeto"))
                {
                    using (RegistryKey pCAMWorksKey = pRalbetoKey.CreateSubKey("CAMWorks"))
                    {
                        using (RegistryKey pUtilitiesKey = pCAMWorksKey.CreateSubKey("Utilities"))
                        {
                            using (RegistryKey pVericutKey = pUtilitiesKey.CreateSubKey("Vericut"))
                            {
                                //save the location of the Vericut template file and executable
                                pVericutKey.SetValue("vcTmplPath", vcTmplPath);
                                pVericutKey.SetValue("vcExePath", vcExePath);
                                if (vcRunCheck)
                                {
                                    //Run check - on
                                    pVericutKey.SetValue("vcRunCheck", "true");
                                }
                                else
                                {
                                    pVericutKey.SetValue("vcRunCheck", "false");
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the caller's list without clearing it, so repeated calls append and may add the
        /// same name twice. The loop bound comes from GetFeatureCount called with the same false
        /// argument as GetFeatures. Matching against GetTypeName is exact and case-sensitive, and
        /// names are added in the order the feature manager returns them.
        /// </summary>
        public static void getNameOfAllSWFeaturesOfType(ModelDoc2 swModel, string swFeatureType, List<string> oFeatureListName)
        {
            FeatureManager swFeatMgr = swModel.FeatureManager;
            // A null feature manager leaves the list unchanged.
            if (swFeatMgr != null)
            {
                int iFeatCount = swFeatMgr.GetFeatureCount(false);
                object[] vFeatures = new Feature[iFeatCount];
                vFeatures = (object[])swFeatMgr.GetFeatures(false);
                for (int i = 0; i < iFeatCount; i++)
                {
                    Feature swFeat = (Feature)vFeatures[i];
                    string strTypeName = swFeat.GetTypeName();
                    if (strTypeName == swFeatureType)
                    {
                        oFeatureListName.Add(swFeat.Name);
                    }
                }
            }
        }
    
    }
}
