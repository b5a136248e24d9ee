/*
 * Handles the Set buttons of a protection-threshold form and the start and stop of CSV logging.
 * Each Set click handler passes four things to WriteModbusAlarmProt: its own text box, a register
 * offset written as a register number minus 30257, a range check on the entered value, and a
 * factor of 10 or 1. The logging part keeps its state in two form fields. StartLogging creates a
 * time-stamped CSV under a SaveLog folder next to the executable, writes the header from
 * GetCsvHeader and stores the path in logFilePath, which StopLogging later reports. The isLogging
 * flag decides the colour and label that UpdateButtonAppearance gives the log button.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {

        #region button ProtectSettings
        /// <summary>
        /// Every handler in this region has the same one-line shape, so adding a setting means
        /// copying one handler and changing only the text box, the register number, the range and
        /// the factor.
        /// </summary>
        private void btnSet_TotalUnderVoltProtect_Click(object sender, EventArgs e)
        {
            // The offset is computed at compile time, here 40001 - 30257 = 9744, so the register
            // number stays readable in the source. The check accepts 0 to 5000 inclusive, and the
            // factor 10 is given to the threshold values, while the delay handlers below pass 1.
            WriteModbusAlarmProt(txtb_TotalUnderVoltProtect, 40001 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_TotalUnderVoltProtectRe_Click(object sender, EventArgs e)
        {
            // The recovery value sits in the register right after the threshold, 40002 - 30257 =
            // 9745, and uses the same range and factor.
            WriteModbusAlarmProt(txtb_TotalUnderVoltProtectRe, 40002 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_TotalUnderVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            // Alarm delays use the 41xxx block while protection delays use the 40xxx block: 41027
            // - 30257 = 10770 here, against 9746 for the protect delay below. Delays keep the 0 to
            // 5000 range but pass a factor of 1.
            WriteModbusAlarmProt(txtb_TotalUnderVoltAlarmDelay, 41027 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_TotalUnderVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_TotalUnderVoltAlarmReDelay, 41028 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_TotalUnderVoltProtectDelay_Click(object sender, EventArgs e)
        {
            // Protect delay and its recovery delay follow the threshold pair at 40003 and 40004,
            // giving offsets 9746 and 9747.
            WriteModbusAlarmProt(txtb_TotalUnderVoltProtectDelay, 40003 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_TotalUnderVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_TotalUnderVoltProtectReDelay, 40004 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgHighTempAlarm_Click(object sender, EventArgs e)
        {
            // Temperature settings accept -100 to 100 inclusive, so negative input passes the
            // range check here. The threshold uses factor 10, and 41033 - 30257 = 10776.
            WriteModbusAlarmProt(txtb_ChgHighTempAlarm, 41033 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgHighTempAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgHighTempAlarmRe, 41034 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgHighTempProtect_Click(object sender, EventArgs e)
        {
            // The charge high-temperature protect pair uses 40009 and 40010, offsets 9752 and
            // 9753, which continues directly after the discharge over-current registers 40005 to
            // 40008 further down.
            WriteModbusAlarmProt(txtb_ChgHighTempProtect, 40009 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgHighTempProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgHighTempProtectRe, 40010 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgHighTempAlarmDelay_Click(object sender, EventArgs e)
        {
            // The delay handlers of this group reuse the -100 to 100 check of the thresholds
            // instead of a separate delay range, and pass factor 1. The offset here is 41035 -
            // 30257 = 10778.
            WriteModbusAlarmProt(txtb_ChgHighTempAlarmDelay, 41035 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgHighTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgHighTempAlarmReDelay, 41036 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgHighTempProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40011 - 30257 = 9754, with the recovery delay at 9755.
            WriteModbusAlarmProt(txtb_ChgHighTempProtectDelay, 40011 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgHighTempProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgHighTempProtectReDelay, 40012 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgHighTempAlarm_Click(object sender, EventArgs e)
        {
            // Discharge high-temperature settings mirror the charge group with the same range and
            // factors. The alarm block starts at 41065 (offset 10808) and the protect block at
            // 40041 (offset 9784).
            WriteModbusAlarmProt(txtb_DsgHighTempAlarm, 41065 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgHighTempAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempAlarmRe, 41066 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgHighTempProtect_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempProtect, 40041 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgHighTempProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempProtectRe, 40042 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgHighTempAlarmDelay_Click(object sender, EventArgs e)
        {
            // The delays keep the temperature range of -100 to 100 and factor 1. Offset 41067 -
            // 30257 = 10810.
            WriteModbusAlarmProt(txtb_DsgHighTempAlarmDelay, 41067 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgHighTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempAlarmReDelay, 41068 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgHighTempProtectDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempProtectDelay, 40043 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgHighTempProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgHighTempProtectReDelay, 40044 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgLowTempAlarm_Click(object sender, EventArgs e)
        {
            // Charge low temperature uses the same -100 to 100 check as the high-temperature
            // groups; nothing here checks that a low limit lies below a high one. Offset 41037 -
            // 30257 = 10780.
            WriteModbusAlarmProt(txtb_ChgLowTempAlarm, 41037 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgLowTempAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgLowTempAlarmRe, 41038 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgLowTempProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40013 and 40014, offsets 9756 and 9757.
            WriteModbusAlarmProt(txtb_ChgLowTempProtect, 40013 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgLowTempProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgLowTempProtectRe, 40014 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_ChgLowTempAlarmDelay_Click(object sender, EventArgs e)
        {
            // Delays again take factor 1 with the temperature range. Offset 41039 - 30257 = 10782.
            WriteModbusAlarmProt(txtb_ChgLowTempAlarmDelay, 41039 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgLowTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgLowTempAlarmReDelay, 41040 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgLowTempProtectDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgLowTempProtectDelay, 40015 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_ChgLowTempProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgLowTempProtectReDelay, 40016 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgLowTempAlarm_Click(object sender, EventArgs e)
        {
            // Discharge low-temperature alarm, offset 41069 - 30257 = 10812, with range and
            // factors matching the charge low-temperature group.
            WriteModbusAlarmProt(txtb_DsgLowTempAlarm, 41069 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgLowTempAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgLowTempAlarmRe, 41070 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgLowTempProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40045 and 40046, offsets 9788 and 9789.
            WriteModbusAlarmProt(txtb_DsgLowTempProtect, 40045 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgLowTempProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgLowTempProtectRe, 40046 - 30257, data => data >= -100 && data <= 100, 10);
        }

        private void btnSet_DsgLowTempAlarmDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgLowTempAlarmDelay, 41071 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgLowTempAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgLowTempAlarmReDelay, 41072 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgLowTempProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40047 - 30257 = 9790, and the last register of this group, 40048, gives 9791.
            WriteModbusAlarmProt(txtb_DsgLowTempProtectDelay, 40047 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_DsgLowTempProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgLowTempProtectReDelay, 40048 - 30257, data => data >= -100 && data <= 100, 1);
        }

        private void btnSet_CellDiffVoltAlarm_Click(object sender, EventArgs e)
        {
            // All eight cell-difference handlers, thresholds included, pass factor 1 and accept 0
            // to 3600. The value is therefore handed over unscaled, unlike the other threshold
            // groups. Offset 41073 - 30257 = 10816.
            WriteModbusAlarmProt(txtb_CellDiffVoltAlarm, 41073 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CellDiffVoltAlarmRe, 41074 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40049 and 40050, offsets 9792 and 9793.
            WriteModbusAlarmProt(txtb_CellDiffVoltProtect, 40049 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CellDiffVoltProtectRe, 40050 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltAlarmDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CellDiffVoltAlarmDelay, 41075 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CellDiffVoltAlarmReDelay, 41076 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40051 - 30257 = 9794.
            WriteModbusAlarmProt(txtb_CellDiffVoltProtectDelay, 40051 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CellDiffVoltProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CellDiffVoltProtectReDelay, 40052 - 30257, data => data >= 0 && data <= 3600, 1);
        }

        private void btnSet_CLTempHighAlarm_Click(object sender, EventArgs e)
        {
            // This group accepts -1200 to 1200, a wider range than the -100 to 100 of the charge
            // and discharge temperatures, and the threshold still passes factor 10. Offset 41085 -
            // 30257 = 10828.
            WriteModbusAlarmProt(txtb_CLTempHighAlarm, 41085 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_CLTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CLTempHighAlarmRe, 41086 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_CLTempHighProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40061 and 40062, offsets 9804 and 9805.
            WriteModbusAlarmProt(txtb_CLTempHighProtect, 40061 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_CLTempHighProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CLTempHighProtectRe, 40062 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_CLTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            // Unlike the charge and discharge temperature groups, the delays here have their own
            // check of 0 to 1200, which rejects negatives, and pass factor 1.
            WriteModbusAlarmProt(txtb_CLTempHighAlarmDelay, 41087 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_CLTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CLTempHighAlarmReDelay, 41088 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_CLTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40063 - 30257 = 9806, with the recovery delay at 9807.
            WriteModbusAlarmProt(txtb_CLTempHighProtectDelay, 40063 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_CLTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_CLTempHighProtectReDelay, 40064 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempHighAlarm_Click(object sender, EventArgs e)
        {
            // Environment high temperature follows the pattern of the previous group: thresholds
            // take -1200 to 1200 with factor 10. Offset 41053 - 30257 = 10796.
            WriteModbusAlarmProt(txtb_EnvirTempHighAlarm, 41053 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempHighAlarmRe, 41054 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempHighProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40029 and 40030, offsets 9772 and 9773.
            WriteModbusAlarmProt(txtb_EnvirTempHighProtect, 40029 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempHighProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempHighProtectRe, 40030 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            // The delays take 0 to 1200 with factor 1.
            WriteModbusAlarmProt(txtb_EnvirTempHighAlarmDelay, 41055 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempHighAlarmReDelay, 41056 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempHighProtectDelay, 40031 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempHighProtectReDelay, 40032 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempLowAlarm_Click(object sender, EventArgs e)
        {
            // Environment low temperature uses the same -1200 to 1200 check as the high side.
            // Offset 41057 - 30257 = 10800, directly after the high-side alarm registers 41053 to
            // 41056.
            WriteModbusAlarmProt(txtb_EnvirTempLowAlarm, 41057 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempLowAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempLowAlarmRe, 41058 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempLowProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40033 and 40034, offsets 9776 and 9777.
            WriteModbusAlarmProt(txtb_EnvirTempLowProtect, 40033 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempLowProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempLowProtectRe, 40034 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_EnvirTempLowAlarmDelay_Click(object sender, EventArgs e)
        {
            // The delays take 0 to 1200 with factor 1, at 41059 and 41060.
            WriteModbusAlarmProt(txtb_EnvirTempLowAlarmDelay, 41059 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempLowAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempLowAlarmReDelay, 41060 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempLowProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40035 - 30257 = 9778.
            WriteModbusAlarmProt(txtb_EnvirTempLowProtectDelay, 40035 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_EnvirTempLowProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_EnvirTempLowProtectReDelay, 40036 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_PowerTempHighAlarm_Click(object sender, EventArgs e)
        {
            // The power temperature group uses the same layout as the environment groups. Offset
            // 41049 - 30257 = 10792.
            WriteModbusAlarmProt(txtb_PowerTempHighAlarm, 41049 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_PowerTempHighAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_PowerTempHighAlarmRe, 41050 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_PowerTempHighProtect_Click(object sender, EventArgs e)
        {
            // The protect pair is at 40025 and 40026, offsets 9768 and 9769.
            WriteModbusAlarmProt(txtb_PowerTempHighProtect, 40025 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_PowerTempHighProtectRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_PowerTempHighProtectRe, 40026 - 30257, data => data >= -1200 && data <= 1200, 10);
        }

        private void btnSet_PowerTempHighAlarmDelay_Click(object sender, EventArgs e)
        {
            // The delays take 0 to 1200 with factor 1.
            WriteModbusAlarmProt(txtb_PowerTempHighAlarmDelay, 41051 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_PowerTempHighAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_PowerTempHighAlarmReDelay, 41052 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_PowerTempHighProtectDelay_Click(object sender, EventArgs e)
        {
            // Offset 40027 - 30257 = 9770.
            WriteModbusAlarmProt(txtb_PowerTempHighProtectDelay, 40027 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_PowerTempHighProtectReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_PowerTempHighProtectReDelay, 40028 - 30257, data => data >= 0 && data <= 1200, 1);
        }

        private void btnSet_ChgOCAlarm_Click(object sender, EventArgs e)
        {
            // Charge over-current has one alarm level and two protect levels. All of them accept 0
            // to 5000, thresholds with factor 10 and delays with factor 1. Offset 41017 - 30257 =
            // 10760.
            WriteModbusAlarmProt(txtb_ChgOCAlarm, 41017 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCAlarmRe, 41018 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCProtect1_Click(object sender, EventArgs e)
        {
            // This is the lowest register in the file: 39993 - 30257 = 9736. Its protect-level-1
            // block at 39993 to 39996 sits apart from the protect-level-2 block at 40021 to 40024.
            WriteModbusAlarmProt(txtb_ChgOCProtect1, 39993 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCProtect1Re_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCProtect1Re, 39994 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCProtect2_Click(object sender, EventArgs e)
        {
            // Level 2 is a separate register pair, 40021 and 40022, offsets 9764 and 9765, written
            // by its own button.
            WriteModbusAlarmProt(txtb_ChgOCProtect2, 40021 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCProtect2Re_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCProtect2Re, 40022 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_ChgOCAlarmDelay_Click(object sender, EventArgs e)
        {
            // Offset 41019 - 30257 = 10762.
            WriteModbusAlarmProt(txtb_ChgOCAlarmDelay, 41019 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgOCAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCAlarmReDelay, 41020 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgOCProtect1Delay_Click(object sender, EventArgs e)
        {
            // Offset 39995 - 30257 = 9738, the next register after the level-1 recovery value.
            WriteModbusAlarmProt(txtb_ChgOCProtect1Delay, 39995 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgOCProtect1ReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCProtect1ReDelay, 39996 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgOCProtect2Delay_Click(object sender, EventArgs e)
        {
            // Offset 40023 - 30257 = 9766.
            WriteModbusAlarmProt(txtb_ChgOCProtect2Delay, 40023 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_ChgOCProtect2ReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_ChgOCProtect2ReDelay, 40024 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCAlarm_Click(object sender, EventArgs e)
        {
            // Discharge over-current mirrors the charge group with the same range and factors. The
            // alarm is at 41029 (offset 10772).
            WriteModbusAlarmProt(txtb_DsgOCAlarm, 41029 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCAlarmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCAlarmRe, 41030 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCProtect1_Click(object sender, EventArgs e)
        {
            // Level 1 is at 40005 and 40006, offsets 9748 and 9749, directly after the total
            // under-voltage protect delays at 40003 and 40004.
            WriteModbusAlarmProt(txtb_DsgOCProtect1, 40005 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCProtect1Re_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCProtect1Re, 40006 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCProtect2_Click(object sender, EventArgs e)
        {
            // Level 2 is at 40037 and 40038, offsets 9780 and 9781.
            WriteModbusAlarmProt(txtb_DsgOCProtect2, 40037 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCProtect2Re_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCProtect2Re, 40038 - 30257, data => data >= 0 && data <= 5000, 10);
        }

        private void btnSet_DsgOCAlarmDelay_Click(object sender, EventArgs e)
        {
            // Offset 41031 - 30257 = 10774.
            WriteModbusAlarmProt(txtb_DsgOCAlarmDelay, 41031 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCAlarmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCAlarmReDelay, 41032 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCProtect1Delay_Click(object sender, EventArgs e)
        {
            // Offset 40007 - 30257 = 9750.
            WriteModbusAlarmProt(txtb_DsgOCProtect1Delay, 40007 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCProtect1ReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCProtect1ReDelay, 40008 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCProtect2Delay_Click(object sender, EventArgs e)
        {
            // Offset 40039 - 30257 = 9782.
            WriteModbusAlarmProt(txtb_DsgOCProtect2Delay, 40039 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_DsgOCProtect2ReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_DsgOCProtect2ReDelay, 40040 - 30257, data => data >= 0 && data <= 5000, 1);
        }

        private void btnSet_LowSOCAlm_Click(object sender, EventArgs e)
        {
            // The low state-of-charge group has only alarm settings and no protect level, so it
            // has four handlers. Values are limited to 0 to 1000 and the threshold passes factor
            // 10. Offset 41041 - 30257 = 10784.
            WriteModbusAlarmProt(txtb_LowSOCAlm, 41041 - 30257, data => data >= 0 && data <= 1000, 10);
        }

        private void btnSet_LowSOCAlmRe_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_LowSOCAlmRe, 41042 - 30257, data => data >= 0 && data <= 1000, 10);
        }

        private void btnSet_LowSOCAlmDelay_Click(object sender, EventArgs e)
        {
            // The delays share the 0 to 1000 check and pass factor 1, at 41043 and 41044.
            WriteModbusAlarmProt(txtb_LowSOCAlmDelay, 41043 - 30257, data => data >= 0 && data <= 1000, 1);
        }

        private void btnSet_LowSOCAlmReDelay_Click(object sender, EventArgs e)
        {
            WriteModbusAlarmProt(txtb_LowSOCAlmReDelay, 41044 - 30257, data => data >= 0 && data <= 1000, 1);
        }

        #endregion

        #region log 
        // 开始记录保存数据
        private void StartLogging()
        {
            // Any failure, whether creating the folder, building the path or writing the header,
            // ends in the catch below, so the caller sees no exception.
            try
            {
                // Application.StartupPath is the folder of the executable, so logs go under it
                // rather than under the current working directory.
                string folderPath = Path.Combine(Application.StartupPath, "SaveLog"); // 在程序所在文件夹创建 SaveLog 目录
                // Directory.CreateDirectory would also succeed on an existing folder; the check
                // only skips that call.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // The name has one-second resolution. Two starts within the same second produce
                // the same name, and the header write below then replaces that file's contents.
                string fileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_Log.csv"; // 以当前时间命名文件
                // logFilePath is set before the header is written. If the write fails, the field
                // still holds the new path, and StopLogging's File.Exists check decides what it
                // reports.
                logFilePath = Path.Combine(folderPath, fileName); // 组合文件路径

                // 创建并写入表头，确保CSV文件采用UTF-8带BOM编码（BOM只来自表头）
                File.WriteAllText(logFilePath, GetCsvHeader(), new UTF8Encoding(false));
            }
            catch (Exception ex)
            {
                // The message shows the exception text so the user learns why the file could not
                // be created.
                MessageBox.Show("无法创建日志文件: " + ex.Message);
                // Clearing the flag here means UpdateButtonAppearance, when it runs afterwards,
                // shows the start label and the default colour again.
                isLogging = false;
            }
        }

        // 停止记录数据
        private void StopLogging()
        {
            // Runs only when an active log is stopped (a failed start cleared isLogging, so the
            // next click starts again). The message appears when the file is still on disk.
            if (File.Exists(logFilePath))
            {
                // File.Exists returns false for a null or missing path, so nothing is shown when
                // no log file was created.
                MessageBox.Show("日志已保存到: " + logFilePath);
            }
        }

        // 更新按钮外观
        private void UpdateButtonAppearance()
        {
            // The button is green only while isLogging is true; otherwise it goes back to the
            // system control colour.
            btn_SaveLog.BackColor = isLogging ? Color.LimeGreen : SystemColors.Control;
            // The label comes from the same flag, so it must be updated after isLogging changes or
            // it shows the old state.
            btn_SaveLog.Text = isLogging ? "停止记录" : "开始记录";
        }

        #endregion

    }
}
