namespace WelviNex
{
    partial class frmFastControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFastControl));
            this.btnPrimary = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnSecondary = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnPrimary
            // 
            this.btnPrimary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrimary.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPrimary.Enabled = false;
            this.btnPrimary.Location = new System.Drawing.Point(609, 377);
            this.btnPrimary.Name = "btnPrimary";
            this.btnPrimary.Size = new System.Drawing.Size(179, 60);
            this.btnPrimary.TabIndex = 0;
            this.btnPrimary.Text = "OK";
            this.btnPrimary.UseVisualStyleBackColor = true;
            this.btnPrimary.Click += new System.EventHandler(this.btnPrimary_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(16, 12);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(772, 349);
            this.txtLog.TabIndex = 2;
            // 
            // btnSecondary
            // 
            this.btnSecondary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSecondary.Location = new System.Drawing.Point(424, 378);
            this.btnSecondary.Name = "btnSecondary";
            this.btnSecondary.Size = new System.Drawing.Size(179, 60);
            this.btnSecondary.TabIndex = 1;
            this.btnSecondary.Text = "Výpis do schránky";
            this.btnSecondary.UseVisualStyleBackColor = true;
            this.btnSecondary.Click += new System.EventHandler(this.btnSecondary_Click);
            // 
            // frmFastControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btnSecondary);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnPrimary);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmFastControl";
            this.Text = "ZenvovexPrinter Install";
            this.Load += new System.EventHandler(this.frmFastControl_Load);
            this.Shown += new System.EventHandler(this.frmFastControl_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.Button btnPrimary;
        public System.Windows.Forms.Button btnSecondary;
        public System.Windows.Forms.TextBox txtLog;
    }
}
