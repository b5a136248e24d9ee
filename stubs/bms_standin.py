#!/usr/bin/env python3
# Stand-in for the BMS (battery management system) device: a Modbus RTU slave
# on a pseudo-terminal, for trying and testing the program without hardware.
# Usage: bms_standin.py /tmp/ttyBMS [--slave 1] [--preset FILE]
import argparse, os, select, signal, sys, tty

SILENCE = 0.020  # end of frame after 20 ms without a new byte


def crc16(data):
    """CRC-16/Modbus: reflected poly 0xA001, init 0xFFFF."""
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def with_crc(body):
    c = crc16(body)
    return bytes(body) + bytes([c & 0xFF, c >> 8])


def load_preset(path, regs):
    with open(path) as f:
        for line in f:
            line = line.strip()
            if not line or line.startswith('#'):
                continue
            addr, value = line.split()[:2]
            regs[int(addr, 0)] = int(value, 0) & 0xFFFF


def handle(frame, slave, regs):
    """Reply to a CRC-checked frame (CRC still on the end), or None."""
    addr, func = frame[0], frame[1]
    if addr != slave:
        return None
    exc = lambda code: with_crc([addr, func | 0x80, code])
    word = lambda i: (frame[i] << 8) | frame[i + 1]
    if func == 0x03:
        if len(frame) != 8:
            return exc(0x03)
        start, count = word(2), word(4)
        if not 1 <= count <= 125:
            return exc(0x03)
        if start + count > 65536:
            return exc(0x02)
        data = []
        for v in regs[start:start + count]:
            data += [v >> 8, v & 0xFF]
        return with_crc([addr, 0x03, 2 * count] + data)
    if func == 0x06:
        if len(frame) != 8:
            return exc(0x03)
        regs[word(2)] = word(4)
        return bytes(frame)
    if func == 0x10:
        if len(frame) < 9:
            return exc(0x03)
        start, count, nbytes = word(2), word(4), frame[6]
        if not 1 <= count <= 123 or nbytes != 2 * count or len(frame) != 9 + nbytes:
            return exc(0x03)
        if start + count > 65536:
            return exc(0x02)
        for i in range(count):
            regs[start + i] = word(7 + 2 * i)
        return with_crc(list(frame[:6]))
    return exc(0x01)


def process(msg, slave, regs):
    """Handle one silence-delimited message; return reply bytes or None."""
    if len(msg) >= 4 and crc16(msg[:-2]) == msg[-2] | (msg[-1] << 8):
        return handle(msg, slave, regs)
    text = msg.decode('ascii', 'replace')
    if text.isprintable() and text.isascii():
        print('command: ' + text, flush=True)
    return None  # bad CRC: stay silent


def main():
    ap = argparse.ArgumentParser(description='BMS stand-in (Modbus RTU slave on a pty)')
    ap.add_argument('path', help='where to symlink the pty slave, e.g. /tmp/ttyBMS')
    ap.add_argument('--slave', type=int, default=1, help='slave address answered')
    ap.add_argument('--preset', help='file of "address value" lines')
    args = ap.parse_args()

    regs = [0] * 65536
    if args.preset:
        load_preset(args.preset, regs)

    master, slave_fd = os.openpty()
    tty.setraw(slave_fd)  # slave_fd stays open so master never sees EIO
    if os.path.islink(args.path):
        os.unlink(args.path)
    pts = os.ttyname(slave_fd)
    os.symlink(pts, args.path)

    def stop(signum, frame):
        raise SystemExit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    print('BMS stand-in on %s (slave %d)' % (args.path, args.slave), flush=True)
    try:
        buf = b''
        while True:
            ready, _, _ = select.select([master], [], [], SILENCE if buf else None)
            if ready:
                buf += os.read(master, 4096)
                continue
            reply = process(buf, args.slave, regs)  # silence: message complete
            buf = b''
            if reply:
                os.write(master, reply)
    finally:  # remove the symlink unless another stand-in has replaced it
        if os.path.islink(args.path) and os.readlink(args.path) == pts:
            os.unlink(args.path)


if __name__ == '__main__':
    main()
