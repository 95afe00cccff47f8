#!/usr/bin/env bash
# Starts the server stand-in on localhost:5080, then the app on the stand-in device (the
# launcher), and stops the server when the launcher ends. Arguments go to the launcher
# ([--data DIR] [miveliaLaunchScheme://...]); type "back", "menu ID", "dialog N" or "quit".
set -u
root="$(cd "$(dirname "$0")/../.." && pwd)"
dotnet build "$root/Employment.Mobile.sln" -v:q -nologo >/dev/null || exit 1
dotnet "$root/stubs/Server/bin/Debug/net10.0/Employment.Mobile.Server.dll" --urls http://localhost:5080 >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 1 100); do
    curl -sf "http://localhost:5080/api/Address?regions=true" >/dev/null && break
    sleep 0.2
done
dotnet "$root/stubs/Launcher/bin/Debug/net10.0/Employment.Mobile.Launcher.dll" "$@"
