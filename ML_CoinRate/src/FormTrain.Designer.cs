namespace ML_CoinRate
{
    partial class FormTrain
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTrain));
            lblStatus = new Label();
            SuspendLayout();
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("맑은 고딕", 18F, FontStyle.Regular, GraphicsUnit.Point);
            lblStatus.Location = new Point(24, 35);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(251, 32);
            lblStatus.TabIndex = 0;
            lblStatus.Text = "현재 작업이 없습니다.";
            // 
            // FormTrain
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(534, 117);
            Controls.Add(lblStatus);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormTrain";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "RABBIT - TRAIN";
            Load += FormTrain_Load;
            Shown += FormTrain_Shown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lblStatus;
    }
}
