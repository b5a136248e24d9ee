using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ModbusTXandTx;
using Xunit;

// Every test drives one window and one serial line: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModbusTXandTx.Tests
{
    /// <summary>
    /// The BMS stand-in (stubs/bms_standin.py) on a pseudo-terminal of its own.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Port = "/tmp/ttyBMS-test-" + Guid.NewGuid().ToString("N");
        private readonly Process process;
        private readonly List<string> output = new List<string>();

        public StandIn(int slave = 1)
        {
            var info = new ProcessStartInfo("python3",
                $"-u {Root}/stubs/bms_standin.py {Port} --slave {slave} --preset {Root}/stubs/bms_preset.txt")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { lock (output) output.Add(e.Data); };
            process.BeginOutputReadLine();
            try
            {
                App.WaitFor(() => Output.Contains("BMS stand-in on"), "stand-in did not start");
            }
            catch
            {
                // The test's using never sees this object: stop the process here.
                Dispose();
                throw;
            }
        }

        public string Output
        {
            get { lock (output) return string.Join("\n", output); }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            File.Delete(Port);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// Form1 shown as Program shows it, driven through its own controls. Message boxes are
    /// closed as they appear and their texts kept in Messages.
    /// </summary>
    public sealed class App : IDisposable
    {
        public readonly Form1 Form = new Form1();
        public readonly List<string> Messages = new List<string>();
        private readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };

        public App()
        {
            closer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                {
                    // Mono's message box keeps its text in a private field.
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add((string)text?.GetValue(box) ?? box.Text);
                    box.Close();
                }
            };
            closer.Start();
            Form.Show();
            Application.DoEvents();
        }

        /// <summary>App connected to a stand-in's port.</summary>
        public App(StandIn device) : this()
        {
            Get<ComboBox>("cmb_SerialPort").Text = device.Port;
            Click("btn_OpenSerialPort");
            try
            {
                Assert.Equal("关闭串口", Get<Button>("btn_OpenSerialPort").Text);
            }
            catch
            {
                // Otherwise this form and its closer outlive the test and close the next test's forms.
                Dispose();
                throw;
            }
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public string this[string name]
        {
            get { return Get<Control>(name).Text; }
            set { Get<Control>(name).Text = value; }
        }

        /// <summary>Selects the tab pages that hold the button, then clicks it.</summary>
        public void Click(string name)
        {
            var button = Get<Button>(name);
            for (Control c = button.Parent; c != null; c = c.Parent)
            {
                if (c is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
            }
            Application.DoEvents();
            button.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Clicks a set button, clears the box, clicks the read button: the read value.</summary>
        public string RoundTrip(string key, string value)
        {
            this["txtb_" + key] = value;
            Click("btnSet_" + key);
            this["txtb_" + key] = "";
            Click("btnRead_" + key);
            return this["txtb_" + key];
        }

        public static void WaitFor(Func<bool> condition, string what, int milliseconds = 8000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            closer.Stop();
            Form.Close();
            Form.Dispose();
        }
    }
}
