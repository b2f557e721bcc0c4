#!/usr/bin/env bash
# Stand-in for a desktop: runs the command it is given under a new Xvfb display (1920x1080x24),
# with sound on ALSA's null device (stubs/asound.conf), and stops that Xvfb when the command ends.
# The display is printed on stderr, so that a screenshot can be taken while the command runs.
set -u
here=$(cd "$(dirname "$0")" && pwd)
fifo=$(mktemp -u) && mkfifo "$fifo" || exit 1
Xvfb -displayfd 3 -screen 0 1920x1080x24 -nolisten tcp 3>"$fifo" 2>/dev/null &
xvfb=$!
read -r display <"$fifo"
rm -f "$fifo"
trap 'kill $xvfb 2>/dev/null; wait $xvfb 2>/dev/null' EXIT
[ -n "$display" ] || { echo "headless: Xvfb did not start" >&2; exit 1; }
echo "headless: DISPLAY=:$display" >&2
DISPLAY=":$display" ALSA_CONFIG_PATH="$here/asound.conf" "$@"
