# Builds the subassembly, the host stand-in and the host's template into bin/.
all: bin/RStO12_Tafel_2_Zeile_1_3_V2020.dll bin/Host.exe bin/ProxyDllTemplate.tpl

bin/RStO12_Tafel_2_Zeile_1_3_V2020.dll: src/*.cs
	mkdir -p bin
	mcs -target:library -r:System.Windows.Forms.dll -out:$@ src/*.cs

bin/Host.exe: stubs/Host.cs
	mkdir -p bin
	mcs -out:$@ stubs/Host.cs

bin/ProxyDllTemplate.tpl: stubs/ProxyDllTemplate.tpl
	mkdir -p bin
	cp stubs/ProxyDllTemplate.tpl $@

test: all
	bash tests/run.sh

.PHONY: all test
