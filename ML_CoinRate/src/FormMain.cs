/*
 * Trains and runs a regression model that predicts a coin's rate from seven market figures. Button
 * 1 merges the recent daily tab-separated CSV files in _BASE.ML_PATH into one training file. It
 * then fits a FastTree model on that file and saves it twice: once under today's date and once as
 * Model_Recent.zip. Button 2 loads today's model, or the recent copy if today's is missing, into a
 * PredictionEngine. Button 3 uses that engine to score one tab-separated line typed into the form,
 * so buttons 2 and 3 have to be used in that order.
 */
using Microsoft.ML;

namespace ML_CoinRate
{
    public class FormMain : Form
    {
        /// <summary>
        /// Replaced by a new context on every create or load, so the context always belongs to the
        /// model built or loaded most recently.
        /// </summary>
        private MLContext? G_MLContext = null;
        /// <summary>
        /// Only LOADING_MODEL sets this field, and btnPredict_Click refuses to run while it is
        /// null. After creating a model, the load button is still needed before predicting.
        /// </summary>
        private PredictionEngine<CoinRateBase, CoinRatePrediction>? G_Predictor = null;

        /// <summary>
        /// Holds the merged training data. Its schema is saved into the model file next to the
        /// trained transformer.
        /// </summary>
        private IDataView? G_DataView = null;
        private ITransformer? G_Model = null;

        private Button? btnPredict;
        private Button? btnLoadingModel;
        private Button? btnCreatingModel;
        private TextBox? txtResult;
        private TextBox? txtInput;
        private Label? label1;
        private Label? label2;
        private GroupBox? groupBox1;
        private Button? btnClose;
        private Label? lblStatus;
        private CheckBox? chkIncludeToday;
        private Label? label3;
        private Label? label4;

        #region Data

        /// <summary>
        /// These stay empty until FormMain_Load fills them, so none of the model or data steps can
        /// run before the form has loaded.
        /// </summary>
        string _dataPath = "";
        string _modelPath = "";
        string _modelRecentPath = "";
        string _inputPath = "";
        string _outputPath = "";

        #endregion


        #region  Form

        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Today's date is captured once at load time, so a form left open past midnight keeps
        /// using the earlier day's Data_ and Model_ file names.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // 경로들 설정
            string yyyyMMdd = DateTime.Now.ToString("yyyyMMdd");
            _dataPath = _BASE.ML_PATH + "\\Data_" + yyyyMMdd + ".csv";
            _modelPath = _BASE.ML_PATH + "\\Model_" + yyyyMMdd + ".zip";
            _modelRecentPath = _BASE.ML_PATH + "\\Model_Recent.zip";

            _inputPath = _BASE.ML_PATH + "\\PredictInput.csv";
            _outputPath = _BASE.ML_PATH + "\\PredictOutput.csv";

            // The data folder must exist before any file is listed, read or written in it.
            _MODULE.DIRECTORY_CREATE(_BASE.ML_PATH);
        }

        #endregion


        /// <summary>
        /// Each stage runs only if the previous one succeeded. The status label ends on the message
        /// of the first stage that failed.
        /// </summary>
        private void btnCreatingModel_Click(object sender, EventArgs e)
        {
            lblStatus!.Text = "학습 데이터를 준비중입니다.";
            if (CREATE_TRAIN_DATA() == false)
            {
                lblStatus!.Text = "학습 데이터를 준비하지 못했습니다.";
                return;
            }

            lblStatus!.Text = "예측모델을 생성중입니다.";
            if (CREATE_MODEL() == false)
            {
                lblStatus!.Text = "예측모델을 생성하지 못했습니다.";
                return;
            }
            lblStatus!.Text = "예측모델을 생성했습니다.";
        }

        private void btnLoadingModel_Click(object sender, EventArgs e)
        {
            lblStatus!.Text = "예측모델을 로딩중입니다.";
            if (LOADING_MODEL() == false)
            {
                lblStatus!.Text = "예측모델이 없습니다.";
                return;
            }
            lblStatus!.Text = "예측모델을 로딩했습니다.";

        }

        /// <summary>
        /// A prediction needs a model loaded through button 2 first.
        /// </summary>
        private void btnPredict_Click(object sender, EventArgs e)
        {
            if (G_Predictor == null)
            {
                MessageBox.Show("로딩된 예측모델이 없습니다.");
                return;
            }

            CoinRateBase data = new CoinRateBase();

            // The line is trimmed and split on tabs only, so spaces inside it are not separators.
            // The default input text splits into exactly 8 fields.
            string[] words = txtInput!.Text.Trim().Split('\t');
            // The eighth field must be present but is never read. Only the first seven values are
            // fed to the model.
            if (words.Length != 8)
            {
                txtResult!.Text = "입력값이 부족합니다.(8개 필요)";
                return;
            }

            try
            {
                // Convert.ToSingle parses with the current culture. A bad value in any field goes
                // to the catch, and no prediction is made.
                data.TotalRise = Convert.ToSingle(words[0]);
                data.TotalEven = Convert.ToSingle(words[1]);
                data.TotalFall = Convert.ToSingle(words[2]);
                data.TotalAmount = Convert.ToSingle(words[3]);
                data.TotalRate = Convert.ToSingle(words[4]);
                data.CoinPrice = Convert.ToSingle(words[5]);
                data.CointAmount = Convert.ToSingle(words[6]);
            }
            catch
            {
                txtResult!.Text = "올바른 '입력 값'을 넣으세요.";
                return;
            }

            CoinRatePrediction prediction = G_Predictor.Predict(data);
            // With "0.##", a value of 1.6432 shows as "1.64" and 2.0 shows as "2".
            txtResult!.Text = $"CoinRate: {prediction.CoinRate:0.##}";
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }


        #region Functions

        /// <summary>
        /// Merges the matching daily files into one training file at _dataPath. It returns false
        /// when no file matched or a read or write fails.
        /// </summary>
        private bool CREATE_TRAIN_DATA()
        {
            // 최근 학습 데이터 날짜들
            Dictionary<string, string> trainDays = new Dictionary<string, string>();

            // The number of past days to train on comes from the registry value AI_TrainDay,
            // converted by _MODULE.STRING_TO_INTEGER.
            string inp = _MODULE.GetRegistryCurrentUser(_BASE.REG_KEY, "AI_TrainDay");
            int trainDay = _MODULE.STRING_TO_INTEGER(inp, 1);

            string yyyyMMdd;

            // Counting back starts from yesterday. With the box checked and trainDay 3, the keys
            // are today plus the three days before it, four dates in all, none repeated.
            if (chkIncludeToday!.Checked)
            {
                yyyyMMdd = DateTime.Now.ToString("yyyyMMdd");
                trainDays.Add(yyyyMMdd, yyyyMMdd);
            }

            for (int n = 0; n < trainDay; n++)
            {
                yyyyMMdd = DateTime.Today.AddDays(-1 * (n + 1)).ToString("yyyyMMdd");
                trainDays.Add(yyyyMMdd, yyyyMMdd);
            }

            // 학습 데이터 파일 찾기
            List<string> trainFiles = new List<string>();
            // Errors while listing the folder are swallowed. They leave trainFiles empty, so the
            // method returns false below.
            try
            {
                string[] files = Directory.GetFiles(_BASE.ML_PATH);
                foreach (string file in files)
                {
                    if (string.Compare(Path.GetExtension(file), ".csv", true) != 0)
                        continue;
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    string[] words = fileName.Split('_');
                    // Only names with exactly two underscores qualify, such as X_yyyyMMdd_Y. The
                    // merged output Data_yyyyMMdd.csv splits into two parts, so it is never read
                    // back as input.
                    if (words.Length != 3)
                        continue;

                    // The middle part of the name must match one of the wanted date keys exactly.
                    if (trainDays.ContainsKey(words[1]))
                        trainFiles.Add(file);
                }
            }
            catch
            {
            }

            if (trainFiles.Count == 0)
                return false;

            // 데이터를 읽어들인다.
            try
            {
                List<string> datas = new List<string>();
                // A single header row is written for the merged file. Its column names are the
                // ones CREATE_MODEL refers to in its pipeline.
                datas.Add("TotalRise\tTotalEven\tTotalFall\tTotalAmount\tTotalRate\tCoinPrice\tCointAmount\tCoinRate");


                foreach (string file in trainFiles)
                {
                    string[] lines = File.ReadAllLines(file);

                    // Starting at index 1 drops each source file's own header row, and blank lines
                    // are skipped.
                    for (int n = 1; n < lines.Length; n++)
                    {
                        if (lines[n].Trim().Length > 0)
                            datas.Add(lines[n]);
                    }
                }

                // Overwrites any training file already made for the same day.
                File.WriteAllLines(_dataPath, datas);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Seed 0 makes FastTree training repeatable for the same data. CoinRate becomes the label,
        /// and only the other seven columns are features. It returns false when loading, training
        /// or saving throws.
        /// </summary>
        private bool CREATE_MODEL()
        {
            try
            {
                // Create MLContext
                G_MLContext = new MLContext(seed: 0);

                // Load Data
                G_DataView = G_MLContext.Data.LoadFromTextFile<CoinRateBase>(_dataPath, hasHeader: true, separatorChar: '\t', allowQuoting: false);

                // Build training pipeline
                var trainingPipeline = G_MLContext.Transforms.CopyColumns("Label", "CoinRate")
                    .Append(G_MLContext.Transforms.Concatenate(
                        "Features", "TotalRise", "TotalEven", "TotalFall", "TotalAmount", "TotalRate", "CoinPrice", "CointAmount"))
                    .Append(G_MLContext.Regression.Trainers.FastTree(labelColumnName: "Label", featureColumnName: "Features", numberOfLeaves: 20, numberOfTrees: 100, minimumExampleCountPerLeaf: 10, learningRate: 0.2));

                // Fit runs both column transforms and trains the 100-tree FastTree model on the
                // loaded rows.
                G_Model = trainingPipeline.Fit(G_DataView);

                // FileMode.Create replaces an existing model file for the same day.
                using (var fileStream = new FileStream(_modelPath, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    G_MLContext.Model.Save(G_Model, G_DataView.Schema, fileStream);
                }

                // The recent copy is the fallback that LOADING_MODEL uses on a day when no dated
                // model exists.
                _MODULE.FILE_COPY(_modelPath, _modelRecentPath, true);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prefers today's dated model and falls back to Model_Recent.zip. Returns false when
        /// neither file exists or when loading throws, and leaves G_Predictor unchanged in those
        /// cases.
        /// </summary>
        private bool LOADING_MODEL()
        {
            try
            {
                bool existDayModel = _MODULE.FILE_EXIST(_modelPath);
                bool existRecentModel = _MODULE.FILE_EXIST(_modelRecentPath);

                if (existDayModel == false && existRecentModel == false)
                    return false;

                G_MLContext = new MLContext(seed: 0);

                if (existDayModel == true)
                    G_Model = G_MLContext.Model.Load(_modelPath, out _);
                else
                    G_Model = G_MLContext.Model.Load(_modelRecentPath, out _);

                // btnPredict_Click reuses this single engine for every prediction until the next
                // load.
                G_Predictor = G_MLContext.Model.CreatePredictionEngine<CoinRateBase, CoinRatePrediction>(G_Model);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Generated Code / Designer
        
        /// <summary>
        /// Disposes the designer's component container, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls and wires the three button handlers, Close and Load. chkIncludeToday
        /// starts checked, and txtInput starts with a sample of eight tab-separated values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            btnPredict = new System.Windows.Forms.Button();
            btnLoadingModel = new System.Windows.Forms.Button();
            btnCreatingModel = new System.Windows.Forms.Button();
            txtResult = new System.Windows.Forms.TextBox();
            txtInput = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label4 = new System.Windows.Forms.Label();
            btnClose = new System.Windows.Forms.Button();
            lblStatus = new System.Windows.Forms.Label();
            chkIncludeToday = new System.Windows.Forms.CheckBox();
            label3 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // btnPredict
            // 
            btnPredict.Location = new System.Drawing.Point(415, 73);
            btnPredict.Name = "btnPredict";
            btnPredict.Size = new System.Drawing.Size(193, 45);
            btnPredict.TabIndex = 9;
            btnPredict.Text = "3. 예측모델로 예측하기";
            btnPredict.UseVisualStyleBackColor = true;
            btnPredict.Click += btnPredict_Click;
            // 
            // btnLoadingModel
            // 
            btnLoadingModel.Location = new System.Drawing.Point(216, 73);
            btnLoadingModel.Name = "btnLoadingModel";
            btnLoadingModel.Size = new System.Drawing.Size(193, 45);
            btnLoadingModel.TabIndex = 8;
            btnLoadingModel.Text = "2. 예측모델 로드하기";
            btnLoadingModel.UseVisualStyleBackColor = true;
            btnLoadingModel.Click += btnLoadingModel_Click;
            // 
            // btnCreatingModel
            // 
            btnCreatingModel.Location = new System.Drawing.Point(17, 73);
            btnCreatingModel.Name = "btnCreatingModel";
            btnCreatingModel.Size = new System.Drawing.Size(193, 45);
            btnCreatingModel.TabIndex = 7;
            btnCreatingModel.Text = "1. 예측모델 생성하기";
            btnCreatingModel.UseVisualStyleBackColor = true;
            btnCreatingModel.Click += btnCreatingModel_Click;
            // 
            // txtResult
            // 
            txtResult.Location = new System.Drawing.Point(16, 119);
            txtResult.Name = "txtResult";
            txtResult.Size = new System.Drawing.Size(560, 23);
            txtResult.TabIndex = 6;
            // 
            // txtInput
            // 
            txtInput.Location = new System.Drawing.Point(16, 42);
            txtInput.Name = "txtInput";
            txtInput.Size = new System.Drawing.Size(560, 23);
            txtInput.TabIndex = 10;
            txtInput.Text = "92\t3\t21\t20468.70\t2.39\t433\t157.45\t1.643";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(16, 24);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(50, 15);
            label1.TabIndex = 11;
            label1.Text = "입력 값:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(16, 101);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(50, 15);
            label2.TabIndex = 12;
            label2.Text = "결과 값:";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(txtInput);
            groupBox1.Controls.Add(txtResult);
            groupBox1.Location = new System.Drawing.Point(17, 172);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(591, 161);
            groupBox1.TabIndex = 13;
            groupBox1.TabStop = false;
            groupBox1.Text = "예측하기";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label4.ForeColor = System.Drawing.Color.Red;
            label4.Location = new System.Drawing.Point(16, 71);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(467, 13);
            label4.TabIndex = 13;
            label4.Text = "전체상승, 전체보합, 전체하락, 전체거래대금, 전체등락률, 코인가격, 코인거래대금, 코인등락률";
            // 
            // btnClose
            // 
            btnClose.Location = new System.Drawing.Point(495, 348);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(113, 35);
            btnClose.TabIndex = 14;
            btnClose.Text = "닫기";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblStatus.Location = new System.Drawing.Point(17, 23);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(251, 32);
            lblStatus.TabIndex = 15;
            lblStatus.Text = "현재 작업이 없습니다.";
            // 
            // chkIncludeToday
            // 
            chkIncludeToday.AutoSize = true;
            chkIncludeToday.Checked = true;
            chkIncludeToday.CheckState = System.Windows.Forms.CheckState.Checked;
            chkIncludeToday.Location = new System.Drawing.Point(17, 123);
            chkIncludeToday.Name = "chkIncludeToday";
            chkIncludeToday.Size = new System.Drawing.Size(142, 19);
            chkIncludeToday.TabIndex = 16;
            chkIncludeToday.Text = "오늘 데이터 포함하기";
            chkIncludeToday.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(433, 124);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(160, 15);
            label3.TabIndex = 13;
            label3.Text = "올바른 '입력 값'을 넣으세요.";
            // 
            // FormMain
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(625, 400);
            Controls.Add(label3);
            Controls.Add(chkIncludeToday);
            Controls.Add(lblStatus);
            Controls.Add(btnPredict);
            Controls.Add(btnClose);
            Controls.Add(groupBox1);
            Controls.Add(btnLoadingModel);
            Controls.Add(btnCreatingModel);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormMain";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "RABBIT - 학습 모멜 생성 및 예측";
            Load += FormMain_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
