#!/usr/bin/env bash
# Builds the component, the host stand-ins and the tests, then runs the tests in the 32-bit Mono.
# Extra arguments go to xunit's console runner (e.g. -class QueueTests).
set -euo pipefail
here=$(cd "$(dirname "$0")/.." && pwd)
"$here/scripts/mono32.sh" install
dotnet build "$here/tests/PostProcessing.Tests.csproj" -c Release -nologo -v quiet
out="$here/tests/bin/Release/net48"
if [ -n "${BUILD_ROOT:-}" ]; then out="$BUILD_ROOT/bin/PostProcessing.Tests/Release/net48"; fi
set +e
"$here/scripts/mono32.sh" run "$out/xunit.console.exe" "$out/PostProcessing.Tests.dll" -noshadow -xml "$out/results.xml" "$@"
rc=$?
set -e
python3 - "$out/results.xml" <<'PY' || true
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find('assembly')
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $rc
