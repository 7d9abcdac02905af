/*
 * Tests the PagerBar control by building a request from a URL, letting each test set up a pager,
 * rendering it to a string and checking fragments of the markup. Render is the shared path: it
 * splits the URL into path and query, attaches an optional language cookie, installs a new
 * HttpContext as HttpContext.Current and only then renders the control. FortyTwoRecords gives most
 * tests the same data of 42 records at 5 per page, and Count tallies how often a markup fragment
 * occurs.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace WebControls.Tests
{
    public class PagerBarTests
    {
        private static string Render(string url, Action<PagerBar> setUp, HttpCookie cookie = null)
        {
            // Only the first two parts are used: "/list.aspx?CurrentPage=3" gives path
            // "/list.aspx" and query "CurrentPage=3", while "/list.aspx" has no second part and
            // gets an empty query string.
            string[] parts = url.Split('?');
            HttpRequest request = new HttpRequest("list.aspx", "http://localhost" + parts[0], parts.Length > 1 ? parts[1] : "");
            if (cookie != null)
            {
                request.Cookies.Add(cookie);
            }
            // The context is replaced on every call, so one test's query string and cookie do not
            // carry over into the next render.
            HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
            PagerBar pager = new PagerBar();
            setUp(pager);
            StringWriter html = new StringWriter();
            pager.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }

        /// <summary>
        /// 42 records at 5 per page round up to 9 pages, which is why the tests expect nine options
        /// and a last-page link to page 9.
        /// </summary>
        private static void FortyTwoRecords(PagerBar pager)
        {
            pager.RecordCount = 42;
            pager.PageSize = 5;
        }

        /// <summary>
        /// Splitting yields one more piece than there are matches: "a,b,a" split on "a" gives "",
        /// ",b," and "", so the count is 2.
        /// </summary>
        private static int Count(string html, string part)
        {
            return html.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        [Fact]
        public void ListPageShowsTotalLinksPickerAndPosition()
        {
            string html = Render("/list.aspx?CurrentPage=3", FortyTwoRecords);
            Assert.Contains("&nbsp;共&nbsp;42&nbsp;条数据", html);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=1\">首页</a>", html);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=2\">上一页</a>", html);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=4\">下一页</a>", html);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=9\">末页</a>", html);
            // On page 3 of 9, the picker lists each page once and marks only the current page as
            // selected.
            Assert.Equal(9, Count(html, "<option "));
            Assert.Equal(1, Count(html, "selected="));
            Assert.Contains("<option value=\"3\" selected=\"true\">3</option>", html);
            Assert.Contains("第&nbsp;3&nbsp;/&nbsp;9&nbsp;页", html);
        }

        [Fact]
        public void FirstAndLastPagesLeaveTheirOwnLinksWithoutHref()
        {
            string first = Render("/list.aspx?CurrentPage=1", FortyTwoRecords);
            // On page 1, the first and previous anchors lose their href while next and last keep
            // theirs; page 9 below is the mirror case.
            Assert.Contains("<a class=\"\">首页</a>&nbsp;<a class=\"\">上一页</a>", first);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=2\">下一页</a>", first);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=9\">末页</a>", first);

            string last = Render("/list.aspx?CurrentPage=9", FortyTwoRecords);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=1\">首页</a>", last);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=8\">上一页</a>", last);
            Assert.Contains("<a class=\"\">下一页</a>&nbsp;<a class=\"\">末页</a>", last);
        }

        [Fact]
        public void LinksKeepTheQueryEncodedWithThePageParameterReplaced()
        {
            // The encoded %26 must stay encoded, the page parameter is dropped from its place and
            // added at the end, and each & is written as &amp; inside the attribute.
            string html = Render("/list.aspx?a=a%26b&CurrentPage=3&c=1", FortyTwoRecords);
            Assert.Contains("href=\"/list.aspx?a=a%26b&amp;c=1&amp;CurrentPage=1\"", html);
            Assert.Contains("href=\"/list.aspx?a=a%26b&amp;c=1&amp;CurrentPage=4\"", html);
            Assert.Contains("window.location.href=&#39;/list.aspx?a=a%26b&amp;c=1&amp;CurrentPage=&#39;+", html);
        }

        [Fact]
        public void PageParamNameNamesTheParameterThatIsReadAndReplaced()
        {
            // With PageParamName set to "p", CurrentPage=7 is kept as an ordinary parameter and
            // p=2 is the page that is read, so the next link carries p=3.
            string html = Render("/list.aspx?CurrentPage=7&p=2", pager => { FortyTwoRecords(pager); pager.PageParamName = "p"; });
            Assert.Contains("第&nbsp;2&nbsp;/&nbsp;9&nbsp;页", html);
            Assert.Contains("href=\"/list.aspx?CurrentPage=7&amp;p=3\"", html);
        }

        [Fact]
        public void NonNumericOrOutOfRangePageParameterGivesAPageInRange()
        {
            // A non-numeric value and -3 both fall back to page 1, and 99 is clamped down to the
            // last page, 9.
            string html = Render("/list.aspx?CurrentPage=x", FortyTwoRecords);
            Assert.Contains("第&nbsp;1&nbsp;/&nbsp;9&nbsp;页", html);
            Assert.Contains("<a class=\"\">首页</a>", html);

            string negative = Render("/list.aspx?CurrentPage=-3", FortyTwoRecords);
            Assert.Contains("第&nbsp;1&nbsp;/&nbsp;9&nbsp;页", negative);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=2\">下一页</a>", negative);

            string pastTheEnd = Render("/list.aspx?CurrentPage=99", FortyTwoRecords);
            Assert.Contains("第&nbsp;9&nbsp;/&nbsp;9&nbsp;页", pastTheEnd);
            Assert.Contains("<a class=\"\" href=\"/list.aspx?CurrentPage=8\">上一页</a>", pastTheEnd);
            Assert.Contains("<option value=\"9\" selected=\"true\">9</option>", pastTheEnd);
        }

        [Fact]
        public void PickerSendsTheBrowserToThePrefixPlusTheChosenPageWithQuotesEscaped()
        {
            // The apostrophe in the path is escaped with a backslash for the script string and
            // then HTML-encoded as &#39;, so the handler's quoted literal is not cut short.
            string html = Render("/it's/list.aspx?CurrentPage=3", FortyTwoRecords);
            Assert.Contains("<select onchange=\"window.location.href=&#39;/it\\&#39;s/list.aspx?CurrentPage=&#39;+this.options[this.selectedIndex].value;\">", html);
        }

        [Fact]
        public void LanguageCookieTranslatesTheLabels()
        {
            // The htpLanguage cookie with the sub-key valLanguage=en-US selects the English
            // labels; without it, the untranslated labels checked elsewhere appear.
            string html = Render("/list.aspx?CurrentPage=3", FortyTwoRecords, new HttpCookie("htpLanguage", "valLanguage=en-US"));
            Assert.Contains("&nbsp;Total&nbsp;42&nbsp;records", html);
            Assert.Contains(">First</a>&nbsp;<a class=\"\" href=\"/list.aspx?CurrentPage=2\">Previous</a>", html);
            Assert.Contains(">Next</a>&nbsp;<a class=\"\" href=\"/list.aspx?CurrentPage=9\">Last</a>&nbsp;&nbsp;Go to<select", html);
            Assert.Contains("Page&nbsp;3&nbsp;/&nbsp;9&nbsp;pages", html);
        }

        [Fact]
        public void TextsSetByThePageReplaceTheTranslatedWords()
        {
            string html = Render("/list.aspx?CurrentPage=3", pager =>
            {
                FortyTwoRecords(pager);
                // Texts set on the pager are used in place of the translated labels, even though
                // the English cookie is present.
                pager.FirstPageText = "|&lt;";
                pager.PrePageText = "&lt;";
                pager.NextPageText = "&gt;";
                pager.LastPageText = "&gt;|";
            }, new HttpCookie("htpLanguage", "valLanguage=en-US"));
            Assert.Contains(">|&lt;</a>&nbsp;<a class=\"\" href=\"/list.aspx?CurrentPage=2\">&lt;</a>", html);
            Assert.Contains(">&gt;</a>&nbsp;<a class=\"\" href=\"/list.aspx?CurrentPage=9\">&gt;|</a>", html);
        }

        [Fact]
        public void LayoutAndCssClassesGoOnTheTableCellsAndAnchors()
        {
            string plain = Render("/list.aspx", FortyTwoRecords);
            // With no layout set, the table is 100% wide and 20px high, has zero padding and
            // spacing and an empty class, and no centered cell carries a class.
            Assert.StartsWith("<table width=\"100%\" height=\"20px\" cellpadding=\"0\" cellspacing=\"0\" class=\"\"><tr><td align=\"left\" width=\"100\">", plain);
            Assert.Equal(0, Count(plain, "<td align=\"center\" class="));

            string styled = Render("/list.aspx", pager =>
            {
                FortyTwoRecords(pager);
                pager.CellPadding = 2;
                pager.CellSpacing = 3;
                pager.Width = Unit.Pixel(600);
                pager.Height = Unit.Pixel(30);
                pager.TableCssClass = "pager";
                pager.TableCellCssClass = "cell";
                pager.PagerCssClass = "link";
            });
            Assert.StartsWith("<table width=\"600px\" height=\"30px\" cellpadding=\"2\" cellspacing=\"3\" class=\"pager\">", styled);
            // Three cells take the cell class, and the first, previous, next and last anchors make
            // the four that take the link class.
            Assert.Equal(3, Count(styled, " class=\"cell\">"));
            Assert.Equal(4, Count(styled, "<a class=\"link\""));
        }

        [Fact]
        public void NoRecordsShowsZeroOfZeroAnEmptyPickerAndNoLinks()
        {
            // With no records, the requested page 4 is ignored: the position reads 0 of 0, the
            // picker has an empty URL prefix and no options, and no anchor has an href.
            string html = Render("/list.aspx?CurrentPage=4", pager => pager.RecordCount = 0);
            Assert.Contains("第&nbsp;0&nbsp;/&nbsp;0&nbsp;页", html);
            Assert.Contains("window.location.href=&#39;&#39;+this.options[this.selectedIndex].value;\"></select>", html);
            Assert.Equal(0, Count(html, "href=\""));
        }
    }
}
