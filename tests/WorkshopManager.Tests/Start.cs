/*
 * Gives each test a new temp folder and writes a new download.info and settings.ini beside the
 * test executable, with the packages folder removed. It then shows a Form1 and offers a wait loop
 * that pumps window messages. Tests run one at a time because they share these files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WorkshopManager;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts Form1 as the program does, from a settings.ini written beside the test's exe.
static class Start
{
    public static string Folder(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "workshopmanager-tests", name);
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static Form1 Form(string startPage, string libraryPath, string modpath, string downloadInfo = "")
    {
        // Written even when empty, so rows from an earlier test do not carry over.
        File.WriteAllText(Path.Combine(Application.StartupPath, "download.info"), downloadInfo);
        if (Directory.Exists(Path.Combine(Application.StartupPath, "packages")))
        {
            Directory.Delete(Path.Combine(Application.StartupPath, "packages"), true);
        }
        // sourcemodPath is set to the library path as well.
        File.WriteAllText(Path.Combine(Application.StartupPath, "settings.ini"), "[settings]\nlibraryPath=" + libraryPath +
            "\nsourcemodPath=" + libraryPath + "\nmodpath=" + modpath + "\nstartPage=" + startPage + "\n");
        Form1 f = new Form1();
        f.Show();
        return f;
    }

    public static void WaitFor(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Gives up after 30 seconds without failing and leaves the check to the caller's assert.
        while (!done() && watch.Elapsed.TotalSeconds < 30)
        {
            // Lets WebClient completion handlers that are posted to the UI thread run.
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }
}
