/*
 * Holds app-wide paths. Static initializers run in declaration order, so JOB_PATH must stay above
 * CRAWLING_PATH.
 */
namespace myNamespace
{
    public static class _BASE
    {
        public static string APP_NAME = "STOCK INFO";
        public static string APP_PATH = @"C:\Program Files\GaltaZa";

        public static string JOB_PATH = System.Environment.GetEnvironmentVariable("JOB_PATH") ?? @"C:\GaltaZa-Job";
        public static string CRAWLING_PATH = JOB_PATH + @"\Crawling";
    }
}
