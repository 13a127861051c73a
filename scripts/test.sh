#!/usr/bin/env bash
# Builds everything, starts the site and its backend stand-in, and runs the tests under mono.
set -euo pipefail
cd "$(dirname "$0")/.."
# The site as the start command runs it (which installs and builds first), with its backend
# stand-in; both are stopped on exit.
trap 'bash scripts/start.sh stop' EXIT
bash scripts/start.sh
nuget_root=$(dotnet msbuild tests/JalveTix.Tests.csproj -getProperty:NuGetPackageRoot)
port=$(grep -o 'key="MAINURL" value="http://127.0.0.1:[0-9]*' VALREVEX/src/VALREVEX/Web.config | grep -o '[0-9]*$')

# The tests' app settings are the site's (Web.config), with MAINURL at the backend and SITEURL at the site, and the proxy and credential keys the library reads.
python3 - tests/bin/Debug/net48/JalveTix.Tests.dll.config "http://127.0.0.1:$port/" "http://127.0.0.1:${WEB_PORT:-8080}/" VALREVEX/src/VALREVEX/Web.config <<'PY'
import os, sys, xml.etree.ElementTree as ET
path, url, site = sys.argv[1], sys.argv[2], sys.argv[3]
web = [(a.get('key'), a.get('value')) for a in ET.parse(sys.argv[4]).getroot().find('appSettings').findall('add')]
root = ET.parse(path).getroot() if os.path.exists(path) else ET.Element('configuration')
settings = root.find('appSettings')
if settings is None:
    settings = ET.SubElement(root, 'appSettings')
for key, value in web + [('MAINURL', url), ('SITEURL', site), ('EnableProxy', 'false'), ('ProxyHostString', ''), ('ProxyPort', ''),
                   ('EnableCredentials', 'false'), ('UserName', ''), ('Password', '')]:
    for old in settings.findall("add[@key='%s']" % key):
        settings.remove(old)
    ET.SubElement(settings, 'add', key=key, value=value)
ET.ElementTree(root).write(path, encoding='utf-8', xml_declaration=True)
PY

# Mono can hang for good while unloading a test app domain (its timer thread is aborted mid-sort),
# so the runner runs beside the tests, in one domain, with the tests' settings as its own.
out=tests/bin/Debug/net48
cp "${nuget_root%/}"/xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,xunit.runner.*.dll} "$out/"
cp "$out/JalveTix.Tests.dll.config" "$out/xunit.console.exe.config"
set +e
timeout 1800 mono "$out/xunit.console.exe" "$out/JalveTix.Tests.dll" -noshadow -noappdomain -parallel none | tee /tmp/xunit-$$.log
rc=${PIPESTATUS[0]}
# The same timer thread can still crash or stall Mono's shutdown after the summary is printed; a run
# that printed a summary with no failure and no error passed.
if [ "$rc" != 0 ] && grep -Eq 'Total: [1-9][0-9]*, Errors: 0, Failed: 0,' /tmp/xunit-$$.log; then rc=0; fi
set -e
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } }
     END { print (t - f - e) " passed, " (f + e) " failed" }' /tmp/xunit-$$.log
rm -f /tmp/xunit-$$.log
exit $rc
