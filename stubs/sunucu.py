# Stand-in for the NordeLin server (sign-in, the paired phone, updates); not the real server. State in memory.
# python3 stubs/sunucu.py [port] [--surum V --exe PATH]
import json, sys, urllib.parse, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = sys.argv[1:]
def secenek(ad, varsayilan):
    return args[args.index(ad) + 1] if ad in args else varsayilan
surum, exe = secenek("--surum", "0.5.8"), secenek("--exe", None)
port = int(args[0]) if args and not args[0].startswith("--") else 8080
bekleyen, cihazlar = {}, {}  # oturum açma kodu -> alınmamış oturum; oturum -> hesap ve sıradaki parçalar
telefon = [False]

class Isleyici(BaseHTTPRequestHandler):
    def cevap(self, kod, govde=b"", tur="text/plain; charset=utf-8"):
        govde = govde.encode() if isinstance(govde, str) else govde
        self.send_response(kod)
        self.send_header("Content-Type", tur)
        self.send_header("Content-Length", str(len(govde)))
        self.end_headers()
        self.wfile.write(govde)

    def sayfa(self, metin):
        self.cevap(200, "<html><body><p>NordeLin: %s</p></body></html>" % metin, "text/html; charset=utf-8")

    def oturum(self):
        a = self.headers.get("Authorization", "")
        return a[7:] if a.startswith("Bearer ") and a[7:] in cihazlar else None

    def do_GET(self):
        yol, _, sorgu = self.path.partition("?")
        q = dict(urllib.parse.parse_qsl(sorgu))
        if yol == "/giris" and q.get("kod"):
            bekleyen[q["kod"]] = j = uuid.uuid4().hex
            cihazlar[j] = {"hesap": "Deneme Hesabı", "parcalar": []}
            self.sayfa("%s oturum açtı." % q.get("cihaz"))
        elif yol == "/api/oturum":
            j = bekleyen.pop(q.get("kod"), None)
            self.cevap(200, j) if j else self.cevap(404)
        elif yol == "/api/bekleyen":
            j = self.oturum()
            if not j:
                return self.cevap(401)
            c = cihazlar[j]
            p, c["parcalar"] = c["parcalar"], []
            self.cevap(200, json.dumps({"hesap": c["hesap"], "telefon": telefon[0], "parcalar": p}), "application/json")
        elif yol in ("/telefon", "/panel", "/destek"):
            telefon[0] = telefon[0] or yol == "/telefon"
            self.sayfa(yol[1:])
        elif yol == "/api/surum":
            self.cevap(200, surum)
        elif yol == "/indir" and exe:
            with open(exe, "rb") as f:
                self.cevap(200, f.read(), "application/octet-stream")
        else:
            self.cevap(404)

    def do_POST(self):
        govde = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.path == "/api/metin":
            if not telefon[0]:
                return self.cevap(409)
            parcalar = [{"Tus": p.get("Tus"), "Metin": p.get("Metin")} for p in json.loads(govde)]
            for c in cihazlar.values():
                c["parcalar"] += parcalar
            self.cevap(200)
        elif self.path == "/api/cikis":
            j = self.oturum()
            cihazlar.pop(j, None)
            self.cevap(200 if j else 401)
        else:
            self.cevap(404)

    def log_message(self, *a):
        pass

ThreadingHTTPServer(("localhost", port), Isleyici).serve_forever()
