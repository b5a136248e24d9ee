/*
 * Reads and writes battery management unit registers over Modbus RTU for the main form. It decodes
 * configuration register blocks into text boxes. It polls the alarm, protection and fault status
 * words and turns each set bit into one line of text. It also writes single values or a clock
 * snapshot back to holding registers. The status readers clear their box, read one register at a
 * time through modbusRTU.ReadKeepRegisters, pass the two-byte reply to a Parse method that appends
 * descriptions, and then tint the box if any bit was set. The decoding and reading paths update
 * controls through Invoke, while the click handlers and write helpers read controls directly and
 * report results in message boxes; every request is addressed to GetCurrentSlaveId().
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace ModbusTXandTx
{
    // 主窗体类，继承自Windows Forms窗体
    public partial class Form1 : Form
    {
        // 解析配置寄存器数据（PACK参数部分）
        private void ParseConfigData3(byte[] data)
        {
            // Invoke runs the block on the thread that owns the form and waits for it. The last
            // field reads bytes 122-123, so data must hold at least 124 bytes; otherwise indexing
            // throws inside this call.
            this.Invoke(new MethodInvoker(() =>
            {
                // Each register is two bytes, high byte first, so field n sits at bytes 2n and
                // 2n+1. The calibration factor and offset are cast to short, so values above
                // 0x7FFF show as negative: bytes 0xFF,0x38 give 0xFF38 = -200.
                txtb_CurrentCalibrationFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_CurrentCalibrationOffset.Text = ((short)((data[2] << 8) | data[3])).ToString();
                // The remaining fields are shown unsigned: data[4]*256+data[5] with bytes
                // 0x01,0x2C gives 300. Gaps in the offsets, such as bytes 12-15 or 22-29, are
                // registers in the block that no box displays.
                txtb_ChgDownCurrentVolt.Text = (data[4] * 256 + data[5]).ToString();
                txtb_SmallCurrentValue.Text = (data[6] * 256 + data[7]).ToString();
                txtb_SmallCurrentEnterNum.Text = (data[8] * 256 + data[9]).ToString();
                txtb_DurSmallCurrent.Text = (data[10] * 256 + data[11]).ToString();

                txtb_FullChgVolt.Text = (data[16] * 256 + data[17]).ToString();
                txtb_FullChgCurr.Text = (data[18] * 256 + data[19]).ToString();

                txtb_SysNominalTotalCapacity.Text = (data[20] * 256 + data[21]).ToString();

                txtb_StorageTime.Text = (data[30] * 256 + data[31]).ToString();

                txtb_ChgCLMode.Text = (data[40] * 256 + data[41]).ToString();

                txtb_DynaEqualOpenVolt.Text = (data[46] * 256 + data[47]).ToString();

                txtb_DynaEqualOpenDiffVolt.Text = (data[48] * 256 + data[49]).ToString();

                txtb_EqualCloseDiffVolt.Text = (data[52] * 256 + data[53]).ToString();

                txtb_SysTotalCapacity.Text = (data[56] * 256 + data[57]).ToString();

                txtb_YJXLZYMX.Text = (data[58] * 256 + data[59]).ToString();

                txtb_EJXLZYMX.Text = (data[60] * 256 + data[61]).ToString();

                txtb_CurrentZeroRange.Text = (data[64] * 256 + data[65]).ToString();

                txtb_ClearCalibrationPara.Text = (data[72] * 256 + data[73]).ToString();

                txtb_SysSOC.Text = (data[74] * 256 + data[75]).ToString();

                // Year through Second fill seven consecutive registers (bytes 76-89) in the same
                // order that btnSet_RTCSysTime_Click writes them. Year is register index 76/2 =
                // 38, and 0x20C2 + 38 = 0x20E8, which is that handler's start address.
                txtb_Year.Text = (data[76] * 256 + data[77]).ToString();

                txtb_Month.Text = (data[78] * 256 + data[79]).ToString();

                txtb_Day.Text = (data[80] * 256 + data[81]).ToString();

                txtb_Week.Text = (data[82] * 256 + data[83]).ToString();

                txtb_Hour.Text = (data[84] * 256 + data[85]).ToString();

                txtb_Minute.Text = (data[86] * 256 + data[87]).ToString();

                txtb_Second.Text = (data[88] * 256 + data[89]).ToString();

                txtb_ShortCircuitProtectionDelay.Text = (data[90] * 256 + data[91]).ToString();

                txtb_RCProtectionDelay.Text = (data[92] * 256 + data[93]).ToString();

                // The same counting matches the write below: bytes 94-95 are index 47, and 0x20C2
                // + 47 = 0x20F1, the address btnSet_StaticSleepVolt_Click writes.
                txtb_StaticSleepVolt.Text = (data[94] * 256 + data[95]).ToString();

                // Bytes 108-113 are three consecutive registers, indices 54-56, in the same order
                // as the write addresses 0x20F8, 0x20F9 and 0x20FA used by the sleep-time handlers
                // at the end.
                txtb_RestingSleepDelayTime.Text = (data[108] * 256 + data[109]).ToString();

                txtb_NormalSleepTime.Text = (data[110] * 256 + data[111]).ToString();

                txtb_UndervoltSleepTime.Text = (data[112] * 256 + data[113]).ToString();

                txtb_ManualSleepTime.Text = (data[114] * 256 + data[115]).ToString();

                // Per the tooltips, each total capacity spans two registers: the plain box holds
                // the low 16 bits and the box ending in 1 holds the high 16 bits. They are shown
                // separately and never combined into one 32-bit number.
                txtb_SysTotalDsgCapacity.Text = (data[116] * 256 + data[117]).ToString();

                txtb_SysTotalDsgCapacity1.Text = (data[118] * 256 + data[119]).ToString();

                txtb_SysTotalChgCapacity.Text = (data[120] * 256 + data[121]).ToString();

                txtb_SysTotalChgCapacity1.Text = (data[122] * 256 + data[123]).ToString();
            }));
        }
        // 解析配置寄存器数据（SET部分）
        private void ParseConfigData4(byte[] data)
        {
            // Only bytes 0-3 are read, so data needs at least 4 bytes.
            this.Invoke(new MethodInvoker(() =>
            {
                // Sleeping mode is decoded as signed and wake mode as unsigned; per its tooltip,
                // wake mode is a bit mask.
                txtb_SleepingMode.Text = ((short)((data[0] << 8) | data[1])).ToString();
                txtb_AwakMode.Text = (data[2] * 256 + data[3]).ToString();
            }));
        }
        /// <summary>
        /// Returns true only when both alarm registers, 0x2141 and 0x2171, were read and shown. A
        /// short or missing reply, or any exception, returns false.
        /// </summary>
        private bool ReadAlarmInfo()
        {
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // ParseAlarm appends rather than replaces, so the box must be cleared first or
                    // the previous poll's lines would remain.
                    txtb_AlarmBox.Clear();
                    txtb_AlarmBox.BackColor = SystemColors.Window;
                }));

                // Both ParseAlarm calls receive this flag by ref, so a set bit in either register
                // turns the box yellow at the end.
                bool hasAlarm = false;

                // 读取前区告警（0x2141）
                byte[] data1 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(),
                    0x2141,
                    1
                    );
                // A one-register read must return exactly two bytes, because ParseAlarm indexes
                // data[0] and data[1].
                if (data1 == null || data1.Length != 2)
                {
                    // Leaves the box cleared with its default color.
                    return false;
                }

                ParseAlarm(data1, true, ref hasAlarm);

                // 读取后区告警（0x2171）
                byte[] data2 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(),
                    0x2171,
                    1
                );
                if (data2 == null || data2.Length != 2)
                {
                    // At this point the first register's lines are already in the box and stay
                    // there, but the color step is skipped.
                    return false;
                }

                // Passing false selects the second-register description table.
                ParseAlarm(data2, false, ref hasAlarm);

                this.Invoke(new MethodInvoker(() =>
                {
                    if (hasAlarm)
                        txtb_AlarmBox.BackColor = Color.LightYellow;
                }));

                return true;
            }
            catch
            {
                // Catches every exception, including those raised inside Invoke or the Parse
                // calls, so the caller only sees false.
                return false;
            }
        }

        // 读取保护状态
        private bool ReadProtectInfo()
        {
            // Follows the same sequence as ReadAlarmInfo, but with registers 0x2140 and 0x2170
            // (one below the alarm addresses) and a light cyan tint.
            try
            {
                // 清空并重置文本框
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ProtectBox.Clear();
                    txtb_ProtectBox.BackColor = SystemColors.Window;
                }));

                bool hasProtect = false;

                // 读取第一个保护寄存器（0x2140）
                byte[] data1 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 
                    0x2140,
                    1
                );


                // Rejects any reply that is not exactly two bytes before ParseProtect indexes it.
                if (data1 == null || data1.Length != 2)
                {
                    return false;
                }
                ParseProtect(data1, true, ref hasProtect);

                // 第二个保护寄存器（0x2170）
                byte[] data2 = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(),
                    0x2170,
                    1
                );

                // A failure here leaves the first register's protection lines in the box, without
                // the tint.
                if (data2 == null || data2.Length != 2)
                {
                    return false;
                }

                ParseProtect(data2, false, ref hasProtect);

                // 根据是否有保护项改变背景色
                this.Invoke(new MethodInvoker(() =>
                {
                    if (hasProtect)
                        txtb_ProtectBox.BackColor = Color.LightCyan;
                }));

                return true;
            }
            catch
            {
                // Any exception ends up as false, with whatever text was already appended left in
                // place.
                return false;
            }
        }

        // 读取故障状态
        private bool ReadFaultInfo()
        {
            // Reads a single register, 0x215B; the fault box turns pink when any of its 16 bits is
            // set.
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_FaultBox.Clear();
                    txtb_FaultBox.BackColor = SystemColors.Window;
                }));

                bool hasFault = false;

                // 读取故障寄存器（0x215B）
                byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 
                    0x215B,
                    1
                );

                // Rejects any reply that is not exactly two bytes, leaving the box cleared.
                if (data == null || data.Length != 2)
                {
                    return false;

                }

                ParseFault(data, ref hasFault);

                // 如果有故障，改变文本框背景色
                this.Invoke(new MethodInvoker(() =>
                {
                    if (hasFault)
                        txtb_FaultBox.BackColor = Color.LightPink;
                }));

                return true;
            }
            catch
            {
                return false;
            }
        }

        // 解析告警信息
        private void ParseAlarm(byte[] data, bool isFirstRegister, ref bool hasAlarm)
        {
            // Joins the two reply bytes high byte first into one 16-bit word.
            ushort alarmValue = (ushort)((data[0] << 8) | data[1]);
            StringBuilder alarmMessage = new StringBuilder();

            // Bits are tested from least significant upward, so lines appear in bit order; for
            // example, 0x0009 sets bits 0 and 3 and produces two lines.
            for (int i = 0; i < 16; i++)
            {
                if ((alarmValue & (1 << i)) != 0)
                {
                    string desc = GetAlarmDescription(i, isFirstRegister);
                    if (!string.IsNullOrEmpty(desc))
                    {
                        alarmMessage.AppendLine(desc);
                        // The flag is only ever set to true here and never reset, so the caller's
                        // value gathers results from both registers.
                        hasAlarm = true;
                    }
                }
            }

            // The whole message is appended in one Invoke after the loop rather than one call per
            // bit.
            this.Invoke(new MethodInvoker(() =>
            {
                txtb_AlarmBox.AppendText(alarmMessage.ToString());
            }));
        }

        // 解析保护信息
        private void ParseProtect(byte[] data, bool isFirstRegister, ref bool hasProtect)
        {
            // Uses the same big-endian decoding and bit scan as ParseAlarm, but with the
            // protection descriptions.
            ushort protectValue = (ushort)((data[0] << 8) | data[1]);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < 16; i++)
            {
                if ((protectValue & (1 << i)) != 0)
                {
                    string desc = GetProtectDescription(i, isFirstRegister);
                    if (!string.IsNullOrEmpty(desc))
                    {
                        sb.AppendLine(desc);
                        // Only ever raised, never cleared, so a bit from either protection
                        // register colors the box.
                        hasProtect = true;
                    }
                }
            }

            this.Invoke(new MethodInvoker(() =>
            {
                txtb_ProtectBox.AppendText(sb.ToString());
            }));
        }

        // 解析故障信息
        private void ParseFault(byte[] data, ref bool hasFault)
        {
            // Joins the two bytes high byte first; bit i is then tested from least significant
            // upward.
            ushort faultValue = (ushort)((data[0] << 8) | data[1]);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < 16; i++)
            {
                if ((faultValue & (1 << i)) != 0)
                {
                    // Unlike the alarm and protection parsers, this appends every set bit with no
                    // empty-text check, since GetFaultDescription returns text for any index.
                    sb.AppendLine(GetFaultDescription(i));
                    hasFault = true;
                }
            }

            this.Invoke(new MethodInvoker(() =>
            {
                txtb_FaultBox.AppendText(sb.ToString());
            }));
        }

        // 获取告警描述（带寄存器区分）
        private string GetAlarmDescription(int bitIndex, bool isFirstRegister)
        {
            // For the first register, each of bits 0 to 15 has its own text.
            if (isFirstRegister)
            {
                switch (bitIndex)
                {
                    case 0:
                        return "[告警]单体过压";
                    case 1:
                        return "[告警]总压过压";
                    case 2:
                        return "[告警]充电过流";
                    case 3:
                        return "[告警]单体欠压";
                    case 4:
                        return "[告警]总压欠压";
                    case 5:
                        return "[告警]放电过流";
                    case 6:
                        return "[告警]充电过温";
                    case 7:
                        return "[告警]充电欠温";
                    case 8:
                        return "[告警]SOC过低";
                    case 9:
                        return "[告警]保留";
                    case 10:
                        return "[告警]功率过温";
                    case 11:
                        return "[告警]环境过温";
                    case 12:
                        return "[告警]环境欠温";
                    case 13:
                        return "[告警]保留";
                    case 14:
                        return "[告警]放电过温";
                    case 15:
                        return "[告警]放电欠温";
                    default:
                        return $"Bit {bitIndex}: [告警]未知故障";  
                }
            }

            // For the second register, only bits 0-3 are named; bits 4-15 fall to the default,
            // which embeds the bit number, so bit 6 gives "Bit 6: " followed by the unknown-fault
            // text.
            switch (bitIndex)
            {
                case 0:
                    return "[告警]单体压差过大";
                case 1:
                    return "[告警]电芯温差过大";
                case 2:
                    return "[告警]功率欠温";
                case 3:
                    return "[告警]限流板过温";
                default:
                    return $"Bit {bitIndex}: [告警]未知故障";
            }
        }

        // 获取保护描述（带寄存器区分）
        private string GetProtectDescription(int bitIndex, bool isFirstRegister)
        {
            // These are the same tables as the alarm descriptions, written as if chains with a
            // protection prefix.
            if (isFirstRegister)
            {
                // 第一个保护寄存器（0x2140）
                if (bitIndex == 0) return "[保护]单体过压";
                if (bitIndex == 1) return "[保护]总压过压";
                if (bitIndex == 2) return "[保护]充电过流";
                if (bitIndex == 3) return "[保护]单体欠压";
                if (bitIndex == 4) return "[保护]总压欠压";
                if (bitIndex == 5) return "[保护]放电过流";
                if (bitIndex == 6) return "[保护]充电过温";
                if (bitIndex == 7) return "[保护]充电欠温";
                if (bitIndex == 8) return "[保护]SOC过低";
                if (bitIndex == 9) return "[保护]保留";
                if (bitIndex == 10) return "[保护]功率过温";
                if (bitIndex == 11) return "[保护]环境过温";
                if (bitIndex == 12) return "[保护]环境欠温";
                if (bitIndex == 13) return "[保护]保留";
                if (bitIndex == 14) return "[保护]放电过温";
                if (bitIndex == 15) return "[保护]放电欠温";
            }
            else
            {
                // 第二个保护寄存器（0x2170）
                if (bitIndex == 0) return "[保护]单体压差过大";
                if (bitIndex == 1) return "[保护]电芯温差过大";
                if (bitIndex == 2) return "[保护]功率欠温";
                if (bitIndex == 3) return "[保护]限流板过温";
            }

            // Any bit without a match reaches this line, which for the second register means bits
            // 4-15. The text carries only the bit number, so bit 7 gives "保护位7".
            return $"保护位{bitIndex}";
        }

        // 获取故障描述
        private string GetFaultDescription(int bitIndex)
        {
            // Bits 0-13 are named; bits 14 and 15 reach the default, which includes the bit
            // number.
            switch (bitIndex)
            {
                case 0: return "[故障]短路保护";                 
                case 1: return "[故障]保留";             
                case 2: return "[故障]保留";             
                case 3: return "[故障]充电MOS故障"; 
                case 4: return "[故障]放电MOS故障";  
                case 5: return "[故障]电压采样故障";    
                case 6: return "[故障]Flash故障";            
                case 7: return "[故障]预充故障";              
                case 8: return "[故障]AFE故障";               
                case 9: return "[故障]温度采样故障";      
                case 10: return "[故障]EEPROM故障";           
                case 11: return "[故障]被动均衡故障";    
                case 12: return "[故障]SN码故障";             
                case 13: return "[故障]功能安全故障";     
                default: return $"[故障]位{bitIndex}故障";   
            }
        }

        /// <summary>
        /// Attaches hint text to the set buttons. The ranges quoted in the hints are not enforced
        /// here; only each handler's own checks limit the values, for example 1000-3600 for static
        /// sleep voltage.
        /// </summary>
        private void InitToolTips()
        {
            toolTip1.SetToolTip(btnSet_StaticSleepVolt, "低于休眠电压，无通信，超过静置休眠时间进入休眠");
            toolTip1.SetToolTip(btnSet_SleepingMode, "0：静置休眠；1：普通休眠；2：馈电休眠；3：强制休眠");
            toolTip1.SetToolTip(btnSet_AwakMode, "bit0：充电唤醒；bit1：放电唤醒；bit2：按键唤醒；bit3：短路唤醒；bit4：反接唤醒；bit5：通讯唤醒；bit6：RTC唤醒；bit7：BQ采样芯片ALARM；bit8：CAN；Bit9：485；bit10：电流；bit11：电压异常");
            toolTip1.SetToolTip(btnSet_SysTotalCapacity, "系统当前总容量配置，一般不应大于标称容量");
            toolTip1.SetToolTip(btnSet_SysTotalDsgCapacity, "系统总放电容量，低16位");
            toolTip1.SetToolTip(btnSet_SysTotalDsgCapacity1, "系统总放电容量，高16位");
            toolTip1.SetToolTip(btnSet_SysTotalChgCapacity, "系统总充电容量，低16位");
            toolTip1.SetToolTip(btnSet_SysTotalChgCapacity1, "系统总充电容量，高16位");
            toolTip1.SetToolTip(btnSet_DynaEqualOpenVolt, "2500~3800");
            toolTip1.SetToolTip(btnSet_DynaEqualOpenDiffVolt, "0~1000");
            toolTip1.SetToolTip(btnSet_EqualCloseDiffVolt, "0~1000");
            toolTip1.SetToolTip(btnSet_EqualCellVoltHighProtect, "0~5000");
            toolTip1.SetToolTip(btnSet_EqualCellVoltLowProtect, "0~5000");
            toolTip1.SetToolTip(btnSet_EqualCellDiffVoltHighProtect, "0~1000");
            toolTip1.SetToolTip(btnSet_EqualTempHighProtect, "0~1400");
            toolTip1.SetToolTip(btnSet_EqualEnableFlags, "0：不使能；1：使能");
            toolTip1.SetToolTip(btnSet_ForceEquilFlags, "0：取消强控；1：电芯基数位开启均衡；2：电芯偶数位开启均衡");
            toolTip1.SetToolTip(btnSet_Week, "星期");
            toolTip1.SetToolTip(btnSet_SysReStart, "1：复位");
            toolTip1.SetToolTip(btnSet_MOSStatu, "bit0：充电；bit1：放电；bit2：预充（1：闭合；0：断开）");
            toolTip1.SetToolTip(btnSet_ThrottlingStatus, "0：关闭；1：5A；2：10A");
            toolTip1.SetToolTip(btnSet_BuzzerAlarmEnableSwitch, "1：使能；2：禁止");
            toolTip1.SetToolTip(btnSet_EnterSleepingFunc, "0：静置；1：低压；2：欠压；3：强制");
            toolTip1.SetToolTip(btnSet_ForceControl, "（1：闭合；2：断开）bit0：限流（10/14A）；bit1：限流（5/7A）；bit2：干接点1；bit3：干接点2；bit4：风扇；bit5：PTC加热；bit6：进入休眠；bit7：充电；bit8：放电；bit9：预充");
            toolTip1.SetToolTip(btnSet_ExternalControl, "（1：开启；2：关闭）bit0：充电；bit1：放电；bit2：预充；bit3：限流");
            toolTip1.SetToolTip(btnSet_ParallelChgState, "0：非充电；1：充电");
            toolTip1.SetToolTip(btnSet_CommunicationTesting, "bit0：串口0；bit1：串口1；bit8：CAN0");
            toolTip1.SetToolTip(btnSet_LEDTesting, "LED全闪烁");
            toolTip1.SetToolTip(btnSet_ForceEquil, "bit0：电池1；bit1：电池2；bit2：电池3；依次类推");
            toolTip1.SetToolTip(btnSet_ParallelAddre, "1~5");
            toolTip1.SetToolTip(btnSet_LEDType, "0或1");
            toolTip1.SetToolTip(btnSet_FSTDPV, "修改此值可能会报功能安全故障！");
            toolTip1.SetToolTip(btnSet_ForceMOS, "bit0：充电MOS；bit1：放电MOS；bit2：限流MOS；bit3：预充MOS；bit4：脱扣器");
            toolTip1.SetToolTip(btnSet_ForcedDryContact1, "1：闭合；0：断开");
            toolTip1.SetToolTip(btnSet_ForcedDryContact2, "1：闭合；0：断开");
            toolTip1.SetToolTip(btnSet_CommuniProtocolVer, "1：TELNOTIX_V1_4\n2：CYTERIA_1_5");
            toolTip1.SetToolTip(btnSet_AlarmFunctionSwitch, "bit0~bit7：单体过压、系统过压、充电过流、单体欠压、系统欠压、放电过流、充电温度过高、充电温度过低\nbit8~bit15：SOC过低、充电过流、功率温度过高、环境温度过高、环境温度过低、放电过流、放电温度过高、放电温度过低\n复位生效");
            toolTip1.SetToolTip(btnSet_ProtecFunctionSwitch, "bit0~bit7：单体过压、系统过压、充电过流、单体欠压、系统欠压、放电过流、充电温度过高、充电温度过低\nbit8~bit15：SOC过低、充电过流、功率温度过高、环境温度过高、环境温度过低、放电过流、放电温度过高、放电温度过低\n复位生效");
            toolTip1.SetToolTip(btnSet_ReEeprom, "1：复位校准值\n2：复位参数\n复位生效");
            toolTip1.SetToolTip(btnSet_SysRunningMode, "0：正常运行\n1：调试维护");
            toolTip1.SetToolTip(btnSet_CellVoltNum, "1~16");
            toolTip1.SetToolTip(btnSet_TempNum, "1~8");
            toolTip1.SetToolTip(btnSet_ChgCLMode, "0：无限流\n3：过流5A\n4：过流10A");
            toolTip1.SetToolTip(btnSet_FullChgVolt, "电压高于满充电压门限，持续120秒进入满充状态禁止充电");
            toolTip1.SetToolTip(btnSet_FullChgCurr, "电流低于满充电流门限，持续120秒进入满充状态禁止充电");
            toolTip1.SetToolTip(btnSet_ShortCircuitProtectionDelay, "延时≤0.8ms");
            toolTip1.SetToolTip(btnSet_RCProtectionDelay, "延时≤2ms");
            toolTip1.SetToolTip(btnSet_CurrentZeroRange, "电流绝对值小于等于本参数，认为电流为0");
            toolTip1.SetToolTip(btnSet_ClearCalibrationPara, "写入1，重置系数为1000，偏移值为0，便于下一次校准");

        }

        // 通用写入方法，支持uint16
        private void WriteModbusValue(TextBox textBox, ushort registerAddress, Func<ushort, bool> validation)
        {
            // Shared path for writing one unsigned register taken from a text box.
            try
            {
                ushort value;
                // TryParse rejects non-numbers, negatives and anything above 65535 before the
                // predicate runs, so "70000" and "-1" both fail. The predicate only ever sees
                // values that fit in 16 bits.
                if (!ushort.TryParse(textBox.Text, out value) || !validation(value))
                {
                    MessageBox.Show("请输入有效值!");
                    return;
                }

                // Writes exactly one register at registerAddress.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    registerAddress,
                    new ushort[] { value });

                // GetCurrentSlaveId is called again here, so the message shows the id current when
                // the text is built.
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                // Exceptions from the write are reported by message only and are not rethrown.
                MessageBox.Show(ex.Message, "错误");
            }
        }

        // 不带验证的写入重载
        private void WriteModbusValue(TextBox textBox, ushort registerAddress, string valueName)
        {
            // 调用已有的核心方法，使用空验证
            WriteModbusValue(textBox, registerAddress, _ => true);
        }
        // 通用写入方法，支持带符号整数
        private void WriteModbusValueOffset(TextBox textBox, ushort registerAddress,
                                      Func<short, bool> validation = null,
                                      string successMessage = null)
        {
            // Signed counterpart of WriteModbusValue, for registers the device reads as 16-bit
            // two's complement.
            try
            {
                short value;
                // Parse failures and range failures show different messages, so the user can tell
                // a bad number from an out-of-range one.
                if (!short.TryParse(textBox.Text, out value))
                {
                    MessageBox.Show("请输入有效的整数（范围：-32768 ~ 32767）",
                                  "输入错误",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                    return;
                }

                // A null validation accepts every short value.
                if (validation != null && !validation(value))
                {
                    MessageBox.Show("超出允许范围！",
                                  "范围错误",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                    return;
                }

                // In the default unchecked context, the cast keeps the bit pattern: -200 becomes
                // 65336 (0xFF38), which ParseConfigData3's short cast turns back into -200 when
                // read.
                ushort modbusValue = (ushort)value;

                bool success = modbusRTU.WriteKeepRegisters(
                               GetCurrentSlaveId(),
                               registerAddress,
                               new ushort[] { modbusValue });

                // The message shows the signed value entered, not the converted 16-bit word.
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置失败：{ex.Message}\n\n" +
                                "建议检查：\n" +
                                "1. 寄存器地址权限\n" +
                                "2. 设备连接状态",
                                "系统错误",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }
        // RTC时间同步按钮
        private void btnSet_RTCSysTime_Click(object sender, EventArgs e)
        {
            try
            {
                // The snapshot is set two seconds ahead of local time. All seven fields come from
                // this one DateTime, so they are consistent with each other.
                DateTime now = DateTime.Now.AddSeconds(2);

                // DayOfWeek converts to 0 for Sunday through 6 for Saturday.
                ushort[] dateTimeRegisters = new ushort[7]
                {
                    (ushort)now.Year,
                    (ushort)now.Month,
                    (ushort)now.Day,
                    (ushort)now.DayOfWeek,
                    (ushort)now.Hour,
                    (ushort)now.Minute,
                    (ushort)now.Second
                };

                // A single multi-register write of seven registers starting at 0x20E8, in the
                // order year, month, day, weekday, hour, minute, second.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    0x20E8,
                    dateTimeRegisters);

                // The frame text is formatted locally from the same array: function 0x10, start
                // 0x20E8, count 7, and byte count 0x0E = 7×2 = 14, followed by each value as four
                // hex digits (month 12 shows as 000C). The CRC is not computed and appears only as
                // a label.
                string resultMessage = success
                    ? $"时间同步成功！\n" +
                        $"寄存器数据：\n" +
                        $"年: {dateTimeRegisters[0]} 月: {dateTimeRegisters[1]} 日: {dateTimeRegisters[2]}\n" +
                        $"周: {dateTimeRegisters[3]} 时: {dateTimeRegisters[4]} 分: {dateTimeRegisters[5]} 秒: {dateTimeRegisters[6]}\n\n" +
                        $"对应报文：\n{GetCurrentSlaveId():X2} 10 20 E8 00 07 00 0E " +
                        $"{dateTimeRegisters[0]:X4} {dateTimeRegisters[1]:X4} {dateTimeRegisters[2]:X4} {dateTimeRegisters[3]:X4} " +
                        $"{dateTimeRegisters[4]:X4} {dateTimeRegisters[5]:X4} {dateTimeRegisters[6]:X4} [CRC]"
                    : "写入失败，请检查设备连接";

                MessageBox.Show(resultMessage,
                              success ? "成功" : "错误",
                              MessageBoxButtons.OK,
                              success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Any exception from the write lands here; nothing is retried.
                MessageBox.Show($"严重错误：{ex.Message}\n建议检查：\n1. 串口连接\n2. 设备地址\n3. 寄存器权限",
                              "系统异常",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Error);
            }
        }

        // 强制充电MOS控制
        private void btn_ForcedChgMOS_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes 1 to BMU_FORCE_MOS. The btnSet_ForceMOS tooltip describes this register
                // as a bit mask with bit0 for the charge MOS, so 1 sets only that bit.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    (ushort)DMBVolume.BMU_FORCE_MOS,
                    new ushort[] { 1 });

                MessageBox.Show(success ? "强制控制命令发送成功" : "发送失败", "操作结果",
                    MessageBoxButtons.OK,
                    success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"强制控制失败：{ex.Message}", "错误",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // 强制放电MOS控制
        private void btn_ForcedDsgMOS_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes 2, which is bit1 alone; the tooltip names bit1 as the discharge MOS.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    (ushort)DMBVolume.BMU_FORCE_MOS,
                    new ushort[] { 2 });

                MessageBox.Show(success ? "强制控制命令发送成功" : "发送失败", "操作结果",
                    MessageBoxButtons.OK,
                    success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"强制控制失败：{ex.Message}", "错误",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // 强制充放电MOS控制
        private void btn_ForcedChgDsgMOS_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes 3, which is bit0 and bit1 together, forcing both MOS bits named in the
                // tooltip.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    (ushort)DMBVolume.BMU_FORCE_MOS,
                    new ushort[] { 3 });

                MessageBox.Show(success ? "强制控制命令发送成功" : "发送失败", "操作结果",
                    MessageBoxButtons.OK,
                    success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"强制控制失败：{ex.Message}", "错误",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // 取消强制控制
        private void btn_DisForceChgDsgMOS_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes 0, clearing every bit of the register; the message reuses the same
                // success text as the forcing handlers.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    (ushort)DMBVolume.BMU_FORCE_MOS,
                    new ushort[] { 0 });

                MessageBox.Show(success ? "强制控制命令发送成功" : "发送失败", "操作结果",
                    MessageBoxButtons.OK,
                    success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"强制控制失败：{ex.Message}", "错误",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 静态休眠电压设置
        private void btnSet_StaticSleepVolt_Click(object sender, EventArgs e)
        {
            try
            {
                ushort value;
                // Accepts 1000 to 3600 inclusive. Values that parse but fall outside this range
                // get the same message as text that does not parse.
                if (!ushort.TryParse(txtb_StaticSleepVolt.Text, out value) || value < 1000 || value > 3600)
                {
                    MessageBox.Show("请输入有效的电压值(1000-3600)!");
                    return;
                }
                // 发送写入命令并获取结果
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    0x20F1,
                    new ushort[] { value });

                // 处理返回结果
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                // A false return from the write gives the connection message; exceptions go to the
                // catch below.
                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置失败：{ex.Message}", "错误");
            }
        }

        // 低电压静置休眠时间
        private void btnSet_RestingSleepDelayTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Parsed as int so the 0-65535 check can be written explicitly; after that check,
                // the cast to ushort cannot wrap.
                int value;
                // 检查非负性和上限
                if (!int.TryParse(txtb_RestingSleepDelayTime.Text, out value) || value < 0 || value > 65535)
                {
                    MessageBox.Show("请输入0-65535之间的整数秒数");
                    return;
                }
                // Writes register 0x20F8, the first of the three consecutive sleep-time registers.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    0x20F8,
                    new ushort[] { (ushort)value });

                // 处理返回结果
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置失败：{ex.Message}", "错误");
            }
        }

        // 普通休眠延时
        private void btnSet_NormalSleepTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Same parse and range check as the resting sleep delay.
                int value;
                // 检查非负性和上限
                if (!int.TryParse(txtb_NormalSleepTime.Text, out value) || value < 0 || value > 65535)
                {
                    MessageBox.Show("请输入0-65535之间的整数秒数");
                    return;
                }
                // Writes register 0x20F9, the middle one of the three sleep-time registers.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    0x20F9,
                    new ushort[] { (ushort)value });

                // 处理返回结果
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置失败：{ex.Message}", "错误");
            }
        }

        // 欠压休眠延时
        private void btnSet_UndervoltSleepTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Same parse and range check as the other two sleep-time handlers.
                int value;
                // 检查非负性和上限
                if (!int.TryParse(txtb_UndervoltSleepTime.Text, out value) || value < 0 || value > 65535)
                {
                    MessageBox.Show("请输入0-65535之间的整数秒数");
                    return;
                }
                // Writes register 0x20FA, the last of the three sleep-time registers.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    0x20FA,
                    new ushort[] { (ushort)value });

                // 处理返回结果
                string resultMessage = success
                    ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                    : "发送失败，请检查设备连接";

                MessageBox.Show(resultMessage, "操作结果");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置失败：{ex.Message}", "错误");
            }
        }
    }
}
