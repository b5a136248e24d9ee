/*
 * Sends one device setting per button click. Each handler reads its own text box, parses it as a
 * 16-bit unsigned value and applies any range or allowed-set check. It then asks GetCurrentSlaveId
 * for the target slave and passes the value as a one-element array to
 * modbusRTU.WriteKeepRegisters, with the register chosen by a DMBVolume member cast to ushort. Bad
 * input shows a modal prompt and sends nothing. Otherwise the boolean result picks a confirmation
 * or a connection-failure box, and any exception thrown along the way is shown as an error box
 * instead of leaving the handler.
 */
using System;
using System.Windows.Forms;

namespace ModbusTXandTx;

public partial class Form1 : Form
{
    /// <summary>
    /// Writes the parsed value to the BMU_LED_TESTING register of the currently selected slave;
    /// anything that parses to 0–65535 is sent without further checks.
    /// </summary>
    private void btnSet_LEDTesting_Click(object sender, EventArgs e)
    {
        // The slave lookup and the write are both inside the try, so an exception from either ends
        // in the error box below instead of escaping the click event.
        try
        {
            // 验证输入值是否有效（0-65535）
            if (!ushort.TryParse(txtb_LEDTesting.Text, out ushort value))
            {
                // ushort.TryParse rejects non-digits, decimals such as "3.5", negatives such as
                // "-1" and values above 65535 such as "70000". It accepts surrounding whitespace
                // and a leading plus sign, so " +42 " parses to 42.
                MessageBox.Show("请输入有效值!");
                // Returning here skips the write, so the device register keeps whatever value it
                // held before the click.
                return;
            }

            // The slave id is read on every click, so changing the selected device between clicks
            // sends the next write to the new device.
            byte currentSlaveId = GetCurrentSlaveId();
            // The array holds exactly one element, so each click carries a single register value.
            ushort[] data = { value };

            // The DMBVolume member cast to ushort is the register address. The handler waits for
            // this call to return, and its result is used as a bool below.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_LED_TESTING,
                data
            );

            // Only the returned flag picks the text. On true it shows the value and slave id, e.g.
            // value 1 to slave 3 reads "值 1 已发送到BMU 3". On false it shows the check-connection
            // notice. Both boxes use the title 操作结果.
            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            // Any exception type is caught and only its Message is shown under the title 错误.
            // Nothing is rethrown, so the form keeps running and the button can be clicked again.
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the parsed value to BMU_CLEAR_LOG. Nothing limits it beyond the 16-bit parse, so 0 is
    /// sent as readily as any other number.
    /// </summary>
    private void btnSet_ClearLog_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-65535）
            if (!ushort.TryParse(txtb_ClearLog.Text, out ushort value))
            {
                // This prompt states no range; it appears only when the text does not parse as a
                // ushort.
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The handler reports only whether the write call returned true; it does not read the
            // register back to see what the device did with the value.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CLEAR_LOG,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Sends a bit mask to BMU_FORCE_EQUIL. Per the prompt, bit n selects cell n+1, so 5 (binary
    /// 101) selects cells 1 and 3, and 0 selects none.
    /// </summary>
    private void btnSet_ForceEquil_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-65535均衡bit位）
            if (!ushort.TryParse(txtb_ForceEquil.Text, out ushort value))
            {
                // The bit layout is shown only after a failed parse, never before a valid value is
                // sent.
                MessageBox.Show("请输入有效值!\nbit0：电池1；bit1：电池2；bit2：电池3；依次类推");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            // The mask is one 16-bit word, so at most 16 cells can be selected; 65535 sets all 16
            // bits.
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FORCE_EQUIL,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes a parallel address to BMU_PARALLEL_ADDRE, accepting only 1 through 5 inclusive.
    /// </summary>
    private void btnSet_ParallelAddre_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（并联地址，上限5）
            if (!ushort.TryParse(txtb_ParallelAddre.Text, out ushort value) || value < 1 || value > 5)
            {
                // Both unparseable text and parsed values outside 1–5 land here, so "0" and "6"
                // show this prompt. When TryParse fails, || short-circuits and the range tests are
                // never evaluated.
                MessageBox.Show("请输入有效值!1~5");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The value passed the 1–5 check, so the register receives at most 5.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_PARALLEL_ADDRE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Limits BMU_LED_TYPE to 0 or 1. "2" parses successfully but fails the set test, so it shows
    /// the prompt.
    /// </summary>
    private void btnSet_LEDType_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0/1输出类型）
            if (!ushort.TryParse(txtb_LEDType.Text, out ushort value)
                || !(value == 0 || value == 1))
            {
                // Reached for unparseable text and for any parsed value other than 0 and 1.
                MessageBox.Show("请输入有效值!0或1");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_LED_TYPE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the typed number unchanged to BMU_FSTDPV. The only check is the 16-bit parse.
    /// </summary>
    private void btnSet_FSTDPV_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-65535）
            if (!ushort.TryParse(txtb_FSTDPV.Text, out ushort value))
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // No scaling is applied, so the digits typed are the raw register value.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FSTDPV,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Sends a control mask to BMU_FORCE_MOS; the check accepts 0 through 32 inclusive.
    /// </summary>
    private void btnSet_ForceMOS_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-32强制MOS管bit位）
            if (
                !ushort.TryParse(txtb_ForceMOS.Text, out ushort value)
                || value > 32
            )
            {
                // The prompt maps bit0–bit4 to the charge MOS, discharge MOS, current-limit MOS,
                // pre-charge MOS and trip device. For example, 3 (binary 11) sets bit0 and bit1,
                // and 33 is rejected by the check above.
                MessageBox.Show(
                    "请输入有效值!\nbit0：充电MOS；bit1：放电MOS；bit2：限流MOS；bit3：预充MOS；bit4：脱扣器"
                );
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // Once past the check, the mask is written as typed; the bits are not split into
            // separate writes.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FORCE_MOS,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes 0 or 1 to BMU_FORCED_DRY_CONTACT1; the prompt defines 1 as closed and 0 as open.
    /// </summary>
    private void btnSet_ForcedDryContact1_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0/1干接点状态）
            if (
                !ushort.TryParse(txtb_ForcedDryContact1.Text, out ushort value)
                || !(value == 0 || value == 1)
            )
            {
                // Shown for any text other than "0" or "1" once parsed, including "2".
                MessageBox.Show("请输入有效值!\n1：闭合；0：断开");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FORCED_DRY_CONTACT1,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Matches the contact 1 handler except for its text box and the BMU_FORCED_DRY_CONTACT2
    /// register, so each contact is set by its own click and write.
    /// </summary>
    private void btnSet_ForcedDryContact2_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0/1干接点状态）
            if (
                !ushort.TryParse(txtb_ForcedDryContact2.Text, out ushort value)
                || !(value == 0 || value == 1)
            )
            {
                MessageBox.Show("请输入有效值!\n1：闭合；0：断开");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // Only contact 2's register is written here; contact 1 keeps its last value.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FORCED_DRY_CONTACT2,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes a protocol selector to BMU_COMMUNI_PROTOCOL_VER. The prompt names options 1 and 2,
    /// but any parseable value, such as 0 or 3, passes the check and is sent.
    /// </summary>
    private void btnSet_CommuniProtocolVer_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制，通讯协议版本）
            if (!ushort.TryParse(txtb_CommuniProtocolVer.Text, out ushort value))
            {
                // The option list is shown only after a parse failure, not when a value outside
                // the listed options is typed.
                MessageBox.Show(
                    "请输入有效值!\n1：TELNOTIX_V1_4\n2：CYTERIA_1_5"
                );
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_COMMUNI_PROTOCOL_VER,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes a 16-bit enable mask to BMU_ALARM_FUNCTION_SWITCH. Every value from 0 to 65535 is a
    /// valid mask, so no range check follows TryParse.
    /// </summary>
    private void btnSet_AlarmFunctionSwitch_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制，告警功能开关bit位）
            if (!ushort.TryParse(txtb_AlarmFunctionSwitch.Text, out ushort value))
            {
                // The prompt lists sixteen alarm bits, from bit0 (cell overvoltage) to bit15
                // (discharge under-temperature), and says the change takes effect after a reset.
                // For example, 1 enables only bit0, and 65535 enables all sixteen.
                MessageBox.Show(
                    "请输入有效值!\nbit0~bit7：单体过压、系统过压、充电过流、单体欠压、系统欠压、放电过流、充电温度过高、充电温度过低\nbit8~bit15：SOC过低、充电过流、功率温度过高、环境温度过高、环境温度过低、放电过流、放电温度过高、放电温度过低\n复位生效"
                );
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The whole mask replaces the register in one write, so a single bit cannot be changed
            // without sending the other fifteen.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_ALARM_FUNCTION_SWITCH,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Uses the same bit layout and prompt as the alarm switch but writes
    /// BMU_PROTEC_FUNCTION_SWITCH, so alarm and protection enables are set by separate clicks.
    /// </summary>
    private void btnSet_ProtecFunctionSwitch_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制，保护功能开关bit位）
            if (!ushort.TryParse(txtb_ProtecFunctionSwitch.Text, out ushort value))
            {
                MessageBox.Show(
                    "请输入有效值!\nbit0~bit7：单体过压、系统过压、充电过流、单体欠压、系统欠压、放电过流、充电温度过高、充电温度过低\nbit8~bit15：SOC过低、充电过流、功率温度过高、环境温度过高、环境温度过低、放电过流、放电温度过高、放电温度过低\n复位生效"
                );
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // Setting 65535 here enables every protection bit listed in the prompt; 0 clears them
            // all.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_PROTEC_FUNCTION_SWITCH,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Sends a reset command to BMU_RE_EEPROM. Only 1 (reset calibration values) and 2 (reset
    /// parameters) pass the check; 0 or 3 show the prompt instead.
    /// </summary>
    private void btnSet_ReEeprom_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（1复位校准值/2复位参数）
            if (
                !ushort.TryParse(txtb_ReEeprom.Text, out ushort value)
                || !(value == 1 || value == 2)
            )
            {
                // The prompt adds that the reset takes effect after a device reset.
                MessageBox.Show("请输入有效值!\n1：复位校准值\n2：复位参数\n复位生效");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_RE_EEPROM,
                data
            );

            // A true result means the write call succeeded; the confirmation text does not report
            // whether the device has carried out the reset.
            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Switches BMU_SYS_RUNNING_MODE between 0 (normal run) and 1 (debug/maintenance), as the
    /// prompt defines them.
    /// </summary>
    private void btnSet_SysRunningMode_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0正常运行/1调试维护）
            if (
                !ushort.TryParse(txtb_SysRunningMode.Text, out ushort value)
                || !(value == 0 || value == 1)
            )
            {
                MessageBox.Show("请输入有效值!\n0：正常运行\n1：调试维护");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // After the 0/1 test only those two values reach the write.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_SYS_RUNNING_MODE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Sets the voltage channel count in BMU_CELL_VOLT_NUM, accepting 1 through 16 inclusive; 0 and
    /// 17 show the prompt.
    /// </summary>
    private void btnSet_CellVoltNum_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（1-16电压通道数）
            if (
                !ushort.TryParse(txtb_CellVoltNum.Text, out ushort value)
                || value < 1
                || value > 16
            )
            {
                MessageBox.Show("请输入有效值!\n1~16");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The count is written on its own; nothing here changes other registers to match it.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CELL_VOLT_NUM,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Sets the temperature channel count in BMU_TEMP_NUM, accepting 1 through 8 inclusive; 0 and 9
    /// are rejected.
    /// </summary>
    private void btnSet_TempNum_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（1-8温度通道数）
            if (
                !ushort.TryParse(txtb_TempNum.Text, out ushort value)
                || value < 1
                || value > 8
            )
            {
                MessageBox.Show("请输入有效值!\n1~8");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_TEMP_NUM,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Accepts only the three listed modes, 0, 3 and 4. The values 1 and 2 parse but fail the set
    /// test, so the gap in the numbering is enforced here.
    /// </summary>
    private void btnSet_ChgCLMode_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0无限流/3过流5A/4过流10A）
            if (!ushort.TryParse(txtb_ChgCLMode.Text, out ushort value)
                || !(value == 0 || value == 3 || value == 4))
            {
                // Per this prompt, 0 means no current limiting, 3 means overcurrent 5A and 4 means
                // overcurrent 10A.
                MessageBox.Show("请输入有效值!\n0：无限流\n3：过流5A\n4：过流10A");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CHG_CL_MODE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the parsed value to BMU_YJXLZYMX, checked only by the 16-bit parse.
    /// </summary>
    private void btnSet_YJXLZYMX_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制）
            if (!ushort.TryParse(txtb_YJXLZYMX.Text, out ushort value))
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_YJXLZYMX,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Mirrors the YJXLZYMX handler but uses its own text box and the BMU_EJXLZYMX register.
    /// </summary>
    private void btnSet_EJXLZYMX_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制）
            if (!ushort.TryParse(txtb_EJXLZYMX.Text, out ushort value))
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // Written independently of the YJXLZYMX register; this handler does not check one
            // value against the other.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_EJXLZYMX,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes BMU_STORAGE_TIME. No unit conversion happens here: the typed number goes to the
    /// register as is.
    /// </summary>
    private void btnSet_StorageTime_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无范围限制，存储时间）
            if (!ushort.TryParse(txtb_StorageTime.Text, out ushort value))
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_STORAGE_TIME,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Accepts 1000 to 4200 inclusive for BMU_FULL_CHG_VOLT. For example, "3650" is sent, while
    /// "999" and "4201" show the prompt.
    /// </summary>
    private void btnSet_FullChgVolt_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（1000-4200满充电压）
            if (
                !ushort.TryParse(txtb_FullChgVolt.Text, out ushort value)
                || value < 1000
                || value > 4200
            )
            {
                // This prompt does not state the allowed range, even though the check above
                // enforces one.
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FULL_CHG_VOLT,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes BMU_FULL_CHG_CURR with any value that parses, up to 65535.
    /// </summary>
    private void btnSet_FullChgCurr_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确上限，满充电流）
            if (
                !ushort.TryParse(txtb_FullChgCurr.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The value goes unchanged into one register, so the typed number must already be in
            // the device's encoding.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_FULL_CHG_CURR,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes a retry count to BMU_CHG_OC_RETRY_COUNT; 0 passes the check and is sent like any
    /// other count.
    /// </summary>
    private void btnSet_ChgOCRetryCount_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，充电过流恢复次数）
            if (
                !ushort.TryParse(
                    txtb_ChgOCRetryCount.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CHG_OC_RETRY_COUNT,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the parsed value to BMU_RTDSHCO, checked only by the 16-bit parse.
    /// </summary>
    private void btnSet_RTDSHCO_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围）
            if (
                !ushort.TryParse(txtb_RTDSHCO.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_RTDSHCO,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Discharge counterpart of the charge retry handler. It writes BMU_DSG_OC_RETRY_COUNT with the
    /// same parse-only check.
    /// </summary>
    private void btnSet_DsgOCRetryCount_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，放电过流恢复次数）
            if (
                !ushort.TryParse(txtb_DsgOCRetryCount.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_DSG_OC_RETRY_COUNT,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the parsed value to BMU_RTFSTDD, checked only by the 16-bit parse.
    /// </summary>
    private void btnSet_RTFSTDD_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围）
            if (
                !ushort.TryParse(txtb_RTFSTDD.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_RTFSTDD,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the charge recovery delay to BMU_CHG_TIMING_RECOVERY_TIME; every value from 0 to
    /// 65535 is accepted.
    /// </summary>
    private void btnSet_ChgTimingRecoveryTime_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，充电故障延时恢复时间）
            if (
                !ushort.TryParse(txtb_ChgTimingRecoveryTime.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CHG_TIMING_RECOVERY_TIME,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Discharge counterpart of the charge recovery handler. It writes BMU_DSG_TIMING_RECOVERY_TIME
    /// with the same parse-only check.
    /// </summary>
    private void btnSet_DsgTimingRecoveryTime_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，放电故障延时恢复时间）
            if (
                !ushort.TryParse(
                    txtb_DsgTimingRecoveryTime.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_DSG_TIMING_RECOVERY_TIME,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Accepts 0 through 800 inclusive for BMU_CHG_CO_VOLTAGE, so 800 is sent and 801 shows the
    /// prompt.
    /// </summary>
    private void btnSet_ChgCOVoltage_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-800）
            if (
                !ushort.TryParse(
                    txtb_ChgCOVoltage.Text,
                    out ushort value
                )
                || value > 800
            )
            {
                // Reached both for text that fails to parse and for parsed values above 800.
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CHG_CO_VOLTAGE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes BMU_SMALL_CURRENT_VALUE. This is one of three small-current settings handled by
    /// separate buttons, so setting all three takes three clicks and three writes.
    /// </summary>
    private void btnSet_SmallCurrentValue_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，小电流阈值）
            if (
                !ushort.TryParse(
                    txtb_SmallCurrentValue.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_SMALL_CURRENT_VALUE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the small-current count to BMU_SMALL_CURRENT_ENTER_NUM, independently of the current
    /// and duration settings.
    /// </summary>
    private void btnSet_SmallCurrentEnterNum_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，小电流进入次数阈值）
            if (
                !ushort.TryParse(
                    txtb_SmallCurrentEnterNum.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_SMALL_CURRENT_ENTER_NUM,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the small-current duration to BMU_DUR_SMALL_CURRENT, checked only by the 16-bit
    /// parse.
    /// </summary>
    private void btnSet_DurSmallCurrent_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，持续小电流时间阈值）
            if (
                !ushort.TryParse(
                    txtb_DurSmallCurrent.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_DUR_SMALL_CURRENT,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes BMU_PCSTYPE with any value that parses; no list of allowed types is checked here.
    /// </summary>
    private void btnSet_PCSType_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，PCS类型）
            if (
                !ushort.TryParse(txtb_PCSType.Text, out ushort value)
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_PCSTYPE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes the charge current-reduction voltage to BMU_CHG_DOWN_CURRENT_VOLT, checked only by
    /// the 16-bit parse.
    /// </summary>
    private void btnSet_ChgDownCurrentVolt_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，充电降流具体电压阈值）
            if (
                !ushort.TryParse(
                    txtb_ChgDownCurrentVolt.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CHG_DOWN_CURRENT_VOLT,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Accepts 0 through 1000 inclusive for BMU_SHORT_CIRCUIT_PROTECTION_DELAY, so 1000 is sent and
    /// 1001 is rejected.
    /// </summary>
    private void btnSet_ShortCircuitProtectionDelay_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-1000，短路保护延时）
            if (
                !ushort.TryParse(
                    txtb_ShortCircuitProtectionDelay.Text,
                    out ushort value
                )
                || value >1000
            )
            {
                MessageBox.Show("请输入有效值!\n0~100ms");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // The accepted number is sent unchanged; no unit conversion is applied before the
            // write.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_SHORT_CIRCUIT_PROTECTION_DELAY,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Accepts 0 through 2000 inclusive for BMU_RC_PROTECTION_DELAY, so 2000 is sent and 2001 is
    /// rejected.
    /// </summary>
    private void btnSet_RCProtectionDelay_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（0-2000，充放电过流保护延时）
            if (
                !ushort.TryParse(
                    txtb_RCProtectionDelay.Text,
                    out ushort value
                )
                || value >2000
            )
            {
                MessageBox.Show("请输入有效值!0~200ms");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // As with the short-circuit delay, the typed number becomes the register value
            // directly.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_RC_PROTECTION_DELAY,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Writes BMU_CURRENT_ZERO_RANGE with any value that parses.
    /// </summary>
    private void btnSet_CurrentZeroRange_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（无明确范围，电流零点范围）
            if (
                !ushort.TryParse(
                    txtb_CurrentZeroRange.Text,
                    out ushort value
                )
            )
            {
                MessageBox.Show("请输入有效值!");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CURRENT_ZERO_RANGE,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }

    /// <summary>
    /// Only the value 1 passes, so the text box acts as a confirmation. Typing 0 or 2 sends nothing
    /// and shows the prompt.
    /// </summary>
    private void btnSet_ClearCalibrationPara_Click(object sender, EventArgs e)
    {
        try
        {
            // 验证输入值是否有效（1）
            if (
                !ushort.TryParse(
                    txtb_ClearCalibrationPara.Text,
                    out ushort value
                )
                || value != 1
            )
            {
                MessageBox.Show("请输入有效值!\n1");
                return;
            }

            byte currentSlaveId = GetCurrentSlaveId();
            ushort[] data = { value };

            // Because the check allows only 1, this handler always writes 1 to
            // BMU_CLEAR_CALIBRATION_PARA.
            var success = modbusRTU.WriteKeepRegisters(
                currentSlaveId,
                (ushort)DMBVolume.BMU_CLEAR_CALIBRATION_PARA,
                data
            );

            MessageBox.Show(
                success
                    ? $"值 {value} 已发送到BMU {currentSlaveId}"
                    : "发送失败，请检查设备连接",
                "操作结果"
            );
        }
        catch (Exception ex)
        {
            // An exception from GetCurrentSlaveId is reported here in the same way as one thrown
            // by the write.
            MessageBox.Show($"设置失败：{ex.Message}", "错误");
        }
    }
}
