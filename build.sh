#!/bin/sh
# Builds both programs, the stand-ins in stubs/ and the tests into bin/, then runs the tests.
set -e
cd "$(dirname "$0")"
xbuild /nologo /v:minimal src/ProcessKiller.csproj
xbuild /nologo /v:minimal tests/Tests.csproj
gcc -shared -fPIC -o bin/libshell32.so stubs/shell32.c -l:libgdiplus.so.0
gcc -shared -fPIC -o bin/libuser32.so stubs/user32.c -l:libgdiplus.so.0
export HOME="$(mktemp -d)"
xvfb-run -a nunit-console -nologo -noresult bin/Tests.dll
