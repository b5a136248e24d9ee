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
        private static void Fill(App app, string format, int count, Func<int, string> value)
        {
            for (int i = 1; i <= count; i++)
                app[string.Format(format, i)] = value(i);
        }

        private static void AssertBoxes(App app, string format, int count, Func<int, string> value)
        {
            for (int i = 1; i <= count; i++)
                Assert.Equal(value(i), app[string.Format(format, i)]);
        }

        [Fact]
        public void CellVoltageCalibrationRoundTripsOneByOneAndAllAtOnce()
        {
            using (var device = new StandIn())
            using (var app = new App(device))
            {
                Assert.Equal("1005", app.RoundTrip("Cell1OffsetFactor", "1005"));
                Assert.Equal("-150", app.RoundTrip("Cell16VoltOffset", "-150"));
                Assert.Equal(new[] { "值 1005 已发送到BMU 1", "值 -150 已发送到BMU 1" }, app.Messages);

                Func<int, string> factor = i => (990 + i).ToString();
                Func<int, string> offset = i => (i % 2 == 0 ? -20 * i : 20 * i).ToString();
                Fill(app, "txtb_Cell{0}OffsetFactor", 16, factor);
                Fill(app, "txtb_Cell{0}VoltOffset", 16, offset);
                app.Click("btnSet_AllVoltOffet");
                Assert.Equal("16节电池参数写入成功", app.Messages.Last());
                Fill(app, "txtb_Cell{0}OffsetFactor", 16, i => "");
                Fill(app, "txtb_Cell{0}VoltOffset", 16, i => "");
                app.Click("btnRead_AllVoltOffet");
                AssertBoxes(app, "txtb_Cell{0}OffsetFactor", 16, factor);
                AssertBoxes(app, "txtb_Cell{0}VoltOffset", 16, offset);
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

                Func<int, string> temp = i => (-5 * i).ToString();
                Func<int, string> line = i => (3 * i - 25).ToString();
                Fill(app, "txtb_Temp{0}Offset", 16, temp);
                Fill(app, "txtb_Line{0}Offset", 16, line);
                app.Click("btnSet_AllTempAndLineOffset");
                Assert.Equal("所有参数写入成功！", app.Messages.Last());
                Fill(app, "txtb_Temp{0}Offset", 16, i => "");
                Fill(app, "txtb_Line{0}Offset", 16, i => "");
                app.Click("btnRead_AllTempAndLineOffset");
                AssertBoxes(app, "txtb_Temp{0}Offset", 16, temp);
                AssertBoxes(app, "txtb_Line{0}Offset", 16, line);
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
                var all = more.Concat(new[]
                {
                    ("TotalOverVoltAlarm", "54.5"), ("ChgLowTempAlarm", "-10.0"), ("PowerTempHighAlarmDelay", "25"),
                    ("PowerTempHighAlarmReDelay", "35"), ("PowerTempHighProtectDelay", "45"), ("PowerTempHighProtectReDelay", "55"),
                }).ToList();
                foreach (var (key, _) in all)
                    app["txtb_" + key] = "";
                app.Click("btnRead_AllAlarmAndProtectPara");
                Assert.Equal("读取参数成功！", app.Messages.Last());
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
                app.Messages.Clear();
                Assert.Equal("-5.0", app.RoundTrip("ChgLowTempAlarm", "101"));
                Assert.Equal(new[] { "输入值超出允许范围！" }, app.Messages);
            }
        }
    }
}
