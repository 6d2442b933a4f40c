#!/usr/bin/env bash
# Builds the example host and starts it in the 32-bit Mono.
set -euo pipefail
here=$(cd "$(dirname "$0")/.." && pwd)
"$here/scripts/mono32.sh" install
dotnet build "$here/example/Example.csproj" -c Release -nologo -v quiet
out="$here/example/bin/Release/net48"
if [ -n "${BUILD_ROOT:-}" ]; then out="$BUILD_ROOT/bin/Example/Release/net48"; fi
cd "$out" && exec "$here/scripts/mono32.sh" run Example.exe "$@"
