DLL = src/bin/WebServiceDemo.dll
FASTCGI = MONO_IOMAP=all fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 /applications=/:$(CURDIR)/src
NGINX = nginx -c $(CURDIR)/nginx.conf -g 'daemon off;'

all: $(DLL)

$(DLL): src/ServiceDemo.asmx.cs
	mkdir -p src/bin
	mcs -target:library -out:$@ -r:System.Web -r:System.Web.Services -r:System.Web.Extensions $<

run: $(DLL)
	$(FASTCGI) & $(NGINX)

test: $(DLL)
	$(FASTCGI) & f=$$!; $(NGINX) & n=$$!; bash tests/test.sh; r=$$?; kill $$f $$n; exit $$r

.PHONY: all run test
