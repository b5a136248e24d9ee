/*
 * Button handlers on the main form that each read one 16-bit holding register from the selected
 * Modbus RTU slave and show it as a signed decimal number in a matching text box. Each handler
 * follows the same path. GetCurrentSlaveId supplies the slave address, and
 * modbusRTU.ReadKeepRegisters fetches a single register at a fixed address, given either as a hex
 * literal or as a DMBVolume member cast to ushort. The two reply bytes are joined high byte first
 * and cast to short, and this.Invoke writes the text. A reply that is null or not exactly two
 * bytes is dropped without any message. The handlers share only the modbusRTU object and the
 * current slave id, and none of them needs another to run first.
 */
using System;
using System.Windows.Forms;

namespace ModbusTXandTx
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reads the register at 0x20FE and shows it on its own. The neighbouring register 0x20FF
        /// is read by a separate button, so the two 16-bit values are never combined here into one
        /// larger number.
        /// </summary>
        private void btnRead_SysTotalChgCapacity_Click(object sender, EventArgs e)
        {
            // The count 0x0001 asks for one register, so a good reply holds exactly two bytes. The
            // slave id is fetched on every click, so a changed selection applies to the next press
            // without any other setup.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FE, 0x0001);

            // Both checks are needed. The null test covers a failed exchange, and the length test
            // guards the two indexed reads below. If either fails, the handler returns quietly and
            // the text box keeps whatever it showed before, which can look like a fresh value.
            if (data != null && data.Length == 2)
            {
                // Control.Invoke runs the delegate on the thread that owns the form and waits for
                // it to finish. A Click handler already runs on that thread, so the text is set
                // before the handler returns.
                this.Invoke(new MethodInvoker(() =>
                {
                    // The high byte comes first: bytes 0x01 and 0x2C give (0x01 << 8) | 0x2C =
                    // 300. The OR yields an int from 0 to 65535, and the short cast reinterprets
                    // it as signed in the default unchecked context. So bytes 0xFF and 0xFE give
                    // 0xFFFE = 65534, which is shown as -2.
                    txtb_SysTotalChgCapacity.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads the second register of the pair that starts at 0x20FE. The same signed rule
        /// applies, so a raw 0x8000 shows as -32768 rather than 32768.
        /// </summary>
        private void btnRead_SysTotalChgCapacity1_Click(object sender, EventArgs e)
        {
            // 0x20FF is the upper address of the pair. Reading both at once would need a count of
            // 2 and a four-byte length check, and this handler does neither.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20FF, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysTotalChgCapacity1.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// The clock fields sit at consecutive addresses from 0x20E8 to 0x20EE: year, month, day,
        /// week, hour, minute and second. Each is fetched by its own button and request, so values
        /// read one after another are not one snapshot and can straddle a rollover between clicks.
        /// </summary>
        private void btnRead_Year_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20E8, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Year.Text = ((short)((data[0] << 8) | data[1])).ToString() ;

                }));
            }
        }

        /// <summary>
        /// Uses the same two-byte check and signed conversion as the year handler. Only the address
        /// 0x20E9 and the target box differ, so any change to the shared conversion has to be
        /// copied into every handler in this file.
        /// </summary>
        private void btnRead_Month_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20E9, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Month.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads 0x20EA, the third clock register. A failed read leaves the previous day text in
        /// place while its neighbours may update.
        /// </summary>
        private void btnRead_Day_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20EA, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Day.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// Reads 0x20EB, which lies between day and hour. The raw number is shown as it is, and no
        /// mapping to a day name happens here.
        /// </summary>
        private void btnRead_Week_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20EB, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Week.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x20EC. The value is shown unchecked, so any number from -32768 to 32767 reaches
        /// the box; nothing here limits it to an hour range.
        /// </summary>
        private void btnRead_Hour_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20EC, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Hour.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x20ED, one below the seconds register. It uses the same silent skip on a short or
        /// missing reply.
        /// </summary>
        private void btnRead_Minute_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20ED, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Minute.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x20EE, the last of the seven clock registers. Because each field is a separate
        /// request, reading the whole clock takes seven exchanges and seven clicks.
        /// </summary>
        private void btnRead_Second_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20EE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Second.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// The calibration factor and offset sit at the adjacent addresses 0x20C2 and 0x20C3. The
        /// factor is shown as its raw signed register count, with no scaling applied here.
        /// </summary>
        private void btnRead_CurrentCalibrationFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20C2, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CurrentCalibrationFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();
                }));
            }
        }

        /// <summary>
        /// The offset at 0x20C3 goes through the signed cast, so a negative correction stored as
        /// 0xFFF6 shows as -10.
        /// </summary>
        private void btnRead_CurrentCalibrationOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x20C3, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CurrentCalibrationOffset.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Only reads register 0x2004 and shows its current value; this handler issues no write to
        /// the slave.
        /// </summary>
        private void btnRead_SysReStart_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2004, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysReStart.Text =  ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x2001, just above the 0x2000 register. The whole register is shown as one number
        /// and no bits are split out, so a pattern of 0x0003 appears as 3.
        /// </summary>
        private void btnRead_MOSStatu_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2001, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_MOSStatu.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x2006 in the same 0x20xx block as the restart and MOS registers, with the same
        /// one-register request and two-byte check.
        /// </summary>
        private void btnRead_ThrottlingStatus_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2006, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ThrottlingStatus.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// 0x2000 is the lowest address read in this file. The register is shown as a number, so
        /// the box reads 0, 1 or any other stored value rather than an on/off state.
        /// </summary>
        private void btnRead_BuzzerAlarmEnableSwitch_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2000, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_BuzzerAlarmEnableSwitch.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x201F, which sits just below the 0x2020 to 0x2022 trio read further down.
        /// </summary>
        private void btnRead_EnterSleepingFunc_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x201F, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EnterSleepingFunc.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x201C, one register above the 0x201B register read by btnRead_FactoryMode_Click.
        /// </summary>
        private void btnRead_ForceControl_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x201C, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForceControl.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// 0x2020, 0x2021 and 0x2022 form a consecutive trio, each read by its own button, so the
        /// three boxes may reflect different moments.
        /// </summary>
        private void btnRead_ExternalControl_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2020, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ExternalControl.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x2021, the middle register of the trio.
        /// </summary>
        private void btnRead_ParallelChgState_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2021, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ParallelChgState.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads 0x2022, the last register of the trio. A slave that does not answer leaves this
        /// box unchanged rather than cleared.
        /// </summary>
        private void btnRead_CommunicationTesting_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2022, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CommunicationTesting.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// From here on most addresses come from DMBVolume members. The cast turns the member into
        /// the numeric address the call expects, so the register moves only when the enum member's
        /// value changes.
        /// </summary>
        private void btnRead_LEDTesting_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_LED_TESTING, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LEDTesting.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// This handler only reads the BMU_CLEAR_LOG register and shows its contents; it does not
        /// clear anything by itself.
        /// </summary>
        private void btnRead_ClearLog_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CLEAR_LOG, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ClearLog.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_FORCE_EQUIL, using the same silent skip when the reply
        /// is not two bytes.
        /// </summary>
        private void btnRead_ForceEquil_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FORCE_EQUIL, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForceEquil.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_PARALLEL_ADDRE. It is shown signed, so a stored value of
        /// 0x8000 or above appears negative.
        /// </summary>
        private void btnRead_ParallelAddre_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_PARALLEL_ADDRE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ParallelAddre.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_LED_TYPE and shows it as a plain number, with no lookup
        /// to a type name.
        /// </summary>
        private void btnRead_LEDType_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_LED_TYPE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_LEDType.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_FSTDPV, following the same read, check and Invoke
        /// sequence as the others.
        /// </summary>
        private void btnRead_FSTDPV_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FSTDPV, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_FSTDPV.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_FORCE_MOS. It shows the stored value only and sends
        /// nothing back to the slave.
        /// </summary>
        private void btnRead_ForceMOS_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FORCE_MOS, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForceMOS.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Dry contacts 1 and 2 use separate DMBVolume members and separate buttons, so each needs
        /// its own click.
        /// </summary>
        private void btnRead_ForcedDryContact1_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FORCED_DRY_CONTACT1, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForcedDryContact1.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the second dry-contact register through BMU_FORCED_DRY_CONTACT2, with the same
        /// two-byte rule.
        /// </summary>
        private void btnRead_ForcedDryContact2_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FORCED_DRY_CONTACT2, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ForcedDryContact2.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// The protocol register is shown as one signed decimal number. A value packing two parts,
        /// such as 0x0102, therefore appears as 258.
        /// </summary>
        private void btnRead_CommuniProtocolVer_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_COMMUNI_PROTOCOL_VER, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CommuniProtocolVer.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_ALARM_FUNCTION_SWITCH. The whole register is shown as a
        /// number, with no split into individual switches.
        /// </summary>
        private void btnRead_AlarmFunctionSwitch_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_ALARM_FUNCTION_SWITCH, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_AlarmFunctionSwitch.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_PROTEC_FUNCTION_SWITCH. Like the alarm switch register,
        /// it is shown as one number.
        /// </summary>
        private void btnRead_ProtecFunctionSwitch_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_PROTEC_FUNCTION_SWITCH, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ProtecFunctionSwitch.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Only reads the register named by BMU_RE_EEPROM; nothing is written to the slave by this
        /// click.
        /// </summary>
        private void btnRead_ReEeprom_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_RE_EEPROM, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ReEeprom.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_SYS_RUNNING_MODE and shows the raw mode number without
        /// naming it.
        /// </summary>
        private void btnRead_SysRunningMode_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_SYS_RUNNING_MODE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SysRunningMode.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CELL_VOLT_NUM. A count is shown through the same signed
        /// cast, so it stays correct up to 32767.
        /// </summary>
        private void btnRead_CellVoltNum_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CELL_VOLT_NUM, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CellVoltNum.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_TEMP_NUM with the same single-register request.
        /// </summary>
        private void btnRead_TempNum_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_TEMP_NUM, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_TempNum.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CHG_CL_MODE and shows the raw number.
        /// </summary>
        private void btnRead_ChgCLMode_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CHG_CL_MODE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgCLMode.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_YJXLZYMX, one of a pair with BMU_EJXLZYMX below; each is
        /// read with its own request.
        /// </summary>
        private void btnRead_YJXLZYMX_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_YJXLZYMX, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_YJXLZYMX.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_EJXLZYMX, the partner of the previous handler.
        /// </summary>
        private void btnRead_EJXLZYMX_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_EJXLZYMX, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_EJXLZYMX.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_STORAGE_TIME. The raw count is shown with no unit
        /// conversion.
        /// </summary>
        private void btnRead_StorageTime_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_STORAGE_TIME, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_StorageTime.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_FULL_CHG_VOLT. The register count is shown unscaled, so
        /// any unit factor must be applied by the reader.
        /// </summary>
        private void btnRead_FullChgVolt_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FULL_CHG_VOLT, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_FullChgVolt.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_FULL_CHG_CURR. It is shown unscaled and signed, so a
        /// stored 0xFFFF appears as -1.
        /// </summary>
        private void btnRead_FullChgCurr_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_FULL_CHG_CURR, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_FullChgCurr.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CHG_OC_RETRY_COUNT, the charge counterpart of
        /// BMU_DSG_OC_RETRY_COUNT read further below.
        /// </summary>
        private void btnRead_ChgOCRetryCount_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CHG_OC_RETRY_COUNT, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgOCRetryCount.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_RTDSHCO, with the same read-and-display pattern.
        /// </summary>
        private void btnRead_RTDSHCO_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_RTDSHCO, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_RTDSHCO.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_DSG_OC_RETRY_COUNT, the discharge counterpart of the
        /// charge retry count.
        /// </summary>
        private void btnRead_DsgOCRetryCount_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_DSG_OC_RETRY_COUNT, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgOCRetryCount.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_RTFSTDD, with the same two-byte check.
        /// </summary>
        private void btnRead_RTFSTDD_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_RTFSTDD, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_RTFSTDD.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// The charge and discharge recovery times come from separate members and separate clicks.
        /// </summary>
        private void btnRead_ChgTimingRecoveryTime_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CHG_TIMING_RECOVERY_TIME, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgTimingRecoveryTime.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the discharge recovery time through BMU_DSG_TIMING_RECOVERY_TIME.
        /// </summary>
        private void btnRead_DsgTimingRecoveryTime_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_DSG_TIMING_RECOVERY_TIME, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DsgTimingRecoveryTime.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CHG_CO_VOLTAGE and shows the raw register count.
        /// </summary>
        private void btnRead_ChgCOVoltage_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CHG_CO_VOLTAGE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgCOVoltage.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// The three small-current registers (value, enter count and duration) are each fetched by
        /// their own button.
        /// </summary>
        private void btnRead_SmallCurrentValue_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_SMALL_CURRENT_VALUE, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SmallCurrentValue.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_SMALL_CURRENT_ENTER_NUM.
        /// </summary>
        private void btnRead_SmallCurrentEnterNum_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_SMALL_CURRENT_ENTER_NUM, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_SmallCurrentEnterNum.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_DUR_SMALL_CURRENT, the third of the small-current group.
        /// </summary>
        private void btnRead_DurSmallCurrent_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_DUR_SMALL_CURRENT, 0x0001);

            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_DurSmallCurrent.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_PCSTYPE and shows the raw type number.
        /// </summary>
        private void btnRead_PCSType_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_PCSTYPE, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_PCSType.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CHG_DOWN_CURRENT_VOLT, unscaled.
        /// </summary>
        private void btnRead_ChgDownCurrentVolt_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CHG_DOWN_CURRENT_VOLT, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ChgDownCurrentVolt.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_SHORT_CIRCUIT_PROTECTION_DELAY and shows the raw delay
        /// count.
        /// </summary>
        private void btnRead_ShortCircuitProtectionDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_SHORT_CIRCUIT_PROTECTION_DELAY, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ShortCircuitProtectionDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_RC_PROTECTION_DELAY, with the same single-register read.
        /// </summary>
        private void btnRead_RCProtectionDelay_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_RC_PROTECTION_DELAY, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_RCProtectionDelay.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Reads the register named by BMU_CURRENT_ZERO_RANGE. It is signed, so a range stored with
        /// the top bit set shows as negative.
        /// </summary>
        private void btnRead_CurrentZeroRange_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CURRENT_ZERO_RANGE, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_CurrentZeroRange.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Only reads the register named by BMU_CLEAR_CALIBRATION_PARA; no calibration data is
        /// cleared by this handler.
        /// </summary>
        private void btnRead_ClearCalibrationPara_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), (ushort)DMBVolume.BMU_CLEAR_CALIBRATION_PARA, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_ClearCalibrationPara.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Goes back to a literal address. 0x201B sits directly below the 0x201C register used by
        /// btnRead_ForceControl_Click.
        /// </summary>
        private void btnRead_FactoryMode_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x201B, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_FactoryMode.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        // 通用的偏置解析函数（默认大端）
        private double ParseOffset(byte[] data, int startIndex = 0)
        {
            // This line does no bounds check. data must hold at least startIndex + 2 bytes, or the
            // indexing throws IndexOutOfRangeException. The callers pass the length-checked
            // two-byte reply with the default startIndex of 0. Bytes 0xFF and 0x9C give 0xFF9C,
            // which casts to -100.
            short offset = (short)((data[startIndex] << 8) | data[startIndex + 1]);
            // The short widens to double exactly, so every result is a whole number from -32768 to
            // 32767. Its ToString prints the same digits as the inline short path, so -100 shows
            // as "-100".
            return offset;
        }


        //  单体1电压偏置系数
        private void btnRead_Cell1OffsetFactor_Click(object sender, EventArgs e)
        {
            // Each cell uses two registers: the factor at an even address and the offset at the
            // next one. Cell n's factor is therefore at 0x2400 + 2 * (n - 1), which puts cell 1 at
            // 0x2400.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2400, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell1OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        // 单体1电压偏置1
        private void btnRead_Cell1VoltOffset_Click(object sender, EventArgs e)
        {
            // The cell 1 offset is at 0x2401, one above its factor at 0x2400.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2401, 0x0001);
            if (data != null && data.Length == 2)
            {

                // The conversion runs before Invoke, so the delegate captures the finished double
                // rather than the byte array. The length check above is what keeps ParseOffset's
                // two indexed reads in range.
                double Cell1VoltOffset = ParseOffset(data);

                this.Invoke(new MethodInvoker(() =>
                {
                    // A double holding a whole number prints without a decimal part, so this box
                    // shows the same style of text as the factor boxes.
                    txtb_Cell1VoltOffset.Text = Cell1VoltOffset.ToString();

                }));
            }
        }

        // 单体2电压偏置系数
        private void btnRead_Cell2OffsetFactor_Click(object sender, EventArgs e)
        {
            // By the layout, cell 2's factor is at 0x2400 + 2 * 1 = 0x2402.
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2402, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell2OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 2's offset is at 0x2402 + 1 = 0x2403 and is decoded through ParseOffset, like cell
        /// 1's offset.
        /// </summary>
        private void btnRead_Cell2VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2403, 0x0001);
            if (data != null && data.Length == 2)
            {

                // Uses the default startIndex of 0, which is the only valid start for the two-byte
                // reply.
                double Cell2VoltOffset = ParseOffset(data);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell2VoltOffset.Text = Cell2VoltOffset.ToString();

                }));
            }

        }

        /// <summary>
        /// By the layout, cell 3's factor is at 0x2400 + 2 * 2 = 0x2404.
        /// </summary>
        private void btnRead_Cell3OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2404, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell3OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }

        /// <summary>
        /// Cell 3's offset is at 0x2405, one above its factor register.
        /// </summary>
        private void btnRead_Cell3VoltOffset_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2405, 0x0001);
            if (data != null && data.Length == 2)
            {

                // Gives the same value as the inline cast: bytes 0x00 and 0x05 give 5.0, which is
                // shown as "5".
                double Cell3VoltOffset = ParseOffset(data);

                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell3VoltOffset.Text = Cell3VoltOffset.ToString();

                }));
            }
        }

        /// <summary>
        /// By the layout, cell 4's factor is at 0x2400 + 2 * 3 = 0x2406. It is shown with the
        /// inline signed conversion, like the other factor registers.
        /// </summary>
        private void btnRead_Cell4OffsetFactor_Click(object sender, EventArgs e)
        {
            byte[] data = modbusRTU.ReadKeepRegisters(GetCurrentSlaveId(), 0x2406, 0x0001);
            if (data != null && data.Length == 2)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    txtb_Cell4OffsetFactor.Text = ((short)((data[0] << 8) | data[1])).ToString();

                }));
            }
        }
    }
}
