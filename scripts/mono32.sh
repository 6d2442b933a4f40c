#!/usr/bin/env bash
# Installs what the build and the run need (32-bit Mono beside the machine's dotnet) and runs
# a given .exe in it:  scripts/mono32.sh install | scripts/mono32.sh run PROGRAM.exe [ARGS...]
# The component keeps native pointers in 4-byte slots, so it must run as a 32-bit process.
set -euo pipefail
here=$(cd "$(dirname "$0")/.." && pwd)
D="$here/.mono32"
case "$(uname -m)" in
  x86_64) arch=i386 ;;
  aarch64) arch=armhf ;;
  *) arch=$(dpkg --print-architecture) ;;
esac
install() {
  if [ -x "$D/usr/bin/mono-sgen" ] && [ -f "$D/config" ] && command -v mono >/dev/null; then return; fi
  dpkg --add-architecture "$arch"
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel "libc6:$arch" "zlib1g:$arch" "libgssapi-krb5-2:$arch" >/dev/null
  rm -rf "$D" && mkdir -p "$D/debs"
  (cd "$D/debs" && apt-get download -qq "mono-runtime-sgen:$arch" "mono-runtime-common:$arch")
  for deb in "$D"/debs/*.deb; do dpkg -x "$deb" "$D"; done
  sed "s#\$mono_libdir#$D/usr/lib#" /etc/mono/config > "$D/config"
}
case "${1:-}" in
  install) install ;;
  run) shift; install; MONO_CONFIG="$D/config" MONO_IOMAP=all exec "$D/usr/bin/mono-sgen" "$@" ;;
  *) echo "usage: $0 install | run PROGRAM.exe [ARGS...]" >&2; exit 2 ;;
esac
