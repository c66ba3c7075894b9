#!/bin/sh
# Stand-in for the simulator's launcher: point the dialog's simulator path at this folder. It takes
# the project path as the dialog passes it, backslashes included, prints each file that the project
# names with whether it exists, and exits 1 when the project or a named file is missing.
project=$(printf '%s' "$1" | tr '\\' '/')
if [ ! -f "$project" ]; then
  echo "missing project: $project"
  exit 1
fi
echo "project: $project"
status=0
files=$(grep -o 'File="[^"]*"' "$project" | sed 's/^File="//; s/"$//' | tr '\\' '/')
while IFS= read -r file; do
  [ -n "$file" ] || continue
  if [ -f "$file" ]; then
    echo "found: $file"
  else
    echo "missing: $file"
    status=1
  fi
done <<EOF
$files
EOF
exit $status
