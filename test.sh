#!/usr/bin/env bash
# Builds the solution and runs the tests, one test class at a time, each in a test process of its own: the game keeps
# much static state (as Unity games do), and some tests run the Player inside the test process.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln || exit 1
classes=$(grep -hoE "^public (static )?class [A-Za-z0-9_]+Tests\b" tests/Game.Tests/*.cs | awk '{print $NF}' | sort -u)
failed=0
for class in $classes; do
  filter="FullyQualifiedName~$class."
  for other in $classes; do
    [[ $other != "$class" && $other == *"$class" ]] && filter="$filter&FullyQualifiedName!~$other."
  done
  echo "== $class"
  dotnet test Game.sln --no-build --filter "$filter" || failed=1
done
exit $failed
