#!/usr/bin/env bash
# Builds the game and links the device folders it reads: /Application to 002_Marine/Application and
# /Documents to a writable folder outside the repository.
#   ./run.sh test           builds and runs the tests (each run gets a fresh /Documents)
#   ./run.sh game < pad.txt  starts the game, the pad script on standard input
set -e
cd "$(dirname "$0")"
ln -sfn "$PWD/002_Marine/Application" /Application
case "$1" in
  test)
    docs=$(mktemp -d /tmp/marine-documents.XXXXXX)
    ln -sfn "$docs" /Documents
    dotnet test tests/Marine.Tests/Marine.Tests.csproj "${@:2}"
    ;;
  game)
    docs=${MARINE_DOCUMENTS:-/var/tmp/marine/Documents}
    mkdir -p "$docs"
    ln -sfn "$docs" /Documents
    # The build says nothing unless it fails.
    build=$(dotnet build 002_Marine/Marine.csproj -v q -nologo) || { echo "$build" >&2; exit 1; }
    exec dotnet 002_Marine/bin/Debug/net10.0/Marine.dll
    ;;
  *)
    echo "usage: $0 test | game < pad.txt" >&2
    exit 2
    ;;
esac
