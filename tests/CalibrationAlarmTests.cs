/*
 * Drives the form through App against a StandIn device. It checks that calibration offsets and
 * alarm and protection thresholds, entered in their boxes and written, come back on read,
 * including negative values and ×10 scaling. Single registers go through App.RoundTrip. Whole
 * blocks use AllAtOnce, which writes two rows with one button and reads them back with another.
 * Each test opens its own StandIn and App and disposes both.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ModbusTXandTx.Tests
{
    /// <summary>
    /// Cell voltage calibration (0x2400..), temperature and sampling-line offsets (0x2E00.., 0x2F00..)
    /// and the alarm/protection thresholds (alarm block 10752.., protect block 9728..) against the
    /// stand-in, one register at a time and all at once.
    /// </summary>
    public class CalibrationAlarmTests
    {
        /// <summary>
        /// Fills two rows of 16 boxes, sets them with one button, clears them, reads them back with
        /// another: each box must hold its value again.
        /// </summary>
        private static void AllAtOnce(App app, string set, string setMessage, string read,
            string format1, Func<int, string> value1, string format2, Func<int, string> value2)
        {
            // Writes the i-th value of each row into the box named by its format, for boxes 1 to
            // 16.
            void Fill(Func<int, string> first, Func<int, string> second)
            {
                for (int i = 1; i <= 16; i++)
                {
                    app[string.Format(format1, i)] = first(i);
                    app[string.Format(format2, i)] = second(i);
                }
            }
            Fill(value1, value2);
            app.Click(set);
            Assert.Equal(setMessage, app.Messages.Last());
            // Every box is emptied first, so the read must refill them. Left as typed, the
            // assertions below would pass even if the read did nothing.
            Fill(i => "", i => "");
            app.Click(read);
            for (int i = 1; i <= 16; i++)
            {
                Assert.Equal(value1(i), app[string.Format(format1, i)]);
                Assert.Equal(value2(i), app[string.Format(format2, i)]);
            }
        }

        [Fact]
        public void CellVoltageCalibrationRoundTripsOneByOneAndAllAtOnce()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // The preset holds -3 in cell 8's factor: the read-all shows it signed.
                app.Click("btnRead_AllVoltOffset");
                Assert.Equal("-3", app["txtb_Cell8OffsetFactor"]);
                // Each RoundTrip is expected to add one send message naming BMU 1, so the list
                // below holds exactly two.
                Assert.Equal("1005", app.RoundTrip("Cell1OffsetFactor", "1005"));
                Assert.Equal("-150", app.RoundTrip("Cell16VoltOffset", "-150"));
                Assert.Equal(new[] { "值 1005 已发送到BMU 1", "值 -150 已发送到BMU 1" }, app.Messages);

                // Factors run from 991 to 1006. Offsets alternate sign, for example cell 2 is -40
                // and cell 3 is 60, so one batch covers both signs.
                AllAtOnce(app, "btnSet_AllVoltOffset", "16节电池参数写入成功", "btnRead_AllVoltOffset",
                    "txtb_Cell{0}OffsetFactor", i => (990 + i).ToString(),
                    "txtb_Cell{0}VoltOffset", i => (i % 2 == 0 ? -20 * i : 20 * i).ToString());
            }
        }

        [Fact]
        public void NegativeTemperatureAndLineOffsetsRoundTripOneByOneAndAllAtOnce()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Assert.Equal("-25", app.RoundTrip("Temp3Offset", "-25"));
                Assert.Equal("-7", app.RoundTrip("Line16Offset", "-7"));

                AllAtOnce(app, "btnSet_AllTempAndLineOffset", "所有参数写入成功！", "btnRead_AllTempAndLineOffset",
                    "txtb_Temp{0}Offset", i => (-5 * i).ToString(),
                    "txtb_Line{0}Offset", i => (3 * i - 25).ToString());
            }
        }

        [Fact]
        public void ThresholdsScaleByTenKeepSignsAndDelaysAndReadAllFillsThemBack()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // ×10 threshold: shown as entered, sent as 545 (0x0221).
                Assert.Equal("54.5", app.RoundTrip("TotalOverVoltAlarm", "54.5"));
                Assert.EndsWith("发送值: 0x0221", app.Messages.Last());
                // Negative ×10 temperature: -100 in two's complement.
                Assert.Equal("-10.0", app.RoundTrip("ChgLowTempAlarm", "-10"));
                Assert.EndsWith("发送值: 0xFF9C", app.Messages.Last());
                // Delays (factor 1), including the three PowerTempHigh delays that used to write 0.
                Assert.Equal("25", app.RoundTrip("PowerTempHighAlarmDelay", "25"));
                Assert.Equal("35", app.RoundTrip("PowerTempHighAlarmReDelay", "35"));
                Assert.EndsWith("发送值: 0x0023", app.Messages.Last());
                Assert.Equal("45", app.RoundTrip("PowerTempHighProtectDelay", "45"));
                Assert.Equal("55", app.RoundTrip("PowerTempHighProtectReDelay", "55"));

                // Each value is written with its own button and never read back singly. Only the
                // read-all below must restore them, ×10 fields with one decimal and the others as
                // integers.
                var more = new[]
                {
                    ("CellOverVoltProtect", "3650"), ("TotalUnderVoltAlarm", "42.5"), ("DsgOCProtect2", "120.5"),
                    ("DsgLowTempProtect", "-20.0"), ("ChgHighTempAlarm", "-10.0"), ("CellDiffVoltAlarm", "300"), ("CLTempHighAlarmDelay", "15"),
                };
                foreach (var (key, value) in more)
                {
                    app["txtb_" + key] = value;
                    app.Click("btnSet_" + key);
                }
                // Adding the six values written earlier means the read-all must refill every box
                // this test has written.
                var all = more.Concat(new[]
                {
                    ("TotalOverVoltAlarm", "54.5"), ("ChgLowTempAlarm", "-10.0"), ("PowerTempHighAlarmDelay", "25"),
                    ("PowerTempHighAlarmReDelay", "35"), ("PowerTempHighProtectDelay", "45"), ("PowerTempHighProtectReDelay", "55"),
                }).ToList();
                foreach (var (key, _) in all)
                    app["txtb_" + key] = "";
                app.Click("btnRead_AllAlarmAndProtectPara");
                Assert.Equal("读取参数成功！", app.Messages.Last());
                // Prefixing the key makes a failing comparison show which box was wrong.
                foreach (var (key, value) in all)
                    Assert.Equal(key + "=" + value, key + "=" + app["txtb_" + key]);
            }
        }

        [Fact]
        public void ReadTemp1OffsetLeavesTheMainReadButtonEnabled()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                // A single read of one offset must show 0, add no message and leave btnRead
                // enabled.
                app.Click("btnRead_Temp1Offset");
                Assert.Equal("0", app["txtb_Temp1Offset"]);
                Assert.Empty(app.Messages);
                Assert.True(app.Get<Button>("btnRead").Enabled);
            }
        }

        [Fact]
        public void OutOfRangeThresholdIsRefusedWithItsMessageAndNotWritten()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Assert.Equal("-5.0", app.RoundTrip("ChgLowTempAlarm", "-5"));
                // Clearing the list here leaves only the refusal message for the check below.
                app.Messages.Clear();
                // After 101 is refused, the box still reads back -5.0 from the earlier write.
                Assert.Equal("-5.0", app.RoundTrip("ChgLowTempAlarm", "101"));
                Assert.Equal(new[] { "输入值超出允许范围！" }, app.Messages);
            }
        }
    }
}
