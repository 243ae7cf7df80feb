/*
 * These tests feed a hand-written maps list page through Form1 and read the page the layout builds
 * from it. That page is workshopItemList_filled.html under appcache/httpcache, and the browser
 * then moves to it. The first test checks the items, left and right placement, row markers, star
 * images, the entry count and paging. The second checks that without the workshopItem.html
 * template the layout is off, the page stays as loaded and no filled page is written.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WorkshopManager;
using Xunit;

public class SteamLayoutTests
{
    static readonly string filledPath = Path.Combine(Application.StartupPath, "appcache", "httpcache", "workshopItemList_filled.html");

    // A maps list page as the site lays it out: ten items with title, preview, author and rating, then paging.
    // The last item has no preview image and no rating.
    static string MapsPage(string dir)
    {
        // The paging shows current page 1, a link to page 2, an ellipsis and a link to page 5.
        StringBuilder page = new StringBuilder("<div class=\"Paging\">\n<label>Page</label>\n<ul>\n<li class=\"CurrentPage\">1</li>\n" +
            "<li><a href=\"/maps?vl[page]=2\">2</a></li>\n<li class=\"InBetweenPages\">...</li>\n<li><a href=\"/maps?vl[page]=5\">5</a></li>\n</ul>\n" +
            "</div>\n</div>\n<table>\n<thead><tr><th>Map</th></tr></thead>\n<tbody>\n");
        // Item i takes ratings[(i-1)%4], so items 1, 5 and 9 get 8.5 and item 2 gets ?, while item
        // 10 has no rating and no preview.
        string[] ratings = { "8.5", "?", "3.1", "9.9" };
        for (int i = 1; i <= 10; i++)
        {
            page.Append("<tr>\n<td class=\"Preview\">\n" + (i < 10 ? "<a href=\"http://maps.test/maps/" + i + "\">\n<img class=\"PreviewImage\" src=\"http://maps.test/preview" + i + ".jpg\">\n</a>\n" : "") + "</td>\n" +
                "<td>\n<h4>\n<a href=\"http://maps.test/maps/" + i + "\">de_map" + i + "</a>\n</h4>\n<span class=\"Category\">Map</span>\n" +
                "<div class=\"Username\">\n<a href=\"http://maps.test/members/" + i + "\">author" + i + "</a>\n</div>\n" +
                (i < 10 ? "<span class=\"Rating\"><em class=\"Score\">" + ratings[(i - 1) % 4] + "</em>/10</span>\n" : "") + "</td>\n</tr>\n");
        }
        // Saved with no extension so that it loads as a page whose AbsolutePath ends in /maps.
        File.WriteAllText(Path.Combine(dir, "maps"), page.Append("</tbody>\n</table>\n").ToString());
        return new Uri(Path.Combine(dir, "maps")).AbsoluteUri;
    }

    [Fact]
    public void MapsListIsShownInWorkshopLayout()
    {
        string dir = Start.Folder("layout");
        // Deleted first so a filled page left by an earlier run cannot pass the test.
        File.Delete(filledPath);

        using (Form1 f = Start.Form(MapsPage(dir), dir, "cstrike"))
        {
            Start.WaitFor(() => f.webControl2.Source.AbsolutePath.EndsWith("workshopItemList_filled.html"));
            Assert.EndsWith("workshopItemList_filled.html", f.webControl2.Source.AbsolutePath);
        }
        string filled = File.ReadAllText(filledPath);
        for (int i = 1; i <= 10; i++)
        {
            // Item 10 has no preview image, so its src is expected to be empty.
            Assert.Contains("<a href=\"http://maps.test/maps/" + i + "\"><img class=\"workshopItemPreviewImage\" src=\"" + (i < 10 ? "http://maps.test/preview" + i + ".jpg" : "") + "\">", filled);
            Assert.Contains("<div class=\"workshopItemTitle\">de_map" + i + "</div>", filled);
            Assert.Contains("<a href=\"http://maps.test/members/" + i + "\">author" + i + "</a>", filled);
        }
        Assert.Contains("<div class=\"workshopItem left\">", filled);
        Assert.Contains("<div class=\"workshopItem right\">", filled);
        Assert.Equal(4, filled.Split(new[] { "class=\"workshopBrowseRow\"" }, StringSplitOptions.None).Length - 1);
        // Covers the star images expected for the four rating values used.
        Assert.Contains("itemlist_files/4-star.png", filled);
        Assert.Contains("itemlist_files/not-yet.png", filled);
        Assert.Contains("itemlist_files/2-star.png", filled);
        Assert.Contains("itemlist_files/5-star.png", filled);
        Assert.Contains("Showing 1-10 of 100 entries", filled);
        // The next-page link points to page 2, and the link to the last page is copied over
        // unchanged.
        Assert.Contains("<a class=\"pagebtn\" href=?vl[page]=2&mid=SubmissionsList&vl[sort]=desc&vl[order]=id>&gt;</a>", filled);
        Assert.Contains("<a href=\"/maps?vl[page]=5\">5</a>", filled);
        Assert.Contains("browseOption trend", filled);
        // No %workshop placeholder may be left in the output.
        Assert.DoesNotContain("%workshop", filled);
    }

    [Fact]
    public void MissingTemplateTurnsTheLayoutOff()
    {
        string dir = Start.Folder("notemplate");
        string template = Path.Combine(Application.StartupPath, "appcache", "httpcache", "workshopItem.html");
        File.Delete(filledPath);
        // The template is moved aside and restored in finally so later tests still find it.
        File.Move(template, template + ".away");
        try
        {
            using (Form1 f = Start.Form(MapsPage(dir), dir, "cstrike"))
            {
                // Checked right after construction, before any page has loaded.
                Assert.False(f.searchLayout);
                Start.WaitFor(() => f.webControl2.HTML != null);
                // One more pump lets anything queued by DocumentReady run before checking that no
                // filled page was written.
                Application.DoEvents();
                Assert.NotNull(f.webControl2.HTML);
                Assert.False(File.Exists(filledPath));
            }
        }
        finally
        {
            File.Move(template + ".away", template);
        }
    }
}
