#!/usr/bin/env bash
dotnet build -v q src/MCEdit/MCEdit.Exe || exit
export DISPLAY=:7 LANG=C.UTF-8
trap 'kill $(jobs -p)' EXIT
Xvfb :7 & sleep 2; openbox 2> /dev/null & cd src/MCEdit/MCEdit.Exe/bin/Debug/net48 && rm -rf Data/Config
pass=0 fail=0 properties=Data/Config/MCEditProperties.txt
check() { grep -Pzq "$2" $1 && ((++pass)) || { ((++fail)); echo "FAIL: $1 $2"; }; }
run() {
    timeout 60 mono MCEdit.exe > log & sleep 8
    xwininfo -tree -name MCEdit > tree; wmctrl -c MCEdit; wait $!
    check log "$1(.|\n)*关闭了应用程序"
}
printf 'one\ntwo\n' | nc -l 127.0.0.1 3000 & run '收到消息：one\n.*收到消息：two'
check tree '121x\d+\+0\+0 '; check tree '\+121\+0 '; check $properties cultureName=zh-CN
sed -i 's/^cultureName=.*/cultureName=/' $properties; run 连接服务器失败; check $properties 'cultureName=\n'
echo "$pass passed, $fail failed"; [ $fail = 0 ]
