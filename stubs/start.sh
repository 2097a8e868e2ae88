#!/usr/bin/env bash
# The start command for runs here: builds GoogleGMailAgent, starts the Google stand-in
# (stubs/GoogleStub) on 127.0.0.1:8642 with its data file unless it is already running, puts the
# stand-in's settings (stubs/GoogleGMailAgent.exe.config) beside the program and stubs/ on PATH
# (for notepad.exe), then runs the program from its folder, where Friends.dat lies.
# Switches are handed on:  stubs/start.sh /U:feixiang@gmail.com /P:gmail123 /GmailToFriends /AutoSync
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
out="$top/src/bin/Debug/net48"
stub="$top/stubs/GoogleStub/bin/Debug/net48"
dotnet build "$top/src" -nologo -v q -clp:NoSummary
dotnet build "$top/stubs/GoogleStub" -nologo -v q -clp:NoSummary
if ! (exec 3<>/dev/tcp/127.0.0.1/8642) 2>/dev/null; then
    nohup mono "$stub/GoogleStub.exe" http://127.0.0.1:8642/ feixiang@gmail.com gmail123 "$out/GoogleData.xml" \
        >"$out/GoogleStub.log" 2>&1 &
    for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8642) 2>/dev/null && break; sleep 0.2; done
fi
cp "$top/stubs/GoogleGMailAgent.exe.config" "$stub/GoogleStub.exe" "$out/"
cd "$out"
PATH="$top/stubs:$PATH" exec mono GoogleGMailAgent.exe "$@"
