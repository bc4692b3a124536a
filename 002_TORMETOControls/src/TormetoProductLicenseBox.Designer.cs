namespace TORMETO.Controls
{
    partial class TormetoProductLicenseBox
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

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.NameLabel = new TORMETO.Controls.TormetoLabel();
            this.TextBox1st = new TORMETO.Controls.TormetoTextBox();
            this.Label1st = new TORMETO.Controls.TormetoLabel();
            this.TextBox2nd = new TORMETO.Controls.TormetoTextBox();
            this.Label2nd = new TORMETO.Controls.TormetoLabel();
            this.TextBox3rd = new TORMETO.Controls.TormetoTextBox();
            this.TextBox4th = new TORMETO.Controls.TormetoTextBox();
            this.Label3rd = new TORMETO.Controls.TormetoLabel();
            this.TextBox5th = new TORMETO.Controls.TormetoTextBox();
            this.Label4th = new TORMETO.Controls.TormetoLabel();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(0, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(120, 20);
            this.NameLabel.TabIndex = 0;
            this.NameLabel.Text = "TormetoLicenseBox";
            this.NameLabel.UseDisabledColor = false;
            this.NameLabel.Click += new System.EventHandler(this.NameLabel_Click);
            // 
            // TextBox1st
            // 
            this.TextBox1st.CellValue = "";
            this.TextBox1st.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBox1st.LimitLength = 5;
            this.TextBox1st.Location = new System.Drawing.Point(120, 0);
            this.TextBox1st.MaxTextLength = 6;
            this.TextBox1st.Name = "TextBox1st";
            this.TextBox1st.Size = new System.Drawing.Size(36, 20);
            this.TextBox1st.TabIndex = 1;
            this.TextBox1st.TextChanged += new System.EventHandler(this.TextBox1st_TextChanged);
            // 
            // Label1st
            // 
            this.Label1st.Location = new System.Drawing.Point(163, 0);
            this.Label1st.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.Label1st.MaxTextLength = 2;
            this.Label1st.Name = "Label1st";
            this.Label1st.Size = new System.Drawing.Size(12, 20);
            this.Label1st.TabIndex = 2;
            this.Label1st.Text = "-";
            this.Label1st.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextBox2nd
            // 
            this.TextBox2nd.CellValue = "";
            this.TextBox2nd.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBox2nd.LimitLength = 5;
            this.TextBox2nd.Location = new System.Drawing.Point(176, 0);
            this.TextBox2nd.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBox2nd.MaxTextLength = 6;
            this.TextBox2nd.Name = "TextBox2nd";
            this.TextBox2nd.Size = new System.Drawing.Size(36, 20);
            this.TextBox2nd.TabIndex = 3;
            this.TextBox2nd.TextChanged += new System.EventHandler(this.TextBox2nd_TextChanged);
            // 
            // Label2nd
            // 
            this.Label2nd.Location = new System.Drawing.Point(219, 0);
            this.Label2nd.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.Label2nd.MaxTextLength = 2;
            this.Label2nd.Name = "Label2nd";
            this.Label2nd.Size = new System.Drawing.Size(12, 20);
            this.Label2nd.TabIndex = 4;
            this.Label2nd.Text = "-";
            this.Label2nd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextBox3rd
            // 
            this.TextBox3rd.CellValue = "";
            this.TextBox3rd.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBox3rd.LimitLength = 5;
            this.TextBox3rd.Location = new System.Drawing.Point(232, 0);
            this.TextBox3rd.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBox3rd.MaxTextLength = 6;
            this.TextBox3rd.Name = "TextBox3rd";
            this.TextBox3rd.Size = new System.Drawing.Size(36, 20);
            this.TextBox3rd.TabIndex = 5;
            this.TextBox3rd.TextChanged += new System.EventHandler(this.TextBox3rd_TextChanged);
            // 
            // TextBox4th
            // 
            this.TextBox4th.CellValue = "";
            this.TextBox4th.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBox4th.LimitLength = 5;
            this.TextBox4th.Location = new System.Drawing.Point(288, 0);
            this.TextBox4th.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBox4th.MaxTextLength = 6;
            this.TextBox4th.Name = "TextBox4th";
            this.TextBox4th.Size = new System.Drawing.Size(36, 20);
            this.TextBox4th.TabIndex = 7;
            this.TextBox4th.TextChanged += new System.EventHandler(this.TextBox4th_TextChanged);
            // 
            // Label3rd
            // 
            this.Label3rd.Location = new System.Drawing.Point(275, 0);
            this.Label3rd.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.Label3rd.MaxTextLength = 2;
            this.Label3rd.Name = "Label3rd";
            this.Label3rd.Size = new System.Drawing.Size(12, 20);
            this.Label3rd.TabIndex = 6;
            this.Label3rd.Text = "-";
            this.Label3rd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextBox5th
            // 
            this.TextBox5th.CellValue = "";
            this.TextBox5th.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TextBox5th.LimitLength = 5;
            this.TextBox5th.Location = new System.Drawing.Point(341, 0);
            this.TextBox5th.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.TextBox5th.MaxTextLength = 6;
            this.TextBox5th.Name = "TextBox5th";
            this.TextBox5th.Size = new System.Drawing.Size(36, 20);
            this.TextBox5th.TabIndex = 9;
            this.TextBox5th.TextChanged += new System.EventHandler(this.TextBox5th_TextChanged);
            // 
            // Label4th
            // 
            this.Label4th.Location = new System.Drawing.Point(328, 0);
            this.Label4th.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.Label4th.MaxTextLength = 2;
            this.Label4th.Name = "Label4th";
            this.Label4th.Size = new System.Drawing.Size(12, 20);
            this.Label4th.TabIndex = 8;
            this.Label4th.Text = "-";
            this.Label4th.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TormetoProductLicenseBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextBox5th);
            this.Controls.Add(this.Label4th);
            this.Controls.Add(this.TextBox4th);
            this.Controls.Add(this.Label3rd);
            this.Controls.Add(this.TextBox3rd);
            this.Controls.Add(this.Label2nd);
            this.Controls.Add(this.TextBox2nd);
            this.Controls.Add(this.Label1st);
            this.Controls.Add(this.TextBox1st);
            this.Controls.Add(this.NameLabel);
            this.Name = "TormetoProductLicenseBox";
            this.Size = new System.Drawing.Size(397, 47);
            this.ResumeLayout(false);

        }

        #endregion

        private TormetoLabel NameLabel;
        private TormetoTextBox TextBox1st;
        private TormetoLabel Label1st;
        private TormetoTextBox TextBox2nd;
        private TormetoLabel Label2nd;
        private TormetoTextBox TextBox3rd;
        private TormetoTextBox TextBox4th;
        private TormetoLabel Label3rd;
        private TormetoTextBox TextBox5th;
        private TormetoLabel Label4th;
    }
}
