#!/usr/bin/env bash
# Builds everything and runs the tests under mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build JalveTix.sln -nologo -v q
nuget_root=$(dotnet msbuild tests/JalveTix.Tests.csproj -getProperty:NuGetPackageRoot)
set +e
mono "${nuget_root%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/JalveTix.Tests.dll -noshadow | tee /tmp/xunit-$$.log
rc=${PIPESTATUS[0]}
set -e
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } }
     END { print (t - f - e) " passed, " (f + e) " failed" }' /tmp/xunit-$$.log
rm -f /tmp/xunit-$$.log
exit $rc
