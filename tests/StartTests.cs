/*
 * Opens Form1 without connecting a serial port and checks its tab layout, one tooltip, the help
 * text, and that the buttons needing a connection stay disabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ModbusTXandTx.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHasItsPagesTooltipsHelpAndWaitsForThePort()
        {
            // The help is read beside the running program; under dotnet test that is the test
            // host's folder, so the shipped file is put there as an install would.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "instruction", "help.rtf");
            // Application.StartupPath is where the form looks for the help file, and it can differ
            // from the test assembly's folder, which holds the shipped copy.
            string beside = Path.Combine(Application.StartupPath, "instruction", "help.rtf");
            // The copy is made only when no help file exists there yet, and this flag limits the
            // cleanup below to that case, so an existing folder is kept.
            bool copy = !File.Exists(beside);
            if (copy)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(beside));
                File.Copy(shipped, beside);
            }
            try
            {
                // No StandIn is passed, so no port is opened and btnRead and btn_Start must still
                // be disabled.
                using (var app = new App())
                {
                    string Pages(string name) => string.Join(",", app.Get<TabControl>(name).TabPages.Cast<TabPage>().Select(p => p.Text));
                    Assert.Equal("实时数据,参数设置,校准,告警保护,帮助", Pages("tabControl1"));
                    Assert.Equal(4, app.Get<TabControl>("tabControl2").TabCount);
                    Assert.Equal(5, app.Get<TabControl>("tabControl3").TabCount);

                    Assert.Equal("2500~3800", app.Get<ToolTip>("toolTip1").GetToolTip(app.Get<Button>("btnSet_DynaEqualOpenVolt")));
                    Assert.Contains("使用说明", app["RTB_help"]);

                    Assert.False(app.Get<Button>("btnRead").Enabled);
                    Assert.False(app.Get<Button>("btn_Start").Enabled);
                }
            }
            finally
            {
                if (copy)
                    Directory.Delete(Path.GetDirectoryName(beside), true);
            }
        }
    }
}
