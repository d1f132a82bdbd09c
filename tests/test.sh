#!/usr/bin/env bash
# Checks the service's three jobs through the hosted service; make test starts and stops the servers.
U=http://127.0.0.1:8080/ServiceDemo.asmx
F=src/ServiceDemo.asmx.cs
jar=$(mktemp -d)
pass=0 fail=0
for i in $(seq 60); do [ "$(curl -s -o /dev/null -w '%{http_code}' $U)" = 200 ] && break; sleep 1; done
check() { if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1: got '$2', want '$3'"; fi; }
# soap SESSION METHOD ARGS prints the SOAP 1.1 result: its text, "empty" for an empty one, nothing for none
soap() {
    curl -s -b $jar/$1 -c $jar/$1 -H 'Content-Type: text/xml; charset=utf-8' -H "SOAPAction: \"http://services.example/$2\"" \
        -d "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><$2 xmlns=\"http://services.example/\">$3</$2></soap:Body></soap:Envelope>" $U |
        sed -n "s|.*<$2Result>\(.*\)</$2Result>.*|\1|p; s|.*<$2Result />.*|empty|p"
}
hex() { od -An -v -tx1 -w$1 | tr -d ' '; }
open="<filename>ServiceDemo.asmx.cs</filename>"

soap a SetBlockSize '<size>100</size>'
check "FileIs of the service's file" "$(soap a FileIs "$open")" true
got=
for i in $(seq 100); do
    b=$(soap a GetBlock)
    [ "$b" = empty ] || [ -z "$b" ] && break
    got+=$(base64 -d <<<"$b" | hex 100)$'\n'
done
check "blocks of 100 bytes, then an empty one" "$got$b" "$(hex 100 <$F)"$'\nempty'

soap b FileIs "$open" >/dev/null
check "default block size" "$(soap b GetBlock | base64 -d | wc -c)" 1024

for f in missing ../Makefile; do
    soap c FileIs "$open" >/dev/null
    check "FileIs $f" "$(soap c FileIs "<filename>$f</filename>")" false
    check "GetBlock after FileIs $f" "$(soap c GetBlock)" ""
done
check "files left open: b's alone" "$(ls -l /proc/[0-9]*/fd 2>/dev/null | grep -c "$F\$")" 1

check "JSON call" "$(curl -s -H 'Content-Type: application/json' -d '{"filename":"ServiceDemo.asmx"}' $U/FileIs)" '{"d":true}'

rm -rf $jar
echo "$pass passed, $fail failed"
[ $fail = 0 ]
