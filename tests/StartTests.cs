/*
 * Runs the macro end to end through MacroRun and checks what a user would see at start-up. The
 * first test clears stored settings, copies a sample part, reads the setup dialog's fields from
 * inside the handler, and then cancels. The second covers four start-up cases: three each end with
 * one error message and no dialog, and one opens the dialog silently.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace vericut.tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheDialogFilledInFromThePart()
        {
            // Removing stored settings first lets the expected field values below hold regardless
            // of earlier runs.
            MacroRun.ForgetSettings();
            string part = MacroRun.CopySample("bracket.sldprt");
            string folder = Path.GetDirectoryName(part);
            Form seen = null;
            string[] fields = null, templates = null;

            // Values are captured inside the handler while the dialog is still open, because the
            // asserts only run after Start returns.
            MacroRun run = MacroRun.Start(part, dialog =>
            {
                seen = dialog;
                fields = new[] { "txtFileName", "txtOutputPath", "txtGcodeFile", "txtVericutTmpl", "comboTemplate", "txtVericutPath" }
                    .Select(name => MacroRun.Find<Control>(dialog, name).Text).ToArray();
                templates = MacroRun.Find<ComboBox>(dialog, "comboTemplate").Items.Cast<string>().ToArray();
                MacroRun.Click(dialog, "cmdCancel");
            });

            Assert.Empty(run.Messages);
            // For bracket.sldprt copied into folder F, the expected values are "bracket", F, and
            // F\bracket.mcd.
            Assert.Equal(new[] { "bracket", folder, folder + "\\bracket.mcd", MacroRun.Root + "\\Template", "Default.vcproject", "" }, fields);
            Assert.Equal(new[] { "Default.vcproject" }, templates);
            // Cancel closes the dialog and writes nothing
            Assert.False(run.DialogLeftOpen);
            Assert.True(seen.IsDisposed || !seen.Visible);
            // Only the copied part in its own folder shows that Cancel exported nothing.
            Assert.Equal(new[] { part }, Directory.GetFiles(folder));
        }

        [Theory]
        [InlineData(false, true, "2013/58", "Error: No active document available. Please load the document and try again")]
        [InlineData(true, false, "2013/58", "Error: CAMWorks addin not available. Please install the latest version and try again")]
        [InlineData(true, true, "2011/105", "Error: This macro requires CAMWORKS 2011 PR1 or above. Please install the latest version and try again")]
        [InlineData(true, true, "2011/106", null)]
        public void StartShowsMainsErrorOrOpensTheDialog(bool openPart, bool camAddIn, string buildDate, string error)
        {
            // A null path runs the macro without a part, which the first case expects to report as
            // no active document.
            string part = openPart ? MacroRun.CopySample("bracket.sldprt") : null;

            MacroRun run = MacroRun.Start(part, dialog => MacroRun.Click(dialog, "cmdCancel"), camAddIn, buildDate);

            // Each error case expects exactly that one message and no dialog, while the 2011/106
            // case expects no message and an opened dialog.
            Assert.Equal(error == null ? new string[0] : new[] { error }, run.Messages);
            Assert.Equal(error == null, run.DialogOpened);
        }
    }
}
