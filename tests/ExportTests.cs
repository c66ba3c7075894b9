/*
 * Each test runs the macro on a copied sample part through MacroRun, sets the setup dialog's
 * controls by name, and presses OK or Cancel. It then checks what lands beside the part: the
 * .vcproject XML, the STL files, the .mcd G-code, the .tls tool list, and any messages shown.
 * CopyTemplateFolder lets a test hide one template file, and Bounds reduces an STL to its corner
 * points so moved geometry can be compared exactly. Every test first calls ForgetSettings, because
 * the last test shows that OK saves dialog settings which the next run shows.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace vericut.tests
{
    public class ExportTests
    {
        private static readonly string Simulator = Path.Combine(MacroRun.Root, "stubs", "vericut");

        /// <summary>Starts the macro on the part, sets the dialog and presses OK.</summary>
        private static MacroRun Export(string part, bool run, string templateFolder = null, string simulatorPath = null)
        {
            // A null templateFolder leaves the template field as the dialog shows it, and a null
            // simulatorPath falls back to Simulator. The callback ends by pressing OK.
            return MacroRun.Start(part, dialog =>
            {
                if (templateFolder != null)
                    MacroRun.Find<TextBox>(dialog, "txtVericutTmpl").Text = templateFolder;
                MacroRun.Find<TextBox>(dialog, "txtVericutPath").Text = simulatorPath ?? Simulator;
                MacroRun.Find<CheckBox>(dialog, "chkRunVericut").Checked = run;
                MacroRun.Click(dialog, "cmdOk");
            });
        }

        /// <summary>A copy of the default template folder without the files of that extension (null: none left out).</summary>
        private static string CopyTemplateFolder(string leftOut)
        {
            // A fresh Guid-named folder per call, so copies from several tests never share files.
            string templates = Path.Combine(Path.GetTempPath(), "vericut-template-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(templates);
            // With leftOut ".ctl", fanuc_mill.ctl is not copied. With null, every template file is
            // copied.
            foreach (string file in Directory.GetFiles(Path.Combine(MacroRun.Root, "Template")).Where(f => leftOut == null || !f.EndsWith(leftOut)))
                File.Copy(file, Path.Combine(templates, Path.GetFileName(file)));
            return templates;
        }

        private static string Local(string path)
        {
            // Turns backslashes into this platform's separator, so File attributes compare equal
            // to paths built with Path.Combine. On Windows nothing changes.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>The lowest and highest X, Y and Z of an ASCII STL's vertices.</summary>
        private static double[][] Bounds(string stl)
        {
            // Takes the three words after each "vertex" and parses them in the invariant culture,
            // giving one [x, y, z] array per vertex.
            double[][] vertices = Regex.Matches(File.ReadAllText(stl), @"vertex (\S+) (\S+) (\S+)").Cast<Match>()
                .Select(m => new[] { 1, 2, 3 }.Select(g => double.Parse(m.Groups[g].Value, CultureInfo.InvariantCulture)).ToArray()).ToArray();
            // Rounding to 6 places absorbs the tiny errors a 90-degree turn leaves, so exact
            // integer corners can be asserted. The result is [min, max].
            return new[] {
                new[] { 0, 1, 2 }.Select(i => System.Math.Round(vertices.Min(v => v[i]), 6)).ToArray(),
                new[] { 0, 1, 2 }.Select(i => System.Math.Round(vertices.Max(v => v[i]), 6)).ToArray() };
        }

        [Fact]
        public void OkWritesEveryFileInTheCoordinateSystemAndTheProjectNamesThem()
        {
            MacroRun.ForgetSettings();
            string part = MacroRun.CopySample("bracket.sldprt");
            string folder = Path.GetDirectoryName(part);
            MacroRun run = Export(part, true);

            // No messages means no error was reported on OK.
            Assert.Empty(run.Messages);
            Assert.False(run.DialogLeftOpen);
            string output = Path.Combine(folder, "bracket");
            XElement project = XElement.Load(output + ".vcproject");
            Assert.Equal("Millimeter", (string)project.Element("Units"));
            string[] named = project.Descendants().Attributes("File").Select(a => Local(a.Value)).ToArray();
            string template = Path.Combine(MacroRun.Root, "Template");
            // The order asserted is machine, controller, stock, part, fixture, G-code, tools. The
            // first two come from the Template folder; the rest sit beside the part under its base
            // name.
            Assert.Equal(new[] { Path.Combine(template, "mill_3axis.mch"), Path.Combine(template, "fanuc_mill.ctl"), output + "_stock.stl",
                output + "_part.stl", output + "_fixture.stl", output + ".mcd", output + ".tls" }, named);
            Assert.All(named, file => Assert.True(File.Exists(file), file));

            // the coordinate system VericutCSYS: origin (0, 0, -30), turned 90 degrees about Z
            XElement csys = project.Descendants("CoordinateSystem").Single();
            Assert.Equal("VericutCSYS", (string)csys.Attribute("Name"));
            Assert.Equal(new double[] { 0, 0, -30, 0, 0, 90 },
                new[] { "X", "Y", "Z", "A", "B", "C" }.Select(a => System.Math.Round((double)csys.Attribute(a), 4) + 0.0));
            // the stock box (-2 -2 0)-(122 82 42), the part and the vise, all moved into that frame
            Assert.Equal(new[] { new double[] { -2, -122, 30 }, new double[] { 82, 2, 72 } }, Bounds(output + "_stock.stl"));
            Assert.Equal(new[] { new double[] { 0, -120, 30 }, new double[] { 80, 0, 70 } }, Bounds(output + "_part.stl"));
            // Frame Z 0 to 30 is model Z -30 to 0, so the fixture sits wholly below the part.
            Assert.Equal(new[] { new double[] { -10, -140, 0 }, new double[] { 90, 20, 30 } }, Bounds(output + "_fixture.stl"));

            XElement[] tools = XElement.Load(output + ".tls").Elements("Tool").ToArray();
            // Types are compared as exact strings, case included.
            Assert.Equal(new[] { "1 Flat End 12 0", "2 BALL END 6 3" },
                tools.Select(t => string.Join(" ", new[] { "ID", "Type", "Diameter", "CornerRadius" }.Select(a => (string)t.Attribute(a)))));
            string[] gCode = File.ReadAllLines(output + ".mcd");
            Assert.Equal("G21 G90 G17", gCode[1]);
            // One tool change is written per toolpath record.
            Assert.Equal(new[] { "T1 M06", "T2 M06" }, gCode.Where(l => l.StartsWith("T")));
            // Moves stay in model coordinates: in VericutCSYS this point would be X70 Y-110 Z45.
            Assert.Contains("G1 X110 Y70 Z15", gCode);
        }

        [Fact]
        public void OkWithoutFixtureOrCoordinateSystemGivesAProjectWithoutThem()
        {
            MacroRun.ForgetSettings();
            string part = MacroRun.CopySample("shaft.sldprt");
            string folder = Path.GetDirectoryName(part);
            // The run box is left unchecked, so the simulator is not started.
            MacroRun run = Export(part, false);

            Assert.Empty(run.Messages);
            XElement project = XElement.Load(Path.Combine(folder, "shaft.vcproject"));
            Assert.Equal("Inch", (string)project.Element("Units"));
            Assert.Empty(project.Descendants("Fixture"));
            Assert.Empty(project.Descendants("CoordinateSystem"));
            // The shaft's machine maps to the 4-axis A template rather than the 3-axis one used
            // for the bracket.
            Assert.EndsWith("mill_4axis_a.mch", (string)project.Descendants("Machine").Single().Attribute("File"));
            Assert.False(File.Exists(Path.Combine(folder, "shaft_fixture.stl")));
            // G20 follows from the part's inch units.
            Assert.Equal("G20 G90 G17", File.ReadAllLines(Path.Combine(folder, "shaft.mcd"))[1]);
        }

        [Fact]
        public void OkRefusesAMissingControllerAndWritesNothing()
        {
            MacroRun.ForgetSettings();
            // Without the .ctl file, the dialog has no controller to use.
            string templates = CopyTemplateFolder(".ctl");
            string part = MacroRun.CopySample("bracket.sldprt");

            MacroRun run = Export(part, false, templates);

            // The text is asserted exactly, lowercase "please" included.
            Assert.Equal(new[] { "Error: Invalid/No Controller file selected. please select the file and try again" }, run.Messages);
            // The part's folder still holds only the part, so the check runs before any output is
            // written.
            Assert.Equal(new[] { part }, Directory.GetFiles(Path.GetDirectoryName(part)));
        }

        [Fact]
        public void OkStopsWhenThePartCanNotBeSaved()
        {
            MacroRun.ForgetSettings();
            string part = MacroRun.CopySample("bracket.sldprt");
            // A directory at the STL's path makes SaveAs3 fail. ChangeExtension with null strips
            // ".sldprt".
            Directory.CreateDirectory(Path.ChangeExtension(part, null) + "_part.stl");

            MacroRun run = Export(part, false);

            Assert.Equal(new[] { "Error: Can not generate STL for part" }, run.Messages);
            // The project is not written once the part's STL fails.
            Assert.False(File.Exists(Path.ChangeExtension(part, ".vcproject")));
        }

        [Fact]
        public void TransformedLocationGivesYAsItGivesX()
        {
            // the point (0, 10, 0) at 90 degrees, in y, x, z order: y, like x, is the point less the matrix's translation
            object point = System.Activator.CreateInstance(typeof(CAMWORKSLib.ICWPosition).Assembly.GetType("CAMWORKSLib.CWPoint"), 0.0, 10.0, 0.0);
            double[] values = new double[3];
            // GetTransformedLocation is called by reflection on the built macro assembly, with the
            // point, a 90-degree angle, and an array it fills.
            System.Reflection.Assembly.LoadFrom(Path.Combine(MacroRun.Root, "bin", "vericut.dll")).GetType("vericut.csproj.utilFunctions")
                .GetMethod("GetTransformedLocation").Invoke(null, new[] { point, System.Math.PI / 2, values });

            // Rounding to 6 places hides the cos(pi/2) residue of about 6e-17.
            Assert.Equal(new double[] { 0, 10, 0 }, values.Select(v => System.Math.Round(v, 6) + 0.0));
        }

        [Fact]
        public void OkSavesTheSettingsThatTheNextDialogShows()
        {
            MacroRun.ForgetSettings();
            string templates = CopyTemplateFolder(null);
            // The first run saves these values: the copied template folder, "/opt/simulator", and
            // run unchecked.
            Assert.Empty(Export(MacroRun.CopySample("bracket.sldprt"), false, templates, "/opt/simulator").Messages);
            string[] shown = null;

            // The second run only reads the fields, then cancels.
            MacroRun.Start(MacroRun.CopySample("bracket.sldprt"), dialog =>
            {
                shown = new[] { MacroRun.Find<TextBox>(dialog, "txtVericutTmpl").Text, MacroRun.Find<TextBox>(dialog, "txtVericutPath").Text,
                    MacroRun.Find<CheckBox>(dialog, "chkRunVericut").Checked.ToString() };
                MacroRun.Click(dialog, "cmdCancel");
            });

            // The checkbox is compared through Checked.ToString, hence "False".
            Assert.Equal(new[] { templates, "/opt/simulator", "False" }, shown);
        }
    }
}
