namespace TORMETO.Controls
{
    partial class TormetoCodeSearchBox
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
            this.ButtonAdvanced = new TormetoRefButton();
            this.SearchCodeBox = new TormetoSearchBox();
            this.SuspendLayout();
            // 
            // ButtonAdvanced
            // 
            this.ButtonAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonAdvanced.Location = new System.Drawing.Point(141, 0);
            this.ButtonAdvanced.Name = "ButtonAdvanced";
            this.ButtonAdvanced.Size = new System.Drawing.Size(18, 20);
            this.ButtonAdvanced.TabIndex = 1;
            this.ButtonAdvanced.Click += new System.EventHandler(this.ButtonAdvanced_Click);
            // 
            // SearchCodeBox
            // 
            this.SearchCodeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchCodeBox.AutoMoveFocus = false;
            this.SearchCodeBox.Location = new System.Drawing.Point(0, 0);
            this.SearchCodeBox.Margin = new System.Windows.Forms.Padding(0);
            this.SearchCodeBox.Name = "SearchCodeBox";
            this.SearchCodeBox.OverlayText = "コードダイレクト入力(F8)";
            this.SearchCodeBox.Size = new System.Drawing.Size(141, 20);
            this.SearchCodeBox.TabIndex = 0;
            // 
            // TormetoCodeSearchBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ButtonAdvanced);
            this.Controls.Add(this.SearchCodeBox);
            this.Name = "TormetoCodeSearchBox";
            this.Size = new System.Drawing.Size(159, 20);
            this.ResumeLayout(false);

        }

        #endregion

        private TormetoSearchBox SearchCodeBox;
        private TormetoRefButton ButtonAdvanced;
    }
}
