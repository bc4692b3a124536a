namespace TORMETO.Controls
{
    partial class TormetoLabeledComboBox
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を、破棄しない場合は false です。</param>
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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TormetoComboBox = new TORMETO.Controls.TormetoComboBox();
            this.m_TormetoLabel = new TORMETO.Controls.TormetoLabel();
            this.SuspendLayout();
            // 
            // m_TormetoComboBox
            // 
            this.m_TormetoComboBox.DropDownWidth = 120;
            this.m_TormetoComboBox.FormattingEnabled = true;
            this.m_TormetoComboBox.Location = new System.Drawing.Point(206, 27);
            this.m_TormetoComboBox.Name = "m_TormetoComboBox";
            this.m_TormetoComboBox.Size = new System.Drawing.Size(120, 20);
            this.m_TormetoComboBox.TabIndex = 2;
            this.m_TormetoComboBox.SelectionChangeCommitted += new System.EventHandler(this.ComboBox_SelectionChangeCommitted);
            this.m_TormetoComboBox.SelectionChangeCommitted2 += new System.EventHandler(this.ComboBox_SelectionChangeCommitted2);
            this.m_TormetoComboBox.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            this.m_TormetoComboBox.DropDownClosed += new System.EventHandler(this.ComboBox_DropDownClosed);
            this.m_TormetoComboBox.TextUpdate += new System.EventHandler(this.ComboBox_TextUpdate);
            this.m_TormetoComboBox.DropDown += new System.EventHandler(this.ComboBox_DropDown);
            this.m_TormetoComboBox.TextChanged += new System.EventHandler(this.ComboBox_TextChanged);
            this.m_TormetoComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);
            // 
            // m_TormetoLabel
            // 
            this.m_TormetoLabel.Location = new System.Drawing.Point(26, 27);
            this.m_TormetoLabel.Name = "m_TormetoLabel";
            this.m_TormetoLabel.Size = new System.Drawing.Size(120, 20);
            this.m_TormetoLabel.TabIndex = 1;
            this.m_TormetoLabel.Text = "ComboBox";
            this.m_TormetoLabel.UseDisabledColor = false;
            this.m_TormetoLabel.Click += new System.EventHandler(this.m_TormetoLabel_Click);
            this.m_TormetoLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TormetoLabel_MouseDown);
            // 
            // TormetoLabeledComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TormetoComboBox);
            this.Controls.Add(this.m_TormetoLabel);
            this.Name = "TormetoLabeledComboBox";
            this.Size = new System.Drawing.Size(375, 90);
            this.ResumeLayout(false);

        }

        #endregion

        private Controls.TormetoComboBox m_TormetoComboBox;
        private Controls.TormetoLabel m_TormetoLabel;

    }
}
