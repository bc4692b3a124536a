namespace TORMETO.Controls
{
    partial class TormetoTreeListView
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ImageList ImageListExpander;
        private System.Windows.Forms.ImageList ImageListExpander32;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TormetoTreeListView));
            this.ImageListExpander = new System.Windows.Forms.ImageList(this.components);
            this.ImageListExpander32 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ImageListExpander
            // 
            this.ImageListExpander.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExpander.ImageStream")));
            this.ImageListExpander.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListExpander.Images.SetKeyName(0, "minus10.ico");
            this.ImageListExpander.Images.SetKeyName(1, "plus10.ico");
            this.ImageListExpander.Images.SetKeyName(2, "展開.ico");
            this.ImageListExpander.Images.SetKeyName(3, "縮小.ico");
            // 
            // ImageListExpander32
            // 
            this.ImageListExpander32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExpander32.ImageStream")));
            this.ImageListExpander32.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListExpander32.Images.SetKeyName(0, "展開32.ico");
            this.ImageListExpander32.Images.SetKeyName(1, "縮小32.ico");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
