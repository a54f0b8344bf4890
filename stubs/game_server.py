#!/usr/bin/env python3
"""Stand-in for the game server, which is not part of this project: a plain HTTP server that
takes what excel_to_server sends (ExcelToServer.SendToServer) and answers its progress polls.

    python3 stubs/game_server.py PORT

Serves HTTP POST on 127.0.0.1:PORT. The body is split on '&' and each pair on its first '=',
as MicroDB does. UpdateTable decodes `data` (base64, UTF-8), appends the SQL to received.sql in
the folder it runs in, and starts a progress of `num` steps; each GetUpdateProgress advances it
one step. Data that is not base64 answers error=1 with the reason in errorStr.
"""
import base64
import binascii
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

progress = {"error": 0, "current": 0, "total": 0, "reason": ""}


def answer_progress():
    return "error=%d&currentStep=%d&totalStep=%d&errorStr=%s" % (
        progress["error"], progress["current"], progress["total"], progress["reason"])


class GameServer(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        fields = dict(pair.split("=", 1) for pair in body.split("&") if "=" in pair)
        command = fields.get("command", "")
        if command == "UpdateTable":
            try:
                sql = base64.b64decode(fields.get("data", ""), validate=True).decode("utf-8")
            except (binascii.Error, UnicodeDecodeError) as e:
                reason = str(e).replace("&", " ").replace("=", " ")
                progress.update(error=1, current=0, total=0, reason=reason)
                return self.answer(answer_progress())
            with open("received.sql", "a", encoding="utf-8") as f:
                f.write(sql)
            progress.update(error=0, current=0, total=int(fields.get("num", "0")), reason="")
        elif command == "GetUpdateProgress":
            progress["current"] = min(progress["current"] + 1, progress["total"])
        else:
            return self.answer("error=1&currentStep=0&totalStep=0&errorStr=unknown command " + command)
        self.answer(answer_progress())

    def answer(self, text):
        data = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), GameServer).serve_forever()
