#!/usr/bin/env python3
# Stand-in for Twinkly LED devices (non-pro, "xled" local API): one device per loopback address given on the command
# line, each answering HTTP on port 80 from its own state, printing the real-time frames it receives on UDP 7777, and
# answering the discovery broadcast on UDP 5555. Run as root (port 80), e.g.:
#   python3 twinkly_device.py --device 127.0.0.2,name=Tree,leds=250,layout=3d --device 127.0.0.3,profile=RGBW,leds=100
# (strings=N splits a device's LEDs into N strings in its led/config, as on a controller with several outputs)
import argparse
import base64
import hashlib
import json
import math
import os
import socket
import socketserver
import threading
import time
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

MODES = ("off", "color", "demo", "effect", "movie", "playlist", "rt")
TOKEN_LIFETIME = 14400
RT_TIMEOUT = 60


class BadRequest(Exception):
    def __init__(self, code):
        self.code = code


def make_layout(kind, leds):
    coordinates, turns = [], max(1, leds // 50)
    for i in range(leds):
        t = i / max(1, leds - 1)
        if kind == "linear":
            coordinates.append({"x": round(-1 + 2 * t, 4), "y": 0.5, "z": 0.0})
        elif kind == "2d":
            angle, radius = t * turns * 2 * math.pi, t
            coordinates.append({"x": round(radius * math.cos(angle), 4), "y": round(0.5 + 0.5 * radius * math.sin(angle), 4), "z": 0.0})
        else:
            angle, radius = t * turns * 2 * math.pi, 1 - t
            coordinates.append({"x": round(radius * math.cos(angle), 4), "y": round(t, 4), "z": round(radius * math.sin(angle), 4)})
    return {"source": kind, "synthesized": False, "aspectXY": 1.0, "aspectXZ": 1.0, "coordinates": coordinates}


class Device:
    def __init__(self, ip, name=None, mac=None, leds=250, profile="RGB", layout="linear", strings=1):
        octets = [int(x) for x in ip.split(".")]
        self.ip = ip
        self.mac = (mac or "98:cd:ac:%02x:%02x:%02x" % tuple(octets[1:])).lower()
        self.name = name or "Twinkly_" + self.mac.replace(":", "")[-6:].upper()
        self.profile = profile.upper()
        if self.profile not in ("RGB", "RGBW"):
            raise ValueError("profile must be RGB or RGBW")
        if layout not in ("linear", "2d", "3d"):
            raise ValueError("layout must be linear, 2d or 3d")
        self.leds = int(leds)
        count = int(strings)
        if not 1 <= count <= self.leds:
            raise ValueError("strings must be between 1 and the LED count")
        bounds = [self.leds * i // count for i in range(count + 1)]
        self.strings = [{"first_led_id": bounds[i], "length": bounds[i + 1] - bounds[i]} for i in range(count)]
        self.layout = make_layout(layout, self.leds)
        self.layout_uuid = str(uuid.uuid4()).upper()
        self.uuid = str(uuid.uuid4()).upper()
        self.started = time.time()
        self.lock = threading.Lock()
        self.secret = os.urandom(16)
        self.token = None
        self.token_bytes = None
        self.challenge_response = None
        self.verified = False
        self.token_expires = 0
        self.mode = "movie"
        self.mode_before_rt = "movie"
        self.rt_last = 0
        self.brightness = {"mode": "enabled", "value": 100}
        self.color = {"red": 0, "green": 0, "blue": 0, "white": 0}
        self.color_order = self.profile if self.profile == "RGB" else "WRGB"
        self.movie_id = 0
        self.group = {"mode": "none", "uid": "", "compat_mode": 0}
        self.timer = {"time_now": -1, "time_on": -1, "time_off": -1, "tz": ""}

    def bytes_per_led(self):
        return len(self.profile)

    def token_valid(self, token, verifying=False):
        return token is not None and token == self.token and (self.verified or verifying) and time.time() < self.token_expires

    def current_mode(self):
        if self.mode == "rt" and time.time() - self.rt_last > RT_TIMEOUT:
            self.mode = self.mode_before_rt
        return self.mode

    def set_mode(self, mode):
        if mode == "rt":
            if self.current_mode() != "rt":
                self.mode_before_rt = self.mode
            self.rt_last = time.time()
        self.mode = mode

    def sync(self):
        mode, uid = self.group["mode"], self.group["uid"]
        return {"mode": mode, "slave_id": uid if mode == "slave" else "", "master_id": uid if mode == "master" else "",
                "compat_mode": self.group["compat_mode"]}

    def set_led_count(self, strings):
        count = sum(s["length"] for s in strings)
        if count != self.leds:
            self.layout = make_layout(self.layout["source"], count)
            self.layout_uuid = str(uuid.uuid4()).upper()
        self.leds, self.strings = count, strings


def need(value, check):
    if not check(value):
        raise BadRequest(1101)
    return value


def is_int(value):
    return isinstance(value, int) and not isinstance(value, bool)


def is_number(value):
    return isinstance(value, (int, float)) and not isinstance(value, bool)


LOG_LOCK = threading.Lock()


def log(line):
    with LOG_LOCK:  # threads print at once: each line is written whole
        print(line, flush=True)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "TwinklyStandIn"

    def log_message(self, fmt, *args):
        pass

    def send(self, status, body, content_type="application/json"):
        data = (json.dumps(body, separators=(",", ":")) if isinstance(body, dict) else body).encode()
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)
        log("%s %s %s %d" % (self.server.device.ip, self.command, self.path, status))

    def body(self, raw):
        try:
            body = json.loads(raw.decode("utf-8"))
        except ValueError:
            raise BadRequest(1104)
        if not isinstance(body, dict):
            raise BadRequest(1104)
        return body

    def do_GET(self):
        self.handle_request()

    def do_POST(self):
        self.handle_request()

    def handle_request(self):
        device = self.server.device
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        route = (self.command, self.path.split("?")[0])
        if route not in ROUTES:
            self.send(404, "Resource not found.", "text/plain")
            return
        handler, open_call = ROUTES[route]
        try:
            with device.lock:
                if not open_call and not device.token_valid(self.headers.get("X-Auth-Token"), handler is verify):
                    self.send(401, "Invalid Token", "text/plain")
                    return
                result = handler(device, self.body(raw) if self.command == "POST" else None)
            result["code"] = 1000
            self.send(200, result)
        except BadRequest as error:
            self.send(400, {"code": error.code})


class DeviceServer(ThreadingHTTPServer):
    def __init__(self, device):
        self.device = device
        super().__init__((device.ip, 80), Handler)

    def server_bind(self):
        socketserver.TCPServer.server_bind(self)
        self.server_name, self.server_port = self.server_address[:2]


def login(device, body):
    try:
        challenge = base64.b64decode(need(body.get("challenge"), lambda v: isinstance(v, str) and v), validate=True)
    except ValueError:
        raise BadRequest(1101)
    device.token_bytes = os.urandom(8)
    device.token = base64.b64encode(device.token_bytes).decode()
    device.challenge_response = hashlib.sha1(challenge + device.secret + device.mac.encode()).hexdigest()
    device.verified = False
    device.token_expires = time.time() + TOKEN_LIFETIME
    return {"authentication_token": device.token, "authentication_token_expires_in": TOKEN_LIFETIME,
            "challenge-response": device.challenge_response}


def verify(device, body):
    if body.get("challenge-response") != device.challenge_response:
        raise BadRequest(1101)
    device.verified = True
    return {}


def status(device, body):
    return {}


def gestalt(device, body):
    return {"product_name": "Twinkly", "product_code": "TW%s%dSTP-B" % ("S" if device.profile == "RGB" else "W", device.leds),
            "device_name": device.name, "mac": device.mac, "uuid": device.uuid,
            "uptime": str(int((time.time() - device.started) * 1000)), "number_of_led": device.leds,
            "led_profile": device.profile, "bytes_per_led": device.bytes_per_led(), "group": dict(device.group)}


def get_config(device, body):
    return {"strings": [dict(s) for s in device.strings]}


def post_config(device, body):
    strings = need(body.get("strings"), lambda v: isinstance(v, list) and v)
    for s in strings:
        need(s, lambda v: isinstance(v, dict) and is_int(v.get("first_led_id")) and is_int(v.get("length")) and v["length"] > 0)
    device.set_led_count([{"first_led_id": s["first_led_id"], "length": s["length"]} for s in strings])
    return {}


def post_config_v2(device, body):
    order = need(body.get("color_order"), lambda v: isinstance(v, str))
    letters = "RGB" if device.profile == "RGB" else "WRGB"
    need(order, lambda v: len(v) == len(letters) and sorted(v) == sorted(letters))
    device.color_order = order
    return {}


def get_layout(device, body):
    return dict(device.layout, uuid=device.layout_uuid)


def post_layout(device, body):
    coordinates = need(body.get("coordinates"), lambda v: isinstance(v, list))
    for c in coordinates:
        need(c, lambda v: isinstance(v, dict) and all(is_number(v.get(k)) for k in ("x", "y", "z")))
    source = need(body.get("source"), lambda v: v in ("linear", "2d", "3d"))
    aspects = [need(body.get(k, 1.0), is_number) for k in ("aspectXY", "aspectXZ")]
    device.layout = {"source": source, "synthesized": bool(body.get("synthesized", False)), "aspectXY": aspects[0],
                     "aspectXZ": aspects[1], "coordinates": [{"x": c["x"], "y": c["y"], "z": c["z"]} for c in coordinates]}
    device.layout_uuid = str(uuid.uuid4()).upper()
    return {"parsed_coordinates": len(coordinates)}


def movie_config(device, body):
    return {"leds_number": device.leds, "sync": device.sync()}


def get_mode(device, body):
    mode = device.current_mode()
    return dict({"mode": mode, "shop_mode": 0}, **({"id": device.movie_id} if mode == "movie" else {}))


def post_mode(device, body):
    device.set_mode(need(body.get("mode"), lambda v: v in MODES))
    return {}


def get_brightness(device, body):
    return dict(device.brightness)


def post_brightness(device, body):
    mode = need(body.get("mode", "enabled"), lambda v: v in ("enabled", "disabled"))
    kind = need(body.get("type", "A"), lambda v: v in ("A", "R"))
    value = need(body.get("value"), is_int) + (device.brightness["value"] if kind == "R" else 0)
    device.brightness = {"mode": mode, "value": need(value, lambda v: 0 <= v <= 100)}
    return {}


def post_color(device, body):
    for key in ("red", "green", "blue", "white"):
        device.color[key] = need(body.get(key, 0), lambda v: is_int(v) and 0 <= v <= 255)
    return {}


def post_movie(device, body):
    device.movie_id = need(body.get("id"), lambda v: is_int(v) and v >= 0)
    return {}


def post_group(device, body):
    group = need(body.get("group"), lambda v: isinstance(v, dict))
    mode = need(group.get("mode"), lambda v: v in ("none", "master", "slave"))
    uid = need(group.get("uid", ""), lambda v: isinstance(v, str) and (v or mode == "none"))
    device.group = {"mode": mode, "uid": uid if mode != "none" else "", "compat_mode": need(group.get("compat_mode", 0), is_int)}
    return {}


def post_timer(device, body):
    timer = {k: need(body.get(k), is_number) for k in ("time_now", "time_on", "time_off")}
    timer["tz"] = need(body.get("tz", ""), lambda v: isinstance(v, str))
    device.timer = timer
    return {}


ROUTES = {
    ("POST", "/xled/v1/login"): (login, True),
    ("POST", "/xled/v1/verify"): (verify, False),
    ("GET", "/xled/v1/status"): (status, True),
    ("GET", "/xled/v1/gestalt"): (gestalt, True),
    ("GET", "/xled/v1/led/config"): (get_config, False),
    ("POST", "/xled/v1/led/config"): (post_config, False),
    ("POST", "/xled/v2/led/config"): (post_config_v2, False),
    ("GET", "/xled/v1/led/layout/full"): (get_layout, False),
    ("POST", "/xled/v1/led/layout/full"): (post_layout, False),
    ("GET", "/xled/v1/led/movie/config"): (movie_config, False),
    ("GET", "/xled/v1/led/mode"): (get_mode, False),
    ("POST", "/xled/v1/led/mode"): (post_mode, False),
    ("GET", "/xled/v1/led/out/brightness"): (get_brightness, False),
    ("POST", "/xled/v1/led/out/brightness"): (post_brightness, False),
    ("POST", "/xled/v1/led/color"): (post_color, False),
    ("POST", "/xled/v1/movies/current"): (post_movie, False),
    ("POST", "/xled/v1/application/group"): (post_group, False),
    ("POST", "/xled/v1/timer"): (post_timer, False),
}


def realtime_listener(device):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind((device.ip, 7777))
    while True:
        packet, source = sock.recvfrom(65535)
        version = packet[0] if packet else 0
        header = {1: 10, 2: 10, 3: 12}.get(version)
        if header is None or len(packet) < header:
            log("%s rt bad packet bytes=%d from %s:%d" % (device.ip, len(packet), source[0], source[1]))
            continue
        data = packet[header:]
        extra = {1: "leds=%d" % packet[9], 2: "", 3: "frag=%d" % packet[11]}[version]
        line = "%s rt v%d %sbytes=%d" % (device.ip, version, extra + " " if extra else "", len(data))
        with device.lock:
            token_ok = device.token_valid(device.token) and packet[1:9] == device.token_bytes
            mode = device.current_mode()
            if token_ok and mode == "rt":
                device.rt_last = time.time()
            size = device.bytes_per_led()
        if not token_ok:
            line += " rejected: bad token"
        else:
            pixels = [data[i:i + size].hex() for i in range(0, min(len(data), 4 * size), size)]
            line += " first=" + " ".join(pixels) + (" ..." if len(data) > 4 * size else "")
            if mode != "rt":
                line += " (ignored: mode %s)" % mode
        log(line + " from %s:%d" % source)


def discovery_reply(device):
    return bytes(reversed([int(x) for x in device.ip.split(".")])) + b"OK" + device.name.encode("ascii", "replace") + b"\0"


def discovery_listener(sock, devices, senders):
    while True:
        packet, source = sock.recvfrom(1024)
        if packet != b"\x01discover":
            continue
        for device in devices:
            senders[device.ip].sendto(discovery_reply(device), source)
            log("%s discovery reply to %s:%d" % (device.ip, source[0], source[1]))


def udp_socket(address):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_BROADCAST, 1)
    sock.bind(address)
    return sock


def parse_device(text):
    parts = text.split(",")
    options = {}
    for part in parts[1:]:
        key, _, value = part.partition("=")
        if key not in ("name", "mac", "leds", "profile", "layout", "strings"):
            raise argparse.ArgumentTypeError("unknown device option: " + key)
        options[key] = value
    return dict(options, ip=parts[0])


def main():
    parser = argparse.ArgumentParser(description="Stand-in for Twinkly LED devices on loopback addresses.")
    parser.add_argument("--device", action="append", type=parse_device, default=[],
                        help="IP[,name=..][,mac=..][,leds=N][,profile=RGB|RGBW][,layout=2d|3d|linear][,strings=N] (repeatable)")
    parser.add_argument("--file", help='JSON file: [{"ip": "127.0.0.2", "name": "..", "mac": "..", "leds": 250, "profile": "RGB", "layout": "2d", "strings": 2}, ...]')
    args = parser.parse_args()
    specs = list(args.device)
    if args.file:
        with open(args.file) as f:
            specs += json.load(f)
    if not specs:
        parser.error("give at least one --device or a --file")
    devices = [Device(**spec) for spec in specs]

    senders = {}
    for device in devices:
        server = DeviceServer(device)
        threading.Thread(target=server.serve_forever, daemon=True).start()
        threading.Thread(target=realtime_listener, args=(device,), daemon=True).start()
        senders[device.ip] = udp_socket((device.ip, 5555))
        threading.Thread(target=discovery_listener, args=(senders[device.ip], [device], senders), daemon=True).start()
        log("%s %s mac=%s leds=%d profile=%s layout=%s" % (device.ip, device.name, device.mac, device.leds, device.profile,
                                                           device.layout["source"]))
    threading.Thread(target=discovery_listener, args=(udp_socket(("0.0.0.0", 5555)), devices, senders), daemon=True).start()
    try:
        threading.Event().wait()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
