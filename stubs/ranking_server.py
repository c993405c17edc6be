#!/usr/bin/env python3
# Stand-in for the game's ranking server (host ranking.example): keeps the scores it is sent in
# memory and answers the two ranking lists. Listens on 127.0.0.1 only, at the port given; the game
# reaches it as its http_proxy, so a request line may hold the whole address.
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

scores = {}  # id -> (name, score)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        page = url.path.rsplit("/", 1)[-1]
        best = sorted(scores.items(), key=lambda item: -item[1][1])
        if page == "save":
            query = parse_qs(url.query)
            scores[query["uuid"][0]] = (query.get("name", [""])[0], int(query["score"][0]))
            body = "ok"
        elif page == "ranking2":
            body = "".join(uuid + "_" for uuid, _ in best)
        elif page == "ranking":
            body = "".join("%s,%d_" % entry for _, entry in best[:100])
        else:
            self.send_error(404)
            return
        data = body.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
