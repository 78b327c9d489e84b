#!/usr/bin/env bash
# Lays out a host folder and a subassembly folder, as Civil 3D's program and catalog folders are, and runs the subassembly.
cd "$(dirname "$0")/.."
t=$(mktemp -d)
trap 'rm -rf "$t"' EXIT
mkdir "$t/host" "$t/sub"
cp bin/Host.exe "$t/host"
cp bin/a32a12f88cee4349bd78618ecce762bf.dll "$t/sub"
tpl=$t/host/ProxyDllTemplate.tpl
proxy=$t/sub/a32a12f88cee4349bd78618ecce762bf_Proxy.dll
pass=0
fail=0

run()
{
	mono "$t/host/Host.exe" "$t/sub/a32a12f88cee4349bd78618ecce762bf.dll" "$@"
}

line()
{
	echo "Via_ferrocarril_Simple 13.5.131.0: $1 a32a12f88cee4349bd78618ecce762bf.xaml"
}

first_load()
{
	cp stubs/ProxyDllTemplate.tpl "$tpl"
	[ ! -e "$proxy" ] || return 1
	out=$(run GetLogicalNames GetInputParameters GetOutputParameters Draw) || return 1
	[ -f "$proxy" ] && [ "$out" = "$(line GetLogicalNames; line GetInputParameters; line GetOutputParameters; line Draw)" ]
}

rebuild_rule()
{
	sed 's/%Version_Proxy%: /&new /' stubs/ProxyDllTemplate.tpl > "$tpl"
	touch -d '1 hour ago' "$proxy"
	[ "$(run Draw)" = "$(line 'new Draw')" ] || return 1
	sed 's/%Version_Proxy%: /&old /' stubs/ProxyDllTemplate.tpl > "$tpl"
	touch -d '1 hour ago' "$tpl"
	[ "$(run Draw)" = "$(line 'new Draw')" ]
}

broken_template()
{
	rm -f "$proxy"
	echo 'class Broken { int x = undefined_name; }' > "$tpl"
	err=$(run Draw 2>&1) && return 1
	grep -q 'Failed to compile assembly from source!' <<< "$err" && grep -q 'error CS0103.*undefined_name' <<< "$err"
}

for test in first_load rebuild_rule broken_template
do
	if $test
	then
		pass=$((pass + 1))
	else
		fail=$((fail + 1))
		echo "FAIL: $test"
	fi
done
echo "$pass passed, $fail failed"
[ $fail = 0 ]
