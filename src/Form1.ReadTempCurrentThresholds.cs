/*
 * Button handlers that each read one holding register from a Modbus slave and show the decoded
 * value in the matching text box. Every handler follows the same path. It gets the slave id,
 * requests one register at a fixed address, and accepts the reply only when it is exactly two
 * bytes. It then decodes the word and writes the text through Invoke. Temperature thresholds and
 * recovery points go through ParseTemp, current values are the signed big-endian word divided by
 * ten, and delays and voltage difference words are shown as the raw signed integer. Registers come
 * in groups of four consecutive words, and each alarm register shown sits 0x400 above the
 * protection register with the same low byte.
 */
using System;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        // ==================== 放电低温告警 读取按钮 ====================

        // DsgLowTempAlarmRe
        private void btnRead_DsgLowTempAlarmRe_Click(object sender, EventArgs e)
        {
            // GetCurrentSlaveId is called on every click rather than cached, so the request always
            // goes to whatever unit it returns at that moment.
            byte slaveId = GetCurrentSlaveId();
            // Alarm-side registers live in the 0x2Axx block. This recovery point's protection
            // counterpart is 0x263D, exactly 0x400 lower: 10813 - 1024 = 9789.
            ushort addr = 0x2A3D; // 10813

            // The count argument is one register, so a well-formed reply carries two data bytes.
            // Click handlers run on the UI thread, so the form handles no other events until this
            // call returns.
            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            // A null result or any byte count other than two is dropped silently. The text box
            // keeps what it showed before and no message appears. Reading more than one register
            // at once would also need this length test changed.
            if (data != null && data.Length == 2)
            {
                // Every temperature threshold and recovery point in this file goes through ParseTemp
                // with offset 0. Changing ParseTemp changes every temperature value shown here.
                double DsgLowTempAlarmRe = ParseTemp(data, 0);

                // Invoke runs the delegate on the thread that owns the form. Because a click
                // handler already runs there, the text is set before the handler returns. The
                // decoded value is computed first and captured by the lambda.
                this.Invoke(new MethodInvoker(() =>
                {
                    // F1 always shows exactly one decimal and follows the current culture, so the
                    // separator may be a comma. A converted value of 5 shows as "5.0" under an
                    // English culture.
                    txtb_DsgLowTempAlarmRe.Text = DsgLowTempAlarmRe.ToString("F1");
                }));
            }
        }

        // DsgLowTempAlarmDelay
        private void btnRead_DsgLowTempAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            ushort addr = 0x2A3E; // 10814

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Delays skip ParseTemp and any scaling. The first byte is the high byte, and the
                // short cast makes the word signed. Bytes 0x00 0x0A give 10, while bytes 0xFF 0xFF
                // give -1 rather than 65535, so the shown range is -32768 to 32767.
                int DsgLowTempAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    // Plain ToString with no format string, so an integer delay shows with no
                    // decimals, unlike the F1 threshold fields.
                    txtb_DsgLowTempAlarmDelay.Text = DsgLowTempAlarmDelay.ToString();
                }));
            }
        }

        // DsgLowTempAlarmReDelay
        private void btnRead_DsgLowTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // This is the last word of the discharge low temperature alarm block. It follows the
            // delay at 0x2A3E and comes just before the voltage difference group at 0x2A40.
            ushort addr = 0x2A3F; // 10815

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Same signed big-endian decode as the alarm delay. Bytes 0x01 0x2C give 1 * 256 +
                // 44 = 300, shown as "300".
                int DsgLowTempAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgLowTempAlarmReDelay.Text = DsgLowTempAlarmReDelay.ToString();
                }));
            }
        }


        // ==================== 放电低温保护 & 低温保护恢复 ====================

        // DsgLowTempProtect
        private void btnRead_DsgLowTempProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Protection-side registers live in the 0x26xx block. 0x263C + 0x400 = 0x2A3C, the
            // word directly before the alarm recovery at 0x2A3D read by the first handler.
            ushort addr = 0x263C; // 9788

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // This goes through the same ParseTemp conversion as the alarm value above, so both
                // show on the same scale.
                double DsgLowTempProtect = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    // The protection threshold also shows with one decimal, so it lines up with
                    // the alarm-side temperature fields when compared on screen.
                    txtb_DsgLowTempProtect.Text = DsgLowTempProtect.ToString("F1");
                }));
            }
        }

        // DsgLowTempProtectRe
        private void btnRead_DsgLowTempProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // This is the protection recovery point. Its alarm twin is 0x2A3D (10813), and the two
            // addresses differ by 1024.
            ushort addr = 0x263D; // 9789

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // The length check above guarantees that two bytes are present when ParseTemp is
                // called with offset 0.
                double DsgLowTempProtectRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgLowTempProtectRe.Text = DsgLowTempProtectRe.ToString("F1");
                }));
            }
        }

        // DsgLowTempProtectDelay
        private void btnRead_DsgLowTempProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the protection group, paired with the alarm delay at 0x2A3E.
            ushort addr = 0x263E; // 9790

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // A delay word of 0x80 0x00 decodes to -32768 here, because the short cast keeps
                // the top bit as a sign.
                int DsgLowTempProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgLowTempProtectDelay.Text = DsgLowTempProtectDelay.ToString();
                }));
            }
        }

        // DsgLowTempProtectReDelay
        private void btnRead_DsgLowTempProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the protection group, paired with the alarm recovery delay at 0x2A3F.
            ushort addr = 0x263F; // 9791

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed word with no scaling. Bytes 0x00 0x1E display as 30.
                int DsgLowTempProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgLowTempProtectReDelay.Text = DsgLowTempProtectReDelay.ToString();
                }));
            }
        }


        // ==================== 压差告警 ====================

        // CellDiffVoltAlarm
        private void btnRead_CellDiffVoltAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The voltage difference alarm group starts at 0x2A40 (10816), right after the
            // discharge low temperature alarm words that end at 0x2A3F.
            ushort addr = 0x2A40; // 10816

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // This threshold is neither passed to ParseTemp nor divided. The signed word is
                // shown as is, so bytes 0x01 0xF4 display as 500.
                int CellDiffVoltAlarm = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltAlarm.Text = CellDiffVoltAlarm.ToString();
                }));
            }
        }

        // CellDiffVoltAlarmRe
        private void btnRead_CellDiffVoltAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the voltage difference alarm group.
            ushort addr = 0x2A41; // 10817

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Decoded on the same scale as the threshold, so the two can be compared directly.
                // A threshold of 500 and a recovery of 400 show as 500 and 400.
                int CellDiffVoltAlarmRe = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltAlarmRe.Text = CellDiffVoltAlarmRe.ToString();
                }));
            }
        }

        // CellDiffVoltAlarmDelay
        private void btnRead_CellDiffVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the group, 0x2A42 = 10818.
            ushort addr = 0x2A42; // 10818

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // The delay uses the same raw decode as the threshold and recovery, so every word
                // of this group is shown unscaled.
                int CellDiffVoltAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltAlarmDelay.Text = CellDiffVoltAlarmDelay.ToString();
                }));
            }
        }

        // CellDiffVoltAlarmReDelay
        private void btnRead_CellDiffVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the group. The next register, 0x2A44, is not read by any handler
            // here.
            ushort addr = 0x2A43; // 10819

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Bytes 0x00 0x02 give 2, shown without decimals.
                int CellDiffVoltAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltAlarmReDelay.Text = CellDiffVoltAlarmReDelay.ToString();
                }));
            }
        }


        // ==================== 压差保护 ====================

        // CellDiffVoltProtect
        private void btnRead_CellDiffVoltProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // 0x2640 + 0x400 = 0x2A40, so this protection threshold pairs with the alarm threshold
            // read by btnRead_CellDiffVoltAlarm_Click.
            ushort addr = 0x2640; // 9792

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Shown unscaled like the alarm side, so a protection value of 600 next to an
                // alarm value of 500 reads directly as the larger setting.
                int CellDiffVoltProtect = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltProtect.Text = CellDiffVoltProtect.ToString();
                }));
            }
        }

        // CellDiffVoltProtectRe
        private void btnRead_CellDiffVoltProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the protection group. Its alarm twin is 0x2A41.
            ushort addr = 0x2641; // 9793

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Signed decode: bytes 0xFE 0x0C give 0xFE0C, which as a short is -500.
                int CellDiffVoltProtectRe = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltProtectRe.Text = CellDiffVoltProtectRe.ToString();
                }));
            }
        }

        // CellDiffVoltProtectDelay
        private void btnRead_CellDiffVoltProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the protection group. 9794 + 1024 = 10818, the alarm delay register.
            ushort addr = 0x2642; // 9794

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Integer delay, shown as is.
                int CellDiffVoltProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltProtectDelay.Text = CellDiffVoltProtectDelay.ToString();
                }));
            }
        }

        // CellDiffVoltProtectReDelay
        private void btnRead_CellDiffVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the protection group. Its alarm twin is 0x2A43.
            ushort addr = 0x2643; // 9795

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Same raw signed decode as every other delay in the file.
                int CellDiffVoltProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellDiffVoltProtectReDelay.Text = CellDiffVoltProtectReDelay.ToString();
                }));
            }
        }


        // ==================== 温度保护（限流板温度 & 环境温度 & 功率温度） ====================

        // CLTempHighAlarm  10828
        private void btnRead_CLTempHighAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The current-limit board temperature alarm group starts at 0x2A4C. Its threshold and
            // recovery point use ParseTemp, and its delays are raw.
            ushort addr = 0x2A4C; // 10828

            // Only this one word is requested. The delays at 0x2A4E and 0x2A4F are read by their
            // own handlers below.
            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double CLTempHighAlarm = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    // Temperature fields all use F1, so a converted value of 45 shows as "45.0".
                    txtb_CLTempHighAlarm.Text = CLTempHighAlarm.ToString("F1");
                }));
            }
        }

        // CLTempHighAlarmRe  10829
        private void btnRead_CLTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the group. 0x2A4D = 10829.
            ushort addr = 0x2A4D; // 10829

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // The recovery point uses ParseTemp like the threshold, so both fields share one
                // scale.
                double CLTempHighAlarmRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighAlarmRe.Text = CLTempHighAlarmRe.ToString("F1");
                }));
            }
        }

        // CLTempHighAlarmDelay 10830
        private void btnRead_CLTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // This is the delay word of the current-limit board temperature alarm group.
            ushort addr = 0x2A4E; // 10830

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed word: bytes 0x00 0x3C show as 60.
                int CLTempHighAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighAlarmDelay.Text = CLTempHighAlarmDelay.ToString();
                }));
            }
        }

        // CLTempHighAlarmReDelay 10831
        private void btnRead_CLTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // This is the recovery delay word of the current-limit board temperature alarm group.
            ushort addr = 0x2A4F; // 10831

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed word, the same decode as the alarm delay just above.
                int CLTempHighAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighAlarmReDelay.Text = CLTempHighAlarmReDelay.ToString();
                }));
            }
        }

        // CLTempHighProtect 9804
        private void btnRead_CLTempHighProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // 0x264C is 0x400 below the alarm threshold at 0x2A4C: 10828 - 1024 = 9804.
            ushort addr = 0x264C; // 9804

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Converted with ParseTemp like its alarm twin, so the protection and alarm
                // thresholds appear on one scale.
                double CLTempHighProtect = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighProtect.Text = CLTempHighProtect.ToString("F1");
                }));
            }
        }

        // CLTempHighProtectRe 9805
        private void btnRead_CLTempHighProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Protection recovery point. Its alarm twin is 0x2A4D.
            ushort addr = 0x264D; // 9805

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // One decimal is shown after conversion, as with every ParseTemp value in this
                // file.
                double CLTempHighProtectRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighProtectRe.Text = CLTempHighProtectRe.ToString("F1");
                }));
            }
        }

        // CLTempHighProtectDelay 9806
        private void btnRead_CLTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the protection group, pairing with 0x2A4E.
            ushort addr = 0x264E; // 9806

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Unscaled delay. Bytes 0x00 0x05 show as 5.
                int CLTempHighProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighProtectDelay.Text = CLTempHighProtectDelay.ToString();
                }));
            }
        }

        // CLTempHighProtectReDelay 9807
        private void btnRead_CLTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the protection group, pairing with 0x2A4F.
            ushort addr = 0x264F; // 9807

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int CLTempHighProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CLTempHighProtectReDelay.Text = CLTempHighProtectReDelay.ToString();
                }));
            }
        }

        // EnvirTempHighAlarm 10796
        private void btnRead_EnvirTempHighAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Ambient temperature alarm words run from 0x2A2C to 0x2A2F for the high side,
            // followed by 0x2A30 to 0x2A33 for the low side.
            ushort addr = 0x2A2C; // 10796

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Temperature threshold, so it goes through ParseTemp rather than the raw or
                // divide-by-ten decodes used elsewhere.
                double EnvirTempHighAlarm = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighAlarm.Text = EnvirTempHighAlarm.ToString("F1");
                }));
            }
        }

        // EnvirTempHighAlarmRe 10797
        private void btnRead_EnvirTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the ambient high alarm group. 0x2A2D = 10797.
            ushort addr = 0x2A2D; // 10797

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // The recovery point uses the same conversion as the threshold read at 0x2A2C.
                double EnvirTempHighAlarmRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighAlarmRe.Text = EnvirTempHighAlarmRe.ToString("F1");
                }));
            }
        }

        // EnvirTempHighAlarmDelay 10798
        private void btnRead_EnvirTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the ambient high alarm group.
            ushort addr = 0x2A2E; // 10798

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed delay. Bytes 0x00 0x0F show as 15.
                int EnvirTempHighAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighAlarmDelay.Text = EnvirTempHighAlarmDelay.ToString();
                }));
            }
        }

        // EnvirTempHighAlarmReDelay 10799
        private void btnRead_EnvirTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the ambient high alarm group. The low-side group begins at the next
            // address, 0x2A30.
            ushort addr = 0x2A2F; // 10799

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int EnvirTempHighAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighAlarmReDelay.Text = EnvirTempHighAlarmReDelay.ToString();
                }));
            }
        }

        // EnvirTempHighProtect 9772
        private void btnRead_EnvirTempHighProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Ambient high protection threshold. 0x262C + 0x400 = 0x2A2C, the alarm threshold
            // above.
            ushort addr = 0x262C; // 9772

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Converted with ParseTemp and shown with one decimal, like the alarm value.
                double EnvirTempHighProtect = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighProtect.Text = EnvirTempHighProtect.ToString("F1");
                }));
            }
        }

        // EnvirTempHighProtectRe 9773
        private void btnRead_EnvirTempHighProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Protection recovery point, paired with alarm recovery 0x2A2D.
            ushort addr = 0x262D; // 9773

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double EnvirTempHighProtectRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighProtectRe.Text = EnvirTempHighProtectRe.ToString("F1");
                }));
            }
        }

        // EnvirTempHighProtectDelay 9774
        private void btnRead_EnvirTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the ambient high protection group. 9774 + 1024 = 10798.
            ushort addr = 0x262E; // 9774

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Signed decode: 0xFF 0xFE gives -2, because the short cast keeps the sign bit.
                int EnvirTempHighProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighProtectDelay.Text = EnvirTempHighProtectDelay.ToString();
                }));
            }
        }

        // EnvirTempHighProtectReDelay 9775
        private void btnRead_EnvirTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Last word of the ambient high protection group. The low-side protection group
            // follows at 0x2630.
            ushort addr = 0x262F; // 9775

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int EnvirTempHighProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempHighProtectReDelay.Text = EnvirTempHighProtectReDelay.ToString();
                }));
            }
        }

        // EnvirTempLowAlarm 10800
        private void btnRead_EnvirTempLowAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The ambient low alarm uses the same ParseTemp conversion as the ambient high alarm at
            // 0x2A2C.
            ushort addr = 0x2A30; // 10800

            // This is the first word of the low-side group, right after the high-side recovery
            // delay at 0x2A2F.
            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double EnvirTempLowAlarm = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowAlarm.Text = EnvirTempLowAlarm.ToString("F1");
                }));
            }
        }

        // EnvirTempLowAlarmRe 10801
        private void btnRead_EnvirTempLowAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the ambient low alarm group.
            ushort addr = 0x2A31; // 10801

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Converted with ParseTemp, so a value below zero is shown with its minus sign and
                // one decimal, as the conversion returns it.
                double EnvirTempLowAlarmRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowAlarmRe.Text = EnvirTempLowAlarmRe.ToString("F1");
                }));
            }
        }

        // EnvirTempLowAlarmDelay 10802
        private void btnRead_EnvirTempLowAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the ambient low alarm group, 0x2A32 = 10802.
            ushort addr = 0x2A32; // 10802

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed delay with no scaling.
                int EnvirTempLowAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowAlarmDelay.Text = EnvirTempLowAlarmDelay.ToString();
                }));
            }
        }

        // EnvirTempLowAlarmReDelay 10803
        private void btnRead_EnvirTempLowAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the ambient low alarm group.
            ushort addr = 0x2A33; // 10803

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int EnvirTempLowAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowAlarmReDelay.Text = EnvirTempLowAlarmReDelay.ToString();
                }));
            }
        }

        // EnvirTempLowProtect 9776
        private void btnRead_EnvirTempLowProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Ambient low protection threshold. 0x2630 + 0x400 = 0x2A30, its alarm twin.
            ushort addr = 0x2630; // 9776

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Same ParseTemp conversion as the alarm side, so both thresholds display on the
                // same scale.
                double EnvirTempLowProtect = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowProtect.Text = EnvirTempLowProtect.ToString("F1");
                }));
            }
        }

        // EnvirTempLowProtectRe 9777
        private void btnRead_EnvirTempLowProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Protection recovery point, paired with alarm recovery 0x2A31.
            ushort addr = 0x2631; // 9777

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double EnvirTempLowProtectRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowProtectRe.Text = EnvirTempLowProtectRe.ToString("F1");
                }));
            }
        }

        // EnvirTempLowProtectDelay 9778
        private void btnRead_EnvirTempLowProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the ambient low protection group. 9778 + 1024 = 10802.
            ushort addr = 0x2632; // 9778

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int EnvirTempLowProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowProtectDelay.Text = EnvirTempLowProtectDelay.ToString();
                }));
            }
        }

        // EnvirTempLowProtectReDelay 9779
        private void btnRead_EnvirTempLowProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the ambient low protection group, paired with 0x2A33.
            ushort addr = 0x2633; // 9779

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed decode. Bytes 0x00 0x00 show as 0.
                int EnvirTempLowProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnvirTempLowProtectReDelay.Text = EnvirTempLowProtectReDelay.ToString();
                }));
            }
        }

        // PowerTempHighAlarm 10792
        private void btnRead_PowerTempHighAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The power temperature alarm group sits at 0x2A28 to 0x2A2B, directly before the
            // ambient high group at 0x2A2C.
            ushort addr = 0x2A28; // 10792

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Converted through ParseTemp like the other temperature thresholds.
                double PowerTempHighAlarm = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighAlarm.Text = PowerTempHighAlarm.ToString("F1");
                }));
            }
        }

        // PowerTempHighAlarmRe 10793
        private void btnRead_PowerTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the power temperature alarm group.
            ushort addr = 0x2A29; // 10793

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double PowerTempHighAlarmRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighAlarmRe.Text = PowerTempHighAlarmRe.ToString("F1");
                }));
            }
        }

        // PowerTempHighAlarmReDelay 10795
        private void btnRead_PowerTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // This handler comes before the alarm delay handler in the file but reads the group's
            // last word, 0x2A2B. The placement of the methods has no effect on which register each
            // one reads.
            ushort addr = 0x2A2B; // 10795

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed delay. Bytes 0x00 0x03 show as 3.
                int PowerTempHighAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighAlarmReDelay.Text = PowerTempHighAlarmReDelay.ToString();
                }));
            }
        }

        // PowerTempHighAlarmDelay 10794
        private void btnRead_PowerTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the group, between recovery 0x2A29 and recovery delay 0x2A2B.
            ushort addr = 0x2A2A; // 10794

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int PowerTempHighAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighAlarmDelay.Text = PowerTempHighAlarmDelay.ToString();
                }));
            }
        }

        // PowerTempHighProtect 9768
        private void btnRead_PowerTempHighProtect_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Power temperature protection threshold. 0x2628 + 0x400 = 0x2A28, the alarm
            // threshold.
            ushort addr = 0x2628; // 9768

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // ParseTemp is used here as on the alarm side, so the two thresholds can be
                // compared directly.
                double PowerTempHighProtect = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighProtect.Text = PowerTempHighProtect.ToString("F1");
                }));
            }
        }

        // PowerTempHighProtectRe 9769
        private void btnRead_PowerTempHighProtectRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Protection recovery point, paired with alarm recovery 0x2A29.
            ushort addr = 0x2629; // 9769

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                double PowerTempHighProtectRe = ParseTemp(data, 0);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighProtectRe.Text = PowerTempHighProtectRe.ToString("F1");
                }));
            }
        }

        // PowerTempHighProtectDelay 9770
        private void btnRead_PowerTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the power temperature protection group. 9770 + 1024 = 10794.
            ushort addr = 0x262A; // 9770

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int PowerTempHighProtectDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighProtectDelay.Text = PowerTempHighProtectDelay.ToString();
                }));
            }
        }

        // PowerTempHighProtectReDelay 9771
        private void btnRead_PowerTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the group, paired with the alarm recovery delay at 0x2A2B.
            ushort addr = 0x262B; // 9771

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int PowerTempHighProtectReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PowerTempHighProtectReDelay.Text = PowerTempHighProtectReDelay.ToString();
                }));
            }
        }

        #region 按钮读取事件方法 充电过流

        // 0x2A08 - ChgOCAlarm
        private void btnRead_ChgOCAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The charge overcurrent alarm group spans 0x2A08 to 0x2A0B. Its level-1 protection
            // counterpart spans 0x2608 to 0x260B, 0x400 lower.
            ushort addr = 0x2A08; // 10760

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // 按文档：值 / 10
                double ChgOCAlarm = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    // Bytes 0x00 0x64 give 100, and 100 / 10.0 = 10.0. Bytes 0xFF 0x9C give -100,
                    // shown as "-10.0". Dividing by 10.0 instead of 10 keeps the tenths digit that
                    // integer division would drop.
                    txtb_ChgOCAlarm.Text = ChgOCAlarm.ToString("F1");
                }));
            }
        }

        // 0x2A09 - ChgOCAlarmRe
        private void btnRead_ChgOCAlarmRe_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Second word of the charge overcurrent alarm group.
            ushort addr = 0x2A09; // 10761

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Scaled the same way as the threshold: 0x00 0x5A gives 90 / 10.0 = 9.0.
                double ChgOCAlarmRe = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCAlarmRe.Text = ChgOCAlarmRe.ToString("F1");
                }));
            }
        }

        // 0x2A0A - ChgOCAlarmDelay
        private void btnRead_ChgOCAlarmDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the charge overcurrent alarm group.
            ushort addr = 0x2A0A; // 10762

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Delays in the current groups stay unscaled, even though their thresholds and
                // recovery points are divided by ten.
                int ChgOCAlarmDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCAlarmDelay.Text = ChgOCAlarmDelay.ToString();
                }));
            }
        }

        // 0x2A0B - ChgOCAlarmReDelay
        private void btnRead_ChgOCAlarmReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the charge overcurrent alarm group. 0x2A0B = 10763.
            ushort addr = 0x2A0B; // 10763

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int ChgOCAlarmReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCAlarmReDelay.Text = ChgOCAlarmReDelay.ToString();
                }));
            }
        }

        // 0x2608 - ChgOCProtect1
        private void btnRead_ChgOCProtect1_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Level-1 charge overcurrent protection threshold. 9736 + 1024 = 10760, the alarm
            // threshold.
            ushort addr = 0x2608; // 9736

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Divide-by-ten scaling as on the alarm side: 0x00 0x96 gives 150 / 10.0 = 15.0.
                double ChgOCProtect1 = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect1.Text = ChgOCProtect1.ToString("F1");
                }));
            }
        }

        // 0x2609 - ChgOCProtect1Re
        private void btnRead_ChgOCProtect1Re_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Level-1 protection recovery point, paired with alarm recovery 0x2A09.
            ushort addr = 0x2609; // 9737

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // An odd raw value keeps its tenth: 0x00 0x7B gives 123 / 10.0 = 12.3.
                double ChgOCProtect1Re = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect1Re.Text = ChgOCProtect1Re.ToString("F1");
                }));
            }
        }

        // 0x260A - ChgOCProtect1Delay
        private void btnRead_ChgOCProtect1Delay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the level-1 protection group.
            ushort addr = 0x260A; // 9738

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Raw signed delay with no scaling.
                int ChgOCProtect1Delay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect1Delay.Text = ChgOCProtect1Delay.ToString();
                }));
            }
        }

        // 0x260B - ChgOCProtect1ReDelay
        private void btnRead_ChgOCProtect1ReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Fourth word of the level-1 protection group, paired with 0x2A0B.
            ushort addr = 0x260B; // 9739

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int ChgOCProtect1ReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect1ReDelay.Text = ChgOCProtect1ReDelay.ToString();
                }));
            }
        }

        // 0x2624 - ChgOCProtect2
        private void btnRead_ChgOCProtect2_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The level-2 charge overcurrent protection group spans 0x2624 to 0x2627, 0x1C (28)
            // words after level 1 at 0x2608.
            ushort addr = 0x2624; // 9764

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Same divide-by-ten decode as level 1, so both levels display in the same units.
                double ChgOCProtect2 = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect2.Text = ChgOCProtect2.ToString("F1");
                }));
            }
        }

        // 0x2625 - ChgOCProtect2Re
        private void btnRead_ChgOCProtect2Re_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Level-2 recovery point, 0x2625 = 9765.
            ushort addr = 0x2625; // 9765

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Bytes 0x00 0xC8 give 200 / 10.0 = 20.0.
                double ChgOCProtect2Re = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect2Re.Text = ChgOCProtect2Re.ToString("F1");
                }));
            }
        }

        // 0x2626 - ChgOCProtect2Delay
        private void btnRead_ChgOCProtect2Delay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Third word of the level-2 group.
            ushort addr = 0x2626; // 9766

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Unscaled delay, as at level 1.
                int ChgOCProtect2Delay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect2Delay.Text = ChgOCProtect2Delay.ToString();
                }));
            }
        }

        // 0x2627 - ChgOCProtect2ReDelay
        private void btnRead_ChgOCProtect2ReDelay_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // Last word of the level-2 group. The next address, 0x2628, begins the power
            // temperature protection group read above.
            ushort addr = 0x2627; // 9767

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                int ChgOCProtect2ReDelay = (short)((data[0] << 8) | data[1]);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCProtect2ReDelay.Text = ChgOCProtect2ReDelay.ToString();
                }));
            }
        }

        #endregion


        // ==================== 放电过流类 ====================

        // 0x2A14 - DsgOCAlarm
        private void btnRead_DsgOCAlarm_Click(object sender, EventArgs e)
        {
            byte slaveId = GetCurrentSlaveId();
            // The discharge overcurrent alarm threshold is at 0x2A14 (10772), 12 registers after
            // the charge overcurrent alarm at 0x2A08.
            ushort addr = 0x2A14; // 10772

            byte[] data = modbusRTU.ReadKeepRegisters(slaveId, addr, 1);

            if (data != null && data.Length == 2)
            {
                // Same divide-by-ten scaling as the charge current values. 0x01 0xF4 gives 500 /
                // 10.0 = 50.0.
                double DsgOCAlarm = (short)((data[0] << 8) | data[1]) / 10.0;

                this.Invoke(new MethodInvoker(() =>
                {
                    // F1 matches the device's integer tenths, so a raw 505 shows as "50.5" and a
                    // raw 500 as "50.0".
                    txtb_DsgOCAlarm.Text = DsgOCAlarm.ToString("F1");
                }));
            }
        }
    }
}
