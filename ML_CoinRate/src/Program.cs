/*
 * Chooses the form to run from the first command-line argument and records the mode in
 * _BASE.CMD_PARAMETER: no argument opens FormMain, "train" in any letter case opens FormTrain, and
 * "predict" opens FormPredict. Any other argument matches no branch, so the program exits without
 * showing a form.
 */
namespace ML_CoinRate
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] Args)
        {
            // 나중에 처리 방식 비교용
            _BASE.CMD_PARAMETER = "";
            if (Args.Length == 0)
            {
                _BASE.CMD_PARAMETER = "";
                ApplicationConfiguration.Initialize();
                Application.Run(new FormMain());
            }
            else if (string.Compare(Args[0], "train", true) == 0)
            {
                _BASE.CMD_PARAMETER = "TRAIN";
                ApplicationConfiguration.Initialize();
                Application.Run(new FormTrain());
            }
            else if (string.Compare(Args[0], "predict", true) == 0)
            {
                _BASE.CMD_PARAMETER = "PREDICT";
                ApplicationConfiguration.Initialize();
                Application.Run(new FormPredict());
            }
        }
    }
}
