namespace TORMETO.Controls
{
    partial class TormetoPageBox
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
            this.TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.NumberPage = new TormetoNumberBox();
            this.LabelMaxPage = new TormetoLabel();
            this.TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanel
            // 
            this.TableLayoutPanel.ColumnCount = 2;
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel.Controls.Add(this.NumberPage, 0, 0);
            this.TableLayoutPanel.Controls.Add(this.LabelMaxPage, 1, 0);
            this.TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.TableLayoutPanel.Name = "TableLayoutPanel";
            this.TableLayoutPanel.RowCount = 1;
            this.TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel.Size = new System.Drawing.Size(78, 20);
            this.TableLayoutPanel.TabIndex = 0;
            // 
            // NumberPage
            // 
            this.NumberPage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NumberPage.AutoTextSize = false;
            this.NumberPage.CellValue = "0";
            this.NumberPage.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.NumberPage.IntegerDigit = ((short)(5));
            this.NumberPage.Location = new System.Drawing.Point(3, 0);
            this.NumberPage.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.NumberPage.MaxTextLength = 6;
            this.NumberPage.Name = "NumberPage";
            this.NumberPage.ShowCalculator = false;
            this.NumberPage.Size = new System.Drawing.Size(36, 20);
            this.NumberPage.TabIndex = 0;
            this.NumberPage.TableType = typeof(string);
            this.NumberPage.Text = "0";
            this.NumberPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NumberPage.Leave += new System.EventHandler(this.NumberPage_Leave);
            this.NumberPage.Validated += new System.EventHandler(this.NumberPage_Validated);
            // 
            // LabelMaxPage
            // 
            this.LabelMaxPage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LabelMaxPage.AutoTextSize = false;
            this.LabelMaxPage.Location = new System.Drawing.Point(39, 0);
            this.LabelMaxPage.MaxTextLength = 6;
            this.LabelMaxPage.Name = "LabelMaxPage";
            this.LabelMaxPage.Size = new System.Drawing.Size(36, 19);
            this.LabelMaxPage.TabIndex = 1;
            this.LabelMaxPage.Text = " / 0";
            // 
            // TormetoPageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.TableLayoutPanel);
            this.Name = "TormetoPageBox";
            this.Size = new System.Drawing.Size(78, 20);
            this.TableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel;
        private TormetoNumberBox NumberPage;
        private TormetoLabel LabelMaxPage;
    }
}
