#!/bin/sh
# Builds the SQLite.Interop stand-in (interop.c over the system libsqlite3) into $2 and writes beside it the Mono
# config of System.Data.SQLite.dll ($1): each hashed import ("SI...") mapped to the native function it names.
set -e
dll="$1"; out="$2"; here="$(dirname "$0")"
mkdir -p "$out"
cc -shared -fPIC -O2 -o "$out/libSQLite.Interop.so" "$here/interop.c" -lsqlite3
{
  echo '<configuration>'
  echo '  <dllmap dll="SQLite.Interop.dll" target="libSQLite.Interop.so">'
  monodis --implmap "$dll" | sed -n -E 's/.*::([A-Za-z0-9_]+)\(.*\((SI[0-9a-f]+) SQLite\.Interop\.dll\)$/\2 \1/p' |
    sed -E 's/_uint/_int/; s/(sqlite3_(db_)?config)_.*/\1/; s/_filename_bytes/_filename/' | sort -u |
    while read -r hash name; do
      echo "    <dllentry dll=\"libSQLite.Interop.so\" name=\"$hash\" target=\"$name\" />"
    done
  echo '  </dllmap>'
  echo '</configuration>'
} > "$out/System.Data.SQLite.dll.config"
