/*
 * Reads holding registers from the Modbus slave chosen by GetCurrentSlaveId and writes the decoded
 * values into the form's text boxes. Handlers for single registers each read one word and refresh
 * one box. Two bulk handlers read whole register ranges and pass the raw byte arrays to parse
 * methods, which pick fields out by byte offset. Every register arrives as two bytes, high byte
 * first, and a field is decoded either as a signed short or as an unsigned word; some are divided
 * by ten and shown with one decimal. Each handler checks the returned length before decoding, the
 * parse methods rely on that check because they do no bounds checking of their own, and all text
 * updates go through Invoke.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        #region 业务方法


        /// <summary>
        /// Reads one holding register, 10765 + 8 = 10773. That is word 21 of the block
        /// ParseAlarmData decodes from 10752, so it refreshes the same box that the bulk read fills
        /// from bytes 42-43.
        /// </summary>
        private void btnRead_DsgOCAlarmRe_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 8, 1);
            // One register comes back as two bytes. A null result or any other length counts as a
            // failed read, and the box is then left unchanged with no message shown.
            if (regData != null && regData.Length == 2)
            {
                // High byte first, cast to short so the top bit acts as a sign, then scaled by
                // ten. Bytes 0x01 0xF4 give 500 and show as 50.0, while 0xFF 0x9C give -100 and
                // show as -10.0. ParseAlarmData reads this word unsigned, so the two readings
                // agree only for raw values below 0x8000.
                double DsgOCAlarmRe = (short)((regData[0] << 8) | regData[1]) / 10.0;
                // Invoke runs the text update on the thread that owns the form's controls and
                // waits until it has finished.
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCAlarmRe.Text = DsgOCAlarmRe.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Reads register 10774, which is bytes 44-45 of the alarm block. It is shown as a signed
        /// whole number with no scaling.
        /// </summary>
        private void btnRead_DsgOCAlarmDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 9, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCAlarmDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads register 10775, the word after the one btnRead_DsgOCAlarmDelay_Click reads. Shown
        /// unscaled and signed, so a raw 0x8000 displays as -32768.
        /// </summary>
        private void btnRead_DsgOCAlarmReDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 10, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCAlarmReDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads register 9748. That is word 20 of the block ParseProtectData decodes from 9728,
        /// matching its bytes 40-41, and it is decoded as signed tenths.
        /// </summary>
        private void btnRead_DsgOCProtect1_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 20, 1);
            if (regData != null && regData.Length == 2)
            {
                // Example: raw bytes 0x03 0xE8 give 1000, which shows as 100.0.
                double DsgOCProtect1 = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect1.Text = DsgOCProtect1.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Reads register 9749, the word after DsgOCProtect1, using the same signed-tenths
        /// decoding.
        /// </summary>
        private void btnRead_DsgOCProtect1Re_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 21, 1);
            if (regData != null && regData.Length == 2)
            {
                double DsgOCProtect1Re = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect1Re.Text = DsgOCProtect1Re.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Reads register 9750 as an unscaled signed integer; in the bulk layout it sits at bytes
        /// 44-45.
        /// </summary>
        private void btnRead_DsgOCProtect1Delay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 22, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect1Delay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads register 9751, the last of the four words from 9748 that these handlers cover one
        /// at a time.
        /// </summary>
        private void btnRead_DsgOCProtect1ReDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 23, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect1ReDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads register 9780, word 52 of the protection block (bytes 104-105), which
        /// ParseProtectData also fills; decoded as signed tenths.
        /// </summary>
        private void btnRead_DsgOCProtect2_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 52, 1);
            if (regData != null && regData.Length == 2)
            {
                double DsgOCProtect2 = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect2.Text = DsgOCProtect2.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Register 9781, decoded the same way as DsgOCProtect2.
        /// </summary>
        private void btnRead_DsgOCProtect2Re_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 53, 1);
            if (regData != null && regData.Length == 2)
            {
                double DsgOCProtect2Re = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect2Re.Text = DsgOCProtect2Re.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Register 9782, shown as a signed whole number.
        /// </summary>
        private void btnRead_DsgOCProtect2Delay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 54, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect2Delay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Register 9783, the last word of the 9780-9783 group.
        /// </summary>
        private void btnRead_DsgOCProtect2ReDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728 + 55, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCProtect2ReDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads register 10784, the address noted in ParseAlarmData. It is decoded here as signed
        /// tenths and there as unsigned tenths.
        /// </summary>
        private void btnRead_LowSOCAlm_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 19, 1);
            if (regData != null && regData.Length == 2)
            {
                double LowSOCAlm = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LowSOCAlm.Text = LowSOCAlm.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Register 10785, which is alarm-block bytes 66-67, decoded as signed tenths.
        /// </summary>
        private void btnRead_LowSOCAlmRe_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 20, 1);
            if (regData != null && regData.Length == 2)
            {
                double LowSOCAlmRe = (short)((regData[0] << 8) | regData[1]) / 10.0;
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LowSOCAlmRe.Text = LowSOCAlmRe.ToString("F1");
                }));
            }
        }

        /// <summary>
        /// Register 10786, shown as a signed whole number.
        /// </summary>
        private void btnRead_LowSOCAlmDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 21, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LowSOCAlmDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Register 10787, the last word of the 10784-10787 group, shown as a signed whole number.
        /// </summary>
        private void btnRead_LowSOCAlmReDelay_Click(object sender, EventArgs e)
        {
            var regData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10765 + 22, 1);
            if (regData != null && regData.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LowSOCAlmReDelay.Text = ((short)((regData[0] << 8) | regData[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads the alarm block and then the protection block, 80 registers each, and fills all
        /// their boxes. The protection block is read only after the alarm read returns exactly 160
        /// bytes. If that second read fails, the alarm boxes already hold the new values while the
        /// message reports failure.
        /// </summary>
        private void btnRead_AllAlarmAndProtectPara_Click(object sender, EventArgs e)
        {
            // 读取告警参数 (80个寄存器，每个寄存器是2字节，共160字节)
            var alarmData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 10752, 80);
            // The length must be 160 because ParseAlarmData reads up to byte 159 without checking
            // bounds itself.
            if (alarmData != null && alarmData.Length == 160)
            {
                ParseAlarmData(alarmData);
                // 读取保护参数 (80个寄存器，每个寄存器是2字节，共160字节)
                var protectData = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 9728, 80);
                // The same 160-byte check guards ParseProtectData, which also reads up to byte
                // 159.
                if (protectData != null && protectData.Length == 160)
                {
                    ParseProtectData(protectData);
                    // The success message appears only when both blocks were read and parsed.
                    MessageBox.Show("读取参数成功！");
                }
                else
                {
                    MessageBox.Show("读取保护参数失败！");
                }
            }
            else
            {
                MessageBox.Show("读取告警参数失败！");
            }
        }

        /// <summary>
        /// Decodes the 160-byte alarm block read from register 10752. Bytes n and n+1 belong to
        /// register 10752 + n/2, so bytes 64-65 are register 10784. data[i] * 256 + data[i+1]
        /// yields an unsigned value from 0 to 65535, while the (short) forms keep a sign.
        /// Temperatures are signed tenths, totals and currents are unsigned tenths, and delays are
        /// unscaled. Bytes 72-79, 104-111 and 136-151 are not displayed.
        /// </summary>
        private void ParseAlarmData(byte[] data)
        {
            // All assignments run inside one Invoke call, so every box is written in a single pass
            // on the UI thread.
            this.Invoke(new MethodInvoker(() =>
            {
                // The first word is cast to short and shown unscaled, unlike the three
                // cell-voltage words after it, which are decoded unsigned.
                txtb_CellOverVoltAlarm.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_CellOverVoltAlarmRe.Text = (data[2] * 256 + data[3]).ToString();
                txtb_CellOverVoltAlarmDelay.Text = (data[4] * 256 + data[5]).ToString();
                txtb_CellOverVoltAlarmReDelay.Text = (data[6] * 256 + data[7]).ToString();
                // A5-A8 是UShort (索引4-7)
                txtb_TotalOverVoltAlarm.Text = ((data[8] * 256 + data[9]) / 10.0).ToString("F1");

                // Unsigned tenths: bytes 0x02 0x1C give 540, which shows as 54.0.
                txtb_TotalOverVoltAlarmRe.Text = ((data[10] * 256 + data[11]) / 10.0).ToString("F1");
                txtb_TotalOverVoltAlarmDelay.Text = (data[12] * 256 + data[13]).ToString();
                txtb_TotalOverVoltAlarmReDelay.Text = (data[14] * 256 + data[15]).ToString();
                // A9-A10 是UShort (索引8-9)
                txtb_ChgOCAlarm.Text = ((data[16] * 256 + data[17]) / 10.0).ToString("F1");

                txtb_ChgOCAlarmRe.Text = ((data[18] * 256 + data[19]) / 10.0).ToString("F1");
                txtb_ChgOCAlarmDelay.Text = (data[20] * 256 + data[21]).ToString();
                txtb_ChgOCAlarmReDelay.Text = (data[22] * 256 + data[23]).ToString();

                // A13-A16 是UShort (索引12-15)
                txtb_CellUnderVoltAlarm.Text = (data[24] * 256 + data[25]).ToString();
                txtb_CellUnderVoltAlarmRe.Text = (data[26] * 256 + data[27]).ToString();
                txtb_CellUnderVoltAlarmDelay.Text = (data[28] * 256 + data[29]).ToString();
                txtb_CellUnderVoltAlarmReDelay.Text = (data[30] * 256 + data[31]).ToString();

                // A17-A20 是UShort (索引16-19)
                txtb_TotalUnderVoltAlarm.Text = ((data[32] * 256 + data[33]) / 10.0).ToString("F1");

                txtb_TotalUnderVoltAlarmRe.Text = ((data[34] * 256 + data[35]) / 10.0).ToString("F1");
                txtb_TotalUnderVoltAlarmDelay.Text = (data[36] * 256 + data[37]).ToString();
                txtb_TotalUnderVoltAlarmReDelay.Text = (data[38] * 256 + data[39]).ToString();

                // A21-A24 是UShort (索引20-23)
                txtb_DsgOCAlarm.Text = ((data[40] * 256 + data[41]) / 10.0).ToString("F1");

                txtb_DsgOCAlarmRe.Text = ((data[42] * 256 + data[43]) / 10.0).ToString("F1");
                txtb_DsgOCAlarmDelay.Text = (data[44] * 256 + data[45]).ToString();
                txtb_DsgOCAlarmReDelay.Text = (data[46] * 256 + data[47]).ToString();

                // A25-A26 温度是Short (索引24-27)，低于零度保留符号
                txtb_ChgHighTempAlarm.Text = ((short)((data[48] << 8) | data[49]) / 10.0).ToString("F1");

                // Signed tenths: bytes 0xFF 0xCE give -50 and show as -5.0. Decoded unsigned, the
                // same bytes would give 65486.
                txtb_ChgHighTempAlarmRe.Text = ((short)((data[50] << 8) | data[51]) / 10.0).ToString("F1");
                txtb_ChgHighTempAlarmDelay.Text = (data[52] * 256 + data[53]).ToString();
                txtb_ChgHighTempAlarmReDelay.Text = (data[54] * 256 + data[55]).ToString();

                // The same signed decoding applies to the next four-word group, registers
                // 10780-10783.
                txtb_ChgLowTempAlarm.Text = ((short)((data[56] << 8) | data[57]) / 10.0).ToString("F1");

                txtb_ChgLowTempAlarmRe.Text = ((short)((data[58] << 8) | data[59]) / 10.0).ToString("F1");
                txtb_ChgLowTempAlarmDelay.Text = (data[60] * 256 + data[61]).ToString();
                txtb_ChgLowTempAlarmReDelay.Text = (data[62] * 256 + data[63]).ToString();

                // The register at byte 64 is 10752 + 32 = 10784, the same one
                // btnRead_LowSOCAlm_Click reads as 10765 + 19.
                txtb_LowSOCAlm.Text = ((data[64] * 256 + data[65]) / 10.0).ToString("F1");

                // These LowSOC words are unsigned here, whereas the single-register LowSOC
                // handlers cast to short.
                txtb_LowSOCAlmRe.Text = ((data[66] * 256 + data[67]) / 10.0).ToString("F1");
                txtb_LowSOCAlmDelay.Text = (data[68] * 256 + data[69]).ToString();
                txtb_LowSOCAlmReDelay.Text = (data[70] * 256 + data[71]).ToString();

                // The index jumps from byte 71 to byte 80, so registers 10788-10791 (bytes 72-79)
                // are read but not displayed.
                txtb_PowerTempHighAlarm.Text = ((short)((data[80] << 8) | data[81]) / 10.0).ToString("F1");

                txtb_PowerTempHighAlarmRe.Text = ((short)((data[82] << 8) | data[83]) / 10.0).ToString("F1");
                txtb_PowerTempHighAlarmDelay.Text = (data[84] * 256 + data[85]).ToString();
                txtb_PowerTempHighAlarmReDelay.Text = (data[86] * 256 + data[87]).ToString();

                txtb_EnvirTempHighAlarm.Text = ((short)((data[88] << 8) | data[89]) / 10.0).ToString("F1");

                txtb_EnvirTempHighAlarmRe.Text = ((short)((data[90] << 8) | data[91]) / 10.0).ToString("F1");
                txtb_EnvirTempHighAlarmDelay.Text = (data[92] * 256 + data[93]).ToString();
                txtb_EnvirTempHighAlarmReDelay.Text = (data[94] * 256 + data[95]).ToString();

                txtb_EnvirTempLowAlarm.Text = ((short)((data[96] << 8) | data[97]) / 10.0).ToString("F1");

                txtb_EnvirTempLowAlarmRe.Text = ((short)((data[98] << 8) | data[99]) / 10.0).ToString("F1");
                txtb_EnvirTempLowAlarmDelay.Text = (data[100] * 256 + data[101]).ToString();
                txtb_EnvirTempLowAlarmReDelay.Text = (data[102] * 256 + data[103]).ToString();

                // Bytes 104-111 (registers 10804-10807) are skipped; this group starts at register
                // 10808.
                txtb_DsgHighTempAlarm.Text = ((short)((data[112] << 8) | data[113]) / 10.0).ToString("F1");

                txtb_DsgHighTempAlarmRe.Text = ((short)((data[114] << 8) | data[115]) / 10.0).ToString("F1");
                txtb_DsgHighTempAlarmDelay.Text = (data[116] * 256 + data[117]).ToString();
                txtb_DsgHighTempAlarmReDelay.Text = (data[118] * 256 + data[119]).ToString();

                txtb_DsgLowTempAlarm.Text = ((short)((data[120] << 8) | data[121]) / 10.0).ToString("F1");

                txtb_DsgLowTempAlarmRe.Text = ((short)((data[122] << 8) | data[123]) / 10.0).ToString("F1");
                txtb_DsgLowTempAlarmDelay.Text = (data[124] * 256 + data[125]).ToString();
                txtb_DsgLowTempAlarmReDelay.Text = (data[126] * 256 + data[127]).ToString();

                // Cell difference values are unsigned and unscaled, unlike the tenths used for the
                // totals.
                txtb_CellDiffVoltAlarm.Text = (data[128] * 256 + data[129]).ToString();
                txtb_CellDiffVoltAlarmRe.Text = (data[130] * 256 + data[131]).ToString();
                txtb_CellDiffVoltAlarmDelay.Text = (data[132] * 256 + data[133]).ToString();
                txtb_CellDiffVoltAlarmReDelay.Text = (data[134] * 256 + data[135]).ToString();

                // The index jumps from byte 135 to byte 152, so registers 10820-10827 are skipped.
                // This last group, registers 10828-10831, ends at byte 159, the final byte of the
                // block.
                txtb_CLTempHighAlarm.Text = ((short)((data[152] << 8) | data[153]) / 10.0).ToString("F1");

                txtb_CLTempHighAlarmRe.Text = ((short)((data[154] << 8) | data[155]) / 10.0).ToString("F1");
                txtb_CLTempHighAlarmDelay.Text = (data[156] * 256 + data[157]).ToString();
                txtb_CLTempHighAlarmReDelay.Text = (data[158] * 256 + data[159]).ToString();
            }));
        }

        /// <summary>
        /// Decodes the 160-byte protection block read from register 9728. It uses the same
        /// byte-to-register rule (9728 + n/2) and the same signed, unsigned and tenths choices as
        /// ParseAlarmData, but skips different gaps. Bytes 64-71 are not displayed here, bytes
        /// 72-79 and 104-111 hold the second charge and discharge overcurrent groups, and bytes
        /// 136-151 are skipped as in the alarm block.
        /// </summary>
        private void ParseProtectData(byte[] data)
        {
            this.Invoke(new MethodInvoker(() =>
            {

                // The first word is signed and unscaled, matching the first alarm field.
                txtb_CellOverVoltProtect.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_CellOverVoltProtectRe.Text = (data[2] * 256 + data[3]).ToString();
                txtb_CellOverVoltProtectDelay.Text = (data[4] * 256 + data[5]).ToString();
                txtb_CellOverVoltProtectReDelay.Text = (data[6] * 256 + data[7]).ToString();

                // P5-P8 是UShort (索引4-7)
                txtb_TotalOverVoltProtect.Text = ((data[8] * 256 + data[9]) / 10.0).ToString("F1");
                txtb_TotalOverVoltProtectRe.Text = ((data[10] * 256 + data[11]) / 10.0).ToString("F1");
                txtb_TotalOverVoltProtectDelay.Text = (data[12] * 256 + data[13]).ToString();
                txtb_TotalOverVoltProtectReDelay.Text = (data[14] * 256 + data[15]).ToString();


                // Bytes 16-23 are registers 9736-9739, decoded as unsigned tenths for the first
                // two and unscaled for the delays.
                txtb_ChgOCProtect1.Text = ((data[16] * 256 + data[17]) / 10.0).ToString("F1");
                txtb_ChgOCProtect1Re.Text = ((data[18] * 256 + data[19]) / 10.0).ToString("F1");
                txtb_ChgOCProtect1Delay.Text = (data[20] * 256 + data[21]).ToString();
                txtb_ChgOCProtect1ReDelay.Text = (data[22] * 256 + data[23]).ToString();


                txtb_CellUnderVoltProtect.Text = (data[24] * 256 + data[25]).ToString();
                txtb_CellUnderVoltProtectRe.Text = (data[26] * 256 + data[27]).ToString();
                txtb_CellUnderVoltProtectDelay.Text = (data[28] * 256 + data[29]).ToString();
                txtb_CellUnderVoltProtectReDelay.Text = (data[30] * 256 + data[31]).ToString();

                txtb_TotalUnderVoltProtect.Text = ((data[32] * 256 + data[33]) / 10.0).ToString("F1");
                txtb_TotalUnderVoltProtectRe.Text = ((data[34] * 256 + data[35]) / 10.0).ToString("F1");
                txtb_TotalUnderVoltProtectDelay.Text = (data[36] * 256 + data[37]).ToString();
                txtb_TotalUnderVoltProtectReDelay.Text = (data[38] * 256 + data[39]).ToString();


                // Registers 9748-9751 are the same words the btnRead_DsgOCProtect1 handlers read
                // one at a time, but here they are decoded unsigned.
                txtb_DsgOCProtect1.Text = ((data[40] * 256 + data[41]) / 10.0).ToString("F1");
                txtb_DsgOCProtect1Re.Text = ((data[42] * 256 + data[43]) / 10.0).ToString("F1");
                txtb_DsgOCProtect1Delay.Text = (data[44] * 256 + data[45]).ToString();
                txtb_DsgOCProtect1ReDelay.Text = (data[46] * 256 + data[47]).ToString();

                // Temperature fields are signed tenths, so readings below zero keep their sign.
                txtb_ChgHighTempProtect.Text = ((short)((data[48] << 8) | data[49]) / 10.0).ToString("F1");
                txtb_ChgHighTempProtectRe.Text = ((short)((data[50] << 8) | data[51]) / 10.0).ToString("F1");
                txtb_ChgHighTempProtectDelay.Text = (data[52] * 256 + data[53]).ToString();
                txtb_ChgHighTempProtectReDelay.Text = (data[54] * 256 + data[55]).ToString();

                txtb_ChgLowTempProtect.Text = ((short)((data[56] << 8) | data[57]) / 10.0).ToString("F1");

                txtb_ChgLowTempProtectRe.Text = ((short)((data[58] << 8) | data[59]) / 10.0).ToString("F1");
                txtb_ChgLowTempProtectDelay.Text = (data[60] * 256 + data[61]).ToString();
                txtb_ChgLowTempProtectReDelay.Text = (data[62] * 256 + data[63]).ToString();

                // P37-P40 是UShort (索引36-39)
                txtb_ChgOCProtect2.Text = ((data[72] * 256 + data[73]) / 10.0).ToString("F1");
                txtb_ChgOCProtect2Re.Text = ((data[74] * 256 + data[75]) / 10.0).ToString("F1");
                txtb_ChgOCProtect2Delay.Text = (data[76] * 256 + data[77]).ToString();
                txtb_ChgOCProtect2ReDelay.Text = (data[78] * 256 + data[79]).ToString();

                txtb_PowerTempHighProtect.Text = ((short)((data[80] << 8) | data[81]) / 10.0).ToString("F1");

                txtb_PowerTempHighProtectRe.Text = ((short)((data[82] << 8) | data[83]) / 10.0).ToString("F1");
                txtb_PowerTempHighProtectDelay.Text = (data[84] * 256 + data[85]).ToString();
                txtb_PowerTempHighProtectReDelay.Text = (data[86] * 256 + data[87]).ToString();

                txtb_EnvirTempHighProtect.Text = ((short)((data[88] << 8) | data[89]) / 10.0).ToString("F1");

                txtb_EnvirTempHighProtectRe.Text = ((short)((data[90] << 8) | data[91]) / 10.0).ToString("F1");
                txtb_EnvirTempHighProtectDelay.Text = (data[92] * 256 + data[93]).ToString();
                txtb_EnvirTempHighProtectReDelay.Text = (data[94] * 256 + data[95]).ToString();

                txtb_EnvirTempLowProtect.Text = ((short)((data[96] << 8) | data[97]) / 10.0).ToString("F1");

                txtb_EnvirTempLowProtectRe.Text = ((short)((data[98] << 8) | data[99]) / 10.0).ToString("F1");
                txtb_EnvirTempLowProtectDelay.Text = (data[100] * 256 + data[101]).ToString();
                txtb_EnvirTempLowProtectReDelay.Text = (data[102] * 256 + data[103]).ToString();

                // P53-P56 是UShort (索引52-55)
                txtb_DsgOCProtect2.Text = ((data[104] * 256 + data[105]) / 10.0).ToString("F1");
                // Registers 9780-9783 are the ones the btnRead_DsgOCProtect2 handlers read singly
                // with a signed cast.
                txtb_DsgOCProtect2Re.Text = ((data[106] * 256 + data[107]) / 10.0).ToString("F1");
                txtb_DsgOCProtect2Delay.Text = (data[108] * 256 + data[109]).ToString();
                txtb_DsgOCProtect2ReDelay.Text = (data[110] * 256 + data[111]).ToString();

                // The gap before this group closes at byte 111, so this group starts at register
                // 9784.
                txtb_DsgHighTempProtect.Text = ((short)((data[112] << 8) | data[113]) / 10.0).ToString("F1");

                txtb_DsgHighTempProtectRe.Text = ((short)((data[114] << 8) | data[115]) / 10.0).ToString("F1");
                txtb_DsgHighTempProtectDelay.Text = (data[116] * 256 + data[117]).ToString();
                txtb_DsgHighTempProtectReDelay.Text = (data[118] * 256 + data[119]).ToString();

                txtb_DsgLowTempProtect.Text = ((short)((data[120] << 8) | data[121]) / 10.0).ToString("F1");

                txtb_DsgLowTempProtectRe.Text = ((short)((data[122] << 8) | data[123]) / 10.0).ToString("F1");
                txtb_DsgLowTempProtectDelay.Text = (data[124] * 256 + data[125]).ToString();
                txtb_DsgLowTempProtectReDelay.Text = (data[126] * 256 + data[127]).ToString();

                // P65-P68 是UShort (索引64-67)
                txtb_CellDiffVoltProtect.Text = (data[128] * 256 + data[129]).ToString();
                txtb_CellDiffVoltProtectRe.Text = (data[130] * 256 + data[131]).ToString();
                txtb_CellDiffVoltProtectDelay.Text = (data[132] * 256 + data[133]).ToString();
                txtb_CellDiffVoltProtectReDelay.Text = (data[134] * 256 + data[135]).ToString();

                // The last group covers registers 9804-9807, bytes 152-159, after skipping bytes
                // 136-151.
                txtb_CLTempHighProtect.Text = ((short)((data[152] << 8) | data[153]) / 10.0).ToString("F1");

                txtb_CLTempHighProtectRe.Text = ((short)((data[154] << 8) | data[155]) / 10.0).ToString("F1");
                txtb_CLTempHighProtectDelay.Text = (data[156] * 256 + data[157]).ToString();
                txtb_CLTempHighProtectReDelay.Text = (data[158] * 256 + data[159]).ToString();
            }));
        }

        /// <summary>
        /// Reads four register ranges in a fixed order, each only after the previous one returned
        /// its full byte count, then triggers two other read buttons. Any failure stops the chain
        /// and shows the same failure message, while boxes from earlier stages stay updated.
        /// </summary>
        private void btnRead_AllMasterConfig_Click(object sender, EventArgs e)
        {
            // 读取上位机配置 (40个寄存器，每个寄存器是2字节，共80字节)
            var regData1 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 8192, 40);
            // 40 registers cover 8192-8231, and 80 bytes is the size ParseConfigData1 indexes up
            // to (byte 79).
            if (regData1 != null && regData1.Length == 80)
            {
                ParseConfigData1(regData1);
                // 33 registers cover 8256-8288, so 66 bytes are expected.
                var regData2 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 8256, 33);
                if (regData2 != null && regData2.Length == 66)
                {
                    ParseConfigData2(regData2);
                    // 62 registers cover 8386-8447, giving 124 bytes.
                    var regData3 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 8386, 62);
                    if (regData3 != null && regData3.Length == 124)
                    {
                        ParseConfigData3(regData3);
                        // Two registers, 8628-8629, giving 4 bytes.
                        var regData4 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 8628, 2);
                        if (regData4 != null && regData4.Length == 4)
                        {
                            ParseConfigData4(regData4);
                            // PerformClick raises the other button's Click handler from inside
                            // this one, so its reads follow the four ranges above.
                            btnRead_AllVoltOffset.PerformClick();
                            // Blocks this thread for 100 ms between the two follow-up reads; the
                            // form processes no other messages during the pause.
                            Thread.Sleep(100);
                            btnRead_AllTempAndLineOffset.PerformClick();
                            // The success message appears only after both follow-up clicks have
                            // returned.
                            MessageBox.Show("读取参数成功！");
                        }
                        else
                        {
                            MessageBox.Show("读取参数失败！");
                        }
                    }
                    else
                    {
                        MessageBox.Show("读取参数失败！");
                    }
                }
                else
                {
                    MessageBox.Show("读取参数失败！");
                }
            }
            else
            {
                MessageBox.Show("读取参数失败！");
            }
        }

        /// <summary>
        /// Decodes the 80-byte range read from register 8192. Bytes n and n+1 belong to register
        /// 8192 + n/2, so data[8] is register 8196. Only selected words are shown; bytes 4-7,
        /// 18-45, 48-53 and 60-61 are skipped. All values are unscaled, and only the first is cast
        /// to short while the rest are unsigned.
        /// </summary>
        private void ParseConfigData1(byte[] data)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                txtb_BuzzerAlarmEnableSwitch.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_MOSStatu.Text = (data[2] * 256 + data[3]).ToString();
                txtb_SysReStart.Text = (data[8] * 256 + data[9]).ToString();
                txtb_SysRunningMode.Text = (data[10] * 256 + data[11]).ToString();
                txtb_ThrottlingStatus.Text = (data[12] * 256 + data[13]).ToString();
                txtb_AlarmFunctionSwitch.Text = (data[14] * 256 + data[15]).ToString();
                txtb_ProtecFunctionSwitch.Text = (data[16] * 256 + data[17]).ToString();

                txtb_ReEeprom.Text = (data[46] * 256 + data[47]).ToString();
                txtb_FactoryMode.Text = (data[54] * 256 + data[55]).ToString();
                txtb_ForceControl.Text = (data[56] * 256 + data[57]).ToString();
                txtb_ForceEquil.Text = (data[58] * 256 + data[59]).ToString();
                txtb_EnterSleepingFunc.Text = (data[62] * 256 + data[63]).ToString();
                txtb_ExternalControl.Text = (data[64] * 256 + data[65]).ToString();
                txtb_ParallelChgState.Text = (data[66] * 256 + data[67]).ToString();
                txtb_CommunicationTesting.Text = (data[68] * 256 + data[69]).ToString();
                txtb_LEDTesting.Text = (data[70] * 256 + data[71]).ToString();
                txtb_ClearLog.Text = (data[72] * 256 + data[73]).ToString();
                txtb_ForcedDryContact1.Text = (data[74] * 256 + data[75]).ToString();
                txtb_ForcedDryContact2.Text = (data[76] * 256 + data[77]).ToString();
                // Bytes 78-79 are register 8231, the last of the 40 words read.
                txtb_CommuniProtocolVer.Text = (data[78] * 256 + data[79]).ToString();
            }));
        }

        /// <summary>
        /// Decodes the 66-byte range read from register 8256, where each register is 8256 + n/2.
        /// The last field uses bytes 64-65, register 8288, the 33rd and final word. All values are
        /// unscaled; the first is signed and the rest unsigned. Bytes 24-29, 32-45 and 48-53 are
        /// not displayed.
        /// </summary>
        private void ParseConfigData2(byte[] data)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                txtb_ChgOCRetryCount.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_RTDSHCO.Text = (data[2] * 256 + data[3]).ToString();
                txtb_DsgOCRetryCount.Text = (data[4] * 256 + data[5]).ToString();
                txtb_RTFSTDD.Text = (data[6] * 256 + data[7]).ToString();
                txtb_ChgTimingRecoveryTime.Text = (data[8] * 256 + data[9]).ToString();
                txtb_DsgTimingRecoveryTime.Text = (data[10] * 256 + data[11]).ToString();
                txtb_CellVoltNum.Text = (data[12] * 256 + data[13]).ToString();
                txtb_TempNum.Text = (data[14] * 256 + data[15]).ToString();
                txtb_EqualCellVoltHighProtect.Text = (data[16] * 256 + data[17]).ToString();
                txtb_EqualCellVoltLowProtect.Text = (data[18] * 256 + data[19]).ToString();
                txtb_EqualCellDiffVoltHighProtect.Text = (data[20] * 256 + data[21]).ToString();
                txtb_EqualTempHighProtect.Text = (data[22] * 256 + data[23]).ToString();
                // Bytes 30-31 are register 8271, after a skip of three registers.
                txtb_EqualEnableFlags.Text = (data[30] * 256 + data[31]).ToString();
                txtb_ChgCOVoltage.Text = (data[46] * 256 + data[47]).ToString();
                txtb_PCSType.Text = (data[54] * 256 + data[55]).ToString();
                txtb_ParallelAddre.Text = (data[56] * 256 + data[57]).ToString();
                txtb_LEDType.Text = (data[58] * 256 + data[59]).ToString();
                txtb_FSTDPV.Text = (data[60] * 256 + data[61]).ToString();
                txtb_ForceMOS.Text = (data[62] * 256 + data[63]).ToString();
                txtb_ForceEquilFlags.Text = (data[64] * 256 + data[65]).ToString();
            }));
        }
        #endregion
    }
}
