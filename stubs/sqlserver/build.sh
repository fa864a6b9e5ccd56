#!/bin/sh
# Builds the SQL Server stand-in (stubs/sqlserver/bin/sqlserver.exe) with Mono's compiler.
cd "$(dirname "$0")" && mkdir -p bin && mcs -nologo -out:bin/sqlserver.exe -r:Mono.Data.Sqlite.dll -r:System.Data.dll Tds.cs Sql.cs
