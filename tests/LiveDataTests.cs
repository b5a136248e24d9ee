/*
 * Exercises the form's serial port, live data, polling, CSV logging, restart, forced MOS and BMU
 * selection through App against a StandIn device. It asserts on box texts, colours, button
 * captions and the message list. Polling tests choose interval index 0, wait on label_Status with
 * App.WaitFor, then stop by clicking btn_Start again. The log test writes a real CSV under the
 * start-up folder and deletes it afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ModbusTXandTx.Tests
{
    /// <summary>
    /// Connect, live data, polling, clear, CSV log, restart, forced MOS and BMU select against the
    /// stand-in and its preset registers (stubs/bms_preset.txt).
    /// </summary>
    public class LiveDataTests
    {
        [Fact]
        public void PortOpensAndClosesAndReportsEmptyOrMissingPorts()
        {
            // This App gets no device, so the port is chosen and opened here by hand.
            using (var device = new StandIn())
            using (var app = new App())
            {
                // An empty name and a path with no device each add one message, and the caption
                // stays 打开串口 because neither opens.
                app["cmb_SerialPort"] = "";
                app.Click("btn_OpenSerialPort");
                app["cmb_SerialPort"] = "/tmp/no-such-port";
                app.Click("btn_OpenSerialPort");
                App.WaitFor(() => app.Messages.Count == 2, "no message");
                Assert.Equal(new[] { "请选择串口！", "串口打开失败！" }, app.Messages);
                Assert.Equal("打开串口", app["btn_OpenSerialPort"]);

                app["cmb_SerialPort"] = device.Port;
                app.Click("btn_OpenSerialPort");
                Assert.Equal("关闭串口", app["btn_OpenSerialPort"]);
                // While the port is open the list cannot be changed. Closing the port enables it
                // again.
                Assert.False(app.Get<ComboBox>("cmb_SerialPort").Enabled);

                app.Click("btn_OpenSerialPort");
                Assert.Equal("打开串口", app["btn_OpenSerialPort"]);
                Assert.True(app.Get<ComboBox>("cmb_SerialPort").Enabled);
            }
        }

        [Fact]
        public void ReadOnceShowsPackCellsTemperaturesClockVersionsAndMos()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // The values come from the preset registers. Negative readings, such as -10.0
                // current and -2.5 temperature, must show signed.
                app.Click("btnRead");

                Assert.Equal("53.2", app["txtb_Volt"]);
                Assert.Equal("-10.0", app["txtb_Current"]);
                Assert.Equal("放电", app["txtb_ChgDsgIndicate"]);
                Assert.Equal("57.9", app["txtb_SOC"]);
                Assert.Equal("-2.5", app["txtb_MINCellTemp"]);
                Assert.Equal("-9.8", app["txtb_SampleCurrent2"]);
                Assert.Equal("3334", app["txtb_Cell16Volt"]);
                Assert.Equal("-2.5", app["txtb_Cell5Temp"]);
                Assert.Equal("2026年12月13日-周00", app["lab_YearMonthDayWeek"]);
                Assert.Equal("21：30：15", app["lab_HourMinuteSecond"]);
                Assert.Equal("1.2.3.4", app["txtb_SoftwareVer"]);
                Assert.Equal("1.0.1.5", app["txtb_BootVer"]);
                // The preset gives the charge MOS label a green background and leaves the
                // pre-charge MOS label transparent.
                Assert.Equal(Color.Green, app.Get<Label>("label_ChgMos").BackColor);
                Assert.Equal(Color.Transparent, app.Get<Label>("label_PreChgMOS").BackColor);
                Assert.Equal(Color.Green, app.Get<Label>("label_CYTERIAProt").ForeColor);
                Assert.True(app.Get<Button>("btnRead").Enabled);
            }
        }

        [Fact]
        public void PollingShowsProgressRefreshTimeAndAlarmProtectFault()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // Index 0 is expected to set the timer to 1000 ms.
                app.Get<ComboBox>("cmb_ReadIntervalTime").SelectedIndex = 0;
                Assert.Equal(1000, app.Get<Timer>("ReadTimer").Interval);
                app.Click("btn_Start");
                Assert.Equal("停止读取", app["btn_Start"]);
                // Waiting for this status before stopping makes the progress bar and boxes below
                // reflect one finished poll.
                App.WaitFor(() => app.Get<ToolStripStatusLabel>("label_Status").Text == "所有状态读取完成", "poll did not finish");
                app.Click("btn_Start");
                Assert.Equal("开始读取", app["btn_Start"]);
                Assert.False(app.Get<Timer>("ReadTimer").Enabled);

                Assert.Equal(100, app.Get<ToolStripProgressBar>("ProgressBar_Refresh").Value);
                Assert.Matches(@"^\d{4}年\d\d月\d\d日-\d\d：\d\d：\d\d$", app["label_RefreshTime"]);
                // Each box holds its flag text and takes its own background: yellow for alarm,
                // cyan for protection and pink for fault.
                Assert.Equal("[告警]单体过压", app["txtb_AlarmBox"].Trim());
                Assert.Equal(Color.LightYellow, app.Get<TextBox>("txtb_AlarmBox").BackColor);
                Assert.NotEqual("", app["txtb_ProtectBox"].Trim());
                Assert.Equal(Color.LightCyan, app.Get<TextBox>("txtb_ProtectBox").BackColor);
                Assert.Equal("[故障]位15故障", app["txtb_FaultBox"].Trim());
                Assert.Equal(Color.LightPink, app.Get<TextBox>("txtb_FaultBox").BackColor);
            }
        }

        [Fact]
        public void ClearEmptiesTheLiveDisplay()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                app.Click("btnRead");
                // The boxes checked span pack values, the first and last cell voltage and two cell
                // temperatures.
                app.Click("btn_Clear");
                foreach (var box in new[] { "txtb_Volt", "txtb_Current", "txtb_SOC", "txtb_Cell1Volt", "txtb_Cell16Volt", "txtb_Cell1Temp", "txtb_Cell8Temp" })
                    Assert.Equal("", app[box]);
            }
        }

        [Fact]
        public void LogWritesHeaderAndOneLineRowsWhilePolling()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                app.Get<ComboBox>("cmb_ReadIntervalTime").SelectedIndex = 0;
                app.Click("btn_SaveLog");
                Assert.Equal("停止记录", app["btn_SaveLog"]);
                // The newest *_Log.csv in SaveLog is taken as the file that btn_SaveLog just
                // started.
                string path = Directory.GetFiles(Path.Combine(Application.StartupPath, "SaveLog"), "*_Log.csv")
                    .OrderBy(File.GetLastWriteTime).Last();
                try
                {
                    app.Click("btn_Start");
                    App.WaitFor(() => File.ReadAllLines(path).Length >= 3, "no rows logged");
                    // BMU2 does not answer: a failed poll logs no row.
                    app.Get<ComboBox>("cmb_BMUSelect").SelectedIndex = 1;
                    // The row count is taken before the failing poll, so any row that poll added
                    // would show up below.
                    int rows = File.ReadAllLines(path).Length;
                    App.WaitFor(() => app.Get<ToolStripStatusLabel>("label_Status").Text == "基础参数读取失败", "no failed poll");
                    Assert.Equal(rows, File.ReadAllLines(path).Length);
                    app.Click("btn_Start");
                    app.Click("btn_SaveLog");
                    Assert.Equal("开始记录", app["btn_SaveLog"]);
                    App.WaitFor(() => app.Messages.Contains("日志已保存到: " + path), "no saved message");

                    byte[] bytes = File.ReadAllBytes(path);
                    // The file starts with a UTF-8 BOM. The header begins with 系统时间, four
                    // characters of three bytes each, hence 12 bytes.
                    Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3).ToArray());
                    Assert.Equal("系统时间", Encoding.UTF8.GetString(bytes, 3, 12));
                    string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                    // Every data row must have as many comma-separated fields as the header.
                    int columns = lines[0].Split(',').Length;
                    Assert.All(lines.Skip(1), line => Assert.Equal(columns, line.Split(',').Length));
                    Assert.Contains("[告警]单体过压", lines[2]);
                }
                finally
                {
                    // Runs even when an assertion fails. The SaveLog folder is removed only if
                    // nothing else is left in it.
                    File.Delete(path);
                    if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(path)).Any())
                        Directory.Delete(Path.GetDirectoryName(path));
                }
            }
        }

        [Fact]
        public void RestartSendsTheTextCommand()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                app.Click("btn_BMSRestart");
                // The restart goes out as the plain text 0x1300 reset, which the device reports in
                // its Output.
                App.WaitFor(() => device.Output.Contains("command: 0x1300 reset"), "stand-in got no restart");
                App.WaitFor(() => app.Messages.Contains("已重启！"), "no message");
            }
        }

        [Fact]
        public void ForcedMosButtonsWriteTheForceRegister()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // Each button is expected to leave its own force value: charge 1, discharge 2,
                // both 3, release 0.
                foreach (var (button, value) in new[] { ("btn_ForcedChgMOS", "1"), ("btn_ForcedDsgMOS", "2"), ("btn_ForcedChgDsgMOS", "3"), ("btn_DisForceChgDsgMOS", "0") })
                {
                    app.Click(button);
                    // Cleared so the read has to supply the value.
                    app["txtb_ForceMOS"] = "";
                    app.Click("btnRead_ForceMOS");
                    Assert.Equal(value, app["txtb_ForceMOS"]);
                }
                Assert.All(app.Messages, m => Assert.Equal("强制控制命令发送成功", m));
            }
        }

        [Fact]
        public void RequestsGoToTheSelectedBmu()
        {
            // The device answers only as slave 2. Index 1 of cmb_BMUSelect reads successfully, and
            // polling with index 0 fails.
            using (var device = new StandIn(slave: 2))
            using (var app = new App(device))
            {
                app.Get<ComboBox>("cmb_BMUSelect").SelectedIndex = 1;
                app.Click("btnRead");
                Assert.Equal("53.2", app["txtb_Volt"]);

                app.Get<ComboBox>("cmb_BMUSelect").SelectedIndex = 0;
                app.Get<ComboBox>("cmb_ReadIntervalTime").SelectedIndex = 0;
                app.Click("btn_Start");
                App.WaitFor(() => app.Get<ToolStripStatusLabel>("label_Status").Text == "基础参数读取失败", "no failure status");
                app.Click("btn_Start");
            }
        }
    }
}
