#!/usr/bin/env bash
# Starts the server stand-in on localhost:5080 (MIVELIA_PORT sets another port, MIVELIA_USER the
# seed user who signs in), then the app on the stand-in device (the launcher), and stops the
# server when the launcher ends. Arguments go to
# the launcher ([--data DIR] [miveliaLaunchScheme://...]); the commands it takes are in README.md.
set -u
root="$(cd "$(dirname "$0")/../.." && pwd)"
port="${MIVELIA_PORT:-5080}"
dotnet build "$root/Employment.Mobile.sln" -v:q -nologo >/dev/null || exit 1
bin="$root/stubs/Launcher/bin/Debug/net10.0"
manifest="$bin/AndroidManifest.xml"
if [ "$port" != 5080 ]; then
    manifest="$(mktemp -d)/AndroidManifest.xml"
    sed "s#http://localhost:5080/#http://localhost:$port/#" "$bin/AndroidManifest.xml" > "$manifest"
fi
dotnet "$root/stubs/Server/bin/Debug/net10.0/Employment.Mobile.Server.dll" --urls "http://localhost:$port" ${MIVELIA_USER:+--user "$MIVELIA_USER"} >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 1 100); do
    curl -sf "http://localhost:$port/api/Address?regions=true" >/dev/null && break
    sleep 0.2
done
dotnet "$bin/Employment.Mobile.Launcher.dll" --manifest "$manifest" "$@"
