/*
 * Presents a fixed dialog that gathers output names and folders, a template folder and template,
 * and an executable folder, prefilled from the active CAD document and from stored settings. The
 * constructor reads the active document's path and units, lists *.vcproject files from the
 * template folder into the combo box, and asks a first VericutData writer for the default template
 * name. The browse handlers only change box texts. cmdOk_Click validates those texts, shows a wait
 * form, builds a second writer and calls its write methods in a fixed order. It then saves the
 * settings, optionally starts vericut.bat on the new project, and closes.
 */
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using System.Drawing;
using System;


namespace vericut.csproj
{
    
    /// <summary>
    /// Apart from the controls' own values, the two string fields below are the state shared
    /// between the constructor and the click handlers.
    /// </summary>
    public class VericutUI : Form
    {
        /// <summary>
        /// Holds the folder part of the active document's path after the constructor's split, and
        /// is the start folder of the G-code save dialog. It stays null when the constructor finds
        /// no saved active document. cmdOk_Click keeps its old value as the CAM output folder
        /// before replacing it with the output-path box text.
        /// </summary>
        private string outputFilePath;
        /// <summary>
        /// Holds the file-name part from the same split, and the constructor builds the default
        /// G-code path from it. For example, C:\jobs and bracket give C:\jobs\bracket.mcd.
        /// cmdOk_Click replaces it with the file-name box text.
        /// </summary>
        private string outputFileName;
        private System.ComponentModel.IContainer components;
        private GroupBox frmSetup;
        private Button cmdGcodeFile;
        private TextBox txtGcodeFile;
        private Label lblGCodeFile;
        private Button cmdBrowseVericut;
        private Button btnbrowseOutput;
        private TextBox txtVericutTmpl;
        private Label lblVericutTmpl;
        private TextBox txtOutputPath;
        private Label lblOutputPath;
        private TextBox txtFileName;
        private Label lblOutputFile;
        private GroupBox fromOutputOptions;
        private CheckBox chkRunVericut;
        private Button cmdVericutPath;
        private TextBox txtVericutPath;
        private Label lblVericutPath;
        private Button cmdOk;
        private Button cmdCancel;
        private ComboBox comboTemplate;
        private Label lblTemplate;
        private CheckBox checkController;
        private CheckBox checkMachine;
        private Label labelCompatible;
        private Label labelVersion;
        private GroupBox groupBox1;

        public VericutUI()
        {
            InitializeComponent();
            // SolidWorksMacro.swA is read here, not passed in. When it is null, when there is no
            // active document, or when the document has an empty path, the form opens with every
            // box at its designer default.
            SldWorks g_SldWorks = SolidWorksMacro.swA;

            if (g_SldWorks != null)
            {

                ModelDoc2 swModel = g_SldWorks.IActiveDoc2;


                if (swModel != null)
                {

                    outputFilePath = swModel.GetPathName();
                    if (outputFilePath != "")
                    {
                        // Both fields go in by ref and may be rewritten in place; the code that
                        // follows treats the first as a folder and the second as a bare name.
                        utilFunctions.seperatePathAndFile(ref outputFilePath, ref outputFileName);
                        txtOutputPath.Text = outputFilePath;
                        txtFileName.Text = outputFileName;

                        string tmplPath;
                        string vericutPath;
                        string runVericut;
                        utilFunctions.getVericutAppValues(out tmplPath, out vericutPath, out runVericut);
                        // A stored template folder is used only if it still exists. Otherwise the
                        // code falls back to a Template folder under the parent of the assembly's
                        // folder, worked out by GetParentDirectory.
                        if (tmplPath.Length > 0 && System.IO.Directory.Exists(tmplPath))
                        {
                            txtVericutTmpl.Text = tmplPath;
                        }
                        else
                        {
                            // CodeBase is a file URI, so it goes through Uri.LocalPath to get a
                            // plain path before the directory walk.
                            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                            string BasePath = new System.Uri(codeBase).LocalPath;
                            txtVericutTmpl.Text = GetParentDirectory(BasePath) + "\\Template";
                       }
                        txtVericutPath.Text = vericutPath;
                        // String equality is case-sensitive, so only the exact text "true" checks
                        // the box; "True", empty or any other value clears it.
                        if (runVericut == "true")
                        {
                            chkRunVericut.Checked = true;
                        }
                        else
                        {
                            chkRunVericut.Checked = false;
                        }
                        txtGcodeFile.Text = outputFilePath + "\\" + outputFileName + ".mcd";

                        // with vericut tmpl library set, bring over the template file names.
  	                    if (txtVericutTmpl.Text.Length > 0 && System.IO.Directory.Exists(txtVericutTmpl.Text) == true)
	                    {
 		                    // Only file names without folders go into the list, so a selection
 		                    // names a file inside the folder shown in the template box. The else
 		                    // branch clears a fallback folder that does not exist, which leaves
 		                    // the template box empty, and cmdOk_Click later rejects an empty box.
 		                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(txtVericutTmpl.Text);
                            System.IO.FileInfo[] files = dir.GetFiles("*.vcproject");
                            int i=0;
                            comboTemplate.Items.Clear();
                            while(files.Length > i)
		                    {
                                comboTemplate.Items.Add(files[i].Name);
			                    i++;
		                    }
	                    }
	                    else
		                    txtVericutTmpl.Text = "";

                        // LengthUnit is cast straight to the CAM library's unit enum, so the
                        // writer gets correct units only while both numberings match.
                        CAMWORKSLib.CWLengthUnits_e lengthUnits;
                        lengthUnits = (CAMWORKSLib.CWLengthUnits_e)swModel.LengthUnit;
                        // Only this writer's template name is used here, and it overwrites the
                        // combo text even if it is not one of the listed files.
                        VericutData writer = new VericutData(outputFilePath, outputFilePath, outputFileName, txtGcodeFile.Text, txtVericutTmpl.Text, txtVericutPath.Text, lengthUnits);

                        writer.Initialise();
                        string templateName = writer.GetTemlateFileName();
                        comboTemplate.Text = templateName;
                    }
                }
            }
        }
        /// <summary>
        /// Together with the designer's CancelButton setting, both Escape and the Cancel button end
        /// the dialog without writing anything.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only replaces the G-code box text; nothing is written until OK. The dialog starts in the
        /// document folder held in outputFilePath.
        /// </summary>
        private void cmdGcodeFile_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.InitialDirectory = outputFilePath;
            saveFileDlg.Filter = "GCode file (*.mcd)|*.mcd";
            saveFileDlg.FilterIndex = 1;

            if (saveFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtGcodeFile.Text = saveFileDlg.FileName;
            }
        }

        /// <summary>
        /// Starts the picker at the current box text, and cancelling keeps the old text.
        /// </summary>
        private void btnbrowseOutput_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.SelectedPath = txtOutputPath.Text;

            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtOutputPath.Text = folderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Unlike the other pickers, this one refreshes the template list even when the dialog is
        /// cancelled, rereading the *.vcproject files from the folder currently in the box.
        /// </summary>
        private void cmdBrowseVericut_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.SelectedPath = txtVericutTmpl.Text;

            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtVericutTmpl.Text = folderDlg.SelectedPath;
            }

            // with vericut tmpl library set, bring over the template file names.
	        if (txtVericutTmpl.Text.Length > 0 && System.IO.Directory.Exists(txtVericutTmpl.Text) == true)
	        {
		        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(txtVericutTmpl.Text);
	            System.IO.FileInfo[] files = dir.GetFiles("*.vcproject");
                int i=0;
                comboTemplate.Items.Clear();
                while(files.Length > i)
		        {
                    comboTemplate.Items.Add(files[i].Name);
			        i++;
		        }
	        }
        }

        /// <summary>
        /// Starts at Program Files when no path is set yet. The box is disabled, so this picker is
        /// the only way for the user to change it.
        /// </summary>
        private void cmdVericutPath_Click(object sender, System.EventArgs e)
        {

            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (txtVericutPath.Text.Length > 0)
            {
                folderDlg.SelectedPath = txtVericutPath.Text;
            }
            else
            {
                folderDlg.SelectedPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }

            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtVericutPath.Text = folderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// The file checks and the G-code folder check run before the wait form appears; the
        /// required-box check runs after it. Each failure shows an error and returns with the
        /// dialog still open so the input can be corrected.
        /// </summary>
        private void cmdOk_Click(object sender, System.EventArgs e)
        {
            // Now checking for Vericut installation and tmpl folder
            string strVericutBat = txtVericutPath.Text + "\\vericut.bat";
            string strVericutTmpl = txtVericutTmpl.Text + "\\VCController.ini";


            // A failed check on vericut.bat blocks only when Run Vericut is checked, while the
            // check on the template's VCController.ini applies on every run.
            if (!utilFunctions.VerifyVericutFiles(strVericutBat) && chkRunVericut.Checked)
            {
                utilFunctions.ShowError("Vericut Installation not found at the specified location. Please check and try again");
                return;
            }
            if (!utilFunctions.VerifyVericutFiles(strVericutTmpl))
            {
                utilFunctions.ShowError("Vericut Template not found at the specified location. Please check and try again");
                return;
            }


            // The G-code file itself need not exist yet; only its folder is checked, so
            // D:\nc\part.mcd needs D:\nc.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(txtGcodeFile.Text);
            string gCodeFileOutputPath = fileInfo.DirectoryName;
            if (!System.IO.Directory.Exists(gCodeFileOutputPath))
            {
                utilFunctions.ShowError("GCode file path is incorrect. Please check and try again");
                return;
            }
            PleaseWaitForm waitForm = new PleaseWaitForm();
            waitForm.StartPosition = FormStartPosition.Manual;
            // Centres the wait form on this dialog. With this form at X 100 and Width 430 and a
            // wait form 230 wide, X becomes 100 + (430 - 230) / 2 = 200.
            waitForm.Location = new Point(Location.X + (Width - waitForm.Width) / 2, Location.Y + (Height - waitForm.Height) / 2);
            waitForm.Show(this);

            SldWorks g_SldWorks = SolidWorksMacro.swA;
            if (g_SldWorks != null)
            {

                ModelDoc2 swModel = g_SldWorks.IActiveDoc2;

                if (swModel != null)
                {

                    string CAMOutputPath;
                    bool bRes;
                    CAMWORKSLib.CWLengthUnits_e lengthUnits;
                    VericutData writer;
                    ModelDocExtension ext;
                    MathTransform swXform;
                    object rotMat;
                    object Origin;
                    object Scale;
                    object NumRows;
                    double Determinant;

                    if (txtOutputPath.Text == "" || txtFileName.Text == "" || txtVericutTmpl.Text == "")
                    {
                        waitForm.Close();
                        utilFunctions.ShowError("Enter Output file name/path and Vericut template path");
                        return;
                    }

                    // The previous value, the document folder set in the constructor, is kept as
                    // the CAM output folder before the fields take the user's path and name; the
                    // writer receives both.
                    CAMOutputPath = outputFilePath;
                    outputFilePath = txtOutputPath.Text;
                    outputFileName = txtFileName.Text;
                  

                    lengthUnits = (CAMWORKSLib.CWLengthUnits_e)swModel.LengthUnit;
                    writer = new VericutData(CAMOutputPath, outputFilePath, outputFileName, txtGcodeFile.Text, txtVericutTmpl.Text, txtVericutPath.Text, lengthUnits);
                    // Initialise runs before the checkbox and template properties are set, so
                    // these user choices override anything it may set for them.
                    writer.Initialise();
                    writer.ControllerDefined = checkController.Checked;
                    writer.MachineDefined = checkMachine.Checked;
                    writer.TemplateFileName = comboTemplate.Text;
                    

                    ext = swModel.Extension;
                    // If the writer's coordinate system name matches none in the document, swXform
                    // stays null, and that null is what writeVcprojectFile receives.
                    swXform = ext.GetCoordinateSystemTransformByName(writer.STRCoordinateSystemName);
                    if (swXform != null)
                    {
                        // get all WCS scale params. set the defaults.
                        rotMat =new object();
                        Origin = new object();
                        Scale = new object();
                        NumRows = new object();
                        Determinant = 0;
                        swXform.GetData(ref rotMat, ref Origin, ref Scale, ref NumRows, ref Determinant);
                    }

                    // The write steps keep this order: controller check, tools, G-code, stock STL,
                    // part STL, fixture STL, project file. Failures at the controller, tool, stock
                    // or part step close the wait form and stop the sequence, leaving earlier
                    // steps' output as it is.
                    if (writer.VerifyControllerFile() == false)
                    {
                        waitForm.Close();
                        utilFunctions.ShowError("Invalid/No Controller file selected. please select the file and try again");
                        return;
                    }

                    bRes = writer.writeTools();
                    if (bRes == false)
                    {
                        waitForm.Close();
                        utilFunctions.ShowError("Can not generate tool information file");
                        return;
                    }

                    writer.writeGCodeFile(txtGcodeFile.Text);


                    bRes = writer.writeSTLForStock(writer.STRCoordinateSystemName);
                    if (bRes == false)
                    {
                        waitForm.Close();
                        utilFunctions.ShowError("Can not generate STL for stock");
                        return;
                    }


                    bRes = writer.writeSTLForPart(writer.STRCoordinateSystemName);
                    if (bRes == false)
                    {
                        waitForm.Close();
                        utilFunctions.ShowError("Can not generate STL for part");
                        return;
                    }


                    bRes = writer.writeSTLForFixture(writer.STRCoordinateSystemName);
                    

                    writer.writeVcprojectFile(txtVericutTmpl.Text,swXform);


                    // Settings are stored only after the earlier steps succeed, so a run that
                    // stops early keeps the previously stored folders for the next constructor
                    // read.
                    utilFunctions.setVericutAppValues(txtVericutTmpl.Text, txtVericutPath.Text, chkRunVericut.Checked);

                    if (chkRunVericut.Checked)
                    {
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.EnableRaisingEvents=false;
                        p.StartInfo.FileName = txtVericutPath.Text +"\\vericut.bat";
                        // The project path is wrapped in quotes so folders with spaces reach the
                        // batch file as one argument, as in "D:\my jobs\part1.vcproject". The
                        // process is started and not waited on.
                        p.StartInfo.Arguments = "\"" + txtOutputPath.Text + "\\" + txtFileName.Text + ".vcproject"+"\"";
                        p.Start();
                    }
                    Close();

                }
            }

            // Every path that gets here closes the wait form, also where no CAD application or
            // active document was found.
            waitForm.Close();
        }

        /// <summary>
        /// Searches every folder under the parent of the assembly's folder for *.chm files and
        /// opens the first one found at the fixed topic id. When no help file is found, nothing
        /// happens.
        /// </summary>
        private void Help_Click(object sender, System.EventArgs e)
        {
            // find the help file.
            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            string BasePath = new System.Uri(codeBase).LocalPath;
            string ParentPath = GetParentDirectory(BasePath);

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(ParentPath);
            System.IO.FileInfo[] files = dir.GetFiles("*.chm", System.IO.SearchOption.AllDirectories);
            string topicID = "31001"; // map number to topic from chm project!
            if (files.Length > 0)
            {
                // open on topic id
                Help.ShowHelp(null, files[0].FullName, HelpNavigator.TopicId, topicID);
            }
        }

        /// <summary>
        /// Returns the folder two levels above a file path. For C:\app\bin\addin.dll,
        /// GetDirectoryName gives C:\app\bin, and cutting at the last separator gives C:\app.
        /// </summary>
        private string GetParentDirectory(string csFilePath)
        {
            // get the current path
            string sParent;
            sParent = System.IO.Path.GetDirectoryName(csFilePath);
            if (sParent.Length > 0)
            {
                int i = sParent.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                sParent = sParent.Substring(0, i); // get the parent folder
            }
            return sParent;
        }

        /// <summary>
        /// Sends F1 on the form to the same help lookup as the Help button.
        /// </summary>
        private void VericutUI_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help_Click(sender, hlpevent);
        }

        /// <summary>
        /// Disposes designer-owned components only on explicit disposal, then lets Form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The Help button is a local, so it is reached only through its
        /// click handler. Run Vericut starts checked, and the template and executable path boxes
        /// start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            frmSetup = new GroupBox();
            checkController = new CheckBox();
            checkMachine = new CheckBox();
            comboTemplate = new ComboBox();
            lblTemplate = new Label();
            cmdGcodeFile = new Button();
            txtGcodeFile = new TextBox();
            lblGCodeFile = new Label();
            cmdBrowseVericut = new Button();
            btnbrowseOutput = new Button();
            txtVericutTmpl = new TextBox();
            lblVericutTmpl = new Label();
            txtOutputPath = new TextBox();
            lblOutputPath = new Label();
            txtFileName = new TextBox();
            lblOutputFile = new Label();
            fromOutputOptions = new GroupBox();
            cmdVericutPath = new Button();
            txtVericutPath = new TextBox();
            lblVericutPath = new Label();
            chkRunVericut = new CheckBox();
            cmdOk = new Button();
            cmdCancel = new Button();
            labelCompatible = new Label();
            labelVersion = new Label();
            groupBox1 = new GroupBox();
            Button cmdHelp = new Button();
            frmSetup.SuspendLayout();
            fromOutputOptions.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // cmdHelp
            // 
            cmdHelp.Location = new Point(309, 485);
            cmdHelp.Name = "cmdHelp";
            cmdHelp.Size = new Size(71, 22);
            cmdHelp.TabIndex = 5;
            cmdHelp.Text = "Help";
            cmdHelp.UseVisualStyleBackColor = true;
            cmdHelp.Click += new EventHandler(Help_Click);
            // 
            // frmSetup
            // 
            frmSetup.Controls.Add(checkController);
            frmSetup.Controls.Add(checkMachine);
            frmSetup.Controls.Add(comboTemplate);
            frmSetup.Controls.Add(lblTemplate);
            frmSetup.Controls.Add(cmdGcodeFile);
            frmSetup.Controls.Add(txtGcodeFile);
            frmSetup.Controls.Add(lblGCodeFile);
            frmSetup.Controls.Add(cmdBrowseVericut);
            frmSetup.Controls.Add(btnbrowseOutput);
            frmSetup.Controls.Add(txtVericutTmpl);
            frmSetup.Controls.Add(lblVericutTmpl);
            frmSetup.Controls.Add(txtOutputPath);
            frmSetup.Controls.Add(lblOutputPath);
            frmSetup.Controls.Add(txtFileName);
            frmSetup.Controls.Add(lblOutputFile);
            frmSetup.Location = new Point(11, 8);
            frmSetup.Name = "frmSetup";
            frmSetup.Size = new Size(384, 332);
            frmSetup.TabIndex = 0;
            frmSetup.TabStop = false;
            frmSetup.Text = "Setup";
            // 
            // checkController
            // 
            checkController.AutoSize = true;
            checkController.Location = new Point(21, 237);
            checkController.Name = "checkController";
            checkController.Size = new Size(263, 17);
            checkController.TabIndex = 7;
            checkController.Text = "Selected template has a Vericut controller defined.";
            checkController.UseVisualStyleBackColor = true;
            // 
            // checkMachine
            // 
            checkMachine.AutoSize = true;
            checkMachine.Location = new Point(21, 214);
            checkMachine.Name = "checkMachine";
            checkMachine.Size = new Size(261, 17);
            checkMachine.TabIndex = 6;
            checkMachine.Text = "Selected template has a Vericut Machine defined.";
            checkMachine.UseVisualStyleBackColor = true;
            // 
            // comboTemplate
            // 
            comboTemplate.FormattingEnabled = true;
            comboTemplate.Location = new Point(156, 176);
            comboTemplate.Name = "comboTemplate";
            comboTemplate.Size = new Size(178, 21);
            comboTemplate.TabIndex = 5;
            // 
            // lblTemplate
            // 
            lblTemplate.AutoSize = true;
            lblTemplate.Location = new Point(82, 179);
            lblTemplate.Name = "lblTemplate";
            lblTemplate.Size = new Size(60, 13);
            lblTemplate.TabIndex = 13;
            lblTemplate.Text = "Template  :";
            // 
            // cmdGcodeFile
            // 
            cmdGcodeFile.Location = new Point(344, 288);
            cmdGcodeFile.Name = "cmdGcodeFile";
            cmdGcodeFile.Size = new Size(28, 20);
            cmdGcodeFile.TabIndex = 9;
            cmdGcodeFile.Text = "...";
            cmdGcodeFile.UseVisualStyleBackColor = true;
            cmdGcodeFile.Click += new EventHandler(cmdGcodeFile_Click);
            // 
            // txtGcodeFile
            // 
            txtGcodeFile.Location = new Point(21, 288);
            txtGcodeFile.Name = "txtGcodeFile";
            txtGcodeFile.Size = new Size(313, 20);
            txtGcodeFile.TabIndex = 8;
            // 
            // lblGCodeFile
            // 
            lblGCodeFile.AutoSize = true;
            lblGCodeFile.Location = new Point(18, 267);
            lblGCodeFile.Name = "lblGCodeFile";
            lblGCodeFile.Size = new Size(65, 13);
            lblGCodeFile.TabIndex = 10;
            lblGCodeFile.Text = "G-Code file :";
            // 
            // cmdBrowseVericut
            // 
            cmdBrowseVericut.Location = new Point(344, 146);
            cmdBrowseVericut.Name = "cmdBrowseVericut";
            cmdBrowseVericut.Size = new Size(28, 20);
            cmdBrowseVericut.TabIndex = 4;
            cmdBrowseVericut.Text = "...";
            cmdBrowseVericut.UseVisualStyleBackColor = true;
            cmdBrowseVericut.Click += new EventHandler(cmdBrowseVericut_Click);
            // 
            // btnbrowseOutput
            // 
            btnbrowseOutput.Location = new Point(344, 92);
            btnbrowseOutput.Name = "btnbrowseOutput";
            btnbrowseOutput.Size = new Size(28, 20);
            btnbrowseOutput.TabIndex = 2;
            btnbrowseOutput.Text = "...";
            btnbrowseOutput.UseVisualStyleBackColor = true;
            btnbrowseOutput.Click += new EventHandler(btnbrowseOutput_Click);
            // 
            // txtVericutTmpl
            // 
            txtVericutTmpl.Enabled = false;
            txtVericutTmpl.Location = new Point(21, 146);
            txtVericutTmpl.Name = "txtVericutTmpl";
            txtVericutTmpl.Size = new Size(313, 20);
            txtVericutTmpl.TabIndex = 3;
            // 
            // lblVericutTmpl
            // 
            lblVericutTmpl.AutoSize = true;
            lblVericutTmpl.Location = new Point(18, 130);
            lblVericutTmpl.Name = "lblVericutTmpl";
            lblVericutTmpl.Size = new Size(124, 13);
            lblVericutTmpl.TabIndex = 4;
            lblVericutTmpl.Text = "Vericut project template :";
            // 
            // txtOutputPath
            // 
            txtOutputPath.Location = new Point(21, 92);
            txtOutputPath.Name = "txtOutputPath";
            txtOutputPath.Size = new Size(313, 20);
            txtOutputPath.TabIndex = 1;
            // 
            // lblOutputPath
            // 
            lblOutputPath.AutoSize = true;
            lblOutputPath.Location = new Point(18, 76);
            lblOutputPath.Name = "lblOutputPath";
            lblOutputPath.Size = new Size(69, 13);
            lblOutputPath.TabIndex = 2;
            lblOutputPath.Text = "Output path :";
            // 
            // txtFileName
            // 
            txtFileName.Location = new Point(21, 41);
            txtFileName.Name = "txtFileName";
            txtFileName.Size = new Size(313, 20);
            txtFileName.TabIndex = 0;
            // 
            // lblOutputFile
            // 
            lblOutputFile.AllowDrop = true;
            lblOutputFile.AutoSize = true;
            lblOutputFile.Location = new Point(18, 25);
            lblOutputFile.Name = "lblOutputFile";
            lblOutputFile.Size = new Size(95, 13);
            lblOutputFile.TabIndex = 0;
            lblOutputFile.Text = "Output files name :";
            // 
            // fromOutputOptions
            // 
            fromOutputOptions.Controls.Add(cmdVericutPath);
            fromOutputOptions.Controls.Add(txtVericutPath);
            fromOutputOptions.Controls.Add(lblVericutPath);
            fromOutputOptions.Controls.Add(chkRunVericut);
            fromOutputOptions.Location = new Point(15, 355);
            fromOutputOptions.Name = "fromOutputOptions";
            fromOutputOptions.Size = new Size(379, 113);
            fromOutputOptions.TabIndex = 2;
            fromOutputOptions.TabStop = false;
            fromOutputOptions.Text = "Output options";
            // 
            // cmdVericutPath
            // 
            cmdVericutPath.Location = new Point(340, 78);
            cmdVericutPath.Name = "cmdVericutPath";
            cmdVericutPath.Size = new Size(27, 19);
            cmdVericutPath.TabIndex = 3;
            cmdVericutPath.Text = "...";
            cmdVericutPath.UseVisualStyleBackColor = true;
            cmdVericutPath.Click += new EventHandler(cmdVericutPath_Click);
            // 
            // txtVericutPath
            // 
            txtVericutPath.Enabled = false;
            txtVericutPath.Location = new Point(17, 78);
            txtVericutPath.Name = "txtVericutPath";
            txtVericutPath.Size = new Size(313, 20);
            txtVericutPath.TabIndex = 2;
            // 
            // lblVericutPath
            // 
            lblVericutPath.AutoSize = true;
            lblVericutPath.Location = new Point(15, 59);
            lblVericutPath.Name = "lblVericutPath";
            lblVericutPath.Size = new Size(70, 13);
            lblVericutPath.TabIndex = 1;
            lblVericutPath.Text = "Vericut path :";
            // 
            // chkRunVericut
            // 
            chkRunVericut.AutoSize = true;
            chkRunVericut.Checked = true;
            chkRunVericut.CheckState = CheckState.Checked;
            chkRunVericut.Location = new Point(17, 29);
            chkRunVericut.Name = "chkRunVericut";
            chkRunVericut.Size = new Size(82, 17);
            chkRunVericut.TabIndex = 0;
            chkRunVericut.Text = "Run Vericut";
            chkRunVericut.UseVisualStyleBackColor = true;
            // 
            // cmdOk
            // 
            cmdOk.Location = new Point(149, 485);
            cmdOk.Name = "cmdOk";
            cmdOk.Size = new Size(71, 22);
            cmdOk.TabIndex = 3;
            cmdOk.Text = "OK";
            cmdOk.UseVisualStyleBackColor = true;
            cmdOk.Click += new EventHandler(cmdOk_Click);
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdCancel.Location = new Point(229, 485);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(71, 22);
            cmdCancel.TabIndex = 4;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += new EventHandler(cmdCancel_Click);
            // 
            // labelCompatible
            // 
            labelCompatible.AutoSize = true;
            labelCompatible.Font = new Font("Microsoft Sans Serif", 6.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            labelCompatible.Location = new Point(12, 536);
            labelCompatible.Name = "labelCompatible";
            labelCompatible.Size = new Size(208, 12);
            labelCompatible.TabIndex = 6;
            labelCompatible.Text = "Compatible with : CAMWorks 2013 SP1 onwards";
            // 
            // labelVersion
            // 
            labelVersion.AutoSize = true;
            labelVersion.Font = new Font("Microsoft Sans Serif", 6.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            labelVersion.Location = new Point(12, 517);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(209, 12);
            labelVersion.TabIndex = 7;
            labelVersion.Text = "CAMWorks-Vericut interface version : 2013.0227";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(labelVersion);
            groupBox1.Controls.Add(labelCompatible);
            groupBox1.Controls.Add(cmdHelp);
            groupBox1.Controls.Add(cmdCancel);
            groupBox1.Controls.Add(cmdOk);
            groupBox1.Controls.Add(fromOutputOptions);
            groupBox1.Controls.Add(frmSetup);
            groupBox1.Location = new Point(6, 0);
            groupBox1.Margin = new Padding(2);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(404, 555);
            groupBox1.TabIndex = 8;
            groupBox1.TabStop = false;
            // 
            // VericutUI
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cmdCancel;
            ClientSize = new Size(414, 559);
            Controls.Add(groupBox1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "VericutUI";
            Text = "CAMWorks to Vericut Interface";
            HelpRequested += new HelpEventHandler(VericutUI_HelpRequested);
            frmSetup.ResumeLayout(false);
            frmSetup.PerformLayout();
            fromOutputOptions.ResumeLayout(false);
            fromOutputOptions.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
