// g_tk of QQ album requests: hash of the uin cookie (QQGroupSite, QQGroupAlbum).
function getGTK(str) {
    var hash = 5381;
    for (var i = 0; i < str.length; i++) {
        hash += (hash << 5) + str.charCodeAt(i);
    }
    return hash & 0x7fffffff;
}
