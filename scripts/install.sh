#!/usr/bin/env bash
# Installs, from Debian's packages, what the build, the tests and the site need and the machine lacks.
set -euo pipefail
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || need+=(nginx-light)
[ -d /usr/lib/mono/gac/Microsoft.Web.Infrastructure ] || need+=(libmono-microsoft-web-infrastructure1.0-cil)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
