/*
 * Points the crawler's output folder and page address at a temporary directory and a local
 * asia.html, runs the main form, then checks the index file it writes. A second test feeds
 * hand-written table cells straight to the index-list parser.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using myNamespace;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs myNamespace's crawl with the stand-in browser engine and page from stubs/.
    /// </summary>
    public class CrawlingTests
    {
        [Fact]
        public void Crawl_WritesOneRowPerIndex()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Each run gets a fresh random folder, so stale output from earlier runs can't satisfy
            // the asserts.
            _BASE.CRAWLING_PATH = dir;
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Environment.SetEnvironmentVariable("CRAWLING_URL", new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "asia.html")).AbsoluteUri);

            // Application.Run blocks until the form closes, so the file is read only after
            // crawling ends.
            Application.Run(new myNamespace.FormMain());

            string[] lines = File.ReadAllLines(Path.Combine(dir, "crawling_asia.idx")).Where(l => l.Length > 0).ToArray();
            // Deleting before asserting means a failed assert still leaves no temp folder behind.
            Directory.Delete(dir, true);
            Assert.Equal("상장지수, 가격, 등락가, 변동률", lines[0]);
            // Rows must follow STOCK.INDEX_LIST order exactly, one per index.
            Assert.Equal(STOCK.INDEX_LIST, lines.Skip(1).Select(l => l.Split(';')[0]));
            Assert.Equal("NIKKEI 225 Index;38915.52;210.15;0.54%", lines[2]);
        }

        [Fact]
        public void Parser_HandlesMissingNamesShortEndsAndOpenCells()
        {
            string page = string.Join("\n",
                "<td class=\"name\">The Asia Dow Index USD</td>",
                "<td class=\"price\">1,234.5</td>",
                "<td class=\"change\">no closing tag",
                "<td class=\"percent\">0.1%</td>",
                "<td class=\"name\">KOSPI Composite Index</td>",
                "<td class=\"price\">2,746.82</td>");

            // Expected rows: the thousands comma is stripped (1,234.5 becomes 1234.5), the
            // unclosed change cell becomes "-", and the second block becomes all dashes.
            Assert.Equal(new[] { "The Asia Dow Index USD;1234.5;-;0.1%", "-;-;-;-" }, _MODULE.PARSING_STOCK_INDEX_LIST(page));
        }
    }
}
