#!/usr/bin/env bash
# Installs what is missing, starts Azurite, builds and runs the tests under Mono, then stops that Azurite.
set -e
cd "$(dirname "$0")"
if ! dpkg -s mono-devel libmono-system-data-services-client4.0-cil > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libmono-system-data-services-client4.0-cil
fi
[ -x node_modules/.bin/azurite-table ] || npm ci
node_modules/.bin/azurite-table --disableTelemetry --inMemoryPersistence &
azurite=$!
trap 'kill $azurite' EXIT
for i in $(seq 50); do
    (echo > /dev/tcp/127.0.0.1/10002) 2> /dev/null && break
    sleep 0.2
done
dotnet test tests
