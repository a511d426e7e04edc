/*
 * Loads a market-data page in a hidden browser, polls until its body HTML contains the Asia Dow
 * name, then parses the index rows, writes them to crawling_asia.idx and closes the form, which
 * ends Application.Run. Load starts navigation and the timer. Each tick either reschedules itself
 * or hands the HTML to GET_STOCK_INDEX, which fills the shared STOCK.STOCK_INDEX list that
 * SAVE_FILE then reads.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace myNamespace
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Counts missed checks: the post-increment test closes the form on the seventh miss, about
        /// 9 s after load, with ticks at 3 s and then every 1 s.
        /// </summary>
        int timerCount = 0;

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            this.Visible = false;
            this.ShowInTaskbar = false;

            string strURL = Environment.GetEnvironmentVariable("CRAWLING_URL") ?? "https://www.marketwatch.com/market-data/asia";

            webMain.ScriptErrorsSuppressed = true;
            webMain.Navigate(strURL);

            timerMain.Interval = 3000;
            timerMain.Enabled = true;
        }

        private void timerMain_Tick(object sender, EventArgs e)
        {
            this.timerMain.Enabled = false;

            string strHTML = "";

            try
            {
                // Any exception here, such as a document or body not yet present, leaves strHTML
                // empty, so it counts as a miss.
                strHTML = webMain.Document.Body.OuterHtml;
            }
            catch { }

            if (strHTML.IndexOf("The Asia Dow Index USD") == -1)
            {
                if (timerCount++ > 5) this.Close();
                timerMain.Interval = 1000;
                timerMain.Enabled = true;
                return;
            }

            GET_STOCK_INDEX(strHTML);

            this.Close();
        }

        private void webMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (webMain.ReadyState == WebBrowserReadyState.Complete)
            {
                string oClipboard = Clipboard.GetText();

                webMain.Document.ExecCommand("SelectAll", false, null);
                webMain.Document.ExecCommand("Copy", false, null);
                webMain.Document.ExecCommand("Unselect", false, Type.Missing);
            }
        }

        void GET_STOCK_INDEX(string oHTML)
        {
            STOCK.STOCK_INDEX = _MODULE.PARSING_STOCK_INDEX_LIST(oHTML);
            // Writes only when parsing returned a list.
            if (STOCK.STOCK_INDEX != null) SAVE_FILE();
        }

        void SAVE_FILE()
        {
            string strContent = "";
            // File.CreateText replaces any earlier file, so each run keeps only the latest table,
            // and any write error is swallowed.
            string strFilePath = _BASE.CRAWLING_PATH + @"\crawling_asia.idx";

            if (_MODULE.DIRECTORY_CREATE(_BASE.CRAWLING_PATH) == false) return;

            try
            {
                using (StreamWriter ostream = File.CreateText(strFilePath))
                {
                    strContent = "상장지수, 가격, 등락가, 변동률" + Environment.NewLine;
                    for (int i = 0; i < STOCK.STOCK_INDEX.Count; i++)
                    {
                        strContent += STOCK.STOCK_INDEX[i] + Environment.NewLine;
                    }
                    // WriteLine after a content string that already ends in NewLine leaves a blank
                    // last line.
                    ostream.WriteLine(strContent);
                }
            }
            catch { }
        }
    }
}
