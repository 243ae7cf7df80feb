/*
 * Keeps the download list in Form1's dataGridView1 and mirrors it in download.info in the
 * application folder, with one INI section per entry named by its index "0", "1" and so on.
 * NewStatus_DownloadGrid appends an entry to the grid and the file, UpdateStatus_DownloadGrid
 * changes the status of the row with a given URL, and LoadStatus_DownloadGrid rebuilds the grid
 * from the file. Grid columns are 0 short name, 1 first path segment, 2 status, 3 file name, 4
 * path and 5 URL. Grid row indexes are used as section names, so the two must stay in the same
 * order.
 */
using System;
using System.Windows.Forms;

namespace WorkshopManager
{
    class DownloadGrid
    {
        Form1 f;
        private string downloadinfoPath = Application.StartupPath + "\\download.info";

        public DownloadGrid(Form1 f1)
        {
            f = f1;
        }

        /// <summary>
        /// Scans sections from "0" upward and writes into the first one with an empty name, then
        /// appends a grid row; with sections 0 and 1 filled, the entry goes to section 2.
        /// </summary>
        public void NewStatus_DownloadGrid(string name, string path, string url)
        {
            int rownumber = 0;
            while (true)
            {
                if (f.IniReadValue(rownumber.ToString(), "name", downloadinfoPath).Length == 0)
                {
                    f.IniWriteValue(rownumber.ToString(), "status", "Downloading", downloadinfoPath);
                    f.IniWriteValue(rownumber.ToString(), "name", name, downloadinfoPath);
                    f.IniWriteValue(rownumber.ToString(), "path", path, downloadinfoPath);
                    f.IniWriteValue(rownumber.ToString(), "url", url, downloadinfoPath);

                    // Column 0 shows the text before the first dot, so "mymap.v2.zip" becomes
                    // "mymap"; column 1 shows the first segment after backslashes are normalised,
                    // so "cstrike\maps" becomes "cstrike".
                    string[] declareName = name.Split('.');
                    string[] declarePath = path.Replace("\\", "/").Split('/');
                    f.dataGridView1.Rows.Add(1);
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[0].Value = declareName[0];
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[1].Value = declarePath[0];
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[2].Value = "Downloading";
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[3].Value = name;
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[4].Value = path;
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[5].Value = url;
                    break;
                }
                rownumber++;
            }
        }

        /// <summary>
        /// Searches from the bottom so the newest row with that URL is updated, and writes to the
        /// section named by that row index. If no row matches, nothing changes.
        /// </summary>
        public void UpdateStatus_DownloadGrid(string status, string url)
        {
            for (int y = f.dataGridView1.Rows.Count - 1; y >= 0; y--)
            {
                if (object.Equals(f.dataGridView1.Rows[y].Cells[5].Value, url))
                {
                    f.IniWriteValue(y.ToString(), "status", status, downloadinfoPath);
                    f.dataGridView1.Rows[y].Cells[2].Value = status;
                    break;
                }
            }
        }

        /// <summary>
        /// Loads sections 0, 1, 2 and so on in order and stops at the first section with an empty
        /// name, so entries after a gap are not shown.
        /// </summary>
        public void LoadStatus_DownloadGrid()
        {
            int rownumber = 0;
            while (true)
            {
                if (f.IniReadValue(rownumber.ToString(), "name", downloadinfoPath).Length > 0)
                {
                    string status = f.IniReadValue(rownumber.ToString(), "status", downloadinfoPath);
                    string name = f.IniReadValue(rownumber.ToString(), "name", downloadinfoPath);
                    string path = f.IniReadValue(rownumber.ToString(), "path", downloadinfoPath);
                    string url = f.IniReadValue(rownumber.ToString(), "url", downloadinfoPath);
                    string[] declareName = name.Split('.');
                    string[] declarePath = path.Replace("\\", "/").Split('/');
                    // Any other saved status, including a "Downloading" left from an earlier run,
                    // is shown as not completed; only the grid changes, not the file.
                    if (status != "Download complete")
                    {
                        status = "Download has not been completed";
                    }
                    f.dataGridView1.Rows.Add(1);
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[0].Value = declareName[0];
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[1].Value = declarePath[0];
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[2].Value = status;
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[3].Value = name;
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[4].Value = path;
                    f.dataGridView1.Rows[f.dataGridView1.Rows.Count - 1].Cells[5].Value = url;
                    rownumber++;
                }
                else { break; }
            }
        }


    }
}
