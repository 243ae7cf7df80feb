/*
 * Reads libraryPath, sourcemodPath, modpath and startPage from settings.ini beside the executable,
 * builds the download grid, content and layout helpers around this form, and then points the
 * browser at the start page. From there the browser events drive the work. A loaded page whose
 * path ends in /maps goes with its address to the layout helper. A download gets a grid row, is
 * fetched into the packages folder and is unpacked when the fetch ends. IniReadValue and
 * IniWriteValue give shared settings access, and an absent file, section or key reads as an empty
 * string.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using IniParser;
using IniParser.Model;

namespace WorkshopManager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// When false, DocumentReady leaves /maps pages as loaded; the layout tests expect it false
        /// once the form is built without the workshopItem.html template.
        /// </summary>
        public bool searchLayout = true;
        public bool descLayout = true;
        public string libraryPath;
        public string sourcemodPath;
        /// <summary>
        /// Holds the latest Download event; each new download replaces it.
        /// </summary>
        public Awesomium.Windows.Forms.DownloadEventArgs downloads;

        private string settingsPath = Application.StartupPath + "\\settings.ini";
        private string modpath;
        private DownloadGrid downloadGrid;
        private ContentManage contentManage;
        private SteamLayout steamLayout;

        public Form1()
        {
            InitializeComponent();
            // Read before the helpers below are constructed with this form.
            libraryPath = IniReadValue("settings", "libraryPath", settingsPath);
            sourcemodPath = IniReadValue("settings", "sourcemodPath", settingsPath);
            modpath = IniReadValue("settings", "modpath", settingsPath);
            downloadGrid = new DownloadGrid(this);
            contentManage = new ContentManage(this);
            steamLayout = new SteamLayout(this);
            downloadGrid.LoadStatus_DownloadGrid();
            // Kept last because setting Source starts the load, so the grid and the helpers must
            // exist before DocumentReady or Download fires; an empty startPage makes the Uri
            // constructor throw.
            webControl2.Source = new Uri(IniReadValue("settings", "startPage", settingsPath));
        }

        private void webControl2_DocumentReady(object sender, EventArgs e)
        {
            // AbsolutePath leaves out the query, so /maps?vl[page]=2 matches, while /maps/ does
            // not.
            if (searchLayout && webControl2.Source.AbsolutePath.EndsWith("/maps"))
            {
                steamLayout.generateContent(webControl2.HTML, webControl2.Source.ToString());
            }
        }

        private void webControl2_Download(object sender, Awesomium.Windows.Forms.DownloadEventArgs e)
        {
            downloads = e;
            // The grid row is added before the fetch starts, so the row is already there when the
            // download ends.
            downloadGrid.NewStatus_DownloadGrid(e.FileName, modpath, e.Url);
            Directory.CreateDirectory(Application.StartupPath + "\\packages");
            WebClient client = new WebClient();
            // The handler ignores args, so unpackFile runs after any ending of the fetch, and it
            // reads modpath at that moment.
            client.DownloadFileCompleted += (s, args) => contentManage.unpackFile(e.FileName, modpath);
            client.DownloadFileAsync(new Uri(e.Url), Application.StartupPath + "\\packages\\" + e.FileName);
        }

        public string IniReadValue(string Section, string Key, string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            KeyDataCollection keys = new FileIniDataParser().ReadFile(path)[Section];
            // A missing section yields null from the indexer and a missing key yields null, and
            // both become "".
            return keys == null ? "" : keys[Key] ?? "";
        }

        public void IniWriteValue(string Section, string Key, string Value, string path)
        {
            FileIniDataParser parser = new FileIniDataParser();
            // The whole file is read and written back, so other sections and keys are kept; a
            // missing file starts from empty data.
            IniData data = File.Exists(path) ? parser.ReadFile(path) : new IniData();
            data.Sections.AddSection(Section);
            data[Section][Key] = Value;
            parser.WriteFile(path, data);
        }
    }
}
