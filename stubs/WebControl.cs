// Stand-in for the WinForms WebControl of the Awesomium library, a web renderer that is not
// rebuilt here: a control that draws nothing. Setting Source loads the address with WebClient,
// asynchronously. A page (.htm, .html or no extension) stays in Source, its text in HTML, and
// DocumentReady fires; any other address fires Download with its address and file name, and
// the page shown stays. A load that fails fires nothing.
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Awesomium.Windows.Forms
{
    public class DownloadEventArgs : EventArgs
    {
        public string Url { get; set; }
        public string FileName { get; set; }
    }

    public class WebControl : Control
    {
        private Uri source;

        public string HTML { get; private set; }

        public event EventHandler DocumentReady;

        public event EventHandler<DownloadEventArgs> Download;

        public Uri Source
        {
            get { return source; }
            set
            {
                string name = Path.GetFileName(Uri.UnescapeDataString(value.AbsolutePath));
                string extension = Path.GetExtension(name).ToLowerInvariant();
                if (extension != "" && extension != ".htm" && extension != ".html")
                {
                    if (Download != null)
                    {
                        Download(this, new DownloadEventArgs { Url = value.AbsoluteUri, FileName = name });
                    }
                    return;
                }
                source = value;
                WebClient client = new WebClient();
                client.DownloadStringCompleted += (s, e) =>
                {
                    if (e.Error == null)
                    {
                        HTML = e.Result;
                        if (DocumentReady != null)
                        {
                            DocumentReady(this, EventArgs.Empty);
                        }
                    }
                };
                client.DownloadStringAsync(value);
            }
        }
    }
}
