#!/usr/bin/env python3
"""Stand-in for the lookup web service that ToxPDX reaches, which can't be had here.

Listens on 127.0.0.1 at the port given as its argument and serves the three pages that ToxPDX
builds URLs for, whatever path comes before them:
  pdxwssearch? (HCS version 2) and pdxaccess? (HCS version 1): the search that AppMethods.BuildURL
    sends; the first match is recorded as the user's pick, under the URL's pdxRefID, and the page
    lists the matches. pdxaccess? also saves the pick as an .xml document in the URL's saveLocation.
  pdxwsgetdocument?: the document of the pick recorded under pdxRefID, or an ErrorCode answer.
Its products come from products.json beside it.
"""
import json
import os
import sys
from html import escape
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape as xml_escape

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, "products.json")) as data:
    PRODUCTS = json.load(data)
FIELDS = {"Product": "tradeName", "Id": "productId", "Ingredient": "ingredient", "Code": "aapcc"}
PARTIAL = "^partial"
picks = {}


def matches(value, wanted, contains=False):
    value, wanted = value.lower(), wanted.lower()
    if wanted.endswith(PARTIAL):
        return value.startswith(wanted[:-len(PARTIAL)])
    return wanted in value if contains else value == wanted


def search(query):
    if query.get("action") == "imprintsearch":
        sides = [("imprint1", query.get("ImprintSide1")), ("imprint2", query.get("ImprintSide2"))]
        return [p for p in PRODUCTS if all(matches(p[f], w) for f, w in sides if w is not None)]
    field = FIELDS.get(query.get("SearchType"), "tradeName")
    term = query.get("SearchTerm", "")
    return [p for p in PRODUCTS if matches(p[field], term, contains=field in ("tradeName", "ingredient"))]


def document(product):
    return "<document><aapcc>{}</aapcc><productId>{}</productId><tradeName>{}</tradeName></document>".format(
        *(xml_escape(product[f]) for f in ("aapcc", "productId", "tradeName")))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        page = url.path.rstrip("/").rsplit("/", 1)[-1]
        query = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        if page in ("pdxwssearch", "pdxaccess"):
            found = search(query)
            if found:
                picks[query.get("pdxRefID", "")] = found[0]
                if page == "pdxaccess" and query.get("saveLocation"):
                    path = os.path.join(query["saveLocation"], "pdx-{}.xml".format(found[0]["productId"]))
                    with open(path, "w") as saved:
                        saved.write(document(found[0]))
            items = "".join("<li>{}</li>".format(escape(p["tradeName"])) for p in found) or "<li>No matches</li>"
            self.answer("text/html", "<html><body><ul>{}</ul></body></html>".format(items))
        elif page == "pdxwsgetdocument":
            product = picks.get(query.get("pdxRefID", ""))
            if product:
                body = document(product)
            else:
                body = "<ErrorCode>NO_DOCUMENT</ErrorCode><ErrorDesc>No product was chosen for {}</ErrorDesc>".format(
                    xml_escape(query.get("pdxRefID", "")))
            self.answer("text/xml", "<PDXGetDocumentResponse>{}</PDXGetDocumentResponse>".format(body))
        else:
            self.send_error(404)

    def answer(self, content_type, body):
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print("lookup service on port", server.server_address[1], flush=True)
    server.serve_forever()
