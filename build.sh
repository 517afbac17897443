#!/usr/bin/env bash
# ./build.sh          builds the solution into bin/
# ./build.sh test     builds, then runs the tests under Mono (inside xvfb-run) and ends with "N passed, N failed"
# ./build.sh errors [--part FOLDER] [--ns PREFIX] [--all]
#                     builds the Pending files too (-p:IncludeAll=true) and prints the gap list
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

build() {
    dotnet build Caltavex.sln -v q -clp:NoSummary -nologo
}

case "${1:-}" in
    test)
        build
        runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
        set +e
        xvfb-run -a mono "$runner" bin/Caltavex.Tests.dll -noshadow -parallel none 2>&1 | tee bin/test.log
        rc=${PIPESTATUS[0]}
        set -e
        python3 - bin/test.log <<'PY'
import re, sys
total = failed = skipped = 0
for m in re.finditer(r'Total: (\d+), Errors: (\d+), Failed: (\d+), Skipped: (\d+)', open(sys.argv[1]).read()):
    total, failed, skipped = int(m.group(1)), int(m.group(2)) + int(m.group(3)), int(m.group(4))
print("%d passed, %d failed" % (total - failed - skipped, failed))
PY
        exit $rc
        ;;
    errors)
        shift
        # Dependencies come from the normal build, so each project lists its own gaps even where
        # a project it uses doesn't compile in full yet.
        build > /dev/null
        dotnet build Caltavex.sln -nologo -p:IncludeAll=true -p:BuildProjectReferences=false 2>&1 \
            | sed "s#$PWD/##g" | python3 ../shared/gaps.py "$@"
        ;;
    "")
        build
        ;;
    *)
        echo "usage: ./build.sh [test | errors [--part FOLDER] [--ns PREFIX] [--all]]" >&2
        exit 2
        ;;
esac
