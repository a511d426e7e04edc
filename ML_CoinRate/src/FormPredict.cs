/*
 * Runs one batch prediction as soon as the form is shown, then closes the form. Load works out the
 * model and file paths and reads the AI_ShowPopup registry flag. If that flag is not "true", it
 * shifts the window's left edge to -2000. Shown checks in turn that a model exists, that
 * PredictInput.csv exists, and that the old PredictOutput.csv can be deleted. It then loads the
 * model and writes each input line with a predicted CoinRate appended. The label reports the
 * outcome of each step.
 */
using System.Text;
using Microsoft.ML;

namespace ML_CoinRate
{
    public class FormPredict : Form
    {
        /// <summary>
        /// Set only by LOADING_MODEL. G_DataView is never assigned in this form.
        /// </summary>
        private MLContext? G_MLContext = null;
        private PredictionEngine<CoinRateBase, CoinRatePrediction>? G_Predictor = null;

        private IDataView? G_DataView = null;
        private ITransformer? G_Model = null;

        private Label? lblStatus;

        #region Data

        /// <summary>
        /// Raw registry string, compared with "true" exactly and case-sensitively in Load and in
        /// Shown.
        /// </summary>
        private string _popUp = "";
        private string _modelPath = "";
        private string _modelRecentPath = "";

        private string _inputPath = "";
        private string _outputPath = "";

        #endregion


        #region  Form

        public FormPredict()
        {
            InitializeComponent();
        }

        private void FormPredict_Load(object sender, EventArgs e)
        {
            // 경로들 설정
            string yyyyMMdd = DateTime.Now.ToString("yyyyMMdd");
            _modelPath = _BASE.ML_PATH + "\\Model_" + yyyyMMdd + ".zip";
            _modelRecentPath = _BASE.ML_PATH + "\\Model_Recent.zip";

            _inputPath = _BASE.ML_PATH + "\\PredictInput.csv";
            _outputPath = _BASE.ML_PATH + "\\PredictOutput.csv";

            _MODULE.DIRECTORY_CREATE(_BASE.ML_PATH);

            // Any value other than "true", including an empty one, moves the window by setting
            // Left to -2000. ShowInTaskbar is also false for this form.
            _popUp = _MODULE.GetRegistryCurrentUser(_BASE.REG_KEY, "AI_ShowPopup");
            if (_popUp != "true")
                Left = -2000;
        }

        /// <summary>
        /// The checks run in order and stop at the first one that fails. Prediction only starts
        /// when a model file exists, the input file exists and deleting the old output file
        /// succeeds.
        /// </summary>
        private void FormPredict_Shown(object sender, EventArgs e)
        {
            bool existDayModel = _MODULE.FILE_EXIST(_modelPath);
            bool existRecentModel = _MODULE.FILE_EXIST(_modelRecentPath);

            if (existDayModel == false && existRecentModel == false)
                lblStatus!.Text = "예측모델이 전혀 없습니다.";
            else if (_MODULE.FILE_EXIST(_inputPath) == false)
                lblStatus!.Text = "예측할 파일(데이터)이 없습니다.";
            else if (_MODULE.FILE_DELETE(_outputPath) == false)
                lblStatus!.Text = "이전 예측된 파일(데이터)을 삭제할 수 없습니다.";
            else
            {
                lblStatus!.Text = "예측모델을 로딩중입니다.";
                // The result is not checked here. A load failure leaves G_Predictor null, which
                // makes PREDICTING_DATA return false.
                LOADING_MODEL();
                lblStatus!.Text = "데이터를 예측중입니다.";
                if (PREDICTING_DATA() == false)
                    lblStatus!.Text = "데이터를 예측하지 못했습니다.";
                else
                    lblStatus!.Text = "데이터 예측을 완료했습니다.";
            }

            // Only when popups are enabled does it pause through _MODULE.DELAY_TIME_TIMER(3)
            // before closing. Otherwise the form closes as soon as the work ends.
            if (_popUp == "true")
                _MODULE.DELAY_TIME_TIMER(3);

            Close();
        }

        #endregion


        #region Functions

        /// <summary>
        /// Same file choice as the main form: today's dated model first, then Model_Recent.zip.
        /// Every failure is swallowed.
        /// </summary>
        private void LOADING_MODEL()
        {
            try
            {
                bool existDayModel = _MODULE.FILE_EXIST(_modelPath);
                bool existRecentModel = _MODULE.FILE_EXIST(_modelRecentPath);

                if (existDayModel == false && existRecentModel == false)
                    return;

                G_MLContext = new MLContext(seed: 0);

                if (existDayModel == true)
                    G_Model = G_MLContext.Model.Load(_modelPath, out _);
                else
                    G_Model = G_MLContext.Model.Load(_modelRecentPath, out _);

                G_Predictor = G_MLContext.Model.CreatePredictionEngine<CoinRateBase, CoinRatePrediction>(G_Model);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any exception, such as an empty input file or an unparsable number, aborts the whole run
        /// with false, and nothing is written.
        /// </summary>
        private bool PREDICTING_DATA()
        {
            try
            {
                // One instance is reused for every row. All seven fields are overwritten before
                // each Predict call.
                var data = new CoinRateBase();

                if (G_Predictor == null)
                    return false;

                // The output has one line per input line, so line n of the output always lines up
                // with line n of the input.
                string[] inputs = File.ReadAllLines(_inputPath, Encoding.UTF8);
                string[] results = new string[inputs.Length];

                // The header line gets the new column name. An empty file throws here and leads to
                // false.
                results[0] = inputs[0] + "\tCoinRateAI";

                for (int n = 1; n < inputs.Length; n++)
                {
                    string[] words = inputs[n].Trim().Split('\t');
                    // A line that does not split into 8 fields, blank lines included, is copied
                    // through unchanged with no prediction.
                    if (words.Length != 8)
                    {
                        results[n] = inputs[n];
                        continue;
                    }

                    data.TotalRise = Convert.ToSingle(words[0]);
                    data.TotalEven = Convert.ToSingle(words[1]);
                    data.TotalFall = Convert.ToSingle(words[2]);
                    data.TotalAmount = Convert.ToSingle(words[3]);
                    data.TotalRate = Convert.ToSingle(words[4]);
                    data.CoinPrice = Convert.ToSingle(words[5]);
                    data.CointAmount = Convert.ToSingle(words[6]);

                    CoinRatePrediction prediction = G_Predictor.Predict(data);

                    // The original untrimmed line is kept and the prediction is appended to it.
                    // For example, 1.6 is written as "1.60".
                    results[n] = inputs[n] + "\t" + prediction.CoinRate.ToString("0.00");
                }

                File.WriteAllLines(_outputPath, results);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Generated Code / Designer
        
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
        /// Creates the status label and wires Load and Shown. The whole batch run happens in those
        /// two handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPredict));
            lblStatus = new Label();
            SuspendLayout();
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblStatus.Location = new System.Drawing.Point(24, 35);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(251, 32);
            lblStatus.TabIndex = 1;
            lblStatus.Text = "현재 작업이 없습니다.";
            // 
            // FormPredict
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(534, 117);
            Controls.Add(lblStatus);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormPredict";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "RABBIT - PREDICT";
            Load += FormPredict_Load;
            Shown += FormPredict_Shown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
