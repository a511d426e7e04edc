/*
 * Runs ML_CoinRate's training, prediction and main forms end to end against a fresh temporary
 * ML_PATH folder per test, with the AI_TrainDay registry value set to 1 and then put back. Each
 * test writes tab-separated daily snapshot files, runs a form with Application.Run until it
 * closes, and then checks the files or control text it left. Parallel test runs are turned off for
 * the whole assembly because every test shares the static _BASE.ML_PATH and one registry value.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ML_CoinRate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs ML_CoinRate's forms as Program.Main starts them, on daily files written into a temporary ML_PATH.
    /// </summary>
    public class CoinRateTests : IDisposable
    {
        const string Header = "TotalRise\tTotalEven\tTotalFall\tTotalAmount\tTotalRate\tCoinPrice\tCointAmount\tCoinRate";

        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the test changed it. Dispose deletes the value when this is empty and otherwise writes
        /// it back.
        /// </summary>
        readonly string trainDay = _MODULE.GetRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay");
        readonly string today = DateTime.Today.ToString("yyyyMMdd");

        public CoinRateTests()
        {
            Directory.CreateDirectory(dir);
            _BASE.ML_PATH = dir;
            _MODULE.SetRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay", "1");
        }

        public void Dispose()
        {
            if (trainDay == "")
                _MODULE.DelRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay");
            else
                _MODULE.SetRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay", trainDay);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes Snap_&lt;date&gt;_Coin.csv for the day that many days back, whose CoinRate follows TotalRate.
        /// </summary>
        void WriteDailyFile(int daysBack, int rows)
        {
            // Row i=0 is "20 3 60 15000 -2.00 433 157.45 -4.000" and row i=39 is "59 3 21 18900
            // 1.90 … 3.800", so CoinRate is always exactly twice TotalRate.
            var lines = Enumerable.Range(0, rows).Select(i =>
                $"{20 + i}\t3\t{60 - i}\t{15000 + i * 100}\t{(i - 20) / 10.0:0.00}\t433\t157.45\t{(i - 20) / 5.0:0.000}");
            File.WriteAllLines(MLFile("Snap_" + DateTime.Today.AddDays(-daysBack).ToString("yyyyMMdd") + "_Coin.csv"),
                new[] { Header }.Concat(lines));
        }

        string MLFile(string name) => Path.Combine(dir, name);

        [Fact]
        public void Train_MergesYesterdayAndSavesModelsOncePerDay()
        {
            WriteDailyFile(1, 40);
            WriteDailyFile(2, 5);

            Application.Run(new FormTrain());

            string[] data = File.ReadAllLines(MLFile("Data_" + today + ".csv"));
            Assert.Equal(Header, data[0]);
            // 41 is the header plus yesterday's 40 rows, so the 5-row file from two days back must
            // not be merged.
            Assert.Equal(41, data.Length);
            Assert.True(File.Exists(MLFile("Model_Recent.zip")));
            DateTime saved = File.GetLastWriteTimeUtc(MLFile("Model_" + today + ".zip"));

            // Once today's data file is deleted, a second run must neither rebuild it nor rewrite
            // today's model, and the unchanged write time shows that the model was not rewritten.
            File.Delete(MLFile("Data_" + today + ".csv"));
            Application.Run(new FormTrain());

            Assert.False(File.Exists(MLFile("Data_" + today + ".csv")));
            Assert.Equal(saved, File.GetLastWriteTimeUtc(MLFile("Model_" + today + ".zip")));
        }

        [Fact]
        public void Predict_AddsPredictionColumnAndCopiesShortRows()
        {
            WriteDailyFile(1, 40);
            Application.Run(new FormTrain());
            File.WriteAllLines(MLFile("PredictInput.csv"), new[] { Header,
                "25\t3\t55\t15500\t-1.50\t433\t157.45\t0", "55\t3\t25\t18500\t1.50\t433\t157.45\t0", "short\trow" });

            Application.Run(new FormPredict());

            string[] output = File.ReadAllLines(MLFile("PredictOutput.csv"));
            Assert.Equal(Header + "\tCoinRateAI", output[0]);
            Assert.Matches(@"^25\t.*\t0\t-?\d+\.\d\d$", output[1]);
            Assert.Matches(@"^55\t.*\t0\t-?\d+\.\d\d$", output[2]);
            // Both rows sit on the line the model was trained on, with TotalRate -1.50 and 1.50,
            // so the first prediction must be lower. The CoinRate input of 0 is copied through
            // unchanged before the new column.
            Assert.True(float.Parse(output[1].Split('\t')[8]) < float.Parse(output[2].Split('\t')[8]));
            Assert.Equal("short\trow", output[3]);
        }

        [Fact]
        public void Window_CreatesLoadsAndPredicts()
        {
            var form = new ML_CoinRate.FormMain();
            string noData = "", noModel = "", result = "", shortInput = "", badInput = "";
            form.Shown += (s, e) =>
            {
                // Find searches nested containers too. The clicks run in Shown so that the
                // controls exist, and form.Close ends Application.Run so the asserts read the
                // captured texts afterwards.
                Control Find(string name) => form.Controls.Find(name, true)[0];

                ((Button)Find("btnCreatingModel")).PerformClick();
                noData = Find("lblStatus").Text;

                // A yesterday file with only its header is expected to move the status from the
                // first message to the second.
                WriteDailyFile(1, 0);
                ((Button)Find("btnCreatingModel")).PerformClick();
                noModel = Find("lblStatus").Text;

                WriteDailyFile(1, 40);
                ((Button)Find("btnCreatingModel")).PerformClick();
                ((Button)Find("btnLoadingModel")).PerformClick();
                ((Button)Find("btnPredict")).PerformClick();
                result = Find("txtResult").Text;

                Find("txtInput").Text = "92\t3\t21";
                ((Button)Find("btnPredict")).PerformClick();
                shortInput = Find("txtResult").Text;

                // This row has eight fields but a non-numeric fourth one, so it reaches the
                // invalid-input message rather than the field-count message checked just before.
                Find("txtInput").Text = "92\t3\t21\tx\t2.39\t433\t157.45\t1.643";
                ((Button)Find("btnPredict")).PerformClick();
                badInput = Find("txtResult").Text;
                form.Close();
            };

            Application.Run(form);

            Assert.Contains("준비하지 못했습니다", noData);
            Assert.Contains("생성하지 못했습니다", noModel);
            Assert.StartsWith("CoinRate: ", result);
            Assert.Contains("(8개 필요)", shortInput);
            Assert.Equal("올바른 '입력 값'을 넣으세요.", badInput);
        }
    }
}
