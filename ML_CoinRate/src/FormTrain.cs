/*
 * Builds the day's training file and regression model when this form opens. Load sets the dated
 * data and model paths under ML_PATH, creates that folder, and moves the window off screen unless
 * the registry popup flag is exactly "true". Shown depends on those values, so it must run after
 * Load. Shown stops at once if today's model file already exists. Otherwise it merges the earlier
 * days' CSV rows into one tab-separated file, trains a FastTree regression model on it, saves the
 * model and copies it over Model_Recent.zip, showing each step in the label, and then closes.
 */
using Microsoft.Win32;
using Microsoft.ML;
using Microsoft.ML.Transforms;
using Microsoft.ML.Trainers.FastTree;

namespace ML_CoinRate
{
    public partial class FormTrain : Form
    {
        /// <summary>
        /// Created fresh in CREATE_MODEL with seed 0, so repeated training on the same data gives
        /// repeatable results.
        /// </summary>
        private MLContext G_MLContext;
        private PredictionEngine<CoinRateBase, CoinRatePrediction> G_Predictor;

        /// <summary>
        /// Filled by CREATE_MODEL; saving needs both the fitted model and this view's schema.
        /// </summary>
        private IDataView G_DataView;
        private ITransformer G_Model;

        /// <summary>
        /// Only the exact, case-sensitive value "true" shows the window and adds the closing delay;
        /// a missing value reads as "".
        /// </summary>
        private string _popUp = "";
        private string _dataPath = "";
        private string _modelPath = "";
        private string _modelRecentPath = "";

        public FormTrain()
        {
            InitializeComponent();
        }

        private void FormTrain_Load(object sender, EventArgs e)
        {
            // An 8-digit year-month-day stamp gives one data file and one model file per calendar
            // day.
            string currentDate = DateTime.Now.ToString("yyyyMMdd");

            // 학습자료, 모델 생성
            _dataPath  = _BASE.ML_PATH + @"\Data_"  + currentDate + ".csv";
            // Shown skips all work when this file exists, so training runs at most once a day
            // unless the file is removed.
            _modelPath = _BASE.ML_PATH + @"\Model_" + currentDate + ".zip";
            // Fixed name that every successful training run overwrites.
            _modelRecentPath = _BASE.ML_PATH + @"\Model_Recent.zip";

            // The folder must exist before it is listed, written to or saved into; the returned
            // result is not checked.
            _MODULE.DIRECTORY_CREATE(_BASE.ML_PATH);

            // 화면을 표시하지 않기 위한 조건 확인
            _popUp = _MODULE.GetRegistryCurrentUser(_BASE.REG_KEY, "AI_ShowPopup");
            // The form is still shown, so Shown still fires and training still runs, but the
            // window sits outside the visible screen.
            if (_popUp != "true")
                this.Left = -2000;
        }

        private void FormTrain_Shown(object sender, EventArgs e)
        {
            // 예측모델이 있으면 현재 프로그램 종료
            if (_MODULE.FILE_EXIST(_modelPath) == true)
            {
                // Closing the only form ends Application.Run, so the process exits.
                this.Close();
                return;
            }

            // 학습데이터 생성
            lblStatus.Text = "학습 데이터를 준비중입니다.";
            // A model is only attempted once a training file has been written.
            if (CREATE_TRAIN_DATA() == false)
            {
                lblStatus.Text = "학습 데이터를 준비하지 못했습니다.";
            }
            else
            {
                // 예측모델 생성
                lblStatus.Text = "예측모델을 생성중입니다.";
                if (CREATE_MODEL() == false)
                    lblStatus.Text = "예측모델을 생성하지 못했습니다.";
                else
                    lblStatus.Text = "예측모델을 생성했습니다.";
            }

            // 화면을 표시한 경우 잠시 대기
            if (_popUp == "true")
                _MODULE.DELAY_TIME_TIMER(3);

            // 프로그램 종료
            this.Close();
        }

        /// <summary>
        /// 예측모델 생성하는데 필요한 데이터를 취합하여 준비한다
        /// </summary>
        private bool CREATE_TRAIN_DATA()
        {
            // 훈련 기간을 날짜 형태로 만듬
            Dictionary<string, string> trainDays = new Dictionary<string, string>();

            string inputDay = _MODULE.GetRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay");
            // A missing or non-numeric value falls back to 1 day; zero or a negative value makes
            // the loop below add no dates, so no files match and the method returns false.
            int    inputCnt = _MODULE.STRING_TO_INTEGER(inputDay, 1);

            for (int i = 0; i < inputCnt; i++)
            {
                // Dates count back from yesterday and leave out today: with a count of 3 they are
                // 1, 2 and 3 days ago.
                string trainStr = DateTime.Today.AddDays(-1 * (i + 1)).ToString("yyyyMMdd");
                // Each loop step gives a different date, so Add never meets a duplicate key.
                trainDays.Add(trainStr, trainStr);
            }

            // 취합 대상 파일 준비
            List<string> trainFiles = new List<string>();
            // Listing errors are swallowed and leave the file list empty, which returns false
            // below.
            try
            {
                string[] files = Directory.GetFiles(_BASE.ML_PATH);
                foreach (string file in files)
                {
                    if (string.Compare(Path.GetExtension(file), ".csv", true) != 0)
                        continue;

                    // 파일명에서 _날짜
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    // Only names with exactly three '_' parts are used, and their middle part must
                    // be a training date. Today's own Data_ file splits into two parts, so it is
                    // never read back as input.
                    string[] words = fileName.Split('_');
                    if (words.Length != 3)
                        continue;

                    // 훈련날짜 포함 파일 준비
                    if (trainDays.ContainsKey(words[1]) == true)
                        trainFiles.Add(file);
                }
            }
            catch { }

            if (trainFiles.Count == 0)
                return false;

            // 학습자료 파일 취합
            try
            {
                // The header names match the CoinRateBase fields. The source rows are copied
                // unchanged, so those files must also be tab-separated in the same column order.
                List<string> datas = new List<string>();
                datas.Add("TotalRise\tTotalEven\tTotalFall\tTotalAmount\tTotalRate\tCoinPrice\tCointAmount\tCoinRate");
                foreach (string file in trainFiles)
                {
                    string[] lines = File.ReadAllLines(file);
                    // Starting at 1 drops each source file's own header line; blank lines are
                    // dropped as well.
                    for (int i = 1; i < lines.Length; i++)
                    {
                        if (lines[i].Trim().Length > 0)
                            datas.Add(lines[i]);
                    }
                }

                // 학습용 파일 생성
                File.WriteAllLines(_dataPath, datas);
            }
            catch { return false; }

            // WriteAllLines overwrites any file already written today with the same name.
            return true;
        }

        /// <summary>
        /// 예측모델 만들기
        /// </summary>
        private bool CREATE_MODEL()
        {
            try
            {
                G_MLContext = new MLContext(seed: 0);
                // Tab separator and hasHeader true; columns are bound by the LoadColumn indexes,
                // not by the header text.
                G_DataView = G_MLContext.Data.LoadFromTextFile<CoinRateBase>(_dataPath, '\t', true);

                // CoinRate is copied into Label as the regression target, the other seven columns
                // are joined into Features, and FastTree reads Label and Features by default.
                var pipeline =
                          G_MLContext.Transforms.CopyColumns(outputColumnName: "Label", inputColumnName: "CoinRate")
                .Append(G_MLContext.Transforms.Concatenate(outputColumnName: "Features",
                       "TotalRise", "TotalEven", "TotalFall", "TotalAmount", "TotalRate", "CoinPrice", "CointAmount"))
                .Append(G_MLContext.Regression.Trainers.FastTree());

                // Train the model
                G_Model = pipeline.Fit(G_DataView);

                // Save
                using (FileStream fileStream = new FileStream(_modelPath, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    // The input schema is saved with the model so a later load knows which input
                    // columns it expects.
                    G_MLContext.Model.Save(G_Model, G_DataView.Schema, fileStream);
                }

                // 최종 예측모델 갱신
                _MODULE.FILE_COPY(_modelPath, _modelRecentPath, true);
            }
            catch { return false; }

            // Success rests on training and saving only; the copy to the recent model's path
            // returns a bool that is not consulted.
            return true;
        }
    }
}
