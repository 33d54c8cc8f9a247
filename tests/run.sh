#!/bin/bash
# Runs each case in a fresh process and a fresh folder that holds a host folder (Host.exe and the
# template) and a separate subassembly folder (the DLL), since the two folders can differ.
cd "$(dirname "$0")/.."
passed=0
failed=0
proxy=d31fd117d7df400b8dfbbbd577b4198a_Proxy.dll
root=$(mktemp -d)
trap 'rm -rf "$root"' EXIT

setup()
{
    dir=$(mktemp -d -p "$root")
    mkdir "$dir/host" "$dir/sub"
    cp bin/Host.exe bin/ProxyDllTemplate.tpl "$dir/host"
    cp bin/RStO12_Tafel_2_Zeile_1_3_V2020.dll "$dir/sub"
}

run_host()
{
    mono "$dir/host/Host.exe" "$dir/sub/RStO12_Tafel_2_Zeile_1_3_V2020.dll" Subassembly.RStO12_Tafel_2_Zeile_1_3_V2020 2> "$dir/stderr"
}

# The four lines that the host's calls print, in the host's order, with the given version text.
calls()
{
    for method in GetLogicalNames GetInputParameters GetOutputParameters Draw
    do
        echo "RStO12_Tafel_2_Zeile_1_3_V2020 d31fd117d7df400b8dfbbbd577b4198a $1: $method"
    done
}

check()
{
    if [ "$2" = "$3" ]
    then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        printf 'FAIL: %s\nexpected:\n%s\ngot:\n%s\n' "$1" "$3" "$2"
    fi
}

# Whether the proxy DLL stands in the subassembly folder, and whether in the host folder.
placed()
{
    echo "$(test -f "$dir/sub/$proxy" && echo sub) $(test -f "$dir/host/$proxy" && echo host)"
}

setup
out=$(run_host)
check "first load prints the four calls" "$out" "$(calls 13.0.613.0)"
check "first load writes the proxy beside the subassembly, not the host" "$(placed)" "sub "

setup
run_host > /dev/null
sed -i 's/%Version_Proxy%/%Version_Proxy% changed/' "$dir/host/ProxyDllTemplate.tpl"
touch -d "1 hour ago" "$dir/host/ProxyDllTemplate.tpl"
check "a template older than the proxy is not compiled" "$(run_host)" "$(calls 13.0.613.0)"
touch -d "1 hour" "$dir/host/ProxyDllTemplate.tpl"
check "a template newer than the proxy is compiled" "$(run_host)" "$(calls "13.0.613.0 changed")"

setup
echo "not C#" > "$dir/host/ProxyDllTemplate.tpl"
out=$(run_host)
check "a template that does not compile fails the run" "$? $out $(placed)" "1   "
check "a compile failure is reported" "$(grep -q "Failed to compile assembly from source!" "$dir/stderr" && echo reported)" reported

setup
run_host > /dev/null
rm "$dir/host/ProxyDllTemplate.tpl"
check "an existing proxy is loaded when the host has no template" "$(run_host)" "$(calls 13.0.613.0)"

echo "$passed passed, $failed failed"
test $failed -eq 0
