export LD_LIBRARY_PATH := $(CURDIR)/stubs

stubs/BiosCliAdaptor.dll: stubs/BiosCliAdaptor.c
	gcc -shared -fPIC -o $@ $<

test: stubs/BiosCliAdaptor.dll
	dotnet test tests

example: stubs/BiosCliAdaptor.dll
	dotnet run example/Example.cs

.PHONY: test example
