#!/usr/bin/env python3
"""Stand-in for the outside services IxneNia calls, which cannot be had here (standard library only):
- Salesforce OAuth token:  POST /services/oauth2/token?grant_type=password&client_id=&client_secret=&username=&password=
  issues a new access token only for the client and user in the config file, and refuses others.
- SMS gateway:             GET /sms?to=&text=[&template=]  records the message in RECORDS/sms.jsonl.
- Firebase Cloud Messaging: POST /fcm/send (JSON {to, notification}) with "Authorization: key=SERVER_KEY":
  records the push in RECORDS/push.jsonl and answers per token as the push service does.
- Partner API:             GET /HerokuCommonAPI/getViewBookings?pancrd=  and  .../getViewEnquirys?pancrd=
  answers the bookings or enquiries of that PAN from the data file.
Usage: standin.py CONFIG.json DATA.json RECORDS_DIR PORT
"""
import json, os, secrets, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

config_file, data_file, records, port = sys.argv[1], sys.argv[2], sys.argv[3], int(sys.argv[4])
config = json.load(open(config_file))
os.makedirs(records, exist_ok=True)


def record(name, entry):
    with open(os.path.join(records, name + ".jsonl"), "a") as f:
        f.write(json.dumps(entry) + "\n")


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        if url.path == "/sms":
            record("sms", dict(q, time=time.time()))
            return self.answer(200, {"status": "sent", "to": q.get("to")})
        for name, kind in (("getViewBookings", "bookings"), ("getViewEnquirys", "enquiries")):
            if url.path.endswith("/" + name):
                return self.answer(200, json.load(open(data_file)).get(kind, {}).get(q.get("pancrd", ""), []))
        self.answer(404, {"error": "not found"})

    def do_POST(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if url.path == "/services/oauth2/token":
            o = config["oauth"]
            if q.get("grant_type") != "password" or any(q.get(k) != o[k] for k in ("client_id", "client_secret", "username", "password")):
                return self.answer(400, {"error": "invalid_grant", "error_description": "authentication failure"})
            token = secrets.token_hex(16)
            record("tokens", {"access_token": token, "client_id": q["client_id"]})
            return self.answer(200, {"access_token": token, "instance_url": "http://127.0.0.1:%d" % port, "token_type": "Bearer"})
        if url.path == "/fcm/send":
            if self.headers.get("Authorization") != "key=" + config["fcm_server_key"]:
                return self.answer(401, {"error": "Unauthorized"})
            msg = json.loads(body or b"{}")
            if not msg.get("to"):
                return self.answer(200, {"success": 0, "failure": 1, "results": [{"error": "MissingRegistration"}]})
            message_id = "0:%d%%%s" % (time.time() * 1000, secrets.token_hex(4))
            record("push", {"to": msg["to"], "notification": msg.get("notification"), "message_id": message_id})
            return self.answer(200, {"success": 1, "failure": 0, "results": [{"message_id": message_id}]})
        self.answer(404, {"error": "not found"})

    def log_message(self, *args):
        pass


ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
