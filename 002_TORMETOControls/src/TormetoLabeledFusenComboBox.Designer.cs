namespace TORMETO.Controls
{
    partial class TormetoLabeledFusenComboBox
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.FusenComboBox = new TormetoFusenComboBox();
            this.TormetoLabel = new TormetoLabel();
            this.SuspendLayout();
            // 
            // FusenComboBox
            // 
            this.FusenComboBox.DisplayMember = "Text";
            this.FusenComboBox.DropDownWidth = 120;
            this.FusenComboBox.FormattingEnabled = true;
            this.FusenComboBox.IntegralHeight = false;
            this.FusenComboBox.Location = new System.Drawing.Point(141, 0);
            this.FusenComboBox.Name = "FusenComboBox";
            this.FusenComboBox.NoSpecifiedEnabled = true;
            this.FusenComboBox.NoSpecifiedItemChecked = true;
            this.FusenComboBox.Size = new System.Drawing.Size(120, 20);
            this.FusenComboBox.TabIndex = 1;
            // 
            // TormetoLabel
            // 
            this.TormetoLabel.Location = new System.Drawing.Point(0, 0);
            this.TormetoLabel.Name = "TormetoLabel";
            this.TormetoLabel.Size = new System.Drawing.Size(120, 20);
            this.TormetoLabel.TabIndex = 0;
            this.TormetoLabel.Text = "Label";
            this.TormetoLabel.UseDisabledColor = false;
            this.TormetoLabel.Click += new System.EventHandler(this.Label_Click);
            // 
            // TormetoLabeledFusenComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TormetoLabel);
            this.Controls.Add(this.FusenComboBox);
            this.Name = "TormetoLabeledFusenComboBox";
            this.Size = new System.Drawing.Size(355, 125);
            this.ResumeLayout(false);

        }

        #endregion

        private TormetoFusenComboBox FusenComboBox;
        private TormetoLabel TormetoLabel;
    }
}
