namespace myNamespace
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.webMain = new System.Windows.Forms.WebBrowser();
            this.notifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // webMain
            // 
            this.webMain.Location = new System.Drawing.Point(12, 12);
            this.webMain.MinimumSize = new System.Drawing.Size(20, 20);
            this.webMain.Name = "webMain";
            this.webMain.ScrollBarsEnabled = false;
            this.webMain.Size = new System.Drawing.Size(636, 431);
            this.webMain.TabIndex = 0;
            // 
            // timerMain
            // 
            this.timerMain.Interval = 3000;
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 455);
            this.Controls.Add(this.webMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.Text = "CRAWLING - ASIA";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser webMain;
        private System.Windows.Forms.NotifyIcon notifyIconMain;
        private System.Windows.Forms.Timer timerMain;
    }
}
