/*
 * Drives Form1's parameter pages against a new StandIn device started for each test. Each value is
 * typed into its box and sent with the set button, then the box is cleared and the read button
 * clicked, so a matching value can only have come back over the serial line. Check wraps
 * App.RoundTrip and also asserts the handler's success message, taken from the message boxes that
 * App closes and records. Beyond the single-value round trips, one test syncs the clock from the
 * PC, one reads every configuration block at once, and one confirms that rejected entries leave
 * the device's value unchanged.
 */
using System;
using System.Linq;
using Xunit;

namespace ModbusTXandTx.Tests
{
    /// <summary>
    /// Parameter pages: each value is set through its box and 设置 button, the box cleared, and
    /// the 读取 button must bring it back from the stand-in's registers.
    /// </summary>
    public class ParameterTests
    {
        /// <summary>Round trip of one parameter, and the set handler's success message.</summary>
        private static void Check(App app, string key, string value)
        {
            // Both sides carry the key, so a failed assertion names the parameter instead of
            // showing two bare numbers.
            Assert.Equal(key + "=" + value, key + "=" + app.RoundTrip(key, value));
            // Messages.Last() is the box the set handler showed most recently. The text names BMU
            // 1 because StandIn defaults to slave 1, and StartsWith lets through handlers that
            // append more text, as the SOC handler does.
            Assert.StartsWith($"值 {value} 已发送到BMU 1", app.Messages.Last());
        }

        [Fact]
        public void ClockFieldsRoundTripAndSyncWritesThePcTime()
        {
            // Each test gets its own StandIn on a unique port and an App already connected to it.
            // The inner using disposes the form before the device process is killed.
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "Year", "2031");
                Check(app, "Day", "17");
                Check(app, "Week", "3");
                Check(app, "Hour", "8");
                Check(app, "Second", "42");

                // The sync button writes the PC clock rather than any box, so the boxes are
                // cleared and read back below to see what the device now holds.
                app.Click("btnSet_RTCSysTime");
                Assert.StartsWith("时间同步成功！", app.Messages.Last());
                foreach (var field in new[] { "Year", "Month", "Minute" })
                {
                    app["txtb_" + field] = "";
                    app.Click("btnRead_" + field);
                }
                Assert.Equal(DateTime.Now.Year.ToString(), app["txtb_Year"]);
                Assert.Equal(DateTime.Now.Month.ToString(), app["txtb_Month"]);
                // Minute is only range-checked because the clock may move on between the sync and
                // this read, while Year and Month are compared outright.
                Assert.InRange(int.Parse(app["txtb_Minute"]), 0, 59);
            }
        }

        [Fact]
        public void CapacityAndSocRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "SysNominalTotalCapacity", "100");
                Check(app, "SysTotalCapacity", "95");
                Check(app, "SysSOC", "555");
                // The SOC handler adds a restart note after the success text, which Check's
                // StartsWith has already allowed.
                Assert.EndsWith("请重启电池以保证SOC=显示SOC！", app.Messages.Last());
                Check(app, "SysTotalDsgCapacity", "1234");
                Check(app, "SysTotalChgCapacity", "2345");
                Check(app, "SysTotalDsgCapacity1", "12");
                Check(app, "SysTotalChgCapacity1", "34");
            }
        }

        [Fact]
        public void SleepWakeAndCurrentCalibrationRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "StaticSleepVolt", "3000");
                Check(app, "RestingSleepDelayTime", "600");
                Check(app, "ManualSleepTime", "120");
                Check(app, "SleepingMode", "2");
                Check(app, "AwakMode", "1");
                Check(app, "CurrentCalibrationFactor", "1005");
                Check(app, "CurrentCalibrationOffset", "-5");
            }
        }

        [Fact]
        public void BalancingRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "DynaEqualOpenVolt", "3400");
                Check(app, "DynaEqualOpenDiffVolt", "30");
                Check(app, "EqualCellVoltHighProtect", "3650");
                Check(app, "EqualTempHighProtect", "550");
                Check(app, "EqualEnableFlags", "1");
                Check(app, "ForceEquilFlags", "2");
            }
        }

        [Fact]
        public void ControlCommandsRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "ThrottlingStatus", "2");
                Check(app, "BuzzerAlarmEnableSwitch", "1");
                Check(app, "ForceControl", "5");
                Check(app, "ExternalControl", "3");
                Check(app, "LEDTesting", "7");
                Check(app, "ParallelAddre", "3");
                Check(app, "FSTDPV", "250");
                Check(app, "ForceMOS", "16");
                Check(app, "ForcedDryContact1", "1");
                Check(app, "CommuniProtocolVer", "2");
            }
        }

        [Fact]
        public void MasterConfigurationRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "AlarmFunctionSwitch", "255");
                Check(app, "ProtecFunctionSwitch", "1023");
                Check(app, "ReEeprom", "2");
                Check(app, "SysRunningMode", "1");
                Check(app, "CellVoltNum", "15");
                Check(app, "TempNum", "4");
                Check(app, "ChgCLMode", "3");
                Check(app, "YJXLZYMX", "50");
                Check(app, "EJXLZYMX", "100");
                Check(app, "StorageTime", "30");
            }
        }

        [Fact]
        public void ReadAllConfigurationFillsEveryBlockAndTheOffsets()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // One box per block (8192, 8256, 8386, 8628) plus a cell and a temperature offset.
                var values = new[]
                {
                    ("ReEeprom", "1"), ("TempNum", "6"), ("StaticSleepVolt", "3100"), ("AwakMode", "3"),
                    ("Cell1VoltOffset", "-12"), ("Temp1Offset", "7"),
                };
                // These values are sent with the set buttons but not read back one by one. Each
                // box is left empty, so only the read-all button below can fill it again.
                foreach (var (key, value) in values)
                {
                    app["txtb_" + key] = value;
                    app.Click("btnSet_" + key);
                    Assert.StartsWith($"值 {value} 已发送到BMU 1", app.Messages.Last());
                    app["txtb_" + key] = "";
                }

                app.Click("btnRead_AllMasterConfig");
                // The read-all handler has not finished when Click returns, so events are pumped
                // until its success message appears, failing after WaitFor's default 8000 ms.
                App.WaitFor(() => app.Messages.Contains("读取参数成功！"), "no success message");
                // Comparing key=value sequences reports every box that was not refilled, with its
                // name, in the order of the list above.
                Assert.Equal(values.Select(v => v.Item1 + "=" + v.Item2), values.Select(v => v.Item1 + "=" + app["txtb_" + v.Item1]));
            }
        }

        [Fact]
        public void PackAndFactoryParametersRoundTrip()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "FullChgVolt", "3550");
                Check(app, "FullChgCurr", "20");
                Check(app, "ChgOCRetryCount", "3");
                Check(app, "DsgTimingRecoveryTime", "60");
                Check(app, "ChgCOVoltage", "500");
                Check(app, "SmallCurrentValue", "2");
                Check(app, "PCSType", "2");
                Check(app, "ChgDownCurrentVolt", "3450");

                Check(app, "ShortCircuitProtectionDelay", "300");
                Check(app, "RCProtectionDelay", "1500");
                Check(app, "CurrentZeroRange", "5");
                Check(app, "ClearCalibrationPara", "1");
                Check(app, "FactoryMode", "1");
            }
        }

        [Fact]
        public void InvalidEntriesShowTheHandlersMessageAndWriteNothing()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Check(app, "StaticSleepVolt", "3000");
                // The handler refuses 999 with the voltage-range message below, and the read still
                // returns the 3000 written just before, so no write reached the device.
                Assert.Equal("3000", app.RoundTrip("StaticSleepVolt", "999"));
                Assert.Equal("请输入有效的电压值(1000-3600)!", app.Messages.Last());

                // Second was never set in this test, so 15 is the value a fresh StandIn starts
                // with, and the rejected 61 leaves it in place.
                Assert.Equal("15", app.RoundTrip("Second", "61"));
                Assert.Equal("请输入有效秒!", app.Messages.Last());
            }
        }
    }
}
