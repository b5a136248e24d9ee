/*
 * Button handlers read calibration offsets from the device's holding registers over Modbus RTU and
 * show each value in its matching text box. Every handler asks modbusRTU.ReadKeepRegisters for
 * registers at a fixed address on the slave returned by GetCurrentSlaveId. It checks that the
 * reply holds exactly two bytes per requested register, decodes the value and writes the text box
 * through Invoke on the form. Cell registers alternate from 0x2400, with an offset factor at each
 * even address and a volt offset at the next odd one, and one handler fetches all 32 in a single
 * request; temperature offsets start at 0x2E00 and line offsets at 0x2F00. Offset factors are
 * decoded inline as signed big-endian 16-bit values, while the other single-register reads go
 * through ParseOffset. A null or wrong-length reply leaves the text box unchanged, and only the
 * first temperature read tells the user.
 */
using System;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        //单节电压偏置
        private void btnRead_Cell4VoltOffset_Click(object sender, EventArgs e)
        {

            // The volt offset for cell n is at 0x2400 + 2(n-1) + 1, so cell 4 gives 0x2400 + 6 + 1
            // = 0x2407, one register above its offset factor.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2407, 1);
            // One register comes back as two bytes. A null reply or any other length skips the
            // update, so the text box keeps what it showed before and no error is shown.
            if (data != null && data.Length == 2)
            {
                // The value is decoded before the UI call, so the lambda captures only the
                // resulting double and not the byte array.
                double Cell4VoltOffset = ParseOffset(data, 0);
                // Control.Invoke runs the delegate on the thread that owns the form and waits for
                // it to finish; if the handler is already on that thread, the delegate runs at
                // once.
                this.Invoke(new MethodInvoker(() =>
                {
                    // double.ToString() with no arguments uses the current culture, so the decimal
                    // separator follows the machine's regional settings.
                    txtb_Cell4VoltOffset.Text = Cell4VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Offset factor registers take the even addresses 0x2400 + 2(n-1): cell 5 gives 0x2400 + 8
        /// = 0x2408.
        /// </summary>
        private void btnRead_Cell5OffsetFactor_Click(object sender, EventArgs e)
        {
            // GetCurrentSlaveId is called on every click, so each read goes to whichever slave it
            // returns at that moment.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2408, 1);
            if (data != null && data.Length == 2)
            {
                // Unlike the volt-offset handlers, the bytes are decoded inside the delegate, so
                // the lambda captures the whole data array.
                this.Invoke(new MethodInvoker(() =>
                {
                    // The first byte becomes the high half, and the OR yields 0 to 65535. In the
                    // default unchecked context, the cast to short wraps 0x8000 and above into
                    // negatives: 0x01 0x2C gives 300, and 0x80 0x00 gives -32768.
                    txtb_Cell5OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 5 volt offset: 0x2400 + 8 + 1 = 0x2409, directly after the cell 5 factor.
        /// </summary>
        private void btnRead_Cell5VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2409, 1);
            if (data != null && data.Length == 2)
            {
                // Same flow as the cell 4 volt read: ParseOffset from index 0, then the double is
                // shown.
                double Cell5VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell5VoltOffset.Text = Cell5VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 6 factor: 0x2400 + 10 = 0x240A.
        /// </summary>
        private void btnRead_Cell6OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240A, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // With the same signed decode as the other factor reads, 0x00 0x64 shows as
                    // 100.
                    txtb_Cell6OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 6 volt offset: 0x240A + 1 = 0x240B.
        /// </summary>
        private void btnRead_Cell6VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240B, 1);
            if (data != null && data.Length == 2)
            {
                double Cell6VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell6VoltOffset.Text = Cell6VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 7 factor: 0x2400 + 12 = 0x240C.
        /// </summary>
        private void btnRead_Cell7OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240C, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // 0x7F 0xFF gives the largest result, 32767; the next raw value, 0x80 0x00,
                    // flips to the most negative.
                    txtb_Cell7OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 7 volt offset: 0x240C + 1 = 0x240D.
        /// </summary>
        private void btnRead_Cell7VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240D, 1);
            if (data != null && data.Length == 2)
            {
                double Cell7VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell7VoltOffset.Text = Cell7VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 8 factor: 0x2400 + 14 = 0x240E.
        /// </summary>
        private void btnRead_Cell8OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240E, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell8OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 8 volt offset: 0x240E + 1 = 0x240F.
        /// </summary>
        private void btnRead_Cell8VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x240F, 1);
            if (data != null && data.Length == 2)
            {
                double Cell8VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell8VoltOffset.Text = Cell8VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 9 factor: 0x2400 + 16 = 0x2410, where the address carries into the next hex digit.
        /// </summary>
        private void btnRead_Cell9OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2410, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell9OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 9 volt offset: 0x2410 + 1 = 0x2411.
        /// </summary>
        private void btnRead_Cell9VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2411, 1);
            if (data != null && data.Length == 2)
            {
                double Cell9VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell9VoltOffset.Text = Cell9VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 10 factor: 0x2400 + 18 = 0x2412.
        /// </summary>
        private void btnRead_Cell10OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2412, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell10OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 10 volt offset: 0x2412 + 1 = 0x2413.
        /// </summary>
        private void btnRead_Cell10VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2413, 1);
            if (data != null && data.Length == 2)
            {
                double Cell10VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell10VoltOffset.Text = Cell10VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 11 factor: 0x2400 + 20 = 0x2414.
        /// </summary>
        private void btnRead_Cell11OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2414, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell11OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 11 volt offset: 0x2414 + 1 = 0x2415.
        /// </summary>
        private void btnRead_Cell11VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2415, 1);
            if (data != null && data.Length == 2)
            {
                double Cell11VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell11VoltOffset.Text = Cell11VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 12 factor: 0x2400 + 22 = 0x2416.
        /// </summary>
        private void btnRead_Cell12OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2416, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell12OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 12 volt offset: 0x2416 + 1 = 0x2417.
        /// </summary>
        private void btnRead_Cell12VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2417, 1);
            if (data != null && data.Length == 2)
            {
                double Cell12VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell12VoltOffset.Text = Cell12VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 13 factor: 0x2400 + 24 = 0x2418.
        /// </summary>
        private void btnRead_Cell13OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2418, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell13OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 13 volt offset: 0x2418 + 1 = 0x2419.
        /// </summary>
        private void btnRead_Cell13VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2419, 1);
            if (data != null && data.Length == 2)
            {
                double Cell13VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell13VoltOffset.Text = Cell13VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 14 factor: 0x2400 + 26 = 0x241A.
        /// </summary>
        private void btnRead_Cell14OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241A, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell14OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 14 volt offset: 0x241A + 1 = 0x241B.
        /// </summary>
        private void btnRead_Cell14VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241B, 1);
            if (data != null && data.Length == 2)
            {
                double Cell14VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell14VoltOffset.Text = Cell14VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 15 factor: 0x2400 + 28 = 0x241C.
        /// </summary>
        private void btnRead_Cell15OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241C, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell15OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 15 volt offset: 0x241C + 1 = 0x241D.
        /// </summary>
        private void btnRead_Cell15VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241D, 1);
            if (data != null && data.Length == 2)
            {
                double Cell15VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell15VoltOffset.Text = Cell15VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 16 factor: 0x2400 + 30 = 0x241E, the last factor register in the block.
        /// </summary>
        private void btnRead_Cell16OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241E, 1);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell16OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// 0x241F is the 32nd register counting from 0x2400, the same one the bulk read ends on.
        /// </summary>
        private void btnRead_Cell16VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x241F, 1);
            if (data != null && data.Length == 2)
            {
                double Cell16VoltOffset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell16VoltOffset.Text = Cell16VoltOffset.ToString();

                }));
            }
        }

        //一次性读全部电压偏置
        private void btnRead_AllVoltOffset_Click(object sender, EventArgs e)
        {
            // Reads 0x2400 through 0x241F in one request: 16 cells times two registers is 32, so a
            // full reply is 64 bytes. A null or partial reply changes no text box and shows no
            // message.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2400, 32);
            if (data != null && data.Length == 64)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // Array order follows register order, so index i is cell i + 1 and the loop
                    // can fill both boxes of a cell from one byte offset.
                    TextBox[] offsetFactorTextBoxes_Read = new TextBox[] {
                                    txtb_Cell1OffsetFactor, txtb_Cell2OffsetFactor, txtb_Cell3OffsetFactor, txtb_Cell4OffsetFactor,
                                    txtb_Cell5OffsetFactor, txtb_Cell6OffsetFactor, txtb_Cell7OffsetFactor, txtb_Cell8OffsetFactor,
                                    txtb_Cell9OffsetFactor, txtb_Cell10OffsetFactor, txtb_Cell11OffsetFactor, txtb_Cell12OffsetFactor,
                                    txtb_Cell13OffsetFactor, txtb_Cell14OffsetFactor, txtb_Cell15OffsetFactor, txtb_Cell16OffsetFactor};

                    // Must keep the same length and order as the factor array, since the loop
                    // indexes both with the same i from 0 to 15.
                    TextBox[] voltOffsetTextBoxes_Read = new TextBox[] {
                                    txtb_Cell1VoltOffset, txtb_Cell2VoltOffset, txtb_Cell3VoltOffset, txtb_Cell4VoltOffset,
                                    txtb_Cell5VoltOffset, txtb_Cell6VoltOffset, txtb_Cell7VoltOffset, txtb_Cell8VoltOffset,
                                    txtb_Cell9VoltOffset, txtb_Cell10VoltOffset, txtb_Cell11VoltOffset, txtb_Cell12VoltOffset,
                                    txtb_Cell13VoltOffset, txtb_Cell14VoltOffset, txtb_Cell15VoltOffset, txtb_Cell16VoltOffset};
                    // All 16 cells are written inside a single delegate, so the form is updated in
                    // one call to its thread instead of sixteen.
                    for (int i = 0; i < 16; i++)
                    {
                        // Each cell spans two registers, which is four bytes. Cell 3 (i = 2)
                        // starts at byte 8, with the factor in bytes 8 and 9 and the volt offset
                        // in bytes 10 and 11.
                        int pointer = i * 4;
                        // The factor is read signed, as in the single-cell reads, so 0xFF 0xFE
                        // shows as -2.
                        short offsetFactor = (short)((data[pointer] << 8) | data[pointer + 1]);
                        offsetFactorTextBoxes_Read[i].Text = offsetFactor.ToString();
                        // The volt offset here is shown as the raw signed register value rather
                        // than through ParseOffset, which the single-cell volt-offset reads use.
                        short voltOffset = (short)((data[pointer + 2] << 8) | data[pointer + 3]);
                        voltOffsetTextBoxes_Read[i].Text = voltOffset.ToString();
                    }
                }));
            }
        }

        /// <summary>
        /// Temperature offsets take one register per sensor from 0x2E00, so sensor n reads 0x2E00 +
        /// (n-1); sensor 1 is 0x2E00 itself.
        /// </summary>
        private void btnRead_Temp1Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e00, 1);
            // The same length check as the cell reads applies, but here the failure path has an
            // else branch.
            if (data != null && data.Length == 2)
            {
                double Temp1Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp1Offset.Text = Temp1Offset.ToString();
                }));
            }
            else
            {
                // Only this temperature read reports a failure; MessageBox.Show is modal and
                // returns when the user closes it.
                MessageBox.Show("读取失败！");
            }
        }

        /// <summary>
        /// Sensor 2: 0x2E00 + 1 = 0x2E01. A failed read here leaves the box unchanged and shows
        /// nothing.
        /// </summary>
        private void btnRead_Temp2Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e01, 1);
            if (data != null && data.Length == 2)
            {
                double Temp2Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp2Offset.Text = Temp2Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 3: 0x2E00 + 2 = 0x2E02.
        /// </summary>
        private void btnRead_Temp3Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e02, 1);
            if (data != null && data.Length == 2)
            {
                double Temp3Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp3Offset.Text = Temp3Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 4: 0x2E00 + 3 = 0x2E03.
        /// </summary>
        private void btnRead_Temp4Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e03, 1);
            if (data != null && data.Length == 2)
            {
                double Temp4Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp4Offset.Text = Temp4Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 5: 0x2E00 + 4 = 0x2E04.
        /// </summary>
        private void btnRead_Temp5Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e04, 1);
            if (data != null && data.Length == 2)
            {
                double Temp5Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp5Offset.Text = Temp5Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 6: 0x2E00 + 5 = 0x2E05.
        /// </summary>
        private void btnRead_Temp6Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e05, 1);
            if (data != null && data.Length == 2)
            {
                double Temp6Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp6Offset.Text = Temp6Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 7: 0x2E00 + 6 = 0x2E06.
        /// </summary>
        private void btnRead_Temp7Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e06, 1);
            if (data != null && data.Length == 2)
            {
                double Temp7Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp7Offset.Text = Temp7Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 8: 0x2E00 + 7 = 0x2E07.
        /// </summary>
        private void btnRead_Temp8Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e07, 1);
            if (data != null && data.Length == 2)
            {
                double Temp8Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp8Offset.Text = Temp8Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 9: 0x2E00 + 8 = 0x2E08.
        /// </summary>
        private void btnRead_Temp9Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e08, 1);
            if (data != null && data.Length == 2)
            {
                double Temp9Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp9Offset.Text = Temp9Offset.ToString();

                }));
            }
        }

        /// <summary>
        /// Sensor 10: 0x2E00 + 9 = 0x2E09, the last address with a decimal last digit before the
        /// letters begin.
        /// </summary>
        private void btnRead_Temp10Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e09, 1);
            if (data != null && data.Length == 2)
            {
                double Temp10Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp10Offset.Text = Temp10Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp11Offset_Click(object sender, EventArgs e)
        {
            // Sensor 11: 0x2E00 + 10 = 0x2E0A; the lower-case hex digit has the same value.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0a, 1);
            if (data != null && data.Length == 2)
            {
                double Temp11Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp11Offset.Text = Temp11Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp12Offset_Click(object sender, EventArgs e)
        {
            // Sensor 12: 0x2E00 + 11 = 0x2E0B.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0b, 1);
            if (data != null && data.Length == 2)
            {
                double Temp12Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp12Offset.Text = Temp12Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp13Offset_Click(object sender, EventArgs e)
        {
            // Sensor 13: 0x2E00 + 12 = 0x2E0C.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0c, 1);
            if (data != null && data.Length == 2)
            {
                double Temp13Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp13Offset.Text = Temp13Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp14Offset_Click(object sender, EventArgs e)
        {
            // Sensor 14: 0x2E00 + 13 = 0x2E0D.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0d, 1);
            if (data != null && data.Length == 2)
            {
                double Temp14Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp14Offset.Text = Temp14Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp15Offset_Click(object sender, EventArgs e)
        {
            // Sensor 15: 0x2E00 + 14 = 0x2E0E.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0e, 1);
            if (data != null && data.Length == 2)
            {
                double Temp15Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp15Offset.Text = Temp15Offset.ToString();

                }));
            }
        }

        private void btnRead_Temp16Offset_Click(object sender, EventArgs e)
        {
            // Sensor 16: 0x2E00 + 15 = 0x2E0F, the last of the sixteen temperature registers.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2e0f, 1);
            if (data != null && data.Length == 2)
            {
                // ParseOffset is called with index 0 because the reply holds only the one
                // requested register.
                double Temp16Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Temp16Offset.Text = Temp16Offset.ToString();

                }));
            }
        }
        //Line1Offset.......Line16Offset
        private void btnRead_Line1Offset_Click(object sender, EventArgs e)
        {
            // Line offsets use the same one-register-per-channel layout from 0x2F00, so line n
            // reads 0x2F00 + (n-1).
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F00, 1);
            // As with the temperature reads after the first, a null or wrong-length reply updates
            // nothing and shows no message.
            if (data != null && data.Length == 2)
            {
                double Line1Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line1Offset.Text = Line1Offset.ToString();

                }));
            }
        }

        private void btnRead_Line2Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F01, 1);
            if (data != null && data.Length == 2)
            {
                double Line2Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line2Offset.Text = Line2Offset.ToString();

                }));
            }
        }

        private void btnRead_Line3Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F02, 1);
            if (data != null && data.Length == 2)
            {
                double Line3Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line3Offset.Text = Line3Offset.ToString();

                }));
            }
        }

        private void btnRead_Line4Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F03, 1);
            if (data != null && data.Length == 2)
            {
                double Line4Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line4Offset.Text = Line4Offset.ToString();

                }));
            }
        }

        private void btnRead_Line5Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F04, 1);
            if (data != null && data.Length == 2)
            {
                double Line5Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line5Offset.Text = Line5Offset.ToString();

                }));
            }
        }

        private void btnRead_Line6Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F05, 1);
            if (data != null && data.Length == 2)
            {
                double Line6Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line6Offset.Text = Line6Offset.ToString();

                }));
            }
        }

        private void btnRead_Line7Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F06, 1);
            if (data != null && data.Length == 2)
            {
                double Line7Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line7Offset.Text = Line7Offset.ToString();

                }));
            }
        }

        private void btnRead_Line8Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F07, 1);
            if (data != null && data.Length == 2)
            {
                double Line8Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line8Offset.Text = Line8Offset.ToString();

                }));
            }
        }

        private void btnRead_Line9Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F08, 1);
            if (data != null && data.Length == 2)
            {
                double Line9Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line9Offset.Text = Line9Offset.ToString();

                }));
            }
        }

        private void btnRead_Line10Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F09, 1);
            if (data != null && data.Length == 2)
            {
                double Line10Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line10Offset.Text = Line10Offset.ToString();

                }));
            }
        }

        private void btnRead_Line11Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0a, 1);
            if (data != null && data.Length == 2)
            {
                double Line11Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line11Offset.Text = Line11Offset.ToString();

                }));
            }
        }

        private void btnRead_Line12Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0b, 1);
            if (data != null && data.Length == 2)
            {
                double Line12Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line12Offset.Text = Line12Offset.ToString();

                }));
            }
        }

        private void btnRead_Line13Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0c, 1);
            if (data != null && data.Length == 2)
            {
                double Line13Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line13Offset.Text = Line13Offset.ToString();

                }));
            }
        }

        private void btnRead_Line14Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0d, 1);
            if (data != null && data.Length == 2)
            {
                double Line14Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line14Offset.Text = Line14Offset.ToString();

                }));
            }
        }

        private void btnRead_Line15Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0e, 1);
            if (data != null && data.Length == 2)
            {
                double Line15Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Line15Offset.Text = Line15Offset.ToString();

                }));
            }
        }

        private void btnRead_Line16Offset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2F0f, 1);
            if (data != null && data.Length == 2)
            {
                double Line16Offset = ParseOffset(data, 0);
                this.Invoke(new MethodInvoker(() =>
                {
                    // The parsed double is formatted with the current culture, like the other
                    // ParseOffset results in these handlers.
                    txtb_Line16Offset.Text = Line16Offset.ToString();

                }));
            }
        }
    }
}
