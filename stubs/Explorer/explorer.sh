#!/bin/sh
# Stand-in for Windows Explorer (plain stand-in): the client starts "Explorer.exe" by name to open
# a folder or to select a file ("/e,/select,<file>", "<folder>"). The build puts this script into
# bin/ as Explorer.exe and explorer.exe, found there when the program runs from bin/, or on PATH. It only records
# the arguments it was started with, one line per start, in $EXPLORER_STUB_LOG (default
# explorer.log in the working folder).
printf '%s\n' "$*" >> "${EXPLORER_STUB_LOG:-explorer.log}"
