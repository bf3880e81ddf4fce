/*
 * Runs a small HTTP server for the tests. Page and Picture store a body under a path and return
 * its full address, and a background thread answers every request from that table. Each requested
 * path is added to Requests under its lock, so tests can check what the code under test fetched.
 * Dispose stops the listener.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Obremex.Download.Tests
{
    /// <summary>
    /// Serves fixed pages and small JPEG pictures on 127.0.0.1 for the tests; records each path asked for.
    /// </summary>
    public sealed class LocalSite : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        public readonly string Root;

        public LocalSite()
        {
            // A random port from 20000 to 59999; if it is taken, Start throws.
            int port = new Random().Next(20000, 60000);
            Root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            // A background thread, so it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Page(string path, string html)
        {
            files[path] = Encoding.UTF8.GetBytes(html);
            return Root + path;
        }

        public string Picture(string path)
        {
            // A blank 8x6 bitmap saved as JPEG gives a real, decodable picture body.
            using (var bitmap = new Bitmap(8, 6))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                files[path] = stream.ToArray();
            }
            return Root + path;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener has stopped, and that ends the thread.
                try { context = listener.GetContext(); } catch { return; }
                // The leading slash is dropped so keys match those given to Page and Picture, e.g.
                // /pics/a.jpg becomes pics/a.jpg; a query string stays part of the key.
                string path = context.Request.Url.PathAndQuery.TrimStart('/');
                lock (Requests) Requests.Add(path);
                byte[] body;
                // Unknown paths get 404 with an empty body.
                context.Response.StatusCode = files.TryGetValue(path, out body) ? 200 : 404;
                if (body != null)
                {
                    // The content type depends only on the .jpg suffix; anything else is sent as
                    // UTF-8 HTML.
                    context.Response.ContentType = path.EndsWith(".jpg") ? "image/jpeg" : "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
