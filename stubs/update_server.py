#!/usr/bin/env python3
# Stand-in for the update server www.taldano.example: serves the files under FOLDER by the URL's path on 127.0.0.1:PORT.
# The program reaches it as a proxy (http_proxy), so the request line carries the whole URL.
import functools, http.server, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


port, folder = int(sys.argv[1]), sys.argv[2]
http.server.ThreadingHTTPServer(('127.0.0.1', port), functools.partial(Handler, directory=folder)).serve_forever()
