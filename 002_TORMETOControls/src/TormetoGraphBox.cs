/*
 * A PictureBox that hands graph painting and mouse handling to an attached GraphControllerBase.
 * Mouse clicks, moves and leaves are forwarded to the controller. A non-negative DecimalPlace
 * setting is also kept.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.ComponentModel;
using System.ComponentModel.Design;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	[
	ToolboxBitmap(typeof(PictureBox)),
	DefaultProperty("GraphController"),
	]
	public class TormetoGraphBox : PictureBox
	{
		#region フィールド

		private GraphControllerBase m_GraphController;
		private int m_DecimalPlace;

		#endregion // フィールド

		#region プロパティ

		[
		Category("グラフ設定"),
		Description("グラフを制御するコンポーネントを設定します。"),
		DefaultValue(typeof(GraphControllerBase), "null"),
		]
		public GraphControllerBase GraphController
		{
			get { return m_GraphController; }
			set
			{
				// Only the new controller is called. Null stops the forwarding.
				m_GraphController = value;
				if (m_GraphController != null)
				{
					// The controller is given this box so it can set up painting on it.
					m_GraphController.CreateGraphPainter(this);
				}
			}
		}

		[
		Category("PCAデータ"),
		Description("ツールチップに表示する小数桁の位"),
		DefaultValue(typeof(Int32), "0"),
		]
		public int DecimalPlace
		{
			get { return m_DecimalPlace; }
			set
			{
				// Negative values throw. Zero is allowed.
				if (value < 0)
				{
					throw new TormetoArgumentException("0または正の整数を入力してください。");
				}
				if (m_DecimalPlace != value)
				{
					m_DecimalPlace = value;
				}
			}
		}

		#endregion // プロパティ

		#region コンストラクタ / デストラクタ

		public TormetoGraphBox()
		{
			InitializeComponent();
			// User painting is double-buffered through WM_PAINT to avoid flicker.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		#endregion // コンストラクタ / デストラクタ

		#region メソッド(override)
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Without a controller, mouse events still reach the base class.
			if (m_GraphController != null)
			{
				m_GraphController.GraphMouseClick(e.Location, e.Button);
			}
			base.OnMouseClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_GraphController != null)
			{
				m_GraphController.GraphMouseMove(e.Location);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (m_GraphController != null)
			{
				m_GraphController.GraphMouseLeave();
			}
			base.OnMouseLeave(e);
		}
		#endregion

		#region 破棄処理

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion // 破棄処理

		#region 初期化

		#region Windows フォーム デザイナで生成されたコード

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
            // 
            // TormetoGraphBox
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Padding = new System.Windows.Forms.Padding(3);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion // Windows フォーム デザイナで生成されたコード

		#endregion // 初期化
	}
}
