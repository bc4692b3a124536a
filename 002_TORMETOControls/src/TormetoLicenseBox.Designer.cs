namespace TORMETO.Controls
{
    partial class TormetoLicenseBox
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
            this.NameLabel = new TormetoLabel();
            this.TextBoxLeft = new TormetoTextBox();
            this.LabelLeft = new TormetoLabel();
            this.TextBoxMiddle = new TormetoTextBox();
            this.LabelRight = new TormetoLabel();
            this.TextBoxRight = new TormetoTextBox();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(0, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(120, 20);
            this.NameLabel.TabIndex = 0;
            this.NameLabel.Text = "TormetoLicenseBox";
            this.NameLabel.Click += new System.EventHandler(this.NameLabel_Click);
            // 
            // TextBoxLeft
            // 
            this.TextBoxLeft.CellValue = "";
            this.TextBoxLeft.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBoxLeft.LimitLength = 6;
            this.TextBoxLeft.Location = new System.Drawing.Point(120, 0);
            this.TextBoxLeft.MaxTextLength = 7;
            this.TextBoxLeft.Name = "TextBoxLeft";
            this.TextBoxLeft.Size = new System.Drawing.Size(42, 20);
            this.TextBoxLeft.TabIndex = 1;
            this.TextBoxLeft.TextChanged += new System.EventHandler(this.TextBoxLeft_TextChanged);
            // 
            // LabelLeft
            // 
            this.LabelLeft.Location = new System.Drawing.Point(163, 0);
            this.LabelLeft.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.LabelLeft.MaxTextLength = 2;
            this.LabelLeft.Name = "LabelLeft";
            this.LabelLeft.Size = new System.Drawing.Size(12, 20);
            this.LabelLeft.TabIndex = 2;
            this.LabelLeft.Text = "-";
            this.LabelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextBoxMiddle
            // 
            this.TextBoxMiddle.CellValue = "";
            this.TextBoxMiddle.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBoxMiddle.LimitLength = 6;
            this.TextBoxMiddle.Location = new System.Drawing.Point(176, 0);
            this.TextBoxMiddle.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBoxMiddle.MaxTextLength = 7;
            this.TextBoxMiddle.Name = "TextBoxMiddle";
            this.TextBoxMiddle.Size = new System.Drawing.Size(42, 20);
            this.TextBoxMiddle.TabIndex = 3;
            this.TextBoxMiddle.TextChanged += new System.EventHandler(this.TextBoxMiddle_TextChanged);
            // 
            // LabelRight
            // 
            this.LabelRight.Location = new System.Drawing.Point(219, 0);
            this.LabelRight.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.LabelRight.MaxTextLength = 2;
            this.LabelRight.Name = "LabelRight";
            this.LabelRight.Size = new System.Drawing.Size(12, 20);
            this.LabelRight.TabIndex = 4;
            this.LabelRight.Text = "-";
            this.LabelRight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextBoxRight
            // 
            this.TextBoxRight.CellValue = "";
            this.TextBoxRight.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBoxRight.LimitLength = 5;
            this.TextBoxRight.Location = new System.Drawing.Point(232, 0);
            this.TextBoxRight.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBoxRight.MaxTextLength = 6;
            this.TextBoxRight.Name = "TextBoxRight";
            this.TextBoxRight.Size = new System.Drawing.Size(36, 20);
            this.TextBoxRight.TabIndex = 5;
            this.TextBoxRight.TextChanged += new System.EventHandler(this.TextBoxRight_TextChanged);
            // 
            // TormetoLicenseBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextBoxRight);
            this.Controls.Add(this.LabelRight);
            this.Controls.Add(this.TextBoxMiddle);
            this.Controls.Add(this.LabelLeft);
            this.Controls.Add(this.TextBoxLeft);
            this.Controls.Add(this.NameLabel);
            this.Name = "TormetoLicenseBox";
            this.Size = new System.Drawing.Size(285, 47);
            this.ResumeLayout(false);
        }

        private TormetoLabel NameLabel;
        private TormetoTextBox TextBoxLeft;
        private TormetoLabel LabelLeft;
        private TormetoTextBox TextBoxMiddle;
        private TormetoLabel LabelRight;
        private TormetoTextBox TextBoxRight;
    }
}
