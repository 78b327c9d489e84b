DLL = bin/a32a12f88cee4349bd78618ecce762bf.dll

all: $(DLL) bin/Host.exe bin/ProxyDllTemplate.tpl

$(DLL): src/*.cs
	mkdir -p bin
	mcs -target:library -r:System.Windows.Forms.dll -out:$@ src/*.cs

bin/Host.exe: stubs/Host.cs
	mkdir -p bin
	mcs -out:$@ stubs/Host.cs

bin/ProxyDllTemplate.tpl: stubs/ProxyDllTemplate.tpl
	mkdir -p bin
	cp $< $@

test: all
	bash tests/run.sh

.PHONY: all test
