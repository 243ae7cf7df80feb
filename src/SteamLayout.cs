/*
 * Turns the HTML of a gamebanana.com maps listing into a local browse page and shows it in the
 * form's web control. The constructor stores the form and reads three HTML templates from the app
 * cache folder once. generateContent then uses regular expressions to pull out item links, titles,
 * preview images, authors and ratings, and pairs them by index. It lays them out three per row,
 * adds sort options and paging links chosen from the URL, writes the page to
 * workshopItemList_filled.html and points webControl2 at that file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace WorkshopManager
{
    class SteamLayout
    {
        /// <summary>
        /// Template paths sit under the application's startup folder; these initializers run before
        /// the constructor body, so the paths are set when the templates are loaded.
        /// </summary>
        private string itemlistPath = Application.StartupPath + @"\appcache\httpcache\itemlist.htm";
        private string workshopBrowseRow_path = Application.StartupPath + @"\appcache\httpcache\workshopBrowseRow.html";
        private string workshopItem_path = Application.StartupPath + @"\appcache\httpcache\workshopItem.html";

        /// <summary>
        /// Raw template text, read once in the constructor and reused by every generateContent
        /// call; a missing file leaves the marker text "HTTPCACHE NOT FOUND" here instead.
        /// </summary>
        private string itemlist;
        private string workshopBrowseRow;
        private string workshopItem;
        Form1 f;

        public SteamLayout(Form1 f1)
        {
            // f must be assigned before the loads below, because httpcacheLoad writes to the
            // form's flags when a file is missing.
            f = f1;
            itemlist = httpcacheLoad(itemlistPath);
            workshopBrowseRow = httpcacheLoad(workshopBrowseRow_path);
            workshopItem = httpcacheLoad(workshopItem_path);
        }

	/// <summary>
	/// Returns the whole file as a string. If the file does not exist, it clears searchLayout and
	/// descLayout on the form and returns a marker string, so any one missing template turns both
	/// flags off.
	/// </summary>
	public string httpcacheLoad(string path)
        {
            string result;

            if (System.IO.File.Exists(path))
            {
                System.IO.StreamReader read = new System.IO.StreamReader(path);
                result = read.ReadToEnd();
                read.Close();
            }
            else
            {
                f.searchLayout = false;
                f.descLayout = false;
                result = "HTTPCACHE NOT FOUND";
            }

            return result;
        }

        public void generateContent(String htmlSource, String url)
        {
            // Keeps the scheme, host and /maps part of the URL, which is the base for every link
            // built below; if nothing matches, this is an empty string.
            string mapsUrl = Regex.Match(url, @"(http://\w+.gamebanana.com/maps).?", RegexOptions.IgnoreCase).Groups[1].ToString();
            string listQuery = Regex.Match(url, @"http://\w+.gamebanana.com/maps\?vl[page]=\d+&(.+)", RegexOptions.IgnoreCase).Groups[1].ToString();
            // Each pattern needs at least one character before the word, and the checks below test
            // today first, then week, then all, so the first word found in that order picks the
            // sort query.
            string gm_time = Regex.Match(url, @".+(today)", RegexOptions.IgnoreCase).Groups[1].ToString();
            string gm_time02 = Regex.Match(url, @".+(week)", RegexOptions.IgnoreCase).Groups[1].ToString();
            string gm_time03 = Regex.Match(url, @".+(all)", RegexOptions.IgnoreCase).Groups[1].ToString();
            if (gm_time == "today")
            {
                listQuery = "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=today";
            }
            else if (gm_time02 == "week")
            {
                listQuery = "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week";
            }
            else if (gm_time03 == "all")
            {
                listQuery = "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=all";
            }
            else
            {
                // Any URL with none of the three words falls back to newest-first ordering by id.
                listQuery = "mid=SubmissionsList&vl[sort]=desc&vl[order]=id";
            }

            string[] workshopItemUrlLinks = { };
            string[] workshopItemPreviewImages = { };
            string[] workshopItemTitles = { };
            string[] workshopItemAuthorUrlLinks = { };
            string[] workshopItemAuthorNames = { };
            string[] workshopFileRatings = { };

            // Group 1 is the item link and group 2 the title; the title list sets how many items
            // the page shows.
            MatchCollection matches01 = Regex.Matches(htmlSource, @"<a (?:style="".+"" )?href=""(.+)"">\s*(.+)\s*</a>\s*</h4>\s*<span class", RegexOptions.IgnoreCase);
            MatchCollection matches02 = Regex.Matches(htmlSource, @"<td class=""Preview"">\s*(?:<img class=""MicroGbxRibbon"".+\s*)?<a href="".+"">\s*<img class=""PreviewImage"" src=""(.+)"">", RegexOptions.IgnoreCase);
            // Only the first alternative fills groups 1 and 2. An author shown only as a picture
            // matches the second alternative, which captures into group 3, so that author's link
            // and name come out as empty strings.
            MatchCollection matches03 = Regex.Matches(htmlSource, @"<div class=""Username"">\s*<a href=""(.+)"">\s*(.+(?!<img>))\s*</a>\s*</div>|<div class=""Username"">\s*<a href=""(.+)"">\s*<img class=""Upic"" src="".+"">\s*</a>\s*<div class=""Tooltip"">", RegexOptions.IgnoreCase);
            MatchCollection matches04 = Regex.Matches(htmlSource, @"<span class=""Rating"">\s*(.+)/10\s*</span>", RegexOptions.IgnoreCase);

            foreach (Match match in matches01)
            {
                Array.Resize(ref workshopItemUrlLinks, workshopItemUrlLinks.Length + 1);
                Array.Resize(ref workshopItemTitles, workshopItemTitles.Length + 1);
                workshopItemUrlLinks[workshopItemUrlLinks.Length - 1] = match.Groups[1].ToString();
                // Line breaks inside a title are removed, and a title left empty becomes "Member".
                workshopItemTitles[workshopItemTitles.Length - 1] = match.Groups[2].ToString().Replace("<br>", "");

                if (workshopItemTitles[workshopItemTitles.Length - 1] == "")
                {
                    workshopItemTitles[workshopItemTitles.Length - 1] = "Member";
                }
            }
            foreach (Match match in matches02)
            {
                Array.Resize(ref workshopItemPreviewImages, workshopItemPreviewImages.Length + 1);
                workshopItemPreviewImages[workshopItemPreviewImages.Length - 1] = match.Groups[1].ToString();
            }
            foreach (Match match in matches03)
            {
                Array.Resize(ref workshopItemAuthorUrlLinks, workshopItemAuthorUrlLinks.Length + 1);
                Array.Resize(ref workshopItemAuthorNames, workshopItemAuthorNames.Length + 1);
                workshopItemAuthorUrlLinks[workshopItemAuthorUrlLinks.Length - 1] = match.Groups[1].ToString();
                workshopItemAuthorNames[workshopItemAuthorNames.Length - 1] = match.Groups[2].ToString();
            }
            foreach (Match item in matches04)
            {
                // Takes the first rating character, or the whole "10", and maps it to an image
                // name in pairs. For example, 7.5 captures "7", which becomes 4-star.png, and 10
                // first becomes "9" and then 5-star.png. A "?" rating becomes not-yet.png, and the
                // order of the Replace calls keeps earlier outputs from being replaced again.
                string getRating = Regex.Match(item.ToString(), @"\<em class="".+"">(10|.)\.?\d?\d?</em>", RegexOptions.IgnoreCase).Groups[1].ToString().Replace("10", "9").Replace("?", "not-yet.png").Replace("1", "1-star.png").Replace("2", "1-star.png").Replace("3", "2-star.png").Replace("4", "2-star.png").Replace("5", "3-star.png").Replace("6", "3-star.png").Replace("7", "4-star.png").Replace("8", "4-star.png").Replace("9", "5-star.png");
                Array.Resize(ref workshopFileRatings, workshopFileRatings.Length + 1);
                workshopFileRatings[workshopFileRatings.Length - 1] = getRating;
            }

            /* --> Getvalues for Paging @ workshopBrowsePagingControls */
            string getWorkshopBrowsePagingControls_String = Regex.Match(htmlSource, @"</label>\s*<ul>([\s\S]+</ul>)\s*</div>\s*</div>\s*<table>\s*<thead>", RegexOptions.IgnoreCase).Groups[1].ToString();
            int getWorkshopBrowsePagingControls_Int_CurrentPage = 1;
            try
            {
                // int.Parse throws on an empty match, so a page with no current-page marker counts
                // as page 1.
                getWorkshopBrowsePagingControls_Int_CurrentPage = int.Parse(Regex.Match(getWorkshopBrowsePagingControls_String, @"<li class=""CurrentPage"">(\d+)</li>", RegexOptions.IgnoreCase).Groups[1].ToString());
            }
            catch (Exception)
            {
                getWorkshopBrowsePagingControls_Int_CurrentPage = 1;
            }

            int getWorkshopBrowsePagingControls_Int_LastPage;
            try
            {
                // Takes the number in the last linked list item before </ul> as the last page; if
                // there is none, the current page is treated as the last.
                getWorkshopBrowsePagingControls_Int_LastPage = int.Parse(Regex.Match(getWorkshopBrowsePagingControls_String, "<li><a href=\".+\">(\\d+)</a></li>\\s*</ul>", RegexOptions.IgnoreCase).Groups[1].ToString());
            }
            catch (Exception)
            {
                getWorkshopBrowsePagingControls_Int_LastPage = getWorkshopBrowsePagingControls_Int_CurrentPage;
            }

            // Adds a previous link on every page but the first and a next link on every page but
            // the last. For example, current page 3 of 10 gets a link to page 2 in front and a
            // link to page 4 at the end, both keeping the sort query.
            if (getWorkshopBrowsePagingControls_Int_CurrentPage != 1)
            {
                getWorkshopBrowsePagingControls_String = "<a class=\"pagebtn\" href=" + mapsUrl + "?vl[page]=" + (getWorkshopBrowsePagingControls_Int_CurrentPage - 1) + "&" + listQuery + ">&lt;</a>" + getWorkshopBrowsePagingControls_String;
            }
            if (getWorkshopBrowsePagingControls_Int_CurrentPage != getWorkshopBrowsePagingControls_Int_LastPage)
            {
                getWorkshopBrowsePagingControls_String = getWorkshopBrowsePagingControls_String + "<a class=\"pagebtn\" href=" + mapsUrl + "?vl[page]=" + (getWorkshopBrowsePagingControls_Int_CurrentPage + 1) + "&" + listQuery + ">&gt;</a>";
            }
            // Removes the list markup so only the page anchors and text remain for the template
            // slot.
            getWorkshopBrowsePagingControls_String = getWorkshopBrowsePagingControls_String.Replace("</li>", "").Replace("<li>", "").Replace("<li class=\"InBetweenPages\">", "").Replace("<li class=\"CurrentPage\">", "").Replace("</ul>", "");

            /* <-- Getvalues for Paging @ workshopBrowsePagingControls */

            string workshopItemTemporary = "";
            string workshopItemRow = "";
            string workshopBrowseRowCombined = "";

            // Sizes every parallel array to the number of titles. Shorter lists are padded with
            // nulls, which String.Replace treats as removal, so those placeholders become blank;
            // longer lists are cut.
            Array.Resize(ref workshopItemPreviewImages, workshopItemUrlLinks.Length);
            Array.Resize(ref workshopFileRatings, workshopItemUrlLinks.Length);
            Array.Resize(ref workshopItemAuthorUrlLinks, workshopItemUrlLinks.Length);
            Array.Resize(ref workshopItemAuthorNames, workshopItemUrlLinks.Length);
            // The loop counts from 1 so the switch cases match positions in the grid: 1, 4, 7 and
            // so on are left, the next is middle, and the third is right. The cases cover
            // positions 1 to 20.
            for (int i = 1; i <= workshopItemUrlLinks.Length; i++)
            {
                workshopItemTemporary = workshopItem.Replace("%workshopItemUrlLink%", workshopItemUrlLinks[i - 1]).Replace("%workshopItemPreviewImage%", workshopItemPreviewImages[i - 1]).Replace("%fileRating%", workshopFileRatings[i - 1]).Replace("%workshopItemTitle%", workshopItemTitles[i - 1]).Replace("%workshopItemAuthorUrlLink%", workshopItemAuthorUrlLinks[i - 1]).Replace("%workshopItemAuthorName%", workshopItemAuthorNames[i - 1]);

                switch (i)
                {
                    case 1:
                    case 4:
                    case 7:
                    case 10:
                    case 13:
                    case 16:
                    case 19:
                        workshopItemTemporary = workshopItemTemporary.Replace("%workshopItemPosition%", "left");
                        // A left item starts a new row, dropping the row that was just written
                        // out.
                        workshopItemRow = workshopItemTemporary;
                        break;
                    case 2:
                    case 5:
                    case 8:
                    case 11:
                    case 14:
                    case 17:
                    case 20:
                        workshopItemTemporary = workshopItemTemporary.Replace("%workshopItemPosition%", "middle");
                        workshopItemRow += workshopItemTemporary;
                        break;
                    case 3:
                    case 6:
                    case 9:
                    case 12:
                    case 15:
                    case 18:
                        workshopItemTemporary = workshopItemTemporary.Replace("%workshopItemPosition%", "right");
                        workshopItemRow += workshopItemTemporary;
                        break;
                }

                // A row is written after every third item up to 18, and after the last item. For
                // example, 8 items give rows ending at 3, 6 and 8, the last holding a left and a
                // middle item.
                if (i == workshopItemUrlLinks.Length || i == 3 || i == 6 || i == 9 || i == 12 || i == 15 || i == 18)
                {
                    workshopBrowseRowCombined += workshopBrowseRow.Replace("%workshopItem%", workshopItemRow);
                }
            }

            // The item list template is copied so the stored template stays unfilled for later
            // calls.
            string doc = itemlist;

            if (listQuery == "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=all")
            {
                // Each branch marks one browse option as selected and sets its marker image. The
                // week and today branches also strip the comment markers around the day-select
                // block so it appears. The trend link points to the week list in every branch
                // except today.
                doc = doc.Replace("%dayselect_activeday%", "This week").Replace("browseOption notSelected toprated", "browseOption toprated").Replace("%browseOption_url_trend%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week").Replace("<!--%browseOptionImage_p2%-->", "<img class=\"browseOptionImage\" src=\"itemlist_files/filterselect_blue.png\">");
            }
            else if (listQuery == "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week")
            {
                doc = doc.Replace("%dayselect_activeday%", "This week").Replace("browseOption notSelected trend", "browseOption trend").Replace("%browseOption_url_trend%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week").Replace("<!--%browseOptionImage_p1%-->", "<img class=\"browseOptionImage\" src=\"itemlist_files/filterselect_blue.png\">").Replace("<!--%dayselect%--", "").Replace("--%dayselect%-->", "");
            }
            else if (listQuery == "mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=today")
            {
                doc = doc.Replace("%dayselect_activeday%", "Today").Replace("browseOption notSelected trend", "browseOption trend").Replace("%browseOption_url_trend%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=today").Replace("<!--%browseOptionImage_p1%-->", "<img class=\"browseOptionImage\" src=\"itemlist_files/filterselect_blue.png\">").Replace("<!--%dayselect%--", "").Replace("--%dayselect%-->", "");
            }
            else
            {
                doc = doc.Replace("%dayselect_activeday%", "This week").Replace("browseOption notSelected mostrecent", "browseOption trend").Replace("%browseOption_url_trend%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week").Replace("<!--%browseOptionImage_p3%-->", "<img class=\"browseOptionImage\" src=\"itemlist_files/filterselect_blue.png\">");
            }

            // These placeholders are filled for every sort choice. The paging info always starts
            // at 1 and counts 20 entries per page, so 20 items with last page 10 reads "Showing
            // 1-20 of 200 entries".
            doc = doc.Replace("%browseOption_url_toprated%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=all").Replace("%browseOption_url_mostrecent%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=id").Replace("%dayselect_option_0_url%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=today").Replace("%dayselect_option_1_url%", mapsUrl + "?mid=SubmissionsList&vl[sort]=desc&vl[order]=rating&vl[filters][age]=week").Replace("%workshopBrowseRow%", workshopBrowseRowCombined).Replace("%workshopBrowsePagingControls%", getWorkshopBrowsePagingControls_String).Replace("%workshopBrowsePagingInfo%", "Showing 1-" + workshopItemUrlLinks.Length + " of " + (getWorkshopBrowsePagingControls_Int_LastPage * 20) + " entries");

            // The writer is closed before navigation, so the file on disk holds the whole page
            // when the control loads it; each call overwrites the previous page.
            StreamWriter writer = new StreamWriter(Application.StartupPath + @"\appcache\httpcache\workshopItemList_filled.html");
            writer.Write(doc);
            writer.Close();

            // Builds a file URI from the absolute local path, so the control shows the filled page
            // rather than the remote listing.
            f.webControl2.Source = new Uri(Application.StartupPath + @"\appcache\httpcache\workshopItemList_filled.html");
        }
    }
}
