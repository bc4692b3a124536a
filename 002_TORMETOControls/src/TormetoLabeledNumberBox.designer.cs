namespace TORMETO.Controls 
{
    partial class TormetoLabeledNumberBox 
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TormetoLabel m_LabelText;
        private TormetoNumberBox m_NumberBox;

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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_NumberBox = new TormetoNumberBox();
            this.m_LabelText = new TormetoLabel();
            this.SuspendLayout();
            // 
            // m_NumberBox
            // 
            this.m_NumberBox.CellValue = "";
            this.m_NumberBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.m_NumberBox.Location = new System.Drawing.Point(97, -1);
            this.m_NumberBox.MaxLength = 20;
            this.m_NumberBox.Name = "m_NumberBox";
            this.m_NumberBox.Size = new System.Drawing.Size(119, 20);
            this.m_NumberBox.TabIndex = 2;
            this.m_NumberBox.TableType = typeof(string);
            this.m_NumberBox.LeaveAutoPrevious += NumberBoxLeaveAutoPrevious;
            this.m_NumberBox.LeaveAutoNext += NumberBoxLeaveAutoNext;
            this.m_NumberBox.ReturnPress += NumberBoxReturnPress;
            this.m_NumberBox.F8Press += NumberBoxF8Press;
            this.m_NumberBox.TextChanged += NumberBoxTextChanged;
            this.m_NumberBox.Click += NumberBoxClick;
            //
            // m_LabelText
            // 
            this.m_LabelText.Location = new System.Drawing.Point(3, 1);
            this.m_LabelText.Name = "m_LabelText";
            this.m_LabelText.Size = new System.Drawing.Size(113, 20);
            this.m_LabelText.TabIndex = 1;
            this.m_LabelText.Text = "NumberBox";
            this.m_LabelText.UseDisabledColor = false;
            this.m_LabelText.Click += LabelText_Click;
            this.m_LabelText.MouseDown += LabelText_MouseDown;
            // 
            // TormetoLabeledNumberBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_NumberBox);
            this.Controls.Add(this.m_LabelText);
            this.Name = "TormetoLabeledNumberBox";
            this.Size = new System.Drawing.Size(243, 19);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
