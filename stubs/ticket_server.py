#!/usr/bin/env python3
"""Stand-in for the ticket server, which is outside this program and can't be had here.

It does the server's work on what TicketSender sends: checks the API key, that the timestamp is
recent and the nonce unused, verifies the HMAC-SHA256 signature over timestamp, separator, nonce,
separator and the body's bytes, parses the JSON body by TicketRequest's keys, decodes the base64
attachment, stores each ticket and its attachment in a folder of its own, and answers the same
ticket id to a repeated request_id. The address and both keys come from the program's settings
(src/App.config); it listens on this machine only. Standard library only.
"""
import argparse
import base64
import hashlib
import hmac
import json
import os
import re
import time
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
# The protocol shared with the program's StringTable: header names, separator and success esito.
API_KEY, TIMESTAMP, NONCE, SIGNATURE = "X-Api-Key", "X-Timestamp", "X-Nonce", "X-Signature"
SEPARATOR, SUCCESS, FAILURE = ".", "ok", "errore"
MAX_AGE_SECONDS = 300
FIELDS = ("studio", "partita_iva", "telefono", "referente", "email", "testo", "app_version", "inviato_il",
          "pc", "utente_windows", "allegato_nome", "allegato_mime", "allegato_base64", "request_id")


def answer(esito, messaggio, ticket_id=None):
    return {"esito": esito, "messaggio": messaggio, "ticket_id": ticket_id}


class TicketHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        status, reply = self.receive()
        data = json.dumps(reply).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def receive(self):
        server = self.server
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if urlsplit(self.path).path != server.path:
            return 404, answer(FAILURE, "unknown address")
        if not hmac.compare_digest(self.headers.get(API_KEY, ""), server.api_key):
            return 401, answer(FAILURE, "API key refused")
        timestamp, nonce = self.headers.get(TIMESTAMP, ""), self.headers.get(NONCE, "")
        if not timestamp.isdigit() or abs(time.time() - int(timestamp)) > MAX_AGE_SECONDS:
            return 401, answer(FAILURE, "timestamp missing or not recent")
        if not nonce or nonce in server.nonces:
            return 401, answer(FAILURE, "nonce missing or already used")
        signed = (timestamp + SEPARATOR + nonce + SEPARATOR).encode("utf-8") + body
        expected = hmac.new(server.hmac_key, signed, hashlib.sha256).hexdigest()
        if not hmac.compare_digest(self.headers.get(SIGNATURE, "").lower(), expected):
            return 401, answer(FAILURE, "signature does not match")
        server.nonces.add(nonce)

        try:
            sent = json.loads(body.decode("utf-8"))
            ticket = {key: str(sent.get(key) or "") for key in FIELDS}
            attachment = base64.b64decode(ticket.pop("allegato_base64"), validate=True)
        except (ValueError, AttributeError):
            return 400, answer(FAILURE, "body is not a ticket")
        if not re.fullmatch(r"[0-9a-fA-F-]{32,36}", ticket["request_id"]):
            return 400, answer(FAILURE, "request_id missing or malformed")

        folder = os.path.join(server.store, ticket["request_id"])
        saved = os.path.join(folder, "ticket.json")
        if os.path.exists(saved):
            with open(saved, encoding="utf-8") as f:
                return 200, answer(SUCCESS, "already received", json.load(f)["ticket_id"])
        ticket["ticket_id"] = "T%06d" % (len(os.listdir(server.store)) + 1)
        os.makedirs(folder)
        if attachment:
            ticket["allegato_file"] = os.path.basename(ticket["allegato_nome"]) or "allegato"
            with open(os.path.join(folder, ticket["allegato_file"]), "wb") as f:
                f.write(attachment)
        with open(saved, "w", encoding="utf-8") as f:
            json.dump(ticket, f, ensure_ascii=False, indent=1)
        return 200, answer(SUCCESS, "received", ticket["ticket_id"])


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the ticket server.")
    parser.add_argument("--config", default=os.path.join(HERE, "..", "src", "App.config"),
                        help="the program's settings, which give the address and the keys")
    parser.add_argument("--store", default=os.path.join(HERE, "tickets"), help="folder that keeps the tickets")
    parser.add_argument("--api-key", help="the API key to accept instead of the one in the settings")
    args = parser.parse_args()

    settings = {add.get("key"): add.get("value") for add in ET.parse(args.config).getroot().iter("add")}
    url = urlsplit(settings["TicketServerUrl"])
    server = HTTPServer(("127.0.0.1", url.port or 80), TicketHandler)
    server.path = url.path or "/"
    server.api_key = args.api_key or settings["ApiKey"]
    server.hmac_key = settings["HmacKey"].encode("utf-8")
    server.store = os.path.abspath(args.store)
    server.nonces = set()
    os.makedirs(server.store, exist_ok=True)
    print("ticket server stand-in on http://127.0.0.1:%d%s, tickets in %s" % (server.server_port, server.path, server.store),
          flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
