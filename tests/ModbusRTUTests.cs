/*
 * Tests ModbusRTU against PtyPeer, a pseudo-terminal whose slave path is opened as the serial
 * port. The peer's thread polls the master side and stores each chunk it reads in Request. It then
 * writes back whatever the test's answer function returns; a null answer sends nothing, so
 * ModbusRTU times out. Cases cover the read and write frame layouts with CRC, each reason
 * ReadKeepRegisters returns null, the write echo check, raw custom commands and calls made without
 * an open port.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ModbusRTULib;
using Xunit;

namespace ModbusTXandTx.Tests
{
    /// <summary>
    /// A scripted peer on a pseudo-terminal: it keeps each request and answers with what the test
    /// makes of it, so ModbusRTU's checks can be met with replies no real slave would send.
    /// Dispose stops its thread before closing the descriptors, so no later test's descriptor
    /// that reuses the number is read or written by it.
    /// </summary>
    public sealed class PtyPeer : IDisposable
    {
        /// <summary>
        /// These are libc calls for the pseudo-terminal, the stop pipe and poll. Only poll records
        /// errno, which the EINTR check needs.
        /// </summary>
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int pipe(int[] fds);
        [DllImport("libc", SetLastError = true)] private static extern int poll([In, Out] PollFd[] fds, UIntPtr count, int timeout);

        /// <summary>
        /// Matches C struct pollfd: an int descriptor, short requested events and short returned
        /// events.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        private readonly int master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
        private readonly Func<byte[], byte[]> answer;
        public readonly string Port;
        private readonly int[] stop = new int[2];
        private readonly Thread thread;
        public volatile byte[] Request;

        public PtyPeer(Func<byte[], byte[]> answer)
        {
            this.answer = answer;
            // grantpt and unlockpt must run before the slave path from ptsname can be opened.
            grantpt(master);
            unlockpt(master);
            Port = Marshal.PtrToStringAnsi(ptsname(master));
            // stop[0] is the read end and stop[1] the write end. The byte Dispose writes makes
            // poll return.
            pipe(stop);
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            var buffer = new byte[512];
            while (true)
            {
                // Wait for a request on the master or for Dispose's byte on the stop pipe.
                var fds = new[] { new PollFd { Fd = master, Events = 1 }, new PollFd { Fd = stop[0], Events = 1 } };
                // Events = 1 is POLLIN, and a timeout of -1 waits without limit.
                if (poll(fds, (UIntPtr)2, -1) < 0)
                {
                    if (Marshal.GetLastWin32Error() == 4) // EINTR
                        continue;
                    return;
                }
                // A stop signal is handled before a pending request, so after Dispose the master
                // is not read again.
                if (fds[1].Revents != 0)
                    return;
                // A result of zero or less means the master closed or failed, and the thread ends.
                int n = (int)read(master, buffer, (IntPtr)buffer.Length);
                if (n <= 0)
                    return;
                // The new array is published through the volatile field, so the test thread sees
                // the latest request.
                Request = buffer.Take(n).ToArray();
                byte[] reply = answer(Request);
                if (reply != null)
                    write(master, reply, (IntPtr)reply.Length);
            }
        }

        /// <summary>
        /// Uses the same CRC-16/Modbus as ModbusRTU.CRC16, appended low byte first, so replies pass
        /// its check unless altered afterwards.
        /// </summary>
        public static byte[] WithCrc(params byte[] body)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return body.Concat(new[] { (byte)crc, (byte)(crc >> 8) }).ToArray();
        }

        public void Dispose()
        {
            write(stop[1], new byte[1], (IntPtr)1);
            thread.Join();
            close(master);
            close(stop[0]);
            close(stop[1]);
        }
    }

    public class ModbusRTUTests
    {
        private static ModbusRTU Connect(PtyPeer peer)
        {
            var modbus = new ModbusRTU();
            Assert.True(modbus.Connect(peer.Port, 9600, Parity.None, 8, StopBits.One));
            return modbus;
        }

        [Fact]
        public void ReadSendsFunction3WithCrcLowByteFirstAndReturnsTheDataBytes()
        {
            using (var peer = new PtyPeer(r => PtyPeer.WithCrc(0x01, 0x03, 0x04, 0x02, 0x14, 0xFF, 0x9C)))
            {
                var modbus = Connect(peer);
                // The reply carries 4 data bytes for 2 registers. They come back without address,
                // function, count or CRC.
                Assert.Equal(new byte[] { 0x02, 0x14, 0xFF, 0x9C }, modbus.ReadKeepRegisters(1, 0x0000, 2));
                // The well-known frame for "slave 1, read 2 registers from 0": CRC C4 0B.
                Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x02, 0xC4, 0x0B }, peer.Request);
                modbus.DisConnect();
            }
        }

        [Theory]
        [InlineData("exception reply", "01 83 02")]
        [InlineData("another slave", "02 03 02 00 01")]
        [InlineData("byte count not the one asked for", "01 03 04 00 01")]
        [InlineData("bad CRC", "01 03 02 00 01 crc+1")]
        [InlineData("no answer", "")]
        public void ReadGivesNullForAReplyItCannotTrust(string what, string reply)
        {
            // Turns the hex string into a frame with a correct CRC, then spoils the last CRC byte
            // for crc+1. An empty string means no reply, so the read times out after 500 ms.
            byte[] Answer(byte[] request)
            {
                if (reply == "")
                    return null;
                var bytes = reply.Replace(" crc+1", "").Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();
                var frame = PtyPeer.WithCrc(bytes);
                if (reply.EndsWith("crc+1"))
                    frame[frame.Length - 1]++;
                return frame;
            }
            using (var peer = new PtyPeer(Answer))
            {
                var modbus = Connect(peer);
                // Count 1 expects 7 bytes. 01 83 fails the function check after two bytes. Slave
                // 02 fails the address check, byte count 04 fails the count check, and crc+1 fails
                // the CRC.
                Assert.True(modbus.ReadKeepRegisters(1, 0x2100, 1) == null, what);
                modbus.DisConnect();
            }
        }

        [Fact]
        public void WriteSendsFunction16AndIsTrueOnlyOnTheEcho()
        {
            bool echo = true;
            // The peer echoes the first six request bytes. With echo false, the quantity low byte
            // comes back one too high.
            using (var peer = new PtyPeer(r => PtyPeer.WithCrc(r[0], r[1], r[2], r[3], r[4], (byte)(echo ? r[5] : r[5] + 1))))
            {
                var modbus = Connect(peer);
                Assert.True(modbus.WriteKeepRegisters(1, 0x20E8, new ushort[] { 2026, 0xFFE7 }));
                // 2026 is 0x07EA, and 0xFFE7 is -25 as a 16-bit value. Byte count 4 comes before
                // the data.
                Assert.Equal(PtyPeer.WithCrc(0x01, 0x10, 0x20, 0xE8, 0x00, 0x02, 0x04, 0x07, 0xEA, 0xFF, 0xE7), peer.Request);
                echo = false;
                Assert.False(modbus.WriteKeepRegisters(1, 0x20E8, new ushort[] { 1, 2 }));
                modbus.DisConnect();
            }
        }

        [Fact]
        public void CustomCommandGoesOutAsItIs()
        {
            // The peer never replies, and SendCustomCommand reads nothing.
            using (var peer = new PtyPeer(r => null))
            {
                var modbus = Connect(peer);
                Assert.True(modbus.SendCustomCommand(Encoding.ASCII.GetBytes("0x1300 reset")));
                // Write returns before the peer has read, so the test waits for Request.
                App.WaitFor(() => peer.Request != null, "nothing sent");
                Assert.Equal("0x1300 reset", Encoding.ASCII.GetString(peer.Request));
                modbus.DisConnect();
            }
        }

        [Fact]
        public void WithoutAnOpenPortNothingThrows()
        {
            var modbus = new ModbusRTU();
            // A failed Connect leaves no port, so each call below returns its failure value
            // without throwing.
            Assert.False(modbus.Connect("/tmp/no-such-port", 9600, Parity.None, 8, StopBits.One));
            Assert.Null(modbus.ReadKeepRegisters(1, 0x2100, 1));
            Assert.False(modbus.WriteKeepRegisters(1, 0x2100, new ushort[] { 1 }));
            Assert.False(modbus.SendCustomCommand(new byte[] { 1 }));
            modbus.DisConnect();
        }
    }
}
