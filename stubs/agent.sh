#!/bin/sh
# Stand-in for the updater agent (laid out as KAAgent.exe): the real agent replaces the
# launcher's exe; this one only prints the arguments it was started with.
echo "updater agent stand-in started with:"; printf '  [%s]\n' "$@"
