/*
 * Each button handler here reads one text box, parses and range-checks the entry, and, if it is
 * valid, writes that single value to one holding register on the currently selected slave through
 * modbusRTU.WriteKeepRegisters. The handlers share only modbusRTU and GetCurrentSlaveId, keep no
 * state between clicks, and can be used in any order. Input that fails parsing or a range test
 * stops with a hint and sends nothing. Otherwise the bool result chooses a success or connection
 * message, and any exception is caught and shown so the form keeps running.
 */
using System;
using System.Windows.Forms;




namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Parses into an int rather than a ushort, then limits the value to 0–65535 so the later
        /// (ushort) cast cannot wrap. For example, 300 is written to register 0x20FB as 300, while
        /// -1 or 70000 is refused before any bus traffic.
        /// </summary>
        private void btnSet_ManualSleepTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Because || short-circuits, the range tests run only after TryParse succeeds.
                // Empty, blank or non-numeric text therefore ends here without comparing an unset
                // value.
                if (!int.TryParse(txtb_ManualSleepTime.Text, out int value) || value < 0 || value > 65535)
                {
                    MessageBox.Show("请输入0-65535之间的整数秒数");
                    return;
                }

                // A one-element array writes exactly one register. GetCurrentSlaveId is read at
                // click time, so the write goes to whichever slave is selected when the button is
                // pressed.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20FB, new ushort[] { (ushort)value });
                // A false result means WriteKeepRegisters reported failure without throwing, which
                // is shown as a connection hint. The slave id is read again here only for the
                // message text.
                MessageBox.Show(result ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                // An exception thrown by the write or the slave lookup ends here. Only its Message
                // is shown, and there is no retry.
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only the four codes 0, 1, 2 and 3 pass. For example, 4 or -1 is refused, and an accepted
        /// code is written to register 0x21B4.
        /// </summary>
        private void btnSet_SleepingMode_Click(object sender, EventArgs e)
        {
            try
            {
                // The int parse lets a negative entry reach the code test and be refused there,
                // rather than failing as a ushort parse would. Either way nothing is sent.
                if (!int.TryParse(txtb_SleepingMode.Text, out int value) || (value != 0 && value != 1 && value != 2 && value != 3))
                {
                    MessageBox.Show("请输入0、1、2或3");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x21B4, new ushort[] { (ushort)value });
                MessageBox.Show(result ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Uses the same 0–65535 int check and lossless cast as the manual sleep time handler, but
        /// writes to register 0x21B5.
        /// </summary>
        private void btnSet_AwakMode_Click(object sender, EventArgs e)
        {
            try
            {
                if (!int.TryParse(txtb_AwakMode.Text, out int value) || value < 0 || value > 65535)
                {
                    MessageBox.Show("请输入整数！");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x21B5, new ushort[] { (ushort)value });
                MessageBox.Show(result ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Parsing straight into a ushort makes the type itself the range check. "-1" and "65536"
        /// fail TryParse, and anything from 0 to 65535 goes to register 0x20CC unchanged, with no
        /// unit conversion.
        /// </summary>
        private void btnSet_SysNominalTotalCapacity_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysNominalTotalCapacity.Text, out ushort capacity))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20CC, new ushort[] { capacity });
                MessageBox.Show(result ? $"值 {capacity} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Follows the same pattern, with ushort as the only bound, and writes to register 0x20DE.
        /// </summary>
        private void btnSet_SysTotalCapacity_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysTotalCapacity.Text, out ushort capacity))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20DE, new ushort[] { capacity });
                MessageBox.Show(result ? $"值 {capacity} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// The SOC is a ushort capped at 1000 inclusive. For example, 1000 is accepted and 1001 is
        /// refused. The value is written to register 0x20E7 as entered, with no scaling.
        /// </summary>
        private void btnSet_SysSOC_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysSOC.Text, out ushort soc) || soc > 1000)
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20E7, new ushort[] { soc });
                // The reminder to restart the battery is appended only on success. On failure the
                // usual connection message appears instead.
                MessageBox.Show(result ? $"值 {soc} 已发送到BMU {GetCurrentSlaveId()}\n请重启电池以保证SOC=显示SOC！" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// This handler and the next three each write one of the adjacent registers 0x20FC, 0x20FD,
        /// 0x20FE and 0x20FF from its own text box. Each click writes only its own register, and
        /// the only limit is the ushort range.
        /// </summary>
        private void btnSet_SysTotalDsgCapacity_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysTotalDsgCapacity.Text, out ushort v))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20FC, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Writes register 0x20FD, the neighbour of the previous handler, with the same ushort-only
        /// check.
        /// </summary>
        private void btnSet_SysTotalDsgCapacity1_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysTotalDsgCapacity1.Text, out ushort v))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20FD, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Writes register 0x20FE, with any ushort value accepted.
        /// </summary>
        private void btnSet_SysTotalChgCapacity_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysTotalChgCapacity.Text, out ushort v))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20FE, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Writes register 0x20FF, with any ushort value accepted.
        /// </summary>
        private void btnSet_SysTotalChgCapacity1_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysTotalChgCapacity1.Text, out ushort v))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20FF, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// This field has both a lower and an upper bound, 2500 to 3800 inclusive. For example,
        /// 2499 and 3801 are refused and 3000 goes to register 0x20D9.
        /// </summary>
        private void btnSet_DynaEqualOpenVolt_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_DynaEqualOpenVolt.Text, out ushort v) || v < 2500 || v > 3800)
                {
                    MessageBox.Show("请输入有效值!\n2500~3800");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20D9, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only an upper bound is tested, because ushort parsing already rules out negatives, so 0
        /// to 1000 is written to register 0x20DA.
        /// </summary>
        private void btnSet_DynaEqualOpenDiffVolt_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_DynaEqualOpenDiffVolt.Text, out ushort v) || v > 1000)
                {
                    MessageBox.Show("请输入有效值!\n0~1000");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20DA, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Uses the same 0–1000 check as the handler above, written to register 0x20DC.
        /// </summary>
        private void btnSet_EqualCloseDiffVolt_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualCloseDiffVolt.Text, out ushort v) || v > 1000)
                {
                    MessageBox.Show("请输入有效值!\n0~1000");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20DC, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }

        }
        /// <summary>
        /// Accepts 0 to 5000 inclusive, written to register 0x2048.
        /// </summary>
        private void btnSet_EqualCellVoltHighProtect_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualCellVoltHighProtect.Text, out ushort v) || v > 5000)
                {
                    MessageBox.Show("请输入有效值!\n0~5000");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2048, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts 0 to 5000 inclusive, written to register 0x2049, the register after the
        /// high-protect handler's.
        /// </summary>
        private void btnSet_EqualCellVoltLowProtect_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualCellVoltLowProtect.Text, out ushort v) || v > 5000)
                {
                    MessageBox.Show("请输入有效值!\n0~5000");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2049, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts 0 to 1000 inclusive, written to register 0x204A.
        /// </summary>
        private void btnSet_EqualCellDiffVoltHighProtect_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualCellDiffVoltHighProtect.Text, out ushort v) || v > 1000)
                {
                    MessageBox.Show("请输入有效值!\n0~1000");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x204A, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts 0 to 1400 inclusive, written to register 0x204B. Since the value is a ushort, no
        /// negative number can be entered here.
        /// </summary>
        private void btnSet_EqualTempHighProtect_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualTempHighProtect.Text, out ushort v) || v > 1400)
                {
                    MessageBox.Show("请输入有效值!\n0~1400");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x204B, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only 0 or 1 passes, written to register 0x204F. Any other number, including 2, is
        /// refused with the meaning of both codes.
        /// </summary>
        private void btnSet_EqualEnableFlags_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EqualEnableFlags.Text, out ushort v) || (v != 0 && v != 1))
                {
                    MessageBox.Show("请输入有效值!\n0或1\n0：不使能；1：使能");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x204F, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only 0, 1 or 2 passes, written to register 0x2060. The hint lists what each code
        /// selects.
        /// </summary>
        private void btnSet_ForceEquilFlags_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_ForceEquilFlags.Text, out ushort v) || (v != 0 && v != 1 && v != 2))
                {
                    MessageBox.Show("请输入有效值!\n0、1或2\n0：取消强控；1：电芯基数位开启均衡；2：电芯偶数位开启均衡");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2060, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts years 1900 to 2500. The clock is set one field per click into registers 0x20E8
        /// through 0x20EE, so a full clock update takes seven separate writes. No handler checks
        /// combinations, so day 31 with month 2 is each accepted on its own.
        /// </summary>
        private void btnSet_Year_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Year.Text, out ushort year) || year < 1900 || year > 2500)
                {
                    MessageBox.Show("请输入有效年份!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20E8, new ushort[] { year });
                MessageBox.Show(result ? $"值 {year} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts months 1 to 12, so 0 is refused. The value is written to register 0x20E9.
        /// </summary>
        private void btnSet_Month_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Month.Text, out ushort month) || month < 1 || month > 12)
                {
                    MessageBox.Show("请输入有效月份!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20E9, new ushort[] { month });
                MessageBox.Show(result ? $"值 {month} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts days 1 to 31 whatever the month, written to register 0x20EA.
        /// </summary>
        private void btnSet_Day_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Day.Text, out ushort day) || day < 1 || day > 31)
                {
                    MessageBox.Show("请输入有效日!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20EA, new ushort[] { day });
                MessageBox.Show(result ? $"值 {day} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only an upper bound is tested, so 0 through 7 are accepted (eight values), written to
        /// register 0x20EB.
        /// </summary>
        private void btnSet_Week_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Week.Text, out ushort week) || week > 7)
                {
                    MessageBox.Show("请输入有效星期!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20EB, new ushort[] { week });
                MessageBox.Show(result ? $"值 {week} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts hours 0 to 23, written to register 0x20EC.
        /// </summary>
        private void btnSet_Hour_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Hour.Text, out ushort hour) || hour > 23)
                {
                    MessageBox.Show("请输入有效小时!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20EC, new ushort[] { hour });
                MessageBox.Show(result ? $"值 {hour} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts minutes 0 to 59, written to register 0x20ED.
        /// </summary>
        private void btnSet_Minute_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Minute.Text, out ushort minute) || minute > 59)
                {
                    MessageBox.Show("请输入有效分钟!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20ED, new ushort[] { minute });
                MessageBox.Show(result ? $"值 {minute} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts seconds 0 to 59, written to register 0x20EE. This is the last register in the
        /// clock block.
        /// </summary>
        private void btnSet_Second_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_Second.Text, out ushort second) || second > 59)
                {
                    MessageBox.Show("请输入有效秒!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20EE, new ushort[] { second });
                MessageBox.Show(result ? $"值 {second} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// The factor has no limit beyond the ushort range and is written to register 0x20C2 as the
        /// raw integer entered.
        /// </summary>
        private void btnSet_CurrentCalibrationFactor_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_CurrentCalibrationFactor.Text, out ushort factor))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20C2, new ushort[] { factor });
                MessageBox.Show(result ? $"值 {factor} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// The offset is signed, so it is parsed as a short. Its bit pattern is then sent in an
        /// unsigned register.
        /// </summary>
        private void btnSet_CurrentCalibrationOffset_Click(object sender, EventArgs e)
        {
            try
            {
                // Text outside -32768 to 32767 fails here. Unlike the other handlers, this hint
                // uses a titled warning box.
                if (!short.TryParse(txtb_CurrentCalibrationOffset.Text, out short v))
                {
                    MessageBox.Show("请输入有效的整数（范围：-32768 ~ 32767）", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The (ushort) cast keeps the two's-complement bits. For example, -1 is sent as
                // 65535, -32768 as 32768, and 100 as 100. The success message still shows the
                // signed value v.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x20C3, new ushort[] { (ushort)v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only the value 1 is accepted; 0 and every other number is refused. The value is written
        /// to register 0x2004.
        /// </summary>
        private void btnSet_SysReStart_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_SysReStart.Text, out ushort v) || v != 1)
                {
                    MessageBox.Show("请输入有效值!\n1：重启");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2004, new ushort[] { v });
                // The restart wording appears whenever the write returns true. The handler does
                // not wait for or check the device afterwards.
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}\n设备{GetCurrentSlaveId()}已重启！" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Any ushort passes, and it is written whole to register 0x2001. Bits above bit2 are not
        /// masked, so they go out with the rest.
        /// </summary>
        private void btnSet_MOSStatu_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_MOSStatu.Text, out ushort v))
                {
                    MessageBox.Show("请输入有效值!\nbit0：充电；bit1：放电；bit2：预充（1：闭合；0：断开）");
                    return;
                }

                // The write and its result message sit on one line, and they run in that order
                // like in the other handlers.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2001, new ushort[] { v });MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Only 0, 1 or 2 passes, written to register 0x2006.
        /// </summary>
        private void btnSet_ThrottlingStatus_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_ThrottlingStatus.Text, out ushort v) || (v != 0 && v != 1 && v != 2))
                {
                    MessageBox.Show("请输入有效值!\n0：关闭；1：5A；2：10A");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2006, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts only 1 or 2, so 0 is refused here, unlike most enable fields in this form. The
        /// value is written to register 0x2000.
        /// </summary>
        private void btnSet_BuzzerAlarmEnableSwitch_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_BuzzerAlarmEnableSwitch.Text, out ushort v) || (v != 1 && v != 2))
                {
                    MessageBox.Show("请输入有效值!\n1：使能；2：禁止");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2000, new ushort[] { v });MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        /// <summary>
        /// Accepts 0 to 3, written to register 0x201F.
        /// </summary>
        private void btnSet_EnterSleepingFunc_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ushort.TryParse(txtb_EnterSleepingFunc.Text, out ushort v) || (v !=0 && v != 1 && v != 2 && v != 3))
                {
                    MessageBox.Show("请输入有效值!\n0：静置；1：低压；2：欠压；3：强制");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x201F, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        private void btnSet_ForceControl_Click(object sender, EventArgs e)
        {
            try
            {
                // The value is a bitmask over bit0 to bit9 as listed in the prompt, so at most 1023.
                // For example, charge (bit7) plus discharge (bit8) is 128 + 256 = 384, and bit9
                // alone is 512.
                if (!ushort.TryParse(txtb_ForceControl.Text, out ushort v) || v > 1023)
                {
                    MessageBox.Show("请输入有效值!\n（1：闭合；2：断开）bit0：限流（10/14A）；bit1：限流（5/7A）；bit2：干接点1；bit3：干接点2；bit4：风扇；bit5：PTC加热；bit6：进入休眠；bit7：充电；bit8：放电；bit9：预充");
                    return;
                }

                // The whole mask goes into the single register 0x201C in one write. Every bit not
                // set in the entry is written as 0 as well.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x201C, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        private void btnSet_ExternalControl_Click(object sender, EventArgs e)
        {
            try
            {
                // Bits 0 to 3 cover charge, discharge, precharge and current limit, so all four
                // set is 15. The check admits 0–15.
                if (!ushort.TryParse(txtb_ExternalControl.Text, out ushort v) || v > 15)
                {
                    MessageBox.Show("请输入有效值!\n（1：开启；2：关闭）bit0：充电；bit1：放电；bit2：预充；bit3：限流");
                    return;
                }

                // All four bits are written together to register 0x2020, so each click replaces
                // the full set of flags.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2020, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        private void btnSet_ParallelChgState_Click(object sender, EventArgs e)
        {
            try
            {
                // Only 0 or 1 passes, written to register 0x2021.
                if (!ushort.TryParse(txtb_ParallelChgState.Text, out ushort v) || (v != 0 && v != 1))
                {
                    MessageBox.Show("请输入有效值!\n0：非充电；1：充电");
                    return;
                }

                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2021, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        private void btnSet_CommunicationTesting_Click(object sender, EventArgs e)
        {
            try
            {
                // Bits 0, 1 and 8 select serial port 0, serial port 1 and CAN0. All three together
                // is 1 + 2 + 256 = 259, and CAN0 alone is 256; any other bit is refused.
                if (!ushort.TryParse(txtb_CommunicationTesting.Text, out ushort v) || (v & ~0x0103) != 0)
                {
                    MessageBox.Show("请输入有效值!\nbit0：串口0；bit1：串口1；bit8：CAN0");
                    return;
                }

                // An accepted mask is written as one value to register 0x2022.
                bool result = modbusRTU.WriteKeepRegisters(GetCurrentSlaveId(), 0x2022, new ushort[] { v });
                MessageBox.Show(result ? $"值 {v} 已发送到BMU {GetCurrentSlaveId()}" : "发送失败，请检查设备连接", "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
    }
}
