#!/bin/sh
# Stand-in for the game executable (laid out as KeroroFighter.exe): the real game asks the
# launcher window for the token; this one only prints the arguments it was started with.
echo "game stand-in started with:"; printf '  [%s]\n' "$@"
