#!/usr/bin/env bash
# Builds the program and its tests, runs the tests under Mono and Xvfb, and prints
# the closing line "N passed, N failed". Exits non-zero when the build or a test fails.
set -u
cd "$(dirname "$0")/.."
dotnet build tests/Download.Tests.csproj -nologo -v q || exit 1
runner="$(dotnet nuget locals global-packages --list | sed "s/^global-packages: //")xunit.runner.console/2.9.3/tools/net472"
out=tests/bin/Debug/net48
cp "$runner"/* "$out"/
export MONO_IOMAP=all
xvfb-run -a mono "$out/xunit.console.exe" "$out/Download.Tests.dll" -noappdomain -parallel none -xml "$out/results.xml"
rc=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find("assembly")
    print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
except Exception:
    print("0 passed, 1 failed")
PY
exit $rc
