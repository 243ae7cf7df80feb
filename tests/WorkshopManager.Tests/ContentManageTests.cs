/*
 * These tests run whole downloads through Form1, using a map package made with the 7z tool as the
 * start page so that the browser raises a Download for it. One test installs over an older copy
 * and checks that the map is replaced, that each content folder lands under the mod folder and
 * that gameinfo.txt lands in a folder named after the map. The theory checks that each failure
 * leaves its status in both the grid and download.info, and that no library folder is created
 * where a file stands.
 */
using System;
using System.Diagnostics;
using System.IO;
using WorkshopManager;
using Xunit;

public class ContentManageTests
{
    // Content folders beside maps/: with maps/ listed before one of them, a fault there drops that one.
    static readonly string[] folders = { "gfx", "materials", "models", "sound", "scenes", "save", "scripts", "resource" };

    // A map package made here: gameinfo.txt, maps/de_test.bsp and <folder>/de_test/file for each folder, or a file 7z cannot unpack.
    static string Package(string dir, bool archive)
    {
        // The map name comes from this file name, so rows show de_test.
        string package = Path.Combine(dir, "de_test.zip");
        if (!archive)
        {
            // Text under a .zip name still triggers a Download by its extension, but unpacking it
            // fails.
            File.WriteAllText(package, "not an archive");
            return new Uri(package).AbsoluteUri;
        }
        string content = Path.Combine(dir, "content");
        Directory.CreateDirectory(Path.Combine(content, "maps"));
        File.WriteAllText(Path.Combine(content, "gameinfo.txt"), "mod");
        File.WriteAllText(Path.Combine(content, "maps", "de_test.bsp"), "bsp");
        foreach (string folder in folders)
        {
            Directory.CreateDirectory(Path.Combine(content, folder, "de_test"));
            File.WriteAllText(Path.Combine(content, folder, "de_test", "file"), folder);
        }
        // Runs in the content folder so that gameinfo.txt, maps and the content folders sit at the
        // archive root; 7z must be on PATH.
        Process.Start(new ProcessStartInfo("7z", "a \"" + package + "\" *") { WorkingDirectory = content, UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
        return new Uri(package).AbsoluteUri;
    }

    [Fact]
    public void MapIsDownloadedAndInstalled()
    {
        string dir = Start.Folder("install");
        string library = Path.Combine(dir, "library");
        string package = Package(dir, true);
        // Downloaded and installed once before: its row comes first and its map is there to be replaced.
        Directory.CreateDirectory(Path.Combine(library, "cstrike", "maps"));
        File.WriteAllText(Path.Combine(library, "cstrike", "maps", "de_test.bsp"), "old");

        // The stored entry takes row 0, so the new download goes to row 1.
        using (Form1 f = Start.Form(package, library, "cstrike", "[0]\nstatus=Download complete\nname=de_test.zip\npath=cstrike\nurl=" + package + "\n"))
        {
            // Checked at once, because Download fires inside the Source setter during the
            // constructor, so the row already exists.
            Assert.Equal("Downloading", f.dataGridView1.Rows[1].Cells[2].Value);
            Assert.Equal("de_test", f.dataGridView1.Rows[1].Cells[0].Value);
            // Waits up to 30 seconds for the last folders to be copied before checking the status.
            Start.WaitFor(() => Array.TrueForAll(folders, folder => File.Exists(Path.Combine(library, "cstrike", folder, "de_test", "file"))));
            Assert.Equal("Download complete", f.dataGridView1.Rows[1].Cells[2].Value);
            Assert.Equal("bsp", File.ReadAllText(Path.Combine(library, "cstrike", "maps", "de_test.bsp")));
            foreach (string folder in folders)
            {
                Assert.Equal(folder, File.ReadAllText(Path.Combine(library, "cstrike", folder, "de_test", "file")));
            }
            Assert.Equal("mod", File.ReadAllText(Path.Combine(library, "de_test", "gameinfo.txt")));
        }
    }

    /// <summary>
    /// Cases: a valid archive with an empty modpath, a file that is not an archive, and a valid
    /// archive whose library path is a file.
    /// </summary>
    [Theory]
    [InlineData(true, "", "Requires user intervention")]
    [InlineData(false, "cstrike", "Failed to unpack")]
    [InlineData(true, "cstrike", "Failed to install")]
    public void DownloadThatCannotBeInstalledIsMarked(bool archive, string modpath, string status)
    {
        string dir = Start.Folder("marked");
        File.WriteAllText(Path.Combine(dir, "library"), "a file where the library folder should be");

        using (Form1 f = Start.Form(Package(dir, archive), Path.Combine(dir, "library"), modpath))
        {
            // Calling status.Equals keeps the check false while the cell is still null.
            Start.WaitFor(() => status.Equals(f.dataGridView1.Rows[0].Cells[2].Value));
            Assert.Equal(status, f.dataGridView1.Rows[0].Cells[2].Value);
            Assert.Equal(status, f.IniReadValue("0", "status", System.Windows.Forms.Application.StartupPath + "\\download.info"));
            Assert.False(Directory.Exists(Path.Combine(dir, "library")));
            f.notifyIcon1.Visible = false; // else Mono's finalizer of the tray icon throws at exit after a balloon notice
        }
    }
}
