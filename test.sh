#!/usr/bin/env bash
# Builds the web service, starts it with start.sh on a loopback port and checks GetUserList through real HTTP GETs.
set -u
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/src/Samples/SimpleDemo/SimpleWeb/WebService/WebService.csproj" -nologo -v q || exit 1
export PORT=18080
"$here/start.sh" &
server=$!
trap 'kill $server 2>/dev/null; wait $server' EXIT
url="http://127.0.0.1:$PORT/PersonalServices.asmx/GetUserList"
for _ in $(seq 60)
do
    curl -sf -o /dev/null "$url?userName=x" && break
    sleep 1
done

passed=0
failed=0
get()
{
    curl -s -G -w '\n%{http_code}' --data-urlencode "userName=$1" --data-urlencode "jsoncallback=$2" "$url"
}
check()
{
    if [[ $2 == $3 ]]
    then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        printf 'FAIL: %s\n%s\n' "$1" "$2"
    fi
}

check "two names give status 1 and both records" "$(get 'demo_user,示例用户' cb)" \
    'cb({'*'"Name": "demo_user"'*'"Name": "示例用户"'*'"ResponseDetails": "查询用户信息成功！",'*'"ResponseStatus": 1'*'})'$'\n200'
check "an unknown name gives status 0" "$(get nobody cb)" \
    'cb({'*'"ResponseData": null,'*'"ResponseDetails": "没有查到该用户！",'*'"ResponseStatus": 0'*'})'$'\n200'
check "a callback that is not a JavaScript name gives 400" "$(get demo_user 'alert(1)')" $'\n400'

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
