#!/usr/bin/env bash
# Stand-in for a desktop: runs the command it is given under a new Xvfb display (1920x1080x24) with a
# small window manager (which gives the game's full-screen window the whole screen), with sound on
# ALSA's null device (stubs/asound.conf), and stops both when the command ends.
# The display is printed on stderr, so that a screenshot can be taken while the command runs.
set -u
here=$(cd "$(dirname "$0")" && pwd)
fifo=$(mktemp -u) && mkfifo "$fifo" || exit 1
Xvfb -displayfd 3 -screen 0 1920x1080x24 -nolisten tcp 3>"$fifo" 2>/dev/null &
xvfb=$!
read -r display <"$fifo"
rm -f "$fifo"
[ -n "$display" ] || { echo "headless: Xvfb did not start" >&2; kill $xvfb; exit 1; }
DISPLAY=":$display" matchbox-window-manager -use_titlebar no >/dev/null 2>&1 &
wm=$!
# Xvfb has been seen to outlive its TERM: a second later it gets a KILL.
trap 'kill $wm $xvfb 2>/dev/null; for i in 1 2 3 4 5; do kill -0 $xvfb 2>/dev/null && sleep 0.2; done; kill -9 $xvfb 2>/dev/null; wait $xvfb 2>/dev/null' EXIT
echo "headless: DISPLAY=:$display" >&2
DISPLAY=":$display" ALSA_CONFIG_PATH="$here/asound.conf" "$@"
