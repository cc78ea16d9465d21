#!/usr/bin/env bash
# Starts an OpenVPN server (Debian's openvpn) on 127.0.0.1 for tries: certificates are made with
# openssl, addresses come from 127.99.0.0/24, and the login is checked against VPN_USER and
# VPN_PASSWORD (default bob / secret). Writes the matching client configuration to
# $VPN_DIR/client.ovpn (default run/vpn), which start.sh puts into the program's config folder.
# Runs in the foreground until it is stopped: stubs/vpn-server.sh &
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${VPN_DIR:-$top/run/vpn}
port=${VPN_PORT:-11940}
mkdir -p "$dir"
cd "$dir"
if [ ! -f srv.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 30 -subj /CN=test-ca 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -keyout srv.key -out srv.csr -subj /CN=test-server 2>/dev/null
    openssl x509 -req -in srv.csr -CA ca.crt -CAkey ca.key -CAcreateserial -out srv.crt -days 30 2>/dev/null
fi
cat > check-login.sh <<CHECK
#!/bin/sh
# Called by the server with a file that holds the user name and the password, one a line.
{ read -r user; read -r password; } < "\$1"
[ "\$user" = '${VPN_USER:-bob}' ] && [ "\$password" = '${VPN_PASSWORD:-secret}' ]
CHECK
chmod +x check-login.sh
{
    printf 'client\ndev tun\nproto udp\nremote 127.0.0.1 %s\nnobind\nauth-user-pass\nauth-retry interact\nverb 3\n' "$port"
    printf '<ca>\n%s\n</ca>\n' "$(cat ca.crt)"
} > client.ovpn
exec openvpn --server 127.99.0.0 255.255.255.0 --topology subnet --dev tun --proto udp \
    --local 127.0.0.1 --lport "$port" --ca ca.crt --cert srv.crt --key srv.key --dh none \
    --verify-client-cert none --auth-user-pass-verify "$dir/check-login.sh" via-file \
    --script-security 2 --keepalive 2 6 --verb 3
