/*
 * Event handlers on the main form that read calibration offsets and protection thresholds from
 * text boxes, check each value against a fixed range, and write it as 16-bit holding registers
 * through modbusRTU.WriteKeepRegisters to the device id returned by GetCurrentSlaveId. Most
 * single-value buttons pass a text box, a register address and a range predicate to
 * WriteModbusValue, WriteModbusValueOffset or WriteModbusAlarmProt. The two batch buttons collect
 * all sixteen cells or channels first. They list every bad field in one message and send nothing
 * unless all fields pass. Negative offsets travel as two's-complement register words. Outcomes and
 * caught exceptions are reported to the user in message boxes rather than rethrown.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ModbusTXandTx {
    public partial class Form1 : Form {
        #region 控制指令
        /// <summary>
        /// Writes the single register 8219 with 0 or 1 taken from the text box; any other input is
        /// rejected before anything is sent.
        /// </summary>
        private void btnSet_FactoryMode_Click(object sender, EventArgs e) {
            try {
                // ushort.TryParse fails on empty, negative or non-numeric text, so "", "-1" and
                // "abc" all reach the warning, and "2" fails the explicit 0/1 test; only 0 and 1
                // continue.
                if (!(ushort.TryParse(txtb_FactoryMode.Text, out ushort value) && (value == 1
                                                                              || value == 0))) {
                    MessageBox.Show("请输入有效值!\n0或1");
                    return;
                }
                // The bool result decides which of the two messages below is shown;
                // GetCurrentSlaveId is called again when the message text is built.
                var success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    8219,
                    new ushort[] { value });
                MessageBox.Show(
                    success
                        ? $"值 {value} 已发送到BMU {GetCurrentSlaveId()}"
                        : "发送失败，请检查设备连接",
                        "操作结果");

            } catch (Exception ex) {
                // Catches anything thrown by the id lookup or the write, so a communication
                // failure shows an error box instead of escaping the click event.
                MessageBox.Show("设置失败：" + ex.Message, "错误");
            }
        }
        #endregion

        #region 电池参数寄存器写入

        /// <summary>
        /// Factor registers sit at even addresses starting at 9216, with cell n at 9216 + 2(n-1):
        /// cell 1 uses 9216 and cell 16 uses 9246. The batch write in btnSet_AllVoltOffset_Click
        /// fills the same slots and enforces the same 0 to 2000 range.
        /// </summary>
        private void btnSet_Cell1OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell1OffsetFactor,
               9216,
               data => data <= 2000 && data >= 0
           );
        }

        /// <summary>
        /// Each cell's offset is the odd neighbour of its factor, 9217 + 2(n-1). It goes through
        /// WriteModbusValueOffset, which this file uses wherever the accepted range includes
        /// negatives, here -2000 to 2000.
        /// </summary>
        private void btnSet_Cell1VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell1VoltOffset,
                9217,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Cell 2 factor: 9216 + 2·1 = 9218.
        /// </summary>
        private void btnSet_Cell2OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell2OffsetFactor,
               9218,
               data => data <= 2000 && data >= 0
           );
        }
        /// <summary>
        /// Cell 2 offset: 9218 + 1 = 9219, directly after its factor.
        /// </summary>
        private void btnSet_Cell2VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell2VoltOffset,
                9219,
                data => data <= 2000 && data >= -2000
            );
        }
        /// <summary>
        /// Cell 3 factor at 9216 + 2·2 = 9220; the batch handler puts the same value at array index
        /// 4.
        /// </summary>
        private void btnSet_Cell3OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell3OffsetFactor,
               9220,
               data => data <= 2000 && data >= 0
           );
        }

        /// <summary>
        /// Cell 3 offset at 9221, array index 5 in the batch layout.
        /// </summary>
        private void btnSet_Cell3VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell3VoltOffset,
                9221,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Cell4OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell4OffsetFactor,
               9222,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell4VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell4VoltOffset,
                9223,
                data => data <= 2000 && data >= -2000
            );
        }
        /// <summary>
        /// Cell 5 factor at 9216 + 2·4 = 9224.
        /// </summary>
        private void btnSet_Cell5OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell5OffsetFactor,
               9224,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell5VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell5VoltOffset,
                9225,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Cell6OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell6OffsetFactor,
               9226,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell6VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell6VoltOffset,
                9227,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Cell7OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell7OffsetFactor,
               9228,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell7VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell7VoltOffset,
                9229,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Cell8OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell8OffsetFactor,
               9230,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell8VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell8VoltOffset,
                9231,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Cell 9 factor at 9216 + 2·8 = 9232.
        /// </summary>
        private void btnSet_Cell9OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell9OffsetFactor,
               9232,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell9VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell9VoltOffset,
                9233,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Cell 10 factor at 9216 + 2·9 = 9234.
        /// </summary>
        private void btnSet_Cell10OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell10OffsetFactor,
               9234,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell10VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell10VoltOffset,
                9235,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Cell11OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell11OffsetFactor,
               9236,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell11VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell11VoltOffset,
                9237,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Cell12OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell12OffsetFactor,
               9238,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell12VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell12VoltOffset,
                9239,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Cell13OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell13OffsetFactor,
               9240,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell13VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell13VoltOffset,
                9241,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Cell14OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell14OffsetFactor,
               9242,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell14VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell14VoltOffset,
                9243,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Cell15OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell15OffsetFactor,
               9244,
               data => data <= 2000 && data >= 0
           );
        }

        private void btnSet_Cell15VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell15VoltOffset,
                9245,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Cell 16 factor at 9216 + 2·15 = 9246, the last even slot of the 32-word block.
        /// </summary>
        private void btnSet_Cell16OffsetFactor_Click(object sender, EventArgs e) {
            WriteModbusValue(
               txtb_Cell16OffsetFactor,
               9246,
               data => data <= 2000 && data >= 0
           );
        }

        /// <summary>
        /// Cell 16 offset at 9247, the final word of the block that the batch handler writes from
        /// 9216.
        /// </summary>
        private void btnSet_Cell16VoltOffset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Cell16VoltOffset,
                9247,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Validates all sixteen factor/offset pairs and sends them in one request, so the device
        /// receives either the full set or nothing.
        /// </summary>
        private void btnSet_AllVoltOffset_Click(object sender, EventArgs e) {
            try {
                // The 32 words hold 16 cells × (factor, offset) in address order, so one write
                // from 9216 covers 9216 to 9247. Cell i's factor goes at index 2(i-1) and its
                // offset at 2(i-1)+1; for example, cell 3 maps to indices 4 and 5, which are
                // addresses 9220 and 9221.
                ushort[] registers = new ushort[32];
                // Errors accumulate across all cells so the user sees every bad field at once
                // rather than one per click.
                string errorMessages = "";
                // Controls.Find with true also searches nested containers. Indexing [0] throws
                // when no control has the name, which lands in the catch below and abandons the
                // whole batch.
                for (int i = 1; i <= 16; i++) {
                    // 电压系数
                    if (this.Controls.Find($"txtb_Cell{i}OffsetFactor", true)[0] is TextBox txtFactor) {
                        // Parsing to ushort already excludes negatives, so only the upper bound of
                        // 2000 needs checking. A failing cell leaves its slot at 0, but the error
                        // list prevents that word from being sent.
                        if (ushort.TryParse(txtFactor.Text, out ushort factor) && factor <= 2000) {
                            registers[(i - 1) * 2] = factor;
                        } else {
                            errorMessages += $"电池{i}系数无效(0~2000)\n";
                        }
                    }
                    // 电压偏移量
                    if (this.Controls.Find($"txtb_Cell{i}VoltOffset", true)[0] is TextBox txtOffset) {
                        // short.TryParse accepts -32768 to 32767; the explicit bounds narrow this
                        // to the same ±2000 used by the single-cell buttons.
                        if (short.TryParse(txtOffset.Text, out short offset) && offset >= -2000 && offset <= 2000) {
                            // The cast keeps the two's-complement bits: -5 becomes 65531 (0xFFFB),
                            // while 2000 stays 2000.
                            registers[(i - 1) * 2 + 1] = (ushort)offset; // 有符号转无符号
                        } else {
                            errorMessages += $"电池{i}偏移量无效(-2000~2000)\n";
                        }
                    }
                }
                // Any error returns before the write, so a block with some fields unvalidated is
                // never sent.
                if (!string.IsNullOrEmpty(errorMessages)) {
                    MessageBox.Show(errorMessages, "输入错误",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
                // A single call writes all 32 registers, so every cell changes in the same request
                // instead of cell by cell.
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    9216,
                    registers
                );
                // Success here reflects only the bool returned by WriteKeepRegisters for the whole
                // block.
                if (success) {
                    MessageBox.Show("16节电池参数写入成功", "成功",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                } else {
                    MessageBox.Show("写入失败，请检查设备连接", "错误",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            } catch (Exception ex) {
                // Catches failures from the control lookup or the write and reports them with the
                // exception text.
                MessageBox.Show($"批量写入失败：{ex.Message}", "系统错误",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }




        #endregion

        #region 温度/线组寄存器写入
        /// <summary>
        /// Temperature offsets use one register per channel, 11776 + (n-1), from Temp1 at 11776 to
        /// Temp16 at 11791, with a range of ±2000 through the signed helper.
        /// </summary>
        private void btnSet_Temp1Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp1Offset,
                11776,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Temp2 at 11777.
        /// </summary>
        private void btnSet_Temp2Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp2Offset,
                11777,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Temp3 at 11778.
        /// </summary>
        private void btnSet_Temp3Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp3Offset,
                11778,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp4Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp4Offset,
                11779,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp5Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp5Offset,
                11780,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp6Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp6Offset,
                11781,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp7Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp7Offset,
                11782,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp8Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp8Offset,
                11783,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Temp9 at 11776 + 8 = 11784.
        /// </summary>
        private void btnSet_Temp9Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp9Offset,
                11784,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp10Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp10Offset,
                11785,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp11Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp11Offset,
                11786,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp12Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp12Offset,
                11787,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp13Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp13Offset,
                11788,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp14Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp14Offset,
                11789,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Temp15Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp15Offset,
                11790,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Temp16 at 11791, the last word of the 16-register block that
        /// btnSet_AllTempAndLineOffset_Click writes from 11776.
        /// </summary>
        private void btnSet_Temp16Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Temp16Offset,
                11791,
                data => data <= 2000 && data >= -2000
            );
        }
        /// <summary>
        /// Line-group offsets use a separate block at 12032 + (n-1), from Line1 at 12032 to Line16
        /// at 12047, with the same ±2000 range.
        /// </summary>
        private void btnSet_Line1Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line1Offset,
                12032,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Line2 at 12033.
        /// </summary>
        private void btnSet_Line2Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line2Offset,
                12033,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line3Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line3Offset,
                12034,
                data => data <= 2000 && data >= -2000
            );
        }


        private void btnSet_Line4Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line4Offset,
                12035,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line5Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line5Offset,
                12036,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line6Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line6Offset,
                12037,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line7Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line7Offset,
                12038,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Line8Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line8Offset,
                12039,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Line9 at 12032 + 8 = 12040.
        /// </summary>
        private void btnSet_Line9Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line9Offset,
                12040,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line10Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line10Offset,
                12041,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line11Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line11Offset,
                12042,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line12Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line12Offset,
                12043,
                data => data <= 2000 && data >= -2000
            );
        }

        private void btnSet_Line13Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line13Offset,
                12044,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Line14Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line14Offset,
                12045,
                data => data <= 2000 && data >= -2000
            );
        }
        private void btnSet_Line15Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line15Offset,
                12046,
                data => data <= 2000 && data >= -2000
            );
        }


        /// <summary>
        /// Line16 at 12047, the last word of the 16-register block that the batch handler writes
        /// from 12032.
        /// </summary>
        private void btnSet_Line16Offset_Click(object sender, EventArgs e) {
            WriteModbusValueOffset(
                txtb_Line16Offset,
                12047,
                data => data <= 2000 && data >= -2000
            );
        }

        /// <summary>
        /// Validates 32 text boxes into two 16-word arrays, then sends two block writes. The
        /// temperature range (11776 to 11791) and the line range (12032 to 12047) are not
        /// contiguous, so one write cannot cover both.
        /// </summary>
        private void btnSet_AllTempAndLineOffset_Click(object sender, EventArgs e) {
            try {
                // 准备温度和线组数据数组
                ushort[] tempRegisters = new ushort[16];
                // Index i-1 maps to address base + i-1; for example, Line5 becomes index 4 and
                // address 12036.
                ushort[] lineRegisters = new ushort[16];
                // Errors from both loops collect here, so a single warning lists every bad
                // temperature and line field together.
                StringBuilder errorMessages = new StringBuilder();

                // 温度偏移量验证和准备
                for (int i = 1; i <= 16; i++) {
                    // As in the cell batch, a name with no matching control throws on [0] and ends
                    // in the catch, before any write.
                    if (this.Controls.Find($"txtb_Temp{i}Offset", true)[0] is TextBox txtTemp) {
                        if (short.TryParse(txtTemp.Text, out short offset) && offset >= -2000 && offset <= 2000) {
                            // -150 is stored as 65386 (0xFF6A); values from 0 to 2000 pass through
                            // unchanged.
                            tempRegisters[i - 1] = (ushort)offset; // 有符号转无符号
                        } else {
                            errorMessages.AppendLine($"温度{i}偏移量无效（需-2000~2000）");
                        }
                    }
                }

                // 线组偏移量验证和准备
                for (int i = 1; i <= 16; i++) {
                    if (this.Controls.Find($"txtb_Line{i}Offset", true)[0] is TextBox txtLine) {
                        if (short.TryParse(txtLine.Text, out short offset) && offset >= -2000 && offset <= 2000) {
                            // Uses the same two's-complement conversion as the temperature loop,
                            // so both blocks encode negatives identically.
                            lineRegisters[i - 1] = (ushort)offset; // 有符号转无符号
                        } else {
                            errorMessages.AppendLine($"线组{i}偏移量无效（需-2000~2000）");
                        }
                    }
                }

                // 验证失败处理
                if (errorMessages.Length > 0) {
                    // Nothing is sent if any of the 32 fields failed.
                    MessageBox.Show($"以下参数错误：\n{errorMessages}", "输入验证失败",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // 批量写入温度偏移量
                bool tempSuccess = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    11776,
                    tempRegisters
                );

                // 写入间隔（防止总线冲突）
                Thread.Sleep(50);

                // 批量写入线组偏移量
                bool lineSuccess = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    12032,
                    lineRegisters
                );

                // 最终结果反馈
                if (tempSuccess && lineSuccess) {
                    // Both writes must succeed for this message. The line write is attempted even
                    // when the temperature write returned false, so one block can be applied while
                    // the other is not. The 50 ms sleep runs on the UI thread, so the form does
                    // not respond during it.
                    MessageBox.Show("所有参数写入成功！", "操作成功",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                } else {
                    // The booleans print as True or False, telling the user which of the two
                    // blocks failed.
                    MessageBox.Show($"写入状态：\n温度组: {tempSuccess}\n线组: {lineSuccess}", "部分失败",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } catch (Exception ex) {
                // Catches lookup or write failures; a write that has already completed is not
                // undone.
                MessageBox.Show($"批量写入时发生错误：\n{ex.Message}", "系统异常",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #region 保护寄存器写入

        /// <summary>
        /// Shared writer for protection thresholds and delays. It parses the text as a double,
        /// applies the caller's range predicate and converts the result to one register word for
        /// registerAddress. The default scale of 1 sends the typed number; callers pass 10 for
        /// values entered with one decimal place.
        /// </summary>
        private void WriteModbusAlarmProt(TextBox textBox, ushort registerAddress, Func<double, bool> validation, double scaleFactor = 1) {
            try {
                // 检查输入是否为数字
                if (!double.TryParse(textBox.Text, out double value)) {
                    // double.TryParse rejects empty or non-numeric text but accepts a decimal
                    // point, so fractional input reaches the conversion below.
                    MessageBox.Show("请输入有效的数字！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // 验证输入是否在允许范围内
                if (!validation(value)) {
                    // The range is checked on the value as typed, before scaling. With the 0 to
                    // 5000 callers and a factor of 10, the largest word is 50000, which fits in
                    // ushort's 65535.
                    MessageBox.Show("输入值超出允许范围！", "范围错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // 处理不同类型的数据
                ushort data;

                // 处理缩放因子
                if (scaleFactor != 1) {
                    // Scaling truncates toward zero: 52.75 with factor 10 gives 527.5, which is
                    // sent as 527 (0x020F).
                    data = (ushort)(value * scaleFactor);
                }
                // 处理带符号类型
                else if (value < 0) {
                    // Reached only with a scale of 1 and a negative value. Going through short
                    // keeps the two's-complement word, so -5 becomes 0xFFFB.
                    data = (ushort)(short)value; // 转换为带符号短整数
                }
                // 普通无符号数据
                else {
                    // Fractions are dropped here too: 3.9 is sent as 3.
                    data = (ushort)value;
                }

                // 单寄存器写入
                bool success = modbusRTU.WriteKeepRegisters(
                    GetCurrentSlaveId(),
                    registerAddress,
                    new ushort[] { data }
                );

                // 显示结果
                MessageBox.Show(
                    success ? $"值{value}已成功写入到BMU{GetCurrentSlaveId()}！\n原始值: {value}\n发送值: 0x{data:X4}" : "发送失败",
                    success ? "操作成功" : "错误",
                    MessageBoxButtons.OK,
                    success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            } catch (Exception ex) {
                // Catches exceptions from the predicate, the id lookup or the write, and shows the
                // message along with input hints.
                MessageBox.Show($"写入失败：{ex.Message}\n\n建议检查：\n1. 输入格式\n2. 寄存器权限",
                    "系统错误",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        #region 电池
        /// <summary>
        /// Cell overvoltage alarm group: the threshold at 10752, its Re value at 10753 and the
        /// matching delays at 10754 and 10755. All accept 0 to 5000 unscaled, so the typed whole
        /// number is the register word.
        /// </summary>
        private void btnSet_CellOverVoltAlarm_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltAlarm,
                10752,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Re counterpart of the alarm threshold, written to the next address, 10753.
        /// </summary>
        private void btnSet_CellOverVoltAlarmRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltAlarmRe,
                10753,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// The protection counterparts sit at 9728 to 9731 in the same order as the alarm group:
        /// value, Re, delay, Re delay.
        /// </summary>
        private void btnSet_CellOverVoltProtect_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltProtect,
                9728,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Protection Re value at 9729.
        /// </summary>
        private void btnSet_CellOverVoltProtectRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltProtectRe,
                9729,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// The alarm delay shares the 0 to 5000 range and unscaled path with the thresholds.
        /// </summary>
        private void btnSet_CellOverVoltAlarmDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltAlarmDelay,
                10754,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_CellOverVoltAlarmReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltAlarmReDelay,
                10755,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Protection delay at 9730.
        /// </summary>
        private void btnSet_CellOverVoltProtectDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltProtectDelay,
                9730,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_CellOverVoltProtectReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellOverVoltProtectReDelay,
                9731,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// The undervoltage alarm group uses 10764 to 10767 and the protection group uses 9740 to
        /// 9743, in the same order and range as the overvoltage groups.
        /// </summary>
        private void btnSet_CellUnderVoltAlarm_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltAlarm,
                10764,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Undervoltage alarm Re value at 10765.
        /// </summary>
        private void btnSet_CellUnderVoltAlarmRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltAlarmRe,
                10765,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Undervoltage protection threshold at 9740.
        /// </summary>
        private void btnSet_CellUnderVoltProtect_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltProtect,
                9740,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_CellUnderVoltProtectRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltProtectRe,
                9741,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Undervoltage alarm delay at 10766.
        /// </summary>
        private void btnSet_CellUnderVoltAlarmDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltAlarmDelay,
                10766,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_CellUnderVoltAlarmReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltAlarmReDelay,
                10767,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Undervoltage protection delay at 9742.
        /// </summary>
        private void btnSet_CellUnderVoltProtectDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltProtectDelay,
                9742,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_CellUnderVoltProtectReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_CellUnderVoltProtectReDelay,
                9743,
                data => data >= 0 && data <= 5000
            );
        }

        #endregion

        #region 总压
        /// <summary>
        /// Total-voltage thresholds pass a scale factor of 10, so one decimal place survives: 55.5
        /// is sent as 555, and 5000 as 50000.
        /// </summary>
        private void btnSet_TotalOverVoltAlarm_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltAlarm,
                10756,
                data => data >= 0 && data <= 5000,
                10
            );
        }

        /// <summary>
        /// Re value at 10757, scaled by 10 like its threshold.
        /// </summary>
        private void btnSet_TotalOverVoltAlarmRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltAlarmRe,
                10757,
                data => data >= 0 && data <= 5000,
                10
            );
        }

        /// <summary>
        /// Total overvoltage protection at 9732, also scaled by 10.
        /// </summary>
        private void btnSet_TotalOverVoltProtect_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltProtect,
                9732,
                data => data >= 0 && data <= 5000,
                10
            );
        }

        private void btnSet_TotalOverVoltProtectRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltProtectRe,
                9733,
                data => data >= 0 && data <= 5000,
                10
            );
        }

        /// <summary>
        /// Total-voltage delays are written unscaled, unlike the thresholds above, so 100 is sent
        /// as 100.
        /// </summary>
        private void btnSet_TotalOverVoltAlarmDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltAlarmDelay,
                10758,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_TotalOverVoltAlarmReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltAlarmReDelay,
                10759,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// Protection delay at 9734, unscaled.
        /// </summary>
        private void btnSet_TotalOverVoltProtectDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltProtectDelay,
                9734,
                data => data >= 0 && data <= 5000
            );
        }

        private void btnSet_TotalOverVoltProtectReDelay_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalOverVoltProtectReDelay,
                9735,
                data => data >= 0 && data <= 5000
            );
        }

        /// <summary>
        /// The total undervoltage alarm and its Re value at 10768 and 10769 are scaled by 10, like
        /// the other total-voltage thresholds.
        /// </summary>
        private void btnSet_TotalUnderVoltAlarm_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalUnderVoltAlarm,
                10768,
                data => data >= 0 && data <= 5000,
                10
            );
        }

        private void btnSet_TotalUnderVoltAlarmRe_Click(object sender, EventArgs e) {
            WriteModbusAlarmProt(
                txtb_TotalUnderVoltAlarmRe,
                10769,
                data => data >= 0 && data <= 5000,
                10
            );
        }
        #endregion


        #endregion
    }
}
