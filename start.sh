#!/usr/bin/env bash
# Builds the tray program, lays out its folder (default ./run) with the installed parts and the
# stand-ins of stubs/, and starts it under Mono: ./start.sh [/Support]
# Options (environment): RUN_DIR, DRIVE_ROOT (the folders the drive stand-in maps, default
# RUN_DIR/drives), CARD_FILE (the card of the card reader stand-in), OPEN_LOG (what the "open"
# stand-in records, default RUN_DIR/opened.txt), NO_CWRSYNC=1 (no cwRsync folder: robocopy
# synchronizes), NO_CARD_READER=1 (no oi folder), VPN_DIR (the VPN server's client.ovpn, default
# RUN_DIR/vpn), NO_BUILD=1.
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
run=${RUN_DIR:-$top/run}
[ -n "${NO_BUILD:-}" ] || dotnet build "$top/TrayApplication/TrayApplication.csproj" -nologo -v q
mkdir -p "$run" "$run/stubs-bin" "$run/openVPN" "$run/config"
cp -r "$top/TrayApplication/bin/Debug/net48/." "$run/"
gcc -shared -fPIC -o "$run/mpr.dll" "$top/stubs/mpr.c"
ln -sf "$(command -v openvpn)" "$run/openVPN/openvpn.exe"
vpn=${VPN_DIR:-$run/vpn}
[ ! -f "$vpn/client.ovpn" ] || cp "$vpn/client.ovpn" "$run/config/client.ovpn"
rm -rf "$run/cwRsync" "$run/oi"
if [ -z "${NO_CWRSYNC:-}" ]; then
    mkdir -p "$run/cwRsync"
    cp "$top/stubs/rsync.exe" "$run/cwRsync/rsync.exe"
    ln -sf "$(command -v plink)" "$run/cwRsync/plink.exe"
fi
if [ -z "${NO_CARD_READER:-}" ]; then
    mkdir -p "$run/oi"
    gcc -shared -fPIC -o "$run/oi/oiWrapper64.dll" "$top/stubs/oi.c"
    cp "$run/oi/oiWrapper64.dll" "$run/oi/oi64.dll"
fi
cp "$top/stubs/robocopy.exe" "$top/stubs/xdg-open" "$run/stubs-bin/"
sed "/<\/configuration>/e cat $top/stubs/dllmap.config" /etc/mono/config > "$run/mono.config"

export DRIVE_ROOT=${DRIVE_ROOT:-$run/drives} OPEN_LOG=${OPEN_LOG:-$run/opened.txt}
export PATH="$run/stubs-bin:$PATH" MONO_IOMAP=all MONO_CONFIG="$run/mono.config"
case "${LANG:-C}" in C|C.*|POSIX) export LANG=en_US.UTF-8 ;; esac
mkdir -p "$DRIVE_ROOT"
# HKEY_USERS as Windows has it: the user's own store (HKEY_CURRENT_USER) is one of its hives.
users=${MONO_REGISTRY_PATH:-/etc/mono/registry}/Users
{ mkdir -p "$users" && ln -sfn "$HOME/.mono/registry/CurrentUser" "$users/$(id -un | tr '[:upper:]' '[:lower:]')"; } 2>/dev/null || true
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:${DISPLAY_NUMBER:-77}
    Xvfb "$DISPLAY" -screen 0 1024x768x24 >/dev/null 2>&1 &
    sleep 1
fi
pgrep -x trayer >/dev/null || { trayer --edge top --align right --widthtype pixel --width 120 --height 24 >/dev/null 2>&1 & sleep 1; }
cd "$run"
exec mono TrayApplication.exe "$@"
