/*
 * Extracts a downloaded archive from the packages folder with 7z.exe on a background thread, then
 * walks the extracted tree and copies recognised game content into the library or sourcemod
 * folders. unpackFile starts the thread; when extraction ends it reports the result to the
 * download grid through Form1.Invoke, and on success passes the folder to findContent. findContent
 * recurses through subfolders and calls copyContent for each match. Status updates are keyed by
 * f.downloads.Url, so they land on the grid row whose URL matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace WorkshopManager
{
    class ContentManage
    {
        Form1 f;
        DownloadGrid d;
        /// <summary>
        /// A file with one of these extensions causes its whole folder to be copied into the mod's
        /// maps folder.
        /// </summary>
        string[] extensions = new string[] { ".bsp", ".map" };
        /// <summary>
        /// Folders with these names are merged into the same-named folder under the mod path; any
        /// other folder is searched recursively instead.
        /// </summary>
        string[] folders = new string[] { "gfx", "maps", "materials", "models", "sound", "scenes", "save", "scripts", "resource" };

        public ContentManage(Form1 f1)
        {
            f = f1;
            d = new DownloadGrid(f1);
        }

        /// <summary>
        /// Matches the (status, url) signature of UpdateStatus_DownloadGrid so the call can be
        /// marshalled onto the UI thread with Invoke or BeginInvoke.
        /// </summary>
        public delegate void Switcher(string s, string s2);

        /// <summary>
        /// Returns true as soon as either listing call succeeds, so an existing but empty folder
        /// also counts; it returns false only when both calls throw, for example when the path does
        /// not exist.
        /// </summary>
        private bool IsNotEmpty(string s)
        {
            try
            {
                Directory.GetDirectories(s);
                return true;
            }
            catch (Exception) { }
            try
            {
                Directory.GetFiles(s);
                return true;
            }
            catch (Exception) { }
            return false;
        }


        public void unpackFile(string filename, string modpath)
        {
            Process prc = null;
            Thread t = new Thread(() =>
            {
                try
                {
                    prc = new System.Diagnostics.Process();
                    prc.StartInfo.FileName = Application.StartupPath + "\\7z.exe";
                    // x extracts with full paths, -o sets the output to packages\ plus the name up
                    // to its first dot, -r recurses and -aoa overwrites without prompting; for
                    // "mod.v2.zip" the output folder is packages\mod.
                    prc.StartInfo.Arguments = " x \"packages\\" + filename + "\" \"-o" + Application.StartupPath + "\\packages\\" + filename.Remove(filename.IndexOf(".")) + "\" * -r -aoa";
                    prc.Start();
                    prc.WaitForExit();
                }
                finally
                {
                    // The finally block runs even if 7z.exe cannot be started, so the grid still
                    // gets a status either way.
                    if (prc != null)
                    {
                        prc.Close();
                    }
                    // Success is judged by whether the output folder can be listed, not by the 7z
                    // exit code.
                    string unpackedPath = Application.StartupPath + "\\packages\\" + filename.Remove(filename.IndexOf("."));
                    if (IsNotEmpty(unpackedPath) && Directory.Exists(unpackedPath))
                    {
                        // Invoke needs a window handle to marshal to, so one is forced here if the
                        // form has none yet.
                        if (!f.IsHandleCreated)
                        { f.CreateControl(); }
                        // Invoke blocks this worker thread until the grid row and the INI entry
                        // are updated on the UI thread.
                        f.Invoke(new Switcher(this.d.UpdateStatus_DownloadGrid), new object[] { "Download complete", f.downloads.Url });

                        findContent(unpackedPath, filename, modpath);
                    }
                    else
                    {
                        f.notifyIcon1.BalloonTipText = "Failed to extract the file.";
                        f.notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                        f.notifyIcon1.BalloonTipTitle = f.downloads.FileName;
                        f.notifyIcon1.ShowBalloonTip(500);
                        f.Invoke(new Switcher(this.d.UpdateStatus_DownloadGrid), new object[] { "Failed to unpack", f.downloads.Url });
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Runs on the worker thread. An empty modpath copies nothing and flags the row for manual
        /// install. Otherwise it scans the files at this level first, then the subfolders, in two
        /// separate try blocks.
        /// </summary>
        private void findContent(string directory, string filename, string modpath)
        {
            if (modpath.Length == 0)
            {
                f.notifyIcon1.BalloonTipText = "Modpath for this game not registered. Please install the file in manual mode.";
                f.notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                f.notifyIcon1.BalloonTipTitle = filename;
                f.notifyIcon1.ShowBalloonTip(5000);
                f.Invoke(new Switcher(this.d.UpdateStatus_DownloadGrid), new object[] { "Requires user intervention", f.downloads.Url });
            }
            else
            {
                try
                {
                    string[] files = Directory.GetFiles(directory);
                    foreach (string file in files)
                    {
                        // gameinfo.txt marks a standalone mod, so the whole folder is copied under
                        // sourcemodPath with its own name and the file scan stops; subfolders are
                        // still visited below.
                        if (Path.GetFileName(file) == "gameinfo.txt")
                        {
                            copyContent(directory, f.sourcemodPath + "\\" + Path.GetFileName(directory));
                            break;
                        }
                        // Each matching file copies the whole current folder into the mod's maps
                        // folder, so a folder with three .bsp files is copied three times.
                        foreach (string extension in extensions)
                        {
                            if (extension == Path.GetExtension(file))
                            {
                                copyContent(directory, f.libraryPath + "\\" + modpath + "\\maps");
                            }
                        }
                    }
                }
                catch (Exception) { f.BeginInvoke(new Switcher(this.d.UpdateStatus_DownloadGrid), new object[] { "Failed to install", f.downloads.Url }); }

                // This separate try block means subfolders are processed even if the file scan
                // above threw.
                try
                {
                    string[] dirs = Directory.GetDirectories(directory);
                    foreach (string dir in dirs)
                    {
                        string dirname = Path.GetFileName(dir);
                        // For example, "sound" is merged into the mod's sound folder, while a
                        // wrapper folder such as the archive's top-level folder is searched with
                        // the same rules.
                        if (Array.IndexOf(folders, dirname) >= 0)
                        {
                            copyContent(dir, f.libraryPath + "\\" + modpath + "\\" + dirname);
                        }
                        else
                        {
                            findContent(dir, filename, modpath);
                        }
                    }
                }
                catch (Exception) { f.BeginInvoke(new Switcher(this.d.UpdateStatus_DownloadGrid), new object[] { "Failed to install", f.downloads.Url }); }
            }
        }

        /// <summary>
        /// Recursively merges fromDir into toDir: it recreates each subfolder first, then copies
        /// files at this level. toDir itself is created only before its first file, although
        /// creating a subfolder also creates missing parents.
        /// </summary>
        private void copyContent(string fromDir, string toDir)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(fromDir);
            foreach (DirectoryInfo dir in dirInfo.GetDirectories())
            {
                if (!Directory.Exists(toDir + "\\" + dir.Name))
                {
                    Directory.CreateDirectory(toDir + "\\" + dir.Name);
                }
                copyContent(dir.FullName, toDir + "\\" + dir.Name);
            }
            foreach (string file in Directory.GetFiles(fromDir))
            {
                if (!Directory.Exists(toDir))
                {
                    Directory.CreateDirectory(toDir);
                }
                // Overwrite is on, so files already installed under the same name are replaced.
                File.Copy(file, toDir + "\\" + Path.GetFileName(file), true);
            }
        }

    }
}
