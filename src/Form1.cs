/*
 * Polls a battery management unit over Modbus RTU through one shared ModbusRTU connection and
 * shows the decoded registers in text boxes, labels and progress bars. The serial-port button
 * opens or closes that connection. Its caption doubles as the connection state, which also decides
 * whether the read buttons are enabled. Data is read once through btnRead_Click or repeatedly
 * through ReadTimer_Tick; both call the block readers in a fixed order and stop at the first one
 * that returns false, and the timer path also reports progress and can save a fully successful
 * poll. Each reader requests holding registers from the slave chosen in cmb_BMUSelect. It accepts
 * a reply only when it is non-null and exactly two bytes per register, and decodes high-byte-first
 * 16-bit words, some as signed Int16 and some as unsigned. Separate buttons read single parameter
 * registers on demand.
 */
using ModbusRTULib;
using System;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The one connection used by every read, by the restart command and by the open/close
        /// button; it lives as long as the form.
        /// </summary>
        ModbusRTU modbusRTU = new ModbusRTU();

        /// <summary>
        /// Checked only at the end of ReadTimer_Tick; when true, a poll in which every read
        /// succeeded is passed to SaveCurrentData.
        /// </summary>
        bool isLogging = false;
        string logFilePath = "";

        public Form1()
        {
            InitializeComponent();

            // Port names are taken once, at construction, so a port that appears later is not
            // listed. The first port is preselected only if any exist; otherwise the text stays
            // empty and btn_OpenSerialPort_Click refuses to connect.
            cmb_SerialPort.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            if (cmb_SerialPort.Items.Count > 0)
                cmb_SerialPort.SelectedIndex = 0;
            // These SelectedIndex assignments need the designer to have filled each combo box; on
            // an empty list, setting index 0 or 1 throws ArgumentOutOfRangeException.
            cmb_BaudRate.SelectedIndex = 0;
            cmb_BMUSelect.SelectedIndex = 0;
            cmb_ReadIntervalTime.SelectedIndex = 1;
            // Sets the timer period from the preselected item so the first timed poll already uses
            // the shown interval.
            ReadTimer.Interval = GetSelectedInterval();

            // Called directly, so the help box is filled before the constructor returns.
            this.Form1_Load(this, null);

            InitToolTips();
            // While the caption still asks to open the port, no connection exists. Single and
            // timed reading stay disabled until btn_OpenSerialPort_Click connects successfully.
            if (btn_OpenSerialPort.Text == "打开串口")
            {
                btnRead.Enabled = false;
                btn_Start.Enabled = false;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The help file is looked up in an instruction folder beside the executable. A missing
            // file, or an exception while loading it, is reported as text in the help box instead
            // of propagating.
            string path = Path.Combine(Application.StartupPath, "instruction", "help.rtf");

            try
            {
                if (File.Exists(path))
                {
                    RTB_help.LoadFile(path, RichTextBoxStreamType.RichText);
                }
                else
                {
                    RTB_help.Text = "说明文件未找到：" + path;
                }
            }
            catch (Exception ex)
            {
                RTB_help.Text = "加载说明失败：" + ex.Message;
            }
        }

        /// <summary>
        /// Treats the selected item as whole seconds and returns milliseconds for
        /// ReadTimer.Interval: an item "5" gives 5000. With nothing selected it returns 2000. An
        /// item that is not an integer makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private int GetSelectedInterval()
        {
            if (cmb_ReadIntervalTime.SelectedItem != null)
            {
                int seconds = Convert.ToInt32(cmb_ReadIntervalTime.SelectedItem.ToString());
                return seconds * 1000; // 转换为毫秒
            }
            return 2000; // 默认值
        }

        // 时间间隔选择改变时更新定时器周期
        private void cmb_ReadIntervalTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReadTimer.Interval = GetSelectedInterval();
        }

        /// <summary>
        /// Turns the combo box position into a slave address counting from 1: the first entry
        /// addresses slave 1 and the third entry slave 3. Every read calls this afresh, so a new
        /// selection applies from the next request.
        /// </summary>
        byte GetCurrentSlaveId()
        {
            return (byte)(cmb_BMUSelect.SelectedIndex + 1);
        }

        private void btn_OpenSerialPort_Click(object sender, EventArgs e)
        {
            // An empty port text means no port was found or chosen, so Connect is not attempted.
            if (cmb_SerialPort.Text == "")
            {
                MessageBox.Show("请选择串口！");
                return;
            }

            if (btn_OpenSerialPort.Text == "打开串口")
            {
                // Framing is fixed at 8 data bits, no parity and one stop bit; only the port and
                // the baud rate come from the form. int.Parse throws FormatException if the baud
                // rate text is not a number.
                bool result = modbusRTU.Connect(cmb_SerialPort.Text, int.Parse(cmb_BaudRate.Text), Parity.None, 8, StopBits.One);
                if (result)
                {
                    // Reading is enabled only once the port is open.
                    btnRead.Enabled = true;
                    btn_Start.Enabled=true;
                    // The port and baud-rate boxes are locked while connected, so they cannot be
                    // changed under an open connection.
                    cmb_SerialPort.Enabled = false;
                    cmb_BaudRate.Enabled = false;
                    btn_OpenSerialPort.BackColor = System.Drawing.Color.FromArgb(14, 218, 8);
                    btn_OpenSerialPort.Text = "关闭串口";
                }
                else
                {
                    // The failure colour is shown only while the message box is open. Once the
                    // user closes it, the button returns to the neutral colour and keeps the open
                    // caption, so the next click tries to connect again.
                    btn_OpenSerialPort.BackColor = Color.FromArgb(189, 21, 39);
                    MessageBox.Show("串口打开失败！");
                    modbusRTU.DisConnect();
                    btn_OpenSerialPort.BackColor = Color.FromArgb(253, 253, 253);
                }
            }
            else if (btn_OpenSerialPort.Text == "关闭串口")
            {
                // Restoring the open caption is what makes the next click take the connect branch
                // again.
                modbusRTU.DisConnect();
                btn_OpenSerialPort.BackColor = Color.FromArgb(253, 253, 253);
                btn_OpenSerialPort.Text = "打开串口";
                cmb_SerialPort.Enabled = true;
                cmb_BaudRate.Enabled = true;
            }



        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // The button is disabled first and re-enabled in finally, so it comes back even if a
            // read throws.
            btnRead.Enabled = false;

            try
            {
                // Runs the same chain as ReadTimer_Tick, without the progress bar, the alarm,
                // protection and fault reads, or logging. Each step runs only if the one before it
                // returned true. The whole chain, including the 50 ms pauses, runs on the UI
                // thread, so the form does not respond until it ends.
                if (ReadBasicPara())
                {
                    System.Threading.Thread.Sleep(50);
                    if (ReadRTCTime())
                    {
                        System.Threading.Thread.Sleep(50);
                        if (ReadCellVolt())
                        {
                            System.Threading.Thread.Sleep(50);
                            if (ReadCellTemp())
                            {
                                System.Threading.Thread.Sleep(50);
                                if (ReadVersion())
                                {
                                    System.Threading.Thread.Sleep(50);
                                    // Its result is not checked because nothing follows it in this
                                    // chain.
                                    ReadMOSStatusAndProtocol();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                btnRead.Enabled = true;
            }
        }


        /// <summary>
        /// 更新进度条和状态显示
        /// </summary>
        /// <param name="value">进度值</param>
        /// <param name="message">状态消息</param>
        /// <param name="color">文字颜色可选</param>
        private void UpdateProgressBar(int value, string message, Color? color = null)
        {
            // Returns without doing anything if either control is absent.
            if (ProgressBar_Refresh == null || label_Status == null)
                return;

            // Clamps the value into the bar's range, because setting Value outside
            // Minimum..Maximum throws ArgumentOutOfRangeException. With a 0 to 100 range, 120
            // becomes 100 and -5 becomes 0.
            ProgressBar_Refresh.Value = Math.Max(ProgressBar_Refresh.Minimum, Math.Min(value, ProgressBar_Refresh.Maximum));
            label_Status.Text = message;
            // Every call sets the colour, so a step reported without a colour goes back to
            // DarkGreen after an orange failure.
            ProgressBar_Refresh.ForeColor = color ?? Color.DarkGreen;
        }

        /// <summary>
        /// 定时器每次执行时，按顺序读取各模块数据，并在界面底部显示执行进度。
        /// </summary>
        private void ReadTimer_Tick(object sender, EventArgs e)
        {
            // The bar value marks how far the poll got: 14, 28, 42, 56, 70 and 84 after each
            // successful read, and 100 at the end. A failure sets its own value (20, 40, 60, 80 or
            // 90, or 100 for the MOS step and the last three reads) in orange, so the bar shows
            // which step stopped the poll.
            UpdateProgressBar(0, "开始执行...");
            label_Status.Text = "开始执行...";
            // Becomes true only when every read, including the last three, has succeeded; it
            // decides whether the poll is logged.
            bool pollOk = false;

            this.Invoke(new MethodInvoker(() =>
            {
                // The time is stamped before any request, so it shows when the latest poll started
                // even if that poll then fails.
                label_RefreshTime.Text = DateTime.Now.ToString("yyyy年MM月dd日-HH：mm：ss");
            }));

            // The first read that returns false skips all later reads. Their fields keep showing
            // the values from an earlier poll.
            if (ReadBasicPara())
            {
                UpdateProgressBar(14, "读取基础参数完成");
                label_Status.Text = "读取基础参数完成";

                if (ReadRTCTime())
                {
                    UpdateProgressBar(28, "读取RTC时间完成");
                    label_Status.Text = "读取RTC时间完成";

                    if (ReadCellVolt())
                    {
                        UpdateProgressBar(42, "读取单体电压完成");
                        label_Status.Text = "读取单体电压完成";

                        if (ReadCellTemp())
                        {
                            UpdateProgressBar(56, "读取温度完成");
                            label_Status.Text = "读取温度完成";

                            if (ReadVersion())
                            {
                                UpdateProgressBar(70, "读取版本号完成");
                                label_Status.Text = "读取版本号完成";

                                if (ReadMOSStatusAndProtocol())
                                {
                                    UpdateProgressBar(84, "MOS状态读取完成");
                                    label_Status.Text = "MOS状态读取完成";

                                    // 最后一步
                                    bool alarmOk = ReadAlarmInfo();
                                    // The alarm, protection and fault reads each run whatever the
                                    // others return, so one failure does not hide the state of the
                                    // other two.
                                    bool protectOk = ReadProtectInfo();
                                    bool faultOk = ReadFaultInfo();
                                    bool allSuccess = alarmOk & protectOk & faultOk;

                                    if (allSuccess)
                                    {
                                        pollOk = true;
                                        UpdateProgressBar(100, "所有状态读取完成");
                                        label_Status.Text = "所有状态读取完成";
                                    }
                                    else
                                    {
                                        // The message names every read that failed. For example,
                                        // if the alarm read succeeds and the other two fail, the
                                        // protection and fault words come before the failure
                                        // suffix.
                                        string errMsg = "";
                                        if (!alarmOk) errMsg += "告警 ";
                                        if (!protectOk) errMsg += "保护 ";
                                        if (!faultOk) errMsg += "故障 ";
                                        UpdateProgressBar(100, errMsg + "读取失败", Color.Orange);
                                        label_Status.Text = errMsg + "读取失败";
                                    }
                                }
                                else
                                {
                                    UpdateProgressBar(100, "MOS状态读取失败", Color.Orange);
                                    label_Status.Text = "MOS状态读取失败";
                                }
                            }
                            else
                            {
                                UpdateProgressBar(90, "版本号读取失败", Color.Orange);
                                label_Status.Text = "版本号读取失败";
                            }
                        }
                        else
                        {
                            UpdateProgressBar(80, "温度读取失败", Color.Orange);
                            label_Status.Text = "温度读取失败";
                        }
                    }
                    else
                    {
                        UpdateProgressBar(60, "单体电压读取失败", Color.Orange);
                        label_Status.Text = "单体电压读取失败";
                    }
                }
                else
                {
                    UpdateProgressBar(40, "RTC时间读取失败", Color.Orange);
                    label_Status.Text = "RTC时间读取失败";
                }
            }
            else
            {
                UpdateProgressBar(20, "基础参数读取失败", Color.Orange);
                label_Status.Text = "基础参数读取失败";
            }

            // Only a poll whose reads all succeeded is logged, so a failed poll does not log the
            // values left over from a previous one.
            if (isLogging && pollOk)
            {
                SaveCurrentData();
            }
        }

        private void btn_Start_Click(object sender, EventArgs e)
        {
            // The caption holds the running state: the first click starts ReadTimer, whose first
            // Tick comes one Interval later, and the next click stops it.
            if (btn_Start.Text == "开始读取")
            {
                ReadTimer.Start();
                btn_Start.Text = "停止读取";
            }
            else
            {
                ReadTimer.Stop();
                btn_Start.Text = "开始读取";
            }


        }

        /// <summary>
        /// Nine registers arrive as 18 bytes, two per register, high byte first. The software
        /// version joins four signed words with dots and the hardware version joins two. The boot
        /// version joins two words and then the two bytes of the last register separately, so a
        /// last register of 0x0102 ends in ".1.2". A reply that is null or not exactly 18 bytes
        /// leaves all three boxes unchanged and returns false.
        /// </summary>
        private bool ReadVersion()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2189, 9); // 从0x2189开始读取9个寄存器
            if (data != null && data.Length == 18)
            {
                txtb_SoftwareVer.Text = (Int16)(data[0] << 8 | data[1]) + "." + (Int16)(data[2] << 8 | data[3]) + "." +
                    (Int16)(data[4] << 8 | data[5]) + "." + (Int16)(data[6] << 8 | data[7]);
                txtb_HardwareVer.Text = (Int16)(data[8] << 8 | data[9]) + "." + (Int16)(data[10] << 8 | data[11]);
                txtb_BootVer.Text = (Int16)(data[12] << 8 | data[13]) + "." + (Int16)(data[14] << 8 | data[15]) + "." + data[16] + "." + data[17];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one signed high-byte-first word at startIndex and scales it by 0.1: the bytes
        /// 0xFF, 0xF6 give -10 and so -1.0. The default of 2 matches where the current sits in the
        /// ReadBasicPara block. The array needs at least startIndex + 2 bytes, otherwise
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        private double ParseCurrent(byte[] data, int startIndex = 2)
        {
            Int16 currentRaw = (Int16)(data[startIndex] << 8 | data[startIndex + 1]);
            return currentRaw / 10.0;
        }

        /// <summary>
        /// Decodes the same way as ParseCurrent, with a default offset of 0.
        /// </summary>
        private double ParseTemp(byte[] data, int startIndex = 0)
        {
            Int16 tempRaw = (Int16)(data[startIndex] << 8 | data[startIndex + 1]);
            return tempRaw / 10.0;
        }

        /// <summary>
        /// Forty registers arrive as 80 bytes, with register n at bytes 2n and 2n+1. Unsigned
        /// fields use hi*256+lo, so the bytes 0xFF, 0xF6 read as 65526, while signed fields cast
        /// through Int16 and read -10. Values divided by 10.0 are shown with one decimal; the rest
        /// are shown as raw integers. Bytes 38-39, 42-45 and 48-63 are not displayed.
        /// </summary>
        private bool ReadBasicPara()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2100, 0x28); // 从0x2100开始读取40个寄存器
            if (data != null && data.Length == 80)
            {
                txtb_Volt.Text = ((Int16)(data[0] << 8 | data[1]) / 10.0).ToString("F1");

                double zongCurrent = ParseCurrent(data, 2);
                // Invoke runs the update synchronously on the control's thread; when the caller is
                // already on that thread, the update simply runs in place.
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Current.Text = zongCurrent.ToString("F1");
                }));

                {

                    // Register 2 selects the mode: 0 clears both direction labels, 1 highlights
                    // the discharge label and 2 the charge label. Any other value only writes NULL
                    // and keeps whatever colours the last valid mode set.
                    switch (data[4] * 256 + data[5])
                    {
                        case 0:
                            txtb_ChgDsgIndicate.Text = "静置";
                            label_EffChg.BackColor = Color.Transparent;
                            label_EffDsg.BackColor = Color.Transparent;
                            break;
                        case 1:
                            txtb_ChgDsgIndicate.Text = "放电";
                            label_EffDsg.BackColor = Color.Green;
                            label_EffChg.BackColor = Color.Transparent;
                            break;
                        case 2:
                            txtb_ChgDsgIndicate.Text = "充电";
                            label_EffChg.BackColor = Color.Green;
                            label_EffDsg.BackColor = Color.Transparent;
                            break;
                        default:
                            txtb_ChgDsgIndicate.Text = "NULL";
                            break;
                    }
                }
                
                // SOC is an unsigned count of tenths: the bytes 0x02, 0x37 make 567, shown as
                // 56.7.
                double actualSOC = (data[6] * 256 + data[7]) / 10.0;
                txtb_SOC.Text = actualSOC.ToString("F1");
                // The bar is updated only for values from 0 to 100, and the cast truncates, so
                // 56.7 puts it at 56. An out-of-range value still appears in the text box but
                // leaves the bar where it was.
                if (actualSOC >= 0 && actualSOC <= 100)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ProgressBar_SOC.Value = (int)actualSOC;
                    }));
                }

                double soh = (data[8] * 256 + data[9]) / 10.0;
                txtb_SOH.Text = soh.ToString("F1");
                
                // The maximum and minimum cell voltages and their cell numbers are shown as raw
                // integers, without scaling.
                txtb_MAXCellVoltNum.Text = (data[10] * 256 + data[11]).ToString();
                txtb_MAXCellVolt.Text = (data[12] * 256 + data[13]).ToString();
                txtb_MINCellVoltNum.Text = (data[14] * 256 + data[15]).ToString();
                txtb_MINCellVolt.Text = (data[16] * 256 + data[17]).ToString();
                txtb_MAXCellTempNum.Text = (data[18] * 256 + data[19]).ToString();
                
                // Temperatures and the second sampled current in this block are read signed, as in
                // ParseCurrent, so values below zero stay negative.
                double MAXCellTemp = (Int16)(data[20] << 8 | data[21]) / 10.0;
                txtb_MAXCellTemp.Text = MAXCellTemp.ToString("F1");
                
                txtb_MINCellTempNum.Text = (data[22] * 256 + data[23]).ToString();

                double MINCellTemp = (Int16)(data[24] << 8 | data[25]) / 10.0;
                txtb_MINCellTemp.Text = MINCellTemp.ToString("F1");

                txtb_ResetNum.Text = (data[26] * 256 + data[27]).ToString();

                double MosTemp = (Int16)(data[28] << 8 | data[29]) / 10.0;
                txtb_MosTemp.Text = MosTemp.ToString("F1");

                double EnvTemp = (Int16)(data[30] << 8 | data[31]) / 10.0;
                txtb_EnvTemp.Text = EnvTemp.ToString("F1");
                double EquTemp = (Int16)(data[32] << 8 | data[33]) / 10.0;
                txtb_EquTemp.Text = EquTemp.ToString("F1");
                txtb_FSA.Text = (data[34] * 256 + data[35]).ToString();

                double SampleCurrent2 = (Int16)(data[36] << 8 | data[37]) / 10.0;
                txtb_SampleCurrent2.Text = SampleCurrent2.ToString("F1");

                // The average and maximum difference voltages come from bytes 40 and 46, so
                // registers 19, 21 and 22 are skipped.
                txtb_AveVolt.Text = (data[40] * 256 + data[41]).ToString();
                txtb_MAXDiffVolt.Text = (data[46] * 256 + data[47]).ToString();

                // The maximum charge and discharge currents are unsigned tenths, whereas the total
                // current at bytes 2-3 is read signed.
                double MAXChgCurrent = (data[64] * 256 + data[65]) / 10.0;
                txtb_MAXChgCurrent.Text = MAXChgCurrent.ToString("F1");

                double MAXDsgCurrent = (data[66] * 256 + data[67]) / 10.0;
                txtb_MAXDsgCurrent.Text = MAXDsgCurrent.ToString("F1");
                

                txtb_FSF.Text = (data[68] * 256 + data[69]).ToString();
                txtb_FSTV.Text = (data[70] * 256 + data[71]).ToString();
                txtb_RealCell9Volt.Text = (data[72] * 256 + data[73]).ToString();

                double ResTemp = (Int16)(data[74] << 8 | data[75]) / 10.0;
                txtb_ResTemp.Text = ResTemp.ToString("F1");
                txtb_RealMAXCellVolt.Text = (data[76] * 256 + data[77]).ToString();

                // The last register, at bytes 78-79, is only written to its text box;
                // ProgressBar_SOC follows the SOC at bytes 6-7.
                double DisplaySOC = (data[78] * 256 + data[79]) / 10.0;
                txtb_DisplaySOC.Text = DisplaySOC.ToString("F1");


                return true;

            }
            return false;
        }

        /// <summary>
        /// Sixteen registers, one per cell, are shown as raw integers without scaling. Cell 1 is
        /// cast through Int16 and the others are read unsigned, so a word of 0x8000 or above
        /// appears negative only in the first box. A reply that is not exactly 32 bytes updates
        /// none of the boxes.
        /// </summary>
        private bool ReadCellVolt()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2800, 0x10); // 从0x2800开始读取16个寄存器
            if (data != null && data.Length == 32)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell1Volt.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                    txtb_Cell2Volt.Text = (data[2] * 256 + data[3]).ToString();
                    txtb_Cell3Volt.Text = (data[4] * 256 + data[5]).ToString();
                    txtb_Cell4Volt.Text = (data[6] * 256 + data[7]).ToString();
                    txtb_Cell5Volt.Text = (data[8] * 256 + data[9]).ToString();
                    txtb_Cell6Volt.Text = (data[10] * 256 + data[11]).ToString();
                    txtb_Cell7Volt.Text = (data[12] * 256 + data[13]).ToString();
                    txtb_Cell8Volt.Text = (data[14] * 256 + data[15]).ToString();
                    txtb_Cell9Volt.Text = (data[16] * 256 + data[17]).ToString();
                    txtb_Cell10Volt.Text = (data[18] * 256 + data[19]).ToString();
                    txtb_Cell11Volt.Text = (data[20] * 256 + data[21]).ToString();
                    txtb_Cell12Volt.Text = (data[22] * 256 + data[23]).ToString();
                    txtb_Cell13Volt.Text = (data[24] * 256 + data[25]).ToString();
                    txtb_Cell14Volt.Text = (data[26] * 256 + data[27]).ToString();
                    txtb_Cell15Volt.Text = (data[28] * 256 + data[29]).ToString();
                    txtb_Cell16Volt.Text = (data[30] * 256 + data[31]).ToString();

                }));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Eight registers, one per sensor, are each shown in tenths with one decimal: the bytes
        /// 0x00, 0xFA read 250 and show as 25.0. A reply that is not exactly 16 bytes updates
        /// nothing and returns false.
        /// </summary>
        private bool ReadCellTemp()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2C00, 0x08); // 从0x2C00开始读取8个寄存器
            if (data != null && data.Length == 16)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // Every sensor is read signed, so a temperature below zero stays negative.
                    txtb_Cell1Temp.Text = ((Int16)(data[0] << 8 | data[1]) / 10.0).ToString("F1");
                    txtb_Cell2Temp.Text = ((Int16)(data[2] << 8 | data[3]) / 10.0).ToString("F1");
                    txtb_Cell3Temp.Text = ((Int16)(data[4] << 8 | data[5]) / 10.0).ToString("F1");
                    txtb_Cell4Temp.Text = ((Int16)(data[6] << 8 | data[7]) / 10.0).ToString("F1");
                    txtb_Cell5Temp.Text = ((Int16)(data[8] << 8 | data[9]) / 10.0).ToString("F1");
                    txtb_Cell6Temp.Text = ((Int16)(data[10] << 8 | data[11]) / 10.0).ToString("F1");
                    txtb_Cell7Temp.Text = ((Int16)(data[12] << 8 | data[13]) / 10.0).ToString("F1");
                    txtb_Cell8Temp.Text = ((Int16)(data[14] << 8 | data[15]) / 10.0).ToString("F1");
                }));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Seven registers are read, in the order given by the label characters: year, month, day,
        /// weekday, hour, minute and second. D2 pads single digits, so a month of 3 shows as 03,
        /// and D4 pads the year to four digits.
        /// </summary>
        private bool ReadRTCTime()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20E8, 0x07); // 从0x20E8开始读取7个寄存器
            if (data != null && data.Length == 14)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    lab_YearMonthDayWeek.Text = ((Int16)(data[0] << 8 | data[1])).ToString("D4") +
                    "年" + (data[2] * 256 + data[3]).ToString("D2") +
                    "月" + (data[4] * 256 + data[5]).ToString("D2") +
                    "日-周" + (data[6] * 256 + data[7]).ToString("D2");

                    lab_HourMinuteSecond.Text = (data[8] * 256 + data[9]).ToString("D2") +
                     "：" + (data[10] * 256 + data[11]).ToString("D2") +
                     "：" + (data[12] * 256 + data[13]).ToString("D2");
                }));

                return true;
            }
            return false;

        }

        /// <summary>
        /// Requests the same 40-register, 80-byte size as ReadBasicPara, but starting at 0x2000,
        /// and uses only two bytes of the reply: byte 3, the low byte of the first register, and
        /// byte 79, the low byte of the last.
        /// </summary>
        private bool ReadMOSStatusAndProtocol()
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2000, 0x28);
            if (data != null && data.Length == 80)
            {
                // Bits 0, 1 and 2 of this byte drive the three MOS labels independently. A status
                // of 0x05 lights the charge and precharge labels and clears the discharge label;
                // higher bits are ignored.
                byte mosStatus = data[3];

                // 解析并显示MOS状态
                bool isChargeOn = (mosStatus & 0x01) != 0;     // 0000 0001
                bool isDischargeOn = (mosStatus & 0x02) != 0;  // 0000 0010
                bool isPrechargeOn = (mosStatus & 0x04) != 0;  // 0000 0100

                this.Invoke(new MethodInvoker(() =>
                {
                    label_ChgMos.BackColor = isChargeOn ? Color.Green : Color.Transparent;
                    label_DsgMOS.BackColor = isDischargeOn ? Color.Green : Color.Transparent;
                    label_PreChgMOS.BackColor = isPrechargeOn ? Color.Green : Color.Transparent;
                }));


                byte protocolVer = data[79];
                this.Invoke(new MethodInvoker(() =>
                {
                    // Only a value of 0x01 turns the label green; 0x03 and every other value leave
                    // it black.
                    label_CYTERIAProt.ForeColor = (protocolVer == 0x03) ? Color.Black :
                                                                    (protocolVer == 0x01) ? Color.Green :
                                                                    Color.Black;
                }));

                return true;
            }

            return false;
        }

        private void btn_Clear_Click(object sender, EventArgs e)
        {
            // The versions, clock and settings keep their values.
            txtb_Cell1Volt.Text = "";
            // Only the listed text boxes are blanked. Several ReadBasicPara boxes keep their text,
            // such as txtb_MosTemp, txtb_EnvTemp, txtb_ResTemp, txtb_MAXDiffVolt and the maximum
            // current boxes. ProgressBar_SOC and the indicator label colours also stay as they
            // are.
            txtb_Cell2Volt.Text = "";
            txtb_Cell3Volt.Text = "";
            txtb_Cell4Volt.Text = "";
            txtb_Cell5Volt.Text = "";
            txtb_Cell6Volt.Text = "";
            txtb_Cell7Volt.Text = "";
            txtb_Cell8Volt.Text = "";
            txtb_Cell9Volt.Text = "";
            txtb_Cell10Volt.Text = "";
            txtb_Cell11Volt.Text = "";
            txtb_Cell12Volt.Text = "";
            txtb_Cell13Volt.Text = "";
            txtb_Cell14Volt.Text = "";
            txtb_Cell15Volt.Text = "";
            txtb_Cell16Volt.Text = "";
            txtb_AveVolt.Text = "";

            txtb_MAXCellTemp.Text = "";
            txtb_MINCellTemp.Text = "";
            txtb_MAXCellVolt.Text = "";
            txtb_MINCellVolt.Text = "";
            txtb_MAXCellTempNum.Text = "";
            txtb_MINCellTempNum.Text = "";
            txtb_MAXCellVoltNum.Text = "";
            txtb_MINCellVoltNum.Text = "";

            txtb_SOC.Text = "";
            txtb_DisplaySOC.Text = "";
            txtb_SOH.Text = "";

            txtb_Current.Text = "";
            txtb_Volt.Text = "";

            txtb_ResetNum.Text = "";

            txtb_Cell1Temp.Text = "";
            txtb_Cell2Temp.Text = "";
            txtb_Cell3Temp.Text = "";
            txtb_Cell4Temp.Text = "";
            txtb_Cell5Temp.Text = "";
            txtb_Cell6Temp.Text = "";
            txtb_Cell7Temp.Text = "";
            txtb_Cell8Temp.Text = "";
        }


        private void btn_BMSRestart_Click(object sender, EventArgs e)
        {
            // The command is the ASCII bytes of the literal text, passed to SendCustomCommand as
            // they are. The message box reports only that method's return value.
            byte[] cmdBytes = Encoding.ASCII.GetBytes("0x1300 reset");
            bool success = modbusRTU.SendCustomCommand(cmdBytes);
            if (success)
            {
                MessageBox.Show("已重启！");
            }
            else
            {
                MessageBox.Show("重启失败！");
            }
        }

        /// <summary>
        /// Each button from here on reads one register from the current slave and shows it as a
        /// signed integer, so a raw 0xFFFF shows as -1. A reply other than two bytes is ignored
        /// without any message, and the box keeps its previous text.
        /// </summary>
        private void btnRead_StaticSleepVolt_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20F1, 0x01);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_StaticSleepVolt.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_RestingSleepDelayTime_Click(object sender, EventArgs e)
        {
            // No scaling is applied, so the box shows the register's raw value.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20F8, 0x01);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_RestingSleepDelayTime.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_NormalSleepTime_Click(object sender, EventArgs e)
        {
            // The registers 0x20F9, 0x20FA and 0x20FB are adjacent but are fetched by three
            // separate requests, one per button.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20F9, 0x01);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_NormalSleepTime.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_UndervoltSleepTime_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FA, 0x01);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_UndervoltSleepTime.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ManualSleepTime_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FB, 0x01);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ManualSleepTime.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SleepingMode_Click(object sender, EventArgs e)
        {
            // The sleep and wake mode registers at 0x21B4 and 0x21B5 are shown as plain numbers;
            // no names are mapped to the values.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x21B4, 1); // 从0x21B4开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SleepingMode.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_AwakMode_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x21B5, 1); // 从0x21B5开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_AwakMode.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_DynaEqualOpenVolt_Click(object sender, EventArgs e)
        {
            // The DynaEqual and EqualClose entries read the separate registers 0x20D9, 0x20DA and
            // 0x20DC. The handlers below read 0x2048 to 0x204B, 0x204F and 0x2060.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20D9, 1); // 从0x20D9开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DynaEqualOpenVolt.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }

        }

        private void btnRead_DynaEqualOpenDiffVolt_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20DA, 1); // 从0x20DA开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DynaEqualOpenDiffVolt.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }

        }

        private void btnRead_EqualCloseDiffVolt_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20DC, 1); // 从0x20DC开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualCloseDiffVolt.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_EqualCellVoltHighProtect_Click(object sender, EventArgs e)
        {
            // Only this box is updated; any other box read from a nearby register keeps its own
            // value until its own button is pressed.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2048, 1); // 从0x2048开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualCellVoltHighProtect.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_EqualCellVoltLowProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2049, 1); // 从0x2049开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualCellVoltLowProtect.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_EqualCellDiffVoltHighProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x204A, 1); // 从0x204A开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualCellDiffVoltHighProtect.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_EqualTempHighProtect_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x204B, 1); // 从0x204B开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualTempHighProtect.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_EqualEnableFlags_Click(object sender, EventArgs e)
        {
            // Flag registers are shown as one decimal number, so a word with bits 0 and 2 set
            // appears as 5, not as separate flags.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x204F, 1); // 从0x204F开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EqualEnableFlags.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_ForceEquilFlags_Click(object sender, EventArgs e)
        {
            // A value above 0x7FFF shows as negative here, because of the Int16 cast.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2060, 1); // 从0x2060开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForceEquilFlags.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SysNominalTotalCapacity_Click(object sender, EventArgs e)
        {
            // The capacity and SOC registers in this group are shown raw, whereas the SOC in
            // ReadBasicPara is divided by 10.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20CC, 1); // 从0x20CC开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysNominalTotalCapacity.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SysTotalCapacity_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20DE, 1); // 从0x20DE开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysTotalCapacity.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SysSOC_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20E7, 1); // 从0x20E7开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysSOC.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SysTotalDsgCapacity_Click(object sender, EventArgs e)
        {
            // The registers 0x20FC and 0x20FD are adjacent and are read by separate buttons, each
            // filling its own box.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FC, 1); // 从0x20FC开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysTotalDsgCapacity.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }

        private void btnRead_SysTotalDsgCapacity1_Click(object sender, EventArgs e)
        {
            // Like every single-register read, this runs on the UI thread and waits for the reply
            // before the form responds again.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FD, 1); // 从0x20FD开始读取1个寄存器
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysTotalDsgCapacity1.Text = ((Int16)(data[0] << 8 | data[1])).ToString();
                }));
            }
        }
    }
}
