/*
 * Builds the files a simulator needs from the active CAM document and the CAD host's active model.
 * Initialise reads the template folder's ini into a flat map, and the callers need it first, since
 * the template name, the two defined flags and the coordinate system name stay empty until then.
 * Each write method then produces one file at OutputFile(suffix). writeSTLForFixture sets
 * fixtureWritten, which writeVcprojectFile reads to decide whether to keep the Fixture element, so
 * the fixture has to be written before the project. The project names the tool, stock and part
 * files by the same OutputFile paths without checking that they exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using CAMWORKSLib;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace vericut.csproj
{
    /// <summary>
    /// Writes what the simulator needs to replay the active model's CAM program: the tool library,
    /// the G-code, STL models of stock, part and fixture, and the project built from a template.
    /// The template folder's VCController.ini names the default template, whether it defines its
    /// controller and machine, the coordinate system that places the part, and for each CAM machine
    /// name the simulator's control and machine files, e.g.
    ///   [Template]  TemplateFile=Default.vcproject  ControllerDefined=0  MachineDefined=0  CoordinateSystem=VericutCSYS
    ///   [CWMill3Axis]  Control=fanuc_mill.ctl  Machine=mill_3axis.mch
    /// </summary>
    public class VericutData
    {
        private string camOutputPath;
        private string outputPath;
        private string outputFileName;
        /// <summary>
        /// Written as given into the project's NCProgram element; writeGCodeFile takes its own path
        /// argument instead.
        /// </summary>
        private string gCodeFile;
        private string templatePath;
        private string simulatorPath;
        /// <summary>
        /// Only inch maps to "Inch"; every other unit is written as "Millimeter" in both the tool
        /// library and the project.
        /// </summary>
        private CWLengthUnits_e lengthUnits;
        /// <summary>
        /// Created once, but every method asks it for the active document at call time, so results
        /// follow whichever document is active at that moment.
        /// </summary>
        private ICWApp4 cwApp;

        /// <summary>
        /// Keys are "section|key", e.g. "CWMill3Axis|Control"; a repeated key overwrites the
        /// earlier value, and lookups are case-sensitive.
        /// </summary>
        private Dictionary<string, string> iniValues = new Dictionary<string, string>();
        /// <summary>
        /// Kept apart from TemplateFileName, which callers may change, so GetTemlateFileName still
        /// returns the ini's value.
        /// </summary>
        private string defaultTemplateFileName = "";
        /// <summary>
        /// False until writeSTLForFixture succeeds, and set back to false by any later call that
        /// finds no fixture or fails to save.
        /// </summary>
        private bool fixtureWritten;

        public bool ControllerDefined { get; set; }
        public bool MachineDefined { get; set; }
        public string TemplateFileName { get; set; }
        public string STRCoordinateSystemName { get; private set; }

        public VericutData(string camOutputPath, string outputPath, string outputFileName, string gCodeFile, string templatePath, string simulatorPath, CWLengthUnits_e lengthUnits)
        {
            this.camOutputPath = camOutputPath;
            this.outputPath = outputPath;
            this.outputFileName = outputFileName;
            this.gCodeFile = gCodeFile;
            this.templatePath = templatePath;
            this.simulatorPath = simulatorPath;
            this.lengthUnits = lengthUnits;
            TemplateFileName = "";
            STRCoordinateSystemName = "";
            cwApp = new CWAppClass();
        }

        /// <summary>Reads VCController.ini of the template folder; without it every value stays empty.</summary>
        public void Initialise()
        {
            // Every path in this class is joined with a backslash, so templatePath is expected
            // without a trailing separator.
            string iniFile = templatePath + "\\VCController.ini";
            if (!File.Exists(iniFile))
                return;

            // Keys that come before the first header fall under the empty section, e.g.
            // "|TemplateFile", which the "Template" lookups never read.
            string section = "";
            foreach (string line in File.ReadAllLines(iniFile))
            {
                string entry = line.Trim();
                // Only the first '=' splits, so a value may contain more '='; equals > 0 skips
                // lines that have no key.
                int equals = entry.IndexOf('=');
                // The header test runs first, so a line such as "[a=b]" is treated as a section.
                if (entry.StartsWith("[") && entry.EndsWith("]"))
                    section = entry.Substring(1, entry.Length - 2).Trim();
                else if (equals > 0 && !entry.StartsWith(";"))
                    iniValues[section + "|" + entry.Substring(0, equals).Trim()] = entry.Substring(equals + 1).Trim();
            }
            defaultTemplateFileName = GetIniValue("Template", "TemplateFile");
            TemplateFileName = defaultTemplateFileName;
            // Only the exact text "1" counts as true; "true" or "yes" gives false.
            ControllerDefined = GetIniValue("Template", "ControllerDefined") == "1";
            MachineDefined = GetIniValue("Template", "MachineDefined") == "1";
            STRCoordinateSystemName = GetIniValue("Template", "CoordinateSystem");
        }

        public string GetTemlateFileName()
        {
            return defaultTemplateFileName;
        }

        /// <summary>
        /// True when the template defines its controller; else the ini must name a control file for
        /// the active CAM machine, and that file must be in the template folder.
        /// </summary>
        public bool VerifyControllerFile()
        {
            if (ControllerDefined)
                return true;
            // The section is the active machine's name, e.g. a 3-axis mill gives "CWMill3Axis";
            // with no document the name is "None".
            string controlFile = GetIniValue(GetMachineName(), "Control");
            // An absent entry gives false without touching the file system; otherwise the file
            // must exist in templatePath.
            return controlFile.Length > 0 && utilFunctions.VerifyVericutFiles(templatePath + "\\" + controlFile);
        }

        /// <summary>Writes every mill tool of the active machine's tool crib to &lt;output&gt;.tls, in the model's units.</summary>
        public bool writeTools()
        {
            ICWDoc cwDoc = cwApp.IGetActiveDoc();
            object machine = cwDoc == null ? null : cwDoc.IGetMachine();
            // getMachineType gives "None" for documents that are neither machining nor
            // cut-compensation, and for machines without a type.
            if (machine == null || utilFunctions.getMachineType(machine, cwDoc.DocType) == "None")
                return false;

            ICWToolCrib toolCrib = ((ICWMachine)machine).IGetToolCrib();
            List<ICWMillTool> tools = new List<ICWMillTool>();
            for (int i = 0; i < toolCrib.GetToolCount(); i++)
            {
                // Tools that are not mill tools fail the cast and are skipped.
                ICWMillTool tool = toolCrib.IGetToolAt(i) as ICWMillTool;
                if (tool != null)
                    tools.Add(tool);
            }
            // A crib with no mill tools writes no file and reports false.
            if (tools.Count == 0)
                return false;

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            try
            {
                // XmlWriter.Create replaces any existing file of that name.
                using (XmlWriter xml = XmlWriter.Create(OutputFile(".tls"), settings))
                {
                    xml.WriteStartElement("ToolLibrary");
                    xml.WriteAttributeString("Units", GetUnitsName());
                    foreach (ICWMillTool tool in tools)
                    {
                        xml.WriteStartElement("Tool");
                        // The invariant culture keeps '.' as the decimal mark whatever the user's
                        // locale.
                        xml.WriteAttributeString("ID", tool.ToolNumber.ToString(CultureInfo.InvariantCulture));
                        xml.WriteAttributeString("Type", utilFunctions.getMillToolType(tool));
                        xml.WriteAttributeString("Diameter", Number(tool.Diameter));
                        xml.WriteAttributeString("CornerRadius", Number(tool.CornerRadius));
                        xml.WriteAttributeString("Length", Number(tool.OverallLength));
                        xml.WriteAttributeString("FluteLength", Number(tool.FluteLength));
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>The CAM add-in's post processor writes the active document's toolpath to the file.</summary>
        public bool writeGCodeFile(string gCodeFilePath)
        {
            ICWDoc cwDoc = cwApp.IGetActiveDoc();
            // Short-circuits, so the post processor is never called without an active document.
            return cwDoc != null && cwDoc.PostProcess(gCodeFilePath);
        }

        /// <summary>
        /// Writes the CAM stock's box as &lt;output&gt;_stock.stl, in the frame of the named coordinate
        /// system where the model has it, else in the model's frame.
        /// </summary>
        public bool writeSTLForStock(string coordinateSystemName)
        {
            ICWDoc cwDoc = cwApp.IGetActiveDoc();
            ICWStock stock = cwDoc == null ? null : cwDoc.IGetStock();
            if (stock == null)
                return false;

            ICWPosition minPoint, maxPoint;
            // The box is the stock's extent in the model frame; the named coordinate system is
            // applied afterwards.
            stock.GetBoundingBox(out minPoint, out maxPoint);
            double[] low = new double[3], high = new double[3], origin = new double[3];
            minPoint.GetCoordinates(out low[0], out low[1], out low[2]);
            maxPoint.GetCoordinates(out high[0], out high[1], out high[2]);

            // With an unknown name this is null, so the corners stay in the model frame and the
            // origin stays zero.
            ICWTransform xform = cwDoc.IGetCoordinateSystemTransform(coordinateSystemName);
            if (xform != null)
            {
                object xAxis, yAxis, zAxis, originVector;
                double scale;
                bool useOrigin;
                // Only the origin is taken from this call; the axes are applied to each corner by
                // utilFunctions.transform.
                xform.GetData(out xAxis, out yAxis, out zAxis, out originVector, out scale, out useOrigin);
                ((ICWVector)originVector).GetCoordinates(out origin[0], out origin[1], out origin[2]);
            }

            // corner bits: 1 = X high, 2 = Y high, 4 = Z high; transform rotates, the origin moves
            double[][] corners = new double[8][];
            for (int i = 0; i < 8; i++)
            {
                // corner refers to the same object as minPoint, so every pass overwrites minPoint;
                // the bounds come from the low and high arrays copied above, which is why they
                // were copied first.
                ICWPosition corner = minPoint;
                // Bits pick the bounds, e.g. i = 5 (binary 101) takes X high, Y low and Z high.
                corner.SetCoordinates((i & 1) == 0 ? low[0] : high[0], (i & 2) == 0 ? low[1] : high[1], (i & 4) == 0 ? low[2] : high[2]);
                if (xform != null)
                    utilFunctions.transform(ref corner, xform);
                corners[i] = new double[3];
                corner.GetCoordinates(out corners[i][0], out corners[i][1], out corners[i][2]);
                // The origin is added here because utilFunctions.transform only rotates the point.
                for (int j = 0; j < 3; j++)
                    corners[i][j] += origin[j];
            }

            // Each quad lists its corners counter-clockwise as seen from outside, so WriteFacet's
            // normal points outward. For example, {0,4,6,2} is the low-X face, and for an
            // unrotated box it gives a normal of (-1,0,0).
            int[][] faces = { new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 } };
            try
            {
                using (StreamWriter stl = new StreamWriter(OutputFile("_stock.stl")))
                {
                    stl.WriteLine("solid stock");
                    foreach (int[] face in faces)
                    {
                        // Each quad is split along its first diagonal into the triangles (0,1,2)
                        // and (0,2,3).
                        WriteFacet(stl, corners[face[0]], corners[face[1]], corners[face[2]]);
                        WriteFacet(stl, corners[face[0]], corners[face[2]], corners[face[3]]);
                    }
                    stl.WriteLine("endsolid stock");
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>The CAD host saves the part as &lt;output&gt;_part.stl, in the same frame as the stock.</summary>
        public bool writeSTLForPart(string coordinateSystemName)
        {
            // An empty body list selects nothing, so the host saves the whole part.
            return SaveModelAsSTL(coordinateSystemName, new List<string>(), "_part.stl");
        }

        /// <summary>Saves the model's fixture bodies as &lt;output&gt;_fixture.stl; false, writing nothing, without a fixture.</summary>
        public bool writeSTLForFixture(string coordinateSystemName)
        {
            List<string> fixtures = new List<string>();
            ModelDoc2 swModel = GetActiveModel();
            if (swModel != null)
                utilFunctions.getNameOfAllSWFeaturesOfType(swModel, "Fixture", fixtures);
            // Short-circuits: without a "Fixture" feature no save is attempted, and the flag stays
            // false for writeVcprojectFile.
            fixtureWritten = fixtures.Count > 0 && SaveModelAsSTL(coordinateSystemName, fixtures, "_fixture.stl");
            return fixtureWritten;
        }

        /// <summary>
        /// Fills the template with what the export wrote and saves it as &lt;output&gt;.vcproject; the
        /// control and machine files come from the ini unless the template defines them, and the
        /// coordinate system is set only where swXform isn't null.
        /// </summary>
        public bool writeVcprojectFile(string templateFolder, MathTransform swXform)
        {
            XmlDocument project = new XmlDocument();
            try
            {
                // Uses TemplateFileName, which a caller may have changed after Initialise, inside
                // templateFolder rather than the templatePath given to the constructor.
                project.Load(templateFolder + "\\" + TemplateFileName);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
            {
                // Only load, parse and access failures return false; any other exception reaches
                // the caller.
                return false;
            }

            // Units takes element text, and the others take a File attribute; SetElement leaves
            // the template unchanged where an element is missing.
            SetElement(project, "Units", null, GetUnitsName());
            SetElement(project, "NCProgram", "File", gCodeFile);
            SetElement(project, "ToolLibrary", "File", OutputFile(".tls"));
            SetElement(project, "Stock", "File", OutputFile("_stock.stl"));
            SetElement(project, "Design", "File", OutputFile("_part.stl"));
            if (fixtureWritten)
                SetElement(project, "Fixture", "File", OutputFile("_fixture.stl"));
            else
                RemoveElement(project, "Fixture");

            string machineName = GetMachineName();
            // Unlike the machine file below, Control is written even when the ini has no entry;
            // VerifyControllerFile is the check that an entry exists.
            if (!ControllerDefined)
                SetElement(project, "Control", "File", templateFolder + "\\" + GetIniValue(machineName, "Control"));
            if (!MachineDefined && GetIniValue(machineName, "Machine").Length > 0)
                SetElement(project, "Machine", "File", templateFolder + "\\" + GetIniValue(machineName, "Machine"));

            if (swXform == null)
            {
                RemoveElement(project, "CoordinateSystem");
            }
            else
            {
                object rotMat = null, origin = null, scale = null, numRows = null;
                double determinant = 0;
                swXform.GetData(ref rotMat, ref origin, ref scale, ref numRows, ref determinant);
                // Nine rotation values and three origin values are expected.
                double[] rotation = (double[])rotMat;
                double[] position = (double[])origin;

                // the rows of the rotation are the coordinate system's axes, the matrix's columns
                double[,] matrix = new double[4, 4];
                // Transposes as it copies, e.g. matrix[0,1] = rotation[3], so rotation[3..5]
                // becomes column 1.
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        matrix[i, j] = rotation[j * 3 + i];
                // The translation row is left at zero, and only the rotation reaches
                // getEulerFromMatrix; with [3,3] = 1 the 4x4 determinant equals that of the 3x3
                // rotation.
                matrix[3, 3] = 1;
                double yaw, pitch, roll;
                utilFunctions.getEulerFromMatrix(matrix, out yaw, out pitch, out roll);

                SetElement(project, "CoordinateSystem", "Name", STRCoordinateSystemName);
                string[] names = { "X", "Y", "Z", "A", "B", "C" };
                // The values pair with the names by index: the position in X, Y and Z, then pitch,
                // yaw and roll in degrees into A, B and C.
                double[] values = { position[0], position[1], position[2], pitch, yaw, roll };
                for (int i = 0; i < names.Length; i++)
                    SetElement(project, "CoordinateSystem", names[i], Number(values[i]));
            }

            try
            {
                // Save replaces any existing project file of that name.
                project.Save(OutputFile(".vcproject"));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        private string GetIniValue(string section, string key)
        {
            string value;
            // A missing key gives "" rather than null, so callers can test Length directly.
            return iniValues.TryGetValue(section + "|" + key, out value) ? value : "";
        }

        private string GetMachineName()
        {
            ICWDoc cwDoc = cwApp.IGetActiveDoc();
            if (cwDoc == null)
                return "None";
            return utilFunctions.getMachineName(cwDoc.IGetMachine(), cwDoc.DocType);
        }

        private string GetUnitsName()
        {
            return lengthUnits == CWLengthUnits_e.CWLengthUnitInch ? "Inch" : "Millimeter";
        }

        private string OutputFile(string suffix)
        {
            // For example, outputPath "C:\out", name "job" and suffix ".tls" give
            // "C:\out\job.tls".
            return outputPath + "\\" + outputFileName + suffix;
        }

        private static ModelDoc2 GetActiveModel()
        {
            SldWorks swApp = SolidWorksMacro.swA;
            return swApp == null ? null : swApp.IActiveDoc2;
        }

        /// <summary>
        /// The CAD host saves the selected bodies (none: the part) as STL, in the frame of the named
        /// coordinate system, or the model's frame where the model has none of that name.
        /// </summary>
        private bool SaveModelAsSTL(string coordinateSystemName, List<string> bodies, string suffix)
        {
            ModelDoc2 swModel = GetActiveModel();
            if (swModel == null)
                return false;
            // The host preference is set here and not restored after the save.
            SolidWorksMacro.swA.SetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swFileSaveAsCoordinateSystem, coordinateSystemName);
            // Clearing first keeps any earlier user selection from limiting what is saved.
            swModel.ClearSelection2(true);
            for (int i = 0; i < bodies.Count; i++)
                swModel.Extension.SelectByID2(bodies[i], "BODYFEATURE", 0, 0, 0, i > 0, 0, null, 0);
            // The file type follows the ".stl" extension; any nonzero error code turns into false.
            int errors = swModel.SaveAs3(OutputFile(suffix), 0, 0);
            // Cleared again so the model is not left with the fixture bodies selected.
            swModel.ClearSelection2(true);
            return errors == 0;
        }

        private static void WriteFacet(StreamWriter stl, double[] a, double[] b, double[] c)
        {
            double[] u = { b[0] - a[0], b[1] - a[1], b[2] - a[2] };
            double[] v = { c[0] - a[0], c[1] - a[1], c[2] - a[2] };
            // n is the cross product of (b-a) and (c-a), e.g. a=(0,0,0), b=(1,0,0), c=(0,1,0)
            // gives (0,0,1).
            double[] n = { u[1] * v[2] - u[2] * v[1], u[2] * v[0] - u[0] * v[2], u[0] * v[1] - u[1] * v[0] };
            double length = Math.Sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
            // A degenerate triangle has zero length, which skips the division and writes a normal
            // of 0 0 0.
            if (length > 0)
                for (int i = 0; i < 3; i++)
                    n[i] /= length;
            stl.WriteLine(" facet normal " + Point(n));
            stl.WriteLine("  outer loop");
            stl.WriteLine("   vertex " + Point(a));
            stl.WriteLine("   vertex " + Point(b));
            stl.WriteLine("   vertex " + Point(c));
            stl.WriteLine("  endloop");
            stl.WriteLine(" endfacet");
        }

        private static string Point(double[] p)
        {
            return Number(p[0]) + " " + Number(p[1]) + " " + Number(p[2]);
        }

        private static string Number(double value)
        {
            // "R" round-trips the double exactly, and the invariant culture keeps '.' as the
            // decimal mark.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>Sets the attribute (null: the text) of the first element of that name.</summary>
        private static void SetElement(XmlDocument project, string element, string attribute, string value)
        {
            // Matches at any depth and takes the first in document order; the list's indexer
            // returns null when no element has that name.
            XmlElement node = project.GetElementsByTagName(element)[0] as XmlElement;
            if (node == null)
                return;
            if (attribute == null)
                node.InnerText = value;
            else
                node.SetAttribute(attribute, value);
        }

        private static void RemoveElement(XmlDocument project, string element)
        {
            // With no element of that name, nothing is removed.
            XmlNode node = project.GetElementsByTagName(element)[0];
            if (node != null)
                node.ParentNode.RemoveChild(node);
        }
    }
}
