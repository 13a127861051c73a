#!/usr/bin/env bash
# Builds everything, starts the backend stand-in, and runs the tests under mono against it.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build JalveTix.sln -nologo -v q
nuget_root=$(dotnet msbuild tests/JalveTix.Tests.csproj -getProperty:NuGetPackageRoot)

# The backend stand-in, on a free loopback port; it is stopped by its pid when the script exits.
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mono stubs/JalveTixServer/bin/Debug/net48/JalveTixServer.exe "$port" > tests/bin/JalveTixServer.log 2>&1 &
server_pid=$!
trap 'kill "$server_pid" 2>/dev/null || true' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
  kill -0 "$server_pid" 2>/dev/null || { cat tests/bin/JalveTixServer.log; exit 1; }
  sleep 0.2
done

# The tests' app settings point MAINURL at it, with the proxy and credential keys the library reads.
python3 - tests/bin/Debug/net48/JalveTix.Tests.dll.config "http://127.0.0.1:$port/" <<'PY'
import os, sys, xml.etree.ElementTree as ET
path, url = sys.argv[1], sys.argv[2]
root = ET.parse(path).getroot() if os.path.exists(path) else ET.Element('configuration')
settings = root.find('appSettings')
if settings is None:
    settings = ET.SubElement(root, 'appSettings')
for key, value in [('MAINURL', url), ('EnableProxy', 'false'), ('ProxyHostString', ''), ('ProxyPort', ''),
                   ('EnableCredentials', 'false'), ('UserName', ''), ('Password', '')]:
    for old in settings.findall("add[@key='%s']" % key):
        settings.remove(old)
    ET.SubElement(settings, 'add', key=key, value=value)
ET.ElementTree(root).write(path, encoding='utf-8', xml_declaration=True)
PY

set +e
mono "${nuget_root%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/JalveTix.Tests.dll -noshadow | tee /tmp/xunit-$$.log
rc=${PIPESTATUS[0]}
set -e
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } }
     END { print (t - f - e) " passed, " (f + e) " failed" }' /tmp/xunit-$$.log
rm -f /tmp/xunit-$$.log
exit $rc
