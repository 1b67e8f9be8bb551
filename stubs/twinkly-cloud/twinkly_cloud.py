#!/usr/bin/env python3
# Stand-in for Twinkly's cloud web API (https://api.twinkly.com/v2/, a sign-in service these machines cannot reach),
# serving at http://127.0.0.1:PORT/v2/ the calls of src/Cloud/TwinklyWebApi.cs and TwinklyObject.cs: the sign-in page
# (redirects to redirect_uri + "/?code=..."), auth/token (authorization_code, refresh_token), auth/logout,
# owned-products and PUT owned-products/{id}. The user is taken as signed in; codes and tokens live in memory.
# Usage: twinkly_cloud.py [--port 8780] [--token-lifetime SECONDS] [installations.json]
# installations.json: [{"name": "Porch", "installation": "Home", "devices": [{"name": "Twinkly_A1",
#   "mac": "02:00:00:00:00:02", "ip": "127.0.0.2", "ledCount": 100, "profile": "RGB", "part": 0,
#   "product_code": "TWS100STP" (optional), "product_name": "Strings" (optional)}, ...],
#   "layout": {"source": "3d", "aspectXY": 1, "aspectXZ": 1, "coords": [[x, y, z], ...]} (optional)}, ...]
# Missing coords are generated from the LED count (a serpentine grid in x -1..1, y 0..1).
import argparse
import base64
import json
import math
import secrets
import struct
import sys
import threading
import time
import uuid
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

PREFIX = "/v2/"
CODE_LIFETIME = 600


def compress_coords(coords):
    raw = b"".join(struct.pack("<fff", float(x), float(y), float(z)) for x, y, z in coords)
    deflate = zlib.compressobj(9, zlib.DEFLATED, -15)
    return base64.b64encode(deflate.compress(raw) + deflate.flush()).decode("ascii")


def count_coords(coords):
    try:
        return len(zlib.decompress(base64.b64decode(coords), -15)) // 12
    except Exception:
        return -1


def grid_coords(count):
    columns = max(1, math.ceil(math.sqrt(count)))
    rows = max(1, math.ceil(count / columns))
    coords = []
    for i in range(count):
        row, column = divmod(i, columns)
        if row % 2 == 1:
            column = columns - 1 - column
        x = -1 + 2 * column / (columns - 1) if columns > 1 else 0
        y = 1 - row / (rows - 1) if rows > 1 else 0.5
        coords.append((x, y, 0))
    return coords, columns / rows


def load_products(path):
    if not path:
        return []
    with open(path, encoding="utf-8") as f:
        entries = json.load(f)
    installations, products = {}, []
    for entry in entries:
        devices = []
        for d in sorted(entry.get("devices", []), key=lambda d: d.get("part", 0)):
            count, profile = int(d["ledCount"]), d.get("profile", "RGB")
            devices.append({"part": int(d.get("part", len(devices))), "device": {
                "name": d["name"], "mac": d.get("mac"), "ip": d.get("ip"), "ledCount": count, "ledProfile": profile,
                "product_name": d.get("product_name", "Strings"),
                "product_code": d.get("product_code", "TWS%dSTP" % count)}})
        total = sum(d["device"]["ledCount"] for d in devices)
        layout = dict(entry.get("layout") or {})
        if layout.get("coords"):
            coords, aspect = layout["coords"], 1.0
            source = "3d" if any(c[2] for c in coords) else "2d"
        else:
            (coords, aspect), source = grid_coords(total), "2d"
        installation = None
        if entry.get("installation"):
            name = entry["installation"]
            installation = {"id": installations.setdefault(name, len(installations) + 1), "name": name}
        products.append({
            "id": entry.get("id") or str(uuid.uuid5(uuid.NAMESPACE_URL, "twinkly-cloud/" + entry["name"])),
            "name": entry["name"], "ledCount": total,
            "ledProfile": devices[0]["device"]["ledProfile"] if devices else "RGB",
            "installation": installation,
            "layout": {"aspectXY": layout.get("aspectXY", aspect), "aspectXZ": layout.get("aspectXZ", 1.0),
                       "source": layout.get("source", source), "coords": compress_coords(coords)},
            "devices": devices})
    return products


class Cloud:
    def __init__(self, products, token_lifetime):
        self.lock = threading.Lock()
        self.products = products
        self.token_lifetime = token_lifetime
        self.codes = {}
        self.access = {}
        self.refresh = {}

    def issue_code(self, redirect_uri):
        code = secrets.token_hex(16)
        self.codes[code] = (redirect_uri, time.time() + CODE_LIFETIME)
        return code

    def issue_access(self, refresh_token):
        old = self.refresh.get(refresh_token)
        self.access.pop(old, None)
        token = secrets.token_hex(24)
        expires = time.time() + self.token_lifetime if self.token_lifetime > 0 else None
        self.access[token] = (refresh_token, expires)
        self.refresh[refresh_token] = token
        return token

    def token_reply(self, refresh_token):
        reply = {"access_token": self.issue_access(refresh_token), "refresh_token": refresh_token,
                 "token_type": "Bearer"}
        if self.token_lifetime > 0:
            reply["expires_in"] = self.token_lifetime
        return reply

    def check(self, authorization):
        if not authorization or not authorization.startswith("Bearer "):
            return None
        token = authorization[len("Bearer "):].strip()
        entry = self.access.get(token)
        if entry is None:
            return None
        if entry[1] is not None and entry[1] < time.time():
            del self.access[token]
            return None
        return token


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    cloud = None

    def log_message(self, format, *args):
        pass

    def say(self, text):
        print("cloud: " + text, flush=True)

    def reply(self, status, body=None, headers=None):
        data = b"" if body is None else json.dumps(body).encode("utf-8")
        self.send_response(status)
        for name, value in (headers or {}).items():
            self.send_header(name, value)
        if body is not None:
            self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def route(self):
        path = urlsplit(self.path).path
        return path[len(PREFIX):] if path.startswith(PREFIX) else None

    def do_GET(self):
        route, cloud = self.route(), self.cloud
        with cloud.lock:
            if route == "auth/login":
                query = parse_qs(urlsplit(self.path).query)
                redirect_uri = query.get("redirect_uri", [""])[0]
                if query.get("response_type", [""])[0] != "code" or not query.get("client_id") or not redirect_uri:
                    return self.reply(400, {"error": "invalid_request"})
                code = cloud.issue_code(redirect_uri)
                self.say("sign-in page: code %s issued, redirecting to %s" % (code, redirect_uri))
                return self.reply(302, None, {"Location": redirect_uri.rstrip("/") + "/?code=" + code})
            if route == "owned-products":
                if cloud.check(self.headers.get("Authorization")) is None:
                    return self.reply(401, {"error": "invalid_token"})
                self.say("owned-products: %d products" % len(cloud.products))
                return self.reply(200, {"objects": cloud.products})
        self.reply(404, {"error": "not_found"})

    def do_POST(self):
        route, cloud, body = self.route(), self.cloud, self.body()
        with cloud.lock:
            if route == "auth/token":
                form = {k: v[0] for k, v in parse_qs(body.decode("utf-8")).items()}
                grant = form.get("grant_type")
                if grant == "authorization_code":
                    entry = cloud.codes.pop(form.get("code", ""), None)
                    if entry is None or entry[1] < time.time():
                        return self.reply(400, {"error": "invalid_grant"})
                    self.say("token: code exchanged for a new access token")
                    return self.reply(200, cloud.token_reply(secrets.token_hex(24)))
                if grant == "refresh_token":
                    refresh_token = form.get("refresh_token", "")
                    if refresh_token not in cloud.refresh:
                        return self.reply(400, {"error": "invalid_grant"})
                    self.say("token: refreshed, previous access token revoked")
                    return self.reply(200, cloud.token_reply(refresh_token))
                return self.reply(400, {"error": "unsupported_grant_type"})
            if route == "auth/logout":
                token = cloud.check(self.headers.get("Authorization"))
                if token is None:
                    return self.reply(401, {"error": "invalid_token"})
                refresh_token = cloud.access.pop(token)[0]
                cloud.refresh.pop(refresh_token, None)
                self.say("logout: tokens revoked")
                return self.reply(200, {})
        self.reply(404, {"error": "not_found"})

    def do_PUT(self):
        route, cloud, body = self.route(), self.cloud, self.body()
        with cloud.lock:
            if route is not None and route.startswith("owned-products/"):
                if cloud.check(self.headers.get("Authorization")) is None:
                    return self.reply(401, {"error": "invalid_token"})
                product_id = unquote(route[len("owned-products/"):])
                index = next((i for i, p in enumerate(cloud.products) if p["id"] == product_id), None)
                if index is None:
                    return self.reply(404, {"error": "not_found"})
                try:
                    product = json.loads(body.decode("utf-8"))
                except ValueError:
                    product = None
                if not isinstance(product, dict):
                    return self.reply(400, {"error": "invalid_request"})
                product["id"] = product_id
                cloud.products[index] = product
                layout = product.get("layout") or {}
                print("upload: %s \"%s\" ledCount=%s devices=%s layout source=%s coords=%d" % (
                    product_id, product.get("name"), product.get("ledCount"),
                    ",".join("%s:%s" % (d["device"].get("name"), d["device"].get("ledCount"))
                             for d in product.get("devices") or [] if d.get("device")),
                    layout.get("source"), count_coords(layout.get("coords") or "")), flush=True)
                return self.reply(200, product)
        self.reply(404, {"error": "not_found"})


def main():
    parser = argparse.ArgumentParser(description="Stand-in for Twinkly's cloud web API")
    parser.add_argument("installations", nargs="?", help="JSON file of owned products")
    parser.add_argument("--port", type=int, default=8780)
    parser.add_argument("--token-lifetime", type=int, default=0, help="access token lifetime in seconds, 0: none")
    args = parser.parse_args()
    Handler.cloud = Cloud(load_products(args.installations), args.token_lifetime)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("Twinkly cloud stand-in on http://127.0.0.1:%d%s (%d products)" % (
        args.port, PREFIX, len(Handler.cloud.products)), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    sys.exit(main())
