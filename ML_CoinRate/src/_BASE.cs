namespace ML_CoinRate
{
    /// <summary>
    /// ML_PATH is built from JOB_PATH once, when the class initializes. Assigning JOB_PATH later
    /// does not move it.
    /// </summary>
    public static class _BASE
    {
        // Program Path
        public static string APP_PATH = "...";

        // 매매 자료가 파일로 저장되는 경로
        public static string JOB_PATH = Environment.GetEnvironmentVariable("JOB_PATH") ?? @"C:\GaltaZa-Job";

        // 기계학습 훈련 및 예측 결과 저장
        public static string ML_PATH = JOB_PATH + @"\MLData";

        // 프로그램 사용 중 설정 경로
        public static string REG_KEY = @"Software\GaltaZa";

        // 학습 TRAIN, 예측 PREDICT
        public static string CMD_PARAMETER = "";
    }
}
