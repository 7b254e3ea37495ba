#!/usr/bin/env bash
# Builds the library and runs every test under Mono, with the SQL Server stand-in
# (stubs/SqlServer) in front of the machine's PostgreSQL 15. Installs what is missing.
set -u
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete || exit 1
fi
if ! command -v pg_ctlcluster >/dev/null 2>&1; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql || exit 1
fi

# PostgreSQL, and the tests' role and database.
pg_lsclusters -h 2>/dev/null | grep -q ' online' || pg_ctlcluster 15 main start || exit 1
psql_admin() { runuser -u postgres -- psql -X -q -t -v ON_ERROR_STOP=1 "$@"; }
if [ -z "$(psql_admin -c "select 1 from pg_roles where rolname = 'h_test'")" ]; then
  psql_admin -c "create role h_test login password 'h_test'" || exit 1
fi
if [ -z "$(psql_admin -c "select 1 from pg_database where datname = 'h_test'")" ]; then
  psql_admin -c "create database h_test owner h_test" || exit 1
fi

# The stand-in, in the background until the tests end.
port="${SQLSERVER_STUB_PORT:-1433}"
dotnet build stubs/SqlServer -c Release -v q -nologo || exit 1
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll --port "$port" &
stub=$!
trap 'kill $stub 2>/dev/null' EXIT
for _ in $(seq 1 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done

export H_TEST_CONNECTION="${H_TEST_CONNECTION:-Server=127.0.0.1,$port;Database=h_test;User Id=h_test;Password=h_test;}"
log=$(mktemp)
MONO_IOMAP=all dotnet test tests/H.Tests 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
# The plain closing line: "N passed, N failed".
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$log"
exit "$status"
