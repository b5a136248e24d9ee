/*
 * Frames Modbus RTU requests that read (function 0x03) and write (0x10) holding registers, sends
 * them over one SerialPort and checks the replies. Connect replaces any open port. The read and
 * write methods build a request with two empty trailing bytes and pass it to SendAndReceive, which
 * fills in the CRC, writes the request and reads a reply of known length. SendAndReceive rejects
 * the reply if its function, address or CRC does not match. SendCustomCommand writes raw bytes and
 * reads nothing back.
 */
using System;
using System.IO.Ports;

namespace ModbusRTULib
{
    /// <summary>
    /// Modbus RTU主站：通过串口读写从站保持寄存器（功能码0x03、0x10），CRC-16/Modbus，低字节在前。
    /// 串口未打开、超时、异常应答、从站/功能码/长度不符或CRC错误时返回null或false，不向窗体抛出异常。
    /// </summary>
    public class ModbusRTU
    {
        /// <summary>
        /// Null whenever no port is open. SendCustomCommand and SendAndReceive check this and
        /// IsOpen before every use.
        /// </summary>
        private SerialPort serialPort;

        public bool Connect(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // Closes any earlier port first, so a second Connect does not leave the old port open.
            DisConnect();
            try
            {
                serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
                // A Read that waits longer than 500 ms throws, and SendAndReceive turns that into
                // null when a slave is silent.
                serialPort.ReadTimeout = 500;
                serialPort.WriteTimeout = 500;
                serialPort.Open();
                return true;
            }
            catch (Exception)
            {
                // Leaves the object as if it had never connected, so later reads return null
                // instead of using a half-made port.
                serialPort = null;
                return false;
            }
        }

        public void DisConnect()
        {
            if (serialPort == null)
                return;
            try
            {
                serialPort.Close();
            }
            catch (Exception)
            {
            }
            serialPort = null;
        }

        /// <summary>
        /// 读保持寄存器（0x03），返回数据字节（每个寄存器2字节，高字节在前）。
        /// </summary>
        public byte[] ReadKeepRegisters(byte slaveId, ushort startAddress, ushort count)
        {
            // The two trailing zeros are CRC slots that SendAndReceive overwrites. Address and
            // count go high byte first.
            byte[] request = { slaveId, 0x03, (byte)(startAddress >> 8), (byte)startAddress, (byte)(count >> 8), (byte)count, 0, 0 };
            // The reply holds address, function, byte count, two bytes per register and two CRC
            // bytes. For count 2 that is 9 bytes, with byte count 4.
            byte[] response = SendAndReceive(request, 5 + count * 2);
            if (response == null || response[2] != count * 2)
                return null;

            byte[] data = new byte[count * 2];
            Array.Copy(response, 3, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// 写多个保持寄存器（0x10），从站正确回应起始地址和数量时返回true。
        /// </summary>
        public bool WriteKeepRegisters(byte slaveId, ushort startAddress, ushort[] values)
        {
            // Seven header bytes (address, function, start, quantity, byte count), two bytes per
            // value and two for the CRC. Two values give 13 bytes.
            byte[] request = new byte[9 + values.Length * 2];
            request[0] = slaveId;
            request[1] = 0x10;
            request[2] = (byte)(startAddress >> 8);
            request[3] = (byte)startAddress;
            request[4] = (byte)(values.Length >> 8);
            request[5] = (byte)values.Length;
            request[6] = (byte)(values.Length * 2);
            for (int i = 0; i < values.Length; i++)
            {
                request[7 + i * 2] = (byte)(values[i] >> 8);
                request[8 + i * 2] = (byte)values[i];
            }

            byte[] response = SendAndReceive(request, 8);
            if (response == null)
                return false;
            // SendAndReceive already checked bytes 0 and 1. Here the echoed start address and
            // quantity must match the request.
            for (int i = 2; i < 6; i++)
            {
                if (response[i] != request[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 原样发送自定义字节（如重启命令），不等待应答。
        /// </summary>
        public bool SendCustomCommand(byte[] bytes)
        {
            if (serialPort == null || !serialPort.IsOpen)
                return false;
            try
            {
                // No CRC is added and nothing is read. Any reply stays in the input buffer until
                // the next SendAndReceive discards it.
                serialPort.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 补上CRC后发送请求，读取应答并校验从站地址、功能码和CRC
        private byte[] SendAndReceive(byte[] request, int responseLength)
        {
            if (serialPort == null || !serialPort.IsOpen)
                return null;

            // For example, 01 03 00 00 00 02 gives 0x0BC4, which is stored as C4 then 0B. This
            // writes into the caller's array.
            ushort crc = CRC16(request, request.Length - 2);
            request[request.Length - 2] = (byte)crc;
            request[request.Length - 1] = (byte)(crc >> 8);

            byte[] response = new byte[responseLength];
            try
            {
                // Drops stray bytes, such as an answer to a custom command, so they are not taken
                // as the start of this reply.
                serialPort.DiscardInBuffer();
                serialPort.Write(request, 0, request.Length);

                int received = 0;
                while (received < responseLength)
                {
                    // Read returns at least one byte or throws on timeout, so the loop always
                    // ends.
                    received += serialPort.Read(response, received, responseLength - received);
                    // 异常应答（功能码最高位置1）或其他功能码：长度不同，不再等待
                    if (received >= 2 && response[1] != request[1])
                        return null;
                }
            }
            catch (Exception)
            {
                // 超时或串口错误
                return null;
            }

            if (response[0] != request[0])
                return null;
            crc = CRC16(response, responseLength - 2);
            if (response[responseLength - 2] != (byte)crc || response[responseLength - 1] != (byte)(crc >> 8))
                return null;
            return response;
        }

        /// <summary>
        /// CRC-16/Modbus over the first length bytes, starting at 0xFFFF with reflected polynomial
        /// 0xA001. Callers pass the frame length minus 2 so the CRC slots are skipped.
        /// </summary>
        private static ushort CRC16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
