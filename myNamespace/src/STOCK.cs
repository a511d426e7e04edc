/*
 * Holds the index names searched for in the page and the shared result list that parsing fills and
 * file saving reads.
 */
using System;
using System.Collections.Generic;

namespace myNamespace
{
    public static class STOCK
    {
        public static List<string> INDEX_LIST = new List<string> { "The Asia Dow Index USD", "NIKKEI 225 Index", "Hang Seng Index", "Shanghai Composite Index", "S&P BSE Sensex Index",
                                                                   "FTSE Straits Times Index", "S&P/ASX 200 Benchmark Index", "KOSPI Composite Index" };

        /// <summary>
        /// Eight Korean labels, one for each INDEX_LIST entry, in the same order.
        /// </summary>
        public static List<string> INDEX_COMMENT = new List<string> { "아시아 다우존스", "일본 NIKKEI", "홍콩 HSI", "중국 상하이 SHCOMP", "인디아 뭄바이 S&P BSE",
                                                                   "싱가포르 SGX", "호주 S&P/ASX", "한국 KOSIP" };

        public static List<string> STOCK_INDEX;
    }
}
