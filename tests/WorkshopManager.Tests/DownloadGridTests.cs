/*
 * Checks that a download.info written before start fills the grid: one row per section in file
 * order, the map name without its extension, the game taken from the folder before \cstrike, a
 * stored Downloading shown as not completed, and the hidden URL column kept.
 */
using System.IO;
using System.Windows.Forms;
using WorkshopManager;
using Xunit;

public class DownloadGridTests
{
    [Fact]
    public void DownloadListLoadsAtStart()
    {
        string dir = Start.Folder("list");
        string downloadInfo =
            "[0]\nstatus=Download complete\nname=de_dust.zip\npath=Counter-Strike Source\\cstrike\nurl=http://example.test/de_dust.zip\n" +
            "[1]\nstatus=Downloading\nname=cs_office.rar\npath=Counter-Strike Source\\cstrike\nurl=http://example.test/cs_office.rar\n";

        // The start page is an .html file that does not exist, so the load fails and no layout or
        // download runs.
        using (Form1 f = Start.Form(new System.Uri(dir + "/none.html").AbsoluteUri, dir, "cstrike", downloadInfo))
        {
            Assert.Equal(2, f.dataGridView1.Rows.Count);
            Assert.Equal("de_dust", f.dataGridView1.Rows[0].Cells[0].Value);
            Assert.Equal("Counter-Strike Source", f.dataGridView1.Rows[0].Cells[1].Value);
            Assert.Equal("Download complete", f.dataGridView1.Rows[0].Cells[2].Value);
            Assert.Equal("Download has not been completed", f.dataGridView1.Rows[1].Cells[2].Value);
            Assert.Equal("http://example.test/cs_office.rar", f.dataGridView1.Rows[1].Cells[5].Value);
        }
    }
}
