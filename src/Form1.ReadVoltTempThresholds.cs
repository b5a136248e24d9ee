/*
 * Reads alarm and protection thresholds, their recovery values and their delays from a Modbus
 * slave's holding registers, and shows each one in a text box on the form. Every click handler
 * calls modbusRTU.ReadKeepRegisters with the ID from GetCurrentSlaveId, a register address and a
 * register count. It then decodes each two-byte register high byte first as a signed 16-bit value.
 * Most handlers display that integer unchanged; the total-voltage and charge high-temperature
 * thresholds are divided by ten and shown with one decimal, and the other temperature thresholds
 * go through ParseTemp. All text box writes run inside Invoke, and UpdateTextBoxes fills the
 * sixteen-box offset rows from the combined batch read.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1
    {
        /// <summary>
        /// 批量更新 TextBox 的辅助方法
        /// </summary>
        private void UpdateTextBoxes(byte[] data, string prefix, int startIndex, int endIndex)
        {
            // Control.Invoke runs the whole loop as one delegate on the UI thread and returns only
            // when it has finished. When the caller is already on the UI thread, the delegate runs
            // directly, so all sixteen boxes are written before the method returns.
            Invoke((MethodInvoker)(() =>
            {
                // The range is inclusive at both ends, so data must hold at least (endIndex -
                // startIndex + 1) * 2 bytes or the indexing throws. For 1..16 that is 32 bytes,
                // which both callers check before calling.
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // 计算数组索引：每个寄存器占2字节
                    int dataIndex = (i - startIndex) * 2;
                    // Each register is two bytes, high byte first, and the cast to short makes
                    // values from 0x8000 up negative. For example, bytes 0x01,0x2C give 300, while
                    // 0xFF,0x9C give 0xFF9C, which becomes -100.
                    short tempValue = (short)((data[dataIndex] << 8) | data[dataIndex + 1]);

                    // 查找控件并立即做空值检查
                    var ctrlList = Controls.Find($"{prefix}{i}Offset", true);
                    // The name is built from prefix, loop index and "Offset"; prefix "txtb_Temp"
                    // with i = 5 searches for "txtb_Temp5Offset" through all nested child
                    // controls. If no control has that name, or the first match is not a TextBox,
                    // the as-cast yields null. If several controls share the name, only the first
                    // is used.
                    TextBox txtBox = ctrlList.FirstOrDefault() as TextBox;

                    // 仅在控件非空时赋值
                    if (txtBox != null)
                    {
                        // The signed value is written as a plain decimal integer with no scaling,
                        // so -100 appears as "-100". A register with no matching box is decoded
                        // and then skipped without any message.
                        txtBox.Text = tempValue.ToString();
                    }
                }
            }));
        }

        #region 合并按键读取温度偏置值和温度采样线偏置值

        /// <summary>
        /// Runs two independent 16-register batch reads, one after the other on the same thread.
        /// The second read is attempted even when the first returned nothing usable.
        /// GetCurrentSlaveId is called again for the second request, so each request uses whatever
        /// ID it returns at that moment.
        /// </summary>
        private void btnRead_AllTempAndLineOffset_Click(object sender, EventArgs e)
        {
            // 读取温度偏置值
            byte[] tempOffsetData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2E00, 16);
            // Exactly 32 bytes means all 16 registers arrived, at two bytes each. Any other
            // length, or null, skips the update, so the offset boxes keep their previous text and
            // nothing tells the user.
            if (tempOffsetData != null && tempOffsetData.Length == 32)
            {
                // Register 0x2E00 lands in txtb_Temp1Offset and register 0x2E0F in
                // txtb_Temp16Offset, because startIndex 1 maps box i to byte pair (i - 1) * 2.
                UpdateTextBoxes(tempOffsetData, "txtb_Temp", 1, 16);
            }

            // Blocks the calling thread for half a second between the two requests. When this runs
            // as a click handler on the UI thread, the window does not respond during the pause.
            System.Threading.Thread.Sleep(500);

            // 读取采样线偏置值
            byte[] lineOffsetData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F00, 16);
            // This check is the same as the one for the first batch. A missing or short reply for
            // the line offsets leaves those boxes unchanged, whatever happened with the
            // temperature offsets.
            if (lineOffsetData != null && lineOffsetData.Length == 32)
            {
                // Register 0x2F00 goes to txtb_Line1Offset and register 0x2F0F to
                // txtb_Line16Offset, using the same pairing of byte index and box number as the
                // temperature batch.
                UpdateTextBoxes(lineOffsetData, "txtb_Line", 1, 16);
            }
        }
        #endregion

        #region 读取单体欠压/过压 告警/保护门限及延时

        // ========================
        // 单体过压相关操作
        // ========================

        private void btnRead_CellOverVoltAlarm_Click(object sender, EventArgs e)
        {
            // Alarm settings sit in the 0x2Axx range and protection settings in the 0x26xx range,
            // with matching low bytes. This cell over-voltage group uses offsets 0x00 to 0x03, for
            // threshold, Re, delay and Re delay. Each handler reads just one register.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A00, 1);

            // A single register must come back as exactly two bytes. A null result or any other
            // length leaves the text box as it was, and no error is shown.
            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The signed register value is shown without scaling. For example, bytes
                    // 0x0E,0x74 give 0x0E74, which is displayed as 3700.
                    txtb_CellOverVoltAlarm.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// The Re value is the register right after the threshold, at 0x2A01. It is decoded and
        /// shown the same way, as a raw signed integer.
        /// </summary>
        private void btnRead_CellOverVoltAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A01, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellOverVoltAlarmRe.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// The delay register at 0x2A02 is shown as a raw integer with no unit conversion.
        /// </summary>
        private void btnRead_CellOverVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A02, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellOverVoltAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// The Re delay sits at 0x2A03, closing the four-register alarm group for cell
        /// over-voltage.
        /// </summary>
        private void btnRead_CellOverVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A03, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The write happens inside Invoke, so it runs on the UI thread even if the
                    // handler is called from another thread.
                    txtb_CellOverVoltAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellOverVoltProtect_Click(object sender, EventArgs e)
        {
            // The protection counterpart of 0x2A00 sits at 0x2600, and its group 0x2600 to 0x2603
            // mirrors the alarm group register for register.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2600, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // Like the alarm threshold, the protection threshold is shown as a raw signed
                    // integer, so 0xFF,0xFF would appear as -1.
                    txtb_CellOverVoltProtect.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellOverVoltProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2601, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellOverVoltProtectRe.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellOverVoltProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2602, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellOverVoltProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellOverVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            // This reads 0x2603, the last register of the cell over-voltage protection group.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2603, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellOverVoltProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        // ========================
        // 单体欠压相关操作
        // ========================

        private void btnRead_CellUnderVoltAlarm_Click(object sender, EventArgs e)
        {
            // Cell under-voltage uses offset 0x0C in both ranges: alarm registers 0x2A0C to 0x2A0F
            // and protection registers 0x260C to 0x260F.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A0C, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // Under-voltage thresholds are decoded and displayed the same way as
                    // over-voltage ones, with no scaling.
                    txtb_CellUnderVoltAlarm.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A0D, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltAlarmRe.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A0E, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A0F, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltProtect_Click(object sender, EventArgs e)
        {
            // The protection threshold is read from 0x260C, the mirror of the alarm threshold at
            // 0x2A0C.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x260C, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltProtect.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x260D, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltProtectRe.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x260E, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_CellUnderVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            // This reads 0x260F, the last register of the cell under-voltage protection group.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x260F, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_CellUnderVoltProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        #endregion

        #region 读取总压过压/总压欠压 告警/保护门限及延时

        // ========================
        // 总压过压相关操作
        // ========================
        private void btnRead_TotalOverVoltAlarm_Click(object sender, EventArgs e)
        {
            // Total over-voltage uses offset 0x04 in both ranges: alarm 0x2A04 to 0x2A07 and
            // protection 0x2604 to 0x2607. Its threshold and Re values are scaled, but its delays
            // are not.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A04, 1);

            if (data != null && data.Length == 2)
            {
                // The signed register is divided by 10.0, so the display carries one implied
                // decimal. Bytes 0x02,0x1C give 540, which becomes 54.0, and 0xFF,0xFB give -5,
                // which becomes -0.5. The value is computed before Invoke, and the lambda captures
                // it.
                double TotalOverVoltAlarm = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    // "F1" always prints one decimal place, using the current culture's decimal
                    // separator. A raw value of 540 therefore appears as 54.0 rather than 54.
                    txtb_TotalOverVoltAlarm.Text = TotalOverVoltAlarm.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalOverVoltAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A05, 1);

            if (data != null && data.Length == 2)
            {
                double TotalOverVoltAlarmRe = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalOverVoltAlarmRe.Text = TotalOverVoltAlarmRe.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalOverVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A06, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // Unlike the threshold, the delay is not divided by ten. A raw value of 30
                    // appears as 30.
                    txtb_TotalOverVoltAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalOverVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A07, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalOverVoltAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalOverVoltProtect_Click(object sender, EventArgs e)
        {
            // The protection threshold is read from 0x2604 and scaled by ten in the same way as
            // the alarm threshold at 0x2A04.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2604, 1);

            if (data != null && data.Length == 2)
            {
                double TotalOverVoltProtect = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalOverVoltProtect.Text = TotalOverVoltProtect.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalOverVoltProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2605, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The conversion happens inside the lambda instead of before Invoke. The
                    // result is the same: raw 545 is shown as 54.5.
                    txtb_TotalOverVoltProtectRe.Text = (((short)((data[0] << 8) | data[1])) / 10.0).ToString("F1");
                }));
            }
        }

        private void btnRead_TotalOverVoltProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2606, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The protection delay is shown unscaled, like the alarm delays.
                    txtb_TotalOverVoltProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalOverVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2607, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalOverVoltProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        // ========================
        // 总压欠压相关操作
        // ========================
        private void btnRead_TotalUnderVoltAlarm_Click(object sender, EventArgs e)
        {
            // Total under-voltage uses offset 0x10: alarm 0x2A10 to 0x2A13 and protection 0x2610
            // to 0x2613. Threshold and Re values are scaled by ten, while the delays stay raw.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A10, 1);

            if (data != null && data.Length == 2)
            {
                // This uses the same division by ten as total over-voltage. Raw 420 (bytes
                // 0x01,0xA4) is shown as 42.0.
                double TotalUnderVoltAlarm = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltAlarm.Text = TotalUnderVoltAlarm.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalUnderVoltAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A11, 1);

            if (data != null && data.Length == 2)
            {
                double TotalUnderVoltAlarmRe = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltAlarmRe.Text = TotalUnderVoltAlarmRe.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalUnderVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A12, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The delay is a raw signed integer, so it could appear negative if the
                    // register holds 0x8000 or more.
                    txtb_TotalUnderVoltAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalUnderVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A13, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalUnderVoltProtect_Click(object sender, EventArgs e)
        {
            // The protection threshold is read from 0x2610 and shown with one decimal after
            // division by ten.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2610, 1);

            if (data != null && data.Length == 2)
            {
                double TotalUnderVoltProtect = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltProtect.Text = TotalUnderVoltProtect.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalUnderVoltProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2611, 1);

            if (data != null && data.Length == 2)
            {
                double TotalUnderVoltProtectRe = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltProtectRe.Text = TotalUnderVoltProtectRe.ToString("F1");
                }));
            }
        }

        private void btnRead_TotalUnderVoltProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2612, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_TotalUnderVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            // This reads 0x2613, the last register of the total under-voltage protection group.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2613, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_TotalUnderVoltProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        #endregion

        #region 读取 温度告警/保护

        // ========================
        // 充电温度 - 高温相关操作
        // ========================

        private void btnRead_ChgHighTempAlarm_Click(object sender, EventArgs e)
        {
            // Charge high temperature uses offset 0x18: alarm 0x2A18 to 0x2A1B and protection
            // 0x2618 to 0x261B.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A18, 1);

            if (data != null)
            {
                // The charge high-temperature threshold is divided by ten inline rather than
                // passed to ParseTemp. Raw 450 (bytes 0x01,0xC2) is shown as 45.0, and bytes
                // 0xFF,0xCE give -50, which is shown as -5.0.
                double ChgHighTempAlarm = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempAlarm.Text = ChgHighTempAlarm.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgHighTempAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A19, 1);

            if (data != null)
            {
                // The Re value is scaled exactly like the threshold, so raw 400 is shown as 40.0.
                double ChgHighTempAlarmRe = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempAlarmRe.Text = ChgHighTempAlarmRe.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgHighTempAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1A, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The delay is displayed as an unscaled integer, unlike the two temperature
                    // values above it.
                    txtb_ChgHighTempAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgHighTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1B, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgHighTempProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2618, 1);

            if (data != null)
            {
                // The protection threshold at 0x2618 uses the same inline division by ten as the
                // alarm threshold.
                double ChgHighTempProtect = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempProtect.Text = ChgHighTempProtect.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgHighTempProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2619, 1);

            if (data != null)
            {
                double ChgHighTempProtectRe = (short)((data[0] << 8) | data[1]) / 10.0;
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempProtectRe.Text = ChgHighTempProtectRe.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgHighTempProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261A, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgHighTempProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgHighTempProtectReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261B, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // This reads 0x261B, the last register of the charge high-temperature
                    // protection group.
                    txtb_ChgHighTempProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        // ========================
        // 充电温度 - 低温相关操作
        // ========================

        private void btnRead_ChgLowTempAlarm_Click(object sender, EventArgs e)
        {
            // Charge low temperature uses offset 0x1C: alarm 0x2A1C to 0x2A1F and protection
            // 0x261C to 0x261F.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1C, 1);

            if (data != null && data.Length == 2)
            {
                // The conversion of the two bytes starting at offset 0 is left to ParseTemp. The
                // caller only formats the returned value to one decimal place.
                double ChgLowTempAlarm = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempAlarm.Text = ChgLowTempAlarm.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgLowTempAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1D, 1);

            if (data != null && data.Length == 2)
            {
                // The Re value also goes through ParseTemp with offset 0, which is the only
                // register in the two-byte reply.
                double ChgLowTempAlarmRe = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempAlarmRe.Text = ChgLowTempAlarmRe.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgLowTempAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1E, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // Delays in this group skip ParseTemp and use the inline signed decode, with
                    // no scaling.
                    txtb_ChgLowTempAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgLowTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A1F, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgLowTempProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261C, 1);

            if (data != null && data.Length == 2)
            {
                // The protection threshold at 0x261C is converted by ParseTemp like its alarm
                // counterpart, then shown with one decimal.
                double ChgLowTempProtect = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempProtect.Text = ChgLowTempProtect.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgLowTempProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261D, 1);

            if (data != null && data.Length == 2)
            {
                double ChgLowTempProtectRe = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempProtectRe.Text = ChgLowTempProtectRe.ToString("F1");
                }));
            }
        }

        private void btnRead_ChgLowTempProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261E, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The protection delay is shown as a raw signed integer, like every other
                    // delay in this file.
                    txtb_ChgLowTempProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ChgLowTempProtectReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x261F, 1);

            if (data != null)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_ChgLowTempProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        // ========================
        // 放电温度 - 高温相关操作
        // ========================

        private void btnRead_DsgHighTempAlarm_Click(object sender, EventArgs e)
        {
            // Discharge temperatures use offset 0x38: high-temperature alarm 0x2A38 to 0x2A3B and
            // protection 0x2638 to 0x263B.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A38, 1);

            if (data != null && data.Length == 2)
            {
                // This value is converted through ParseTemp instead of dividing by ten inline as the
                // charge high-temperature handlers do.
                double DsgHighTempAlarm = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempAlarm.Text = DsgHighTempAlarm.ToString("F1");
                }));
            }
        }

        private void btnRead_DsgHighTempAlarmRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A39, 1);

            if (data != null && data.Length == 2)
            {
                // Both this Re value and the threshold pass offset 0 because each reply holds just
                // one register.
                double DsgHighTempAlarmRe = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempAlarmRe.Text = DsgHighTempAlarmRe.ToString("F1");
                }));
            }
        }

        private void btnRead_DsgHighTempAlarmDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A3A, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The delay register is decoded inline as a raw integer rather than through
                    // ParseTemp.
                    txtb_DsgHighTempAlarmDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_DsgHighTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A3B, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempAlarmReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_DsgHighTempProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2638, 1);

            if (data != null && data.Length == 2)
            {
                // The protection threshold at 0x2638 is converted by ParseTemp, the same as the
                // alarm threshold at 0x2A38.
                double DsgHighTempProtect = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempProtect.Text = DsgHighTempProtect.ToString("F1");
                }));
            }
        }

        private void btnRead_DsgHighTempProtectRe_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2639, 1);

            if (data != null && data.Length == 2)
            {
                double DsgHighTempProtectRe = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempProtectRe.Text = DsgHighTempProtectRe.ToString("F1");
                }));
            }
        }

        private void btnRead_DsgHighTempProtectDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x263A, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // The protection delay is shown unscaled. For example, bytes 0x00,0x0A appear
                    // as 10.
                    txtb_DsgHighTempProtectDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        private void btnRead_DsgHighTempProtectReDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x263B, 1);

            if (data != null && data.Length == 2)
            {
                Invoke((MethodInvoker)(() =>
                {
                    txtb_DsgHighTempProtectReDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        // ========================
        // 放电温度 - 低温相关操作
        // ========================

        private void btnRead_DsgLowTempAlarm_Click(object sender, EventArgs e)
        {
            // This reads one register at 0x2A3C and must receive exactly two bytes before anything
            // is displayed.
            byte[] data = modbusRTU.ReadKeepRegisters(
                GetCurrentSlaveId(), 0x2A3C, 1);

            if (data != null && data.Length == 2)
            {
                // The discharge low-temperature alarm is at 0x2A3C and uses the same ParseTemp
                // conversion as the other temperature thresholds.
                double DsgLowTempAlarm = ParseTemp(data, 0);
                Invoke((MethodInvoker)(() =>
                {
                    // The converted value is captured by the lambda and formatted with one decimal
                    // on the UI thread. If the reply fails the length check, the box keeps its
                    // previous text.
                    txtb_DsgLowTempAlarm.Text = DsgLowTempAlarm.ToString("F1");
                }));
            }
        }
        #endregion
    }


}
