namespace ML_CoinRate
{
    /// <summary>
    /// The application settings that Program.Main applies before its first window.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
