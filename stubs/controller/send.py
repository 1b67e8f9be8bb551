#!/usr/bin/env python3
# Stand-in for a lighting controller (xLights or a lighting console) that drives Artnet2Twinkly: sends real
# Art-Net (ArtDmx, UDP 6454), DDP (UDP 4048) or E1.31/sACN (UDP 5568) packets to the program.
# Usage: send.py {artnet,ddp,e131} [--host 127.0.0.1] [--universe 1] [--universe-size 510] [--start-channel 1]
#                [--channels 510] [--color ffffff] [--pattern solid|rgb|chase] [--frames 1] [--fps 30]
# Art-Net and E1.31 fill --channels channels from --universe on, --universe-size channels per universe (the program's
# UniverseLength); DDP sends them at --start-channel, in packets of up to 1440 bytes, the last one with the push flag.
# --color is a hex colour per LED (6 digits RGB, 8 digits RGBW); patterns: solid (the colour on every LED),
# rgb (red, green, blue cycling per LED, moving one LED per frame), chase (one LED in the colour, moving per frame).
import argparse
import socket
import struct
import sys
import time
import uuid

PORTS = {"artnet": 6454, "ddp": 4048, "e131": 5568}
DDP_MAX_DATA = 1440


def frame_bytes(args, frame):
    color = bytes.fromhex(args.color)
    size = len(color)
    leds = -(-args.channels // size)
    if args.pattern == "solid":
        data = color * leds
    elif args.pattern == "rgb":
        primaries = [bytes([255 if i == k else 0 for i in range(size)]) for k in range(3)]
        data = b"".join(primaries[(i + frame) % 3] for i in range(leds))
    else:
        data = b"".join(color if i == frame % leds else bytes(size) for i in range(leds))
    return data[:args.channels]


def artnet_packets(args, data, sequence):
    for index, start in enumerate(range(0, len(data), args.universe_size)):
        chunk = data[start:start + args.universe_size]
        if len(chunk) % 2:
            chunk += b"\0"
        universe = args.universe + index
        yield (b"Art-Net\0" + struct.pack("<H", 0x5000) + struct.pack(">H", 14)
               + bytes([sequence % 255 + 1, 0, universe & 0xFF, universe >> 8 & 0x7F])
               + struct.pack(">H", len(chunk)) + chunk)


def ddp_packets(args, data, sequence):
    starts = list(range(0, len(data), DDP_MAX_DATA))
    for start in starts:
        chunk = data[start:start + DDP_MAX_DATA]
        flags = 0x40 | (0x01 if start == starts[-1] else 0)
        yield (bytes([flags, sequence % 15 + 1, 0x0B, 1]) + struct.pack(">IH", args.start_channel - 1 + start, len(chunk))
               + chunk)


def e131_packets(args, data, sequence, cid):
    for index, start in enumerate(range(0, len(data), args.universe_size)):
        chunk = data[start:start + args.universe_size]
        universe = args.universe + index
        length = 126 + len(chunk)
        root = struct.pack(">HH12sHI16s", 0x0010, 0, b"ASC-E1.17\0\0\0", 0x7000 | (length - 16), 4, cid)
        framing = struct.pack(">HI64sBHBBH", 0x7000 | (length - 38), 2, b"send.py lighting controller", 100, 0,
                              sequence % 256, 0, universe)
        dmp = struct.pack(">HBBHHHB", 0x7000 | (length - 115), 2, 0xA1, 0, 1, len(chunk) + 1, 0)
        yield root + framing + dmp + chunk


def main():
    parser = argparse.ArgumentParser(description="Stand-in lighting controller: sends Art-Net, DDP or E1.31 frames")
    parser.add_argument("protocol", choices=sorted(PORTS))
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--universe", type=int, default=1, help="first universe (Art-Net, E1.31)")
    parser.add_argument("--universe-size", type=int, default=510, help="channels per universe (Art-Net, E1.31)")
    parser.add_argument("--start-channel", type=int, default=1, help="first channel (DDP)")
    parser.add_argument("--channels", type=int, default=510)
    parser.add_argument("--color", default="ffffff", help="hex colour per LED, RGB or RGBW")
    parser.add_argument("--pattern", choices=["solid", "rgb", "chase"], default="solid")
    parser.add_argument("--frames", type=int, default=1)
    parser.add_argument("--fps", type=float, default=30)
    args = parser.parse_args()
    try:
        bytes.fromhex(args.color)
    except ValueError:
        args.color = ""
    if len(args.color) not in (6, 8) or not 1 <= args.universe_size <= 512 or args.channels < 1 or args.start_channel < 1:
        parser.error("need a 6 or 8 digit hex colour, 1..512 channels per universe, at least 1 channel, start channel >= 1")

    cid = uuid.uuid4().bytes
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    target = (args.host, PORTS[args.protocol])
    packets = 0
    next_time = time.monotonic()
    for frame in range(args.frames):
        data = frame_bytes(args, frame)
        if args.protocol == "artnet":
            batch = artnet_packets(args, data, frame)
        elif args.protocol == "ddp":
            batch = ddp_packets(args, data, frame)
        else:
            batch = e131_packets(args, data, frame, cid)
        for packet in batch:
            sock.sendto(packet, target)
            packets += 1
        next_time += 1 / args.fps
        if frame + 1 < args.frames:
            time.sleep(max(0, next_time - time.monotonic()))
    first = "start channel %d" % args.start_channel if args.protocol == "ddp" else "universe %d" % args.universe
    print("sent %d frames (%d packets) of %d channels, %s, pattern %s colour %s, to %s:%d" % (
        args.frames, packets, args.channels, first, args.pattern, args.color, target[0], target[1]), flush=True)


if __name__ == "__main__":
    sys.exit(main())
