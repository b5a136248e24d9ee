using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        #region CSV保存功能

        /// <summary>
        /// 生成CSV表头
        /// </summary>
        private string GetCsvHeader()
        {
            // The BOM is the first part of the header only, so the header must be written once at
            // the start of a new file; writing it again mid-file would put a stray BOM and a
            // second header row into the data.
            return "\uFEFF" +  // 添加BOM让Excel识别UTF-8编码
                   "系统时间,RTC时间,总电压(V),充放电指示,总电流(A),SOC(%),显示SOC(%),SOH(%)," +
                   "最大单体电压(mV),最大单体电压编号,最小单体电压(mV),最小单体电压编号," +
                   "最高单体温度(℃),最高单体温度编号,最低温度(℃),最低单体温度编号," +
                   "最大充电电流(A),最大放电电流(A),复位次数(T),平均电压(mV),最大压差(mV)," +
                   "MOS温度(℃),环境温度(℃),均衡温度(℃),限流板温度值(℃)," +
                   "功能安全异常,第2路采样电流(A),功能安全故障,功能安全温度值(℃)," +
                   "第9节电压实际值(mV),实际电压最高值(mV)," +
                   "单体电压1(mV),单体电压2(mV),单体电压3(mV),单体电压4(mV)," +
                   "单体电压5(mV),单体电压6(mV),单体电压7(mV),单体电压8(mV)," +
                   "单体电压9(mV),单体电压10(mV),单体电压11(mV),单体电压12(mV)," +
                   "单体电压13(mV),单体电压14(mV),单体电压15(mV),单体电压16(mV)," +
                   "温度1(℃),温度2(℃),温度3(℃),温度4(℃)," +
                   "温度5(℃),温度6(℃),温度7(℃),温度8(℃)," +
                   "软件版本,硬件版本,充电MOS,放电MOS,预充MOS,协议状态,告警信息,保护信息,故障信息\n";
        }

        /// <summary>
        /// 保存当前数据到CSV
        /// </summary>
        private void SaveCurrentData()
        {
            try
            {
                // Column order must match GetCsvHeader exactly, since readers line values up by
                // position; adding or moving a field means changing both. Field text is written
                // with no quoting, so a comma inside any box shifts every later column of that
                // row; the alarm, protect and fault lines are joined with spaces to keep the row
                // on one line.
                string dataLine = string.Format("{0},{1} {2},",
                    DateTime.Now.ToOADate(),
                    lab_YearMonthDayWeek.Text,
                    lab_HourMinuteSecond.Text) +

                    // 基本数据
                    $"{txtb_Volt.Text}," +                    // 总电压
                    $"{txtb_ChgDsgIndicate.Text}," +          // 充放电指示
                    $"{txtb_Current.Text}," +                 // 总电流
                    $"{txtb_SOC.Text}," +                     // SOC
                    $"{txtb_DisplaySOC.Text}," +             // 显示SOC
                    $"{txtb_SOH.Text}," +                    // SOH

                    // 电压数据
                    $"{txtb_MAXCellVolt.Text}," +            // 最大单体电压
                    $"{txtb_MAXCellVoltNum.Text}," +         // 最大单体电压编号
                    $"{txtb_MINCellVolt.Text}," +            // 最小单体电压
                    $"{txtb_MINCellVoltNum.Text}," +         // 最小单体电压编号

                    // 温度数据
                    $"{txtb_MAXCellTemp.Text}," +            // 最高温度
                    $"{txtb_MAXCellTempNum.Text}," +         // 最高温度编号
                    $"{txtb_MINCellTemp.Text}," +            // 最低温度
                    $"{txtb_MINCellTempNum.Text}," +         // 最低温度编号

                    // 电流限制
                    $"{txtb_MAXChgCurrent.Text}," +          // 最大充电电流
                    $"{txtb_MAXDsgCurrent.Text}," +          // 最大放电电流
                    $"{txtb_ResetNum.Text}," +               // 复位次数

                    // 其他数值
                    $"{txtb_AveVolt.Text}," +               // 平均电压
                    $"{txtb_MAXDiffVolt.Text}," +           // 最大压差
                    $"{txtb_MosTemp.Text}," +               // MOS温度
                    $"{txtb_EnvTemp.Text}," +               // 环境温度
                    $"{txtb_EquTemp.Text}," +               // 均衡温度
                    $"{txtb_ResTemp.Text}," +               // 限流板温度

                    // 安全相关
                    $"{txtb_FSA.Text}," +                   // 功能安全异常
                    $"{txtb_SampleCurrent2.Text}," +        // 第2路采样电流
                    $"{txtb_FSF.Text}," +                   // 功能安全故障
                    $"{txtb_FSTV.Text}," +                  // 功能安全温度值

                    // 标注电压
                    $"{txtb_RealCell9Volt.Text}," +         // 第9节电压实际值
                    $"{txtb_RealMAXCellVolt.Text}," +       // 实际电压最高值

                    // 电芯电压数据(16节)
                    $"{txtb_Cell1Volt.Text}," +
                    $"{txtb_Cell2Volt.Text}," +
                    $"{txtb_Cell3Volt.Text}," +
                    $"{txtb_Cell4Volt.Text}," +
                    $"{txtb_Cell5Volt.Text}," +
                    $"{txtb_Cell6Volt.Text}," +
                    $"{txtb_Cell7Volt.Text}," +
                    $"{txtb_Cell8Volt.Text}," +
                    $"{txtb_Cell9Volt.Text}," +
                    $"{txtb_Cell10Volt.Text}," +
                    $"{txtb_Cell11Volt.Text}," +
                    $"{txtb_Cell12Volt.Text}," +
                    $"{txtb_Cell13Volt.Text}," +
                    $"{txtb_Cell14Volt.Text}," +
                    $"{txtb_Cell15Volt.Text}," +
                    $"{txtb_Cell16Volt.Text}," +

                    // 温度传感器数据(8个)
                    $"{txtb_Cell1Temp.Text}," +
                    $"{txtb_Cell2Temp.Text}," +
                    $"{txtb_Cell3Temp.Text}," +
                    $"{txtb_Cell4Temp.Text}," +
                    $"{txtb_Cell5Temp.Text}," +
                    $"{txtb_Cell6Temp.Text}," +
                    $"{txtb_Cell7Temp.Text}," +
                    $"{txtb_Cell8Temp.Text}," +

                    // 版本和状态
                    $"{txtb_SoftwareVer.Text}," +
                    $"{txtb_HardwareVer.Text}," +

                    // MOS状态
                    $"{(label_ChgMos.BackColor == Color.Green ? "开" : "关")}," +
                    $"{(label_DsgMOS.BackColor == Color.Green ? "开" : "关")}," +
                    $"{(label_PreChgMOS.BackColor == Color.Green ? "开" : "关")}," +

                    // 告警信息
                    $"{label_CYTERIAProt.Text}," +
                    $"{string.Join(" ", txtb_AlarmBox.Lines).Trim()}," +
                    $"{string.Join(" ", txtb_ProtectBox.Lines).Trim()}," +
                    $"{string.Join(" ", txtb_FaultBox.Lines).Trim()}\n";

                // AppendAllText opens, appends and closes the file on each call, so rows survive a
                // crash between snapshots. It does not write the header; the header has to be in
                // the file before the first row for the columns to be labelled.
                File.AppendAllText(logFilePath, dataLine);
            }
            catch (Exception ex)
            {
                // Any failure, such as the file being locked by a spreadsheet, loses that snapshot
                // and is shown in the status bar, while later snapshots still try to append.
                Debug.WriteLine($"保存数据出错: {ex.Message}");
                label_Status.Text = $"保存数据出错: {ex.Message}";
            }
        }
        #endregion

        #region 按钮点击事件

        private void btn_SaveLog_Click(object sender, EventArgs e)
        {
            // The flag flips before the branch, so it already holds the new state when
            // StartLogging or StopLogging runs.
            isLogging = !isLogging;

            if (isLogging)
            {
                StartLogging();
            }
            else
            {
                StopLogging();
            }

            // Runs after the start or stop step, so the button shows the state that step left
            // behind.
            UpdateButtonAppearance();
        }
        #endregion

        /// <summary>
        /// The designer-generated cleanup for components lives in this partial class; base.Dispose
        /// must still run when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
