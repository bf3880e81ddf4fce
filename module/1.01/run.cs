// Script of the built-in custom template (Number 1.01): every picture that the page shows with an
// absolute address, each used as thumbnail, preview and full size; there is no next page.
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Run
{
    public static List<List<string>> getPhotoList(string html, int count)
    {
        List<List<string>> photos = new List<List<string>>();
        foreach (Match m in Regex.Matches(html, "<img[^>]+?src\\s*=\\s*[\"']?(https?://[^\"'\\s>]+)", RegexOptions.IgnoreCase))
        {
            string url = m.Groups[1].Value;
            photos.Add(new List<string> { url, url, url });
        }
        return photos;
    }

    public static string getNextUrl(string html)
    {
        return "";
    }
}
