// g_tk of QQ weibo album requests: hash of the p_skey cookie (QQWeiboSite.get_gtk).
function get_gtk(str) {
    var hash = 5381;
    for (var i = 0; i < str.length; i++) {
        hash += (hash << 5) + str.charCodeAt(i);
    }
    return hash & 0x7fffffff;
}
