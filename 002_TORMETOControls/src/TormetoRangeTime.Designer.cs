using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    partial class TormetoRangeTime
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows フォーム デザイナにより生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupRange = new TORMETO.Controls.TormetoGroupBox();
            this.TimeTo = new TORMETO.Controls.TormetoTime();
            this.LabelRange = new System.Windows.Forms.Label();
            this.TimeFrom = new TORMETO.Controls.TormetoTime();
            this.LabelTitle = new TORMETO.Controls.TormetoLabel();
            this.SuspendLayout();
            // 
            // GroupRange
            // 
            this.GroupRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupRange.Location = new System.Drawing.Point(0, 0);
            this.GroupRange.Name = "GroupRange";
            this.GroupRange.Size = new System.Drawing.Size(397, 74);
            this.GroupRange.TabIndex = 0;
            this.GroupRange.TabStop = false;
            this.GroupRange.Text = "Time";
            // 
            // TimeTo
            // 
            this.TimeTo.BackColor = System.Drawing.SystemColors.Window;
            this.TimeTo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TimeTo.Location = new System.Drawing.Point(260, 26);
            this.TimeTo.Name = "TimeTo";
            this.TimeTo.Size = new System.Drawing.Size(54, 20);
            this.TimeTo.TabIndex = 3;
            this.TimeTo.TimeChanged += new System.EventHandler(this.TimeTo_TimeChanged);
            // 
            // LabelRange
            // 
            this.LabelRange.Location = new System.Drawing.Point(175, 49);
            this.LabelRange.Name = "LabelRange";
            this.LabelRange.Size = new System.Drawing.Size(86, 20);
            this.LabelRange.TabIndex = 2;
            this.LabelRange.Text = "～";
            this.LabelRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TimeFrom
            // 
            this.TimeFrom.BackColor = System.Drawing.SystemColors.Window;
            this.TimeFrom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TimeFrom.Location = new System.Drawing.Point(131, 26);
            this.TimeFrom.Name = "TimeFrom";
            this.TimeFrom.Size = new System.Drawing.Size(54, 20);
            this.TimeFrom.TabIndex = 1;
            this.TimeFrom.TimeChanged += new System.EventHandler(this.TimeFrom_TimeChanged);
            // 
            // LabelTitle
            // 
            this.LabelTitle.Location = new System.Drawing.Point(3, 30);
            this.LabelTitle.Name = "LabelTitle";
            this.LabelTitle.Size = new System.Drawing.Size(119, 20);
            this.LabelTitle.TabIndex = 0;
            this.LabelTitle.UseDisabledColor = false;
            this.LabelTitle.Text = "Time";
            this.LabelTitle.Click += new System.EventHandler(this.LabelTitle_Click);
            // 
            // TormetoRangeTime
            // 
            this.Controls.Add(this.LabelTitle);
            this.Controls.Add(this.TimeFrom);
            this.Controls.Add(this.LabelRange);
            this.Controls.Add(this.TimeTo);
            this.Controls.Add(this.GroupRange);
            this.Name = "TormetoRangeTime";
            this.Size = new System.Drawing.Size(397, 74);
            this.ResumeLayout(false);

        }

        #endregion

        #region クリーンアップ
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
        #endregion

        private TormetoTime TimeFrom;
        private TormetoTime TimeTo;
        private TormetoGroupBox GroupRange;
        private TormetoLabel LabelTitle;
        private System.Windows.Forms.Label LabelRange;

    }
}
