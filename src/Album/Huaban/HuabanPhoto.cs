/*
 * Collects the pins of one Huaban board and adds each as a photo to the given album. It first
 * fetches the board page and gives up if that comes back empty, then asks for JSON pages of 20
 * pins. Each request uses a "since" cursor holding the id of the last pin added. A reply that is
 * an HTML script page has the board object cut out of it first. Each pin with an id, a file key
 * and a file type becomes a photo whose URL is the image host plus the key, and progress goes to
 * album.Parent.LastMessage.
 */
using System;
using System.Text;
using Obremex.CommonLib.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Obremex.CommonLib.Util;
using System.Text.RegularExpressions;
namespace Obremex.Download.Album.Huaban
{
    public class HuabanPhoto : Photo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void createPhotos(Album album, string url, int photoCount,int albumIndex)
        {
            // The same board URL serves as both the first request and the referer sent with every
            // later page request.
            string _Url = string.Format(@"http://huaban.com/boards/{0}/", album.Id);
            string _Refer = string.Format(@"http://huaban.com/boards/{0}/", album.Id);
            //获取相册页面
            string albumHtml = WebRequestHelper.getStringDataFromUrl(_Url, _Refer, album.Parent.cc, true);

            if (string.IsNullOrEmpty(albumHtml))
            {
                return;
            }

            int limit=20;
            // Pages to fetch: photoCount / 20 + 1 using integer division, so 45 gives 2 + 1 = 3
            // and 40 also gives 3, while 0 still fetches one page.
            long j = photoCount / limit + 1;

            // Paging cursor: empty for the first page, then the pin_id of the last photo added, so
            // skipped pins never move it.
            string photoId = "";

            int index = 1;
            for (long i = 0; i < j; i++)
            {
                string albumDataUrl = string.Format(@"http://huaban.com/boards/{0}/?since={1}&limit={2}", album.Id,photoId,limit);

                //construct data argument
                album.Parent.webRequest.SetHeaderValue("X-Requested-With", "XMLHttpRequest");
                // These headers and the accept type are set on the shared request object of
                // album.Parent before each page request, so it asks for JSON.
                album.Parent.webRequest.SetHeaderValue("Cache-Control", "no-cache");
                album.Parent.webRequest.Accept = @"application/json, text/javascript, */*; q=0.01";
                album.Parent.webRequest.Refer = _Refer;
                album.Parent.webRequest.SetHeaderValue("Pragma", "no-cache");

                string photoData = album.Parent.webRequest.getStringData(albumDataUrl, album.Parent.cc, Encoding.GetEncoding("utf-8"));
                if (!string.IsNullOrEmpty(photoData))
                {
                    // A reply starting with "<script>" is a page, not JSON; the board object is
                    // taken from the text after the assignment. If that is not found, the loop
                    // moves on without changing the cursor, so the next pass requests the same
                    // URL.
                    if (photoData.StartsWith("<script>"))
                    {
                        string photoAreaContent =StringHelper.getBlockContent(photoData,"app.page[\"board\"] = ");
                        if(photoAreaContent==null)
                        {
                            continue;
                        }
                        photoData = photoAreaContent;
                    }

                    if (!string.IsNullOrEmpty(photoData))
                    {

                        // JObject.Parse throws on text that is not a JSON object, and that
                        // exception is not caught in this method.
                        JObject photoObject = JObject.Parse(photoData);
                        if (photoObject != null)
                        {

                            JObject boardObject = photoObject["board"] as JObject;
                            if (boardObject != null)
                            {
                                JArray photoArray = boardObject["pins"] as JArray;
                                foreach (JObject item in photoArray)
                                {
                                    string _id = "";
                                    string _name = "";
                                    string _description = "";
                                    string _remark = "";
                                    string _fileName = "";
                                    JValue _pin_id = item["pin_id"] as JValue;
                                    if (_pin_id != null)
                                    {
                                        // Json.NET stores JSON integers as long, which is why the
                                        // value is cast to long before being turned into the id
                                        // string.
                                        _id = ((long)_pin_id.Value).ToString();

                                        JValue _raw_text = item["raw_text"] as JValue;
                                        if (_raw_text != null)
                                        {
                                            // raw_text becomes the photo name; a non-string value
                                            // gives null.
                                            _name = _raw_text.Value as string;
                                        }
                                        JValue _link = item["link"] as JValue;
                                        if (_link != null && _link.Value!=null)
                                        {
                                            // The pin's link, when present, becomes the
                                            // description.
                                            _description = _link.Value as string;
                                        }
                                        JToken _file=item["file"];
                                        if (_file != null)
                                        {
                                            JValue _file_key = _file["key"] as JValue;
                                            if (_file_key != null)
                                            {
                                                string _fileKey = _file_key.Value as string;
                                                if (!string.IsNullOrEmpty(_fileKey))
                                                {
                                                    // With no link, the source note holding the file key
                                                    // becomes the description; otherwise the note goes
                                                    // to _remark.
                                                    if (string.IsNullOrEmpty(_description))
                                                    {
                                                        _description = string.Format("采集自花瓣,ID:{0}", _fileKey);
                                                    }
                                                    else
                                                    {
                                                        _remark = string.Format("采集自花瓣,ID:{0}", _fileKey);
                                                    }
                                                    JValue _file_type = _file["file_type"] as JValue;
                                                    if (_file_type != null)
                                                    {

                                                        //gif+8bit
                                                        string _fileType = _file_type.Value as string;

                                                        if (!string.IsNullOrEmpty(_fileType))
                                                        {

                                                            // Finds the first "gif" or "+digits" in the type: a
                                                            // type containing "gif" gives "8bit.gif", and one
                                                            // containing "+24" gives "+24".
                                                            Match m = Regex.Match(_fileType, @"\+\d+|gif");
                                                            if (m.Success)
                                                            {
                                                                if(m.Value.ToLower().Contains("gif"))
                                                                {
                                                                     _fileName = @"8bit.gif";
                                                                }
                                                                else if(m.Value.ToLower().Contains("jpeg"))
                                                                {
                                                                    _fileName = @"8bit.jpg";
                                                                }
                                                                else
                                                                {
                                                                    _fileName = m.Value;
                                                                }
                                                            }
                                                            // The description was already set from the link or
                                                            // the source note, so any pin that gets here with a
                                                            // non-empty file type is added.
                                                            if (!string.IsNullOrEmpty(_description))
                                                            {
                                                                album.Parent.LastMessage = string.Format("正在获取第{0}/{1}相册,{2}第{3}/{4}张图片数据！", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, index, photoCount);
                                                                // index is the 1-based running position across all
                                                                // pages, and the image URL is the fixed host
                                                                // followed by the file key.
                                                                album.AddPhoto(Photo.createPhoto(album, _id, index, @"http://img.hb.aicdn.com/" + _fileKey, _name, "", "", null, _description));
                                                                // Advance the cursor so the next page starts after
                                                                // this pin.
                                                                photoId = _id;
                                                                index++;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
