/*
 * Provides a directory helper and a line-based scraper that pulls four text cells per index out of
 * page HTML. PARSING_STOCK_INDEX_LIST finds each STOCK.INDEX_LIST name and passes that line and
 * the next three lines to PARSING_HTML, which strips the tags from each one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace myNamespace
{
    public static class _MODULE
    {
        /// <summary>
        /// Returns true when the folder exists afterwards, whether it was already there or was just
        /// created; errors during creation are swallowed.
        /// </summary>
        public static bool DIRECTORY_CREATE(string oPath)
        {
            bool bReturn = false;

            try
            {
                if (!Directory.Exists(oPath))
                    Directory.CreateDirectory(oPath);
            }
            catch { }

            try
            {
                if (Directory.Exists(oPath)) bReturn = true;
            }
            catch { }

            return bReturn;
        }

        public static List<string> PARSING_STOCK_INDEX_LIST(string oRawData)
        {
            List<string> Items = new List<string>();

            // Turns "&amp;" into "&" so names like "S&P BSE Sensex Index" match.
            oRawData = oRawData.Replace("amp;", "");

            // Assumes the name, price, change and percent cells sit on four consecutive lines.
            string[] arrContent = oRawData.Split('\n');

            string strStockName = "";
            string strPrice = "";
            string strChange = "";
            string strPercent = "";

            for (int i = 0; i < STOCK.INDEX_LIST.Count; i++)
            {
                string oFind = STOCK.INDEX_LIST[i];
                for (int j = 0; j < arrContent.Length; j++)
                {
                    // Only the first matching line is used. A name found nowhere adds no entry, so
                    // the result can be shorter than INDEX_LIST and later entries shift position.
                    // A match without three following lines adds a -;-;-;- placeholder.
                    if (arrContent[j].IndexOf(oFind) != -1)
                    {
                        if (j + 3 < arrContent.Length)
                        {
                            strStockName = PARSING_HTML(arrContent[j]);
                            strPrice = PARSING_HTML(arrContent[j + 1]);
                            strChange = PARSING_HTML(arrContent[j + 2]);
                            strPercent = PARSING_HTML(arrContent[j + 3]);

                            Items.Add(strStockName + ";" + strPrice + ";" + strChange + ";" + strPercent);
                        }
                        else
                            Items.Add("-" + ";" + "-" + ";" + "-" + ";" + "-");

                        break;
                    }
                }
            }

            return Items;
        }

        /// <summary>
        /// Keeps the text after the last "&gt; and before the next &lt;/, then removes commas, so
        /// &lt;td class="x"&gt;38,123.45&lt;/td&gt; gives 38123.45. With no &lt;/ the Substring
        /// call throws and "-" is returned. With no "&gt; only the first character is dropped.
        /// </summary>
        public static string PARSING_HTML(string oData)
        {
            string strReturn = oData;

            int iPos = -1;

            try
            {
                iPos = strReturn.LastIndexOf(@""">");

                strReturn = strReturn.Substring(iPos + 2);
                iPos = strReturn.IndexOf(@"</");

                strReturn = strReturn.Substring(0, iPos);

                strReturn = strReturn.Replace(",", "");
            }
            catch
            {
                return "-";
            }

            return strReturn;
        }
    }
}
