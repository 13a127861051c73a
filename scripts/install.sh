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

# The barcode handler draws with the Code 39 font "Free 3 of 9". Libre Barcode 39 (npm package
# @fontsource/libre-barcode-39, SIL Open Font License) stands in for it. The package ships WOFF,
# which Mono's text drawing ignores, so its tables are unpacked back into a TrueType file. The
# fontconfig file that scripts/start.sh hands to the site adds that folder and the alias.
fonts="$(cd "$(dirname "$0")/.." && pwd)/.fonts"
if [ ! -f "$fonts/LibreBarcode39.ttf" ] || [ ! -f "$fonts/fonts.conf" ]; then
  mkdir -p "$fonts"
  work=$(mktemp -d)
  (cd "$work" && npm pack --silent @fontsource/libre-barcode-39@5.3.0 >/dev/null && tar xzf ./*.tgz)
  python3 - "$work/package/files/libre-barcode-39-latin-400-normal.woff" "$fonts/LibreBarcode39.ttf" <<'PY'
import struct, sys, zlib
woff = open(sys.argv[1], 'rb').read()
flavor, count = struct.unpack('>4xIxxxxH', woff[:14])
tables = [struct.unpack('>4sIIII', woff[44 + 20 * i:64 + 20 * i]) for i in range(count)]
power = 1 << (count.bit_length() - 1)
head = struct.pack('>IHHHH', flavor, count, power * 16, power.bit_length() - 1, count * 16 - power * 16)
offset, body = 12 + 16 * count, b''
for tag, start, size, original, checksum in tables:
    data = woff[start:start + size]
    data = zlib.decompress(data) if size < original else data
    head += struct.pack('>4sIII', tag, checksum, offset + len(body), original)
    body += data + b'\0' * (-len(data) % 4)
open(sys.argv[2], 'wb').write(head + body)
PY
  rm -rf "$work"
  cat > "$fonts/fonts.conf" <<CONF
<?xml version="1.0"?>
<!DOCTYPE fontconfig SYSTEM "fonts.dtd">
<fontconfig>
  <include ignore_missing="yes">/etc/fonts/fonts.conf</include>
  <dir>$fonts</dir>
  <alias binding="strong"><family>Free 3 of 9</family><prefer><family>Libre Barcode 39</family></prefer></alias>
</fontconfig>
CONF
fi
