/*
 * Shows a row of twelve F1–F12 buttons docked at the bottom of a form. It turns key presses on the
 * parent form into button clicks, and swaps captions and images as modifier keys change. The
 * constructor builds the buttons from the image list and the shared command collection.
 * UpdateLayout sizes them, but only after OnHandleCreated has made m_SizeUnit. OnParentChanged
 * hooks the form's key, activation and menu events, and each hooked handler refreshes the buttons
 * through UpdateModifiers, then lays them out again. A button click is deferred with BeginInvoke,
 * raises ButtonClicked, and then runs the matching command.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using System.Drawing;
namespace TORMETO.Controls
{
	[ToolboxBitmap(typeof(ToolBar)), DefaultEvent("ButtonClicked")]
	public class TormetoFunctionBar : UserControl
	{
		/// <summary>
		/// Each button's index in m_FunctionsEx and the index of its base image both come from its
		/// position here.
		/// </summary>
		private static readonly FunctionKey[] m_FunctionKeys = 
		{
			FunctionKey.F1,
			FunctionKey.F2,
			FunctionKey.F3,
			FunctionKey.F4,
			FunctionKey.F5,
			FunctionKey.F6,
			FunctionKey.F7,
			FunctionKey.F8,
			FunctionKey.F9,
			FunctionKey.F10,
			FunctionKey.F11,
			FunctionKey.F12
		};

		private IContainer components;

		/// <summary>
		/// The designer serializes the collection's items rather than the reference, so the
		/// collection itself is created once and never replaced.
		/// </summary>
		[Category("PCAデータ"), Description("ファンクションバーに割り当てられているコマンドの一覧です。"), MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Editor(typeof(FunctionCommandCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public FunctionCommandCollection Commands
		{
			get
			{
				return this.m_Commands;
			}
		}

		private ToolStrip m_ToolStrip = new ToolStrip();

		/// <summary>
		/// Runs parallel to m_FunctionKeys: slot i holds the button for m_FunctionKeys[i].
		/// </summary>
		private FunctionButton[] m_FunctionsEx = new FunctionButton[12];

		private ImageList m_ImgButtons;

		private ControlSizeUnit m_SizeUnit;

		private FunctionCommandCollection m_Commands = new FunctionCommandCollection();

		/// <summary>
		/// Relies on FunctionKey values matching the Keys codes for F1–F12.
		/// </summary>
		private FunctionButton this[FunctionKey functionKey]
		{
			get
			{
				return this[(Keys)functionKey];
			}
		}

		/// <summary>
		/// Linear search over the twelve keys; any key outside F1–F12 yields null, which callers
		/// treat as "not a function key".
		/// </summary>
		private FunctionButton this[Keys keyCode]
		{
			get
			{
				for (int i = 0; i < m_FunctionKeys.Length; i++)
				{
					if ((int)m_FunctionKeys[i] == (int)keyCode)
					{
						return m_FunctionsEx[i];
					}
				}
				return null;
			}
		}

		[Category("TORMETO"), Description("ファンクションボタンがクリックされたときに発生します。")]
		public event FunctionEventHandler ButtonClicked;

		public TormetoFunctionBar()
		{
			// Must run first, because the loop below reads images 0–11 from m_ImgButtons.
			this.InitializeComponent();
			this.m_Commands.CommandAdded += new ComponentEventHandler(this.FunctionCommands_CommandAdded);
			this.m_Commands.CommandChanged += new EventHandler(this.FunctionCommands_CommandChanged);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.TabStop = false;
			this.Dock = DockStyle.Bottom;
			for (int i = 0; i < this.m_FunctionsEx.Length; i++)
			{
				this.m_FunctionsEx[i] = new FunctionButton(m_FunctionKeys[i], this.m_Commands);
				this.m_FunctionsEx[i].Image = this.m_ImgButtons.Images[i];
				this.m_FunctionsEx[i].DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				this.m_FunctionsEx[i].TextImageRelation = TextImageRelation.ImageBeforeText;
				this.m_FunctionsEx[i].TextAlign = ContentAlignment.MiddleLeft;
				this.m_FunctionsEx[i].ImageAlign = ContentAlignment.MiddleLeft;
				this.m_FunctionsEx[i].ImageScaling = ToolStripItemImageScaling.None;
				this.m_FunctionsEx[i].ButtonClicked += new FunctionEventHandler(this.FunctionKey_Clicked);
				this.m_FunctionsEx[i].AutoSize = false;
				this.m_FunctionsEx[i].Overflow = ToolStripItemOverflow.AsNeeded;
				this.m_ToolStrip.Items.Add(this.m_FunctionsEx[i]);
			}
			this.m_ToolStrip.Renderer = new FunctionRenderer(this);
			this.m_ToolStrip.Dock = DockStyle.Fill;
			base.Controls.Add(this.m_ToolStrip);
			this.m_ToolStrip.OverflowButton.DropDown.Opened += new EventHandler(this.OverflowDropDown_Opened);
			this.m_ToolStrip.OverflowButton.DropDown.Closed += new ToolStripDropDownClosedEventHandler(this.OverflowDropDown_Closed);
			// This call returns at once unless OnHandleCreated has already run, since m_SizeUnit
			// starts out null.
			this.UpdateLayout();
		}

		protected override void Dispose(bool disposing)
		{
			// The container owns m_ImgButtons, so disposing it releases the image list.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Loads 24 images. SetButtonImage uses 0–11 as the plain image per key and 12–23 for keys
		/// whose command has EmphasisVisible set.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TormetoFunctionBar));
			this.m_ImgButtons = new ImageList(this.components);
			this.SuspendLayout();
			this.m_ImgButtons.ImageStream = (ImageListStreamer)resources.GetObject("m_ImgButtons.ImageStream");
			this.m_ImgButtons.TransparentColor = Color.Transparent;
			this.m_ImgButtons.Images.SetKeyName(0, "");
			this.m_ImgButtons.Images.SetKeyName(1, "");
			this.m_ImgButtons.Images.SetKeyName(2, "");
			this.m_ImgButtons.Images.SetKeyName(3, "");
			this.m_ImgButtons.Images.SetKeyName(4, "");
			this.m_ImgButtons.Images.SetKeyName(5, "");
			this.m_ImgButtons.Images.SetKeyName(6, "");
			this.m_ImgButtons.Images.SetKeyName(7, "");
			this.m_ImgButtons.Images.SetKeyName(8, "");
			this.m_ImgButtons.Images.SetKeyName(9, "");
			this.m_ImgButtons.Images.SetKeyName(10, "");
			this.m_ImgButtons.Images.SetKeyName(11, "");
			this.m_ImgButtons.Images.SetKeyName(12, "");
			this.m_ImgButtons.Images.SetKeyName(13, "");
			this.m_ImgButtons.Images.SetKeyName(14, "");
			this.m_ImgButtons.Images.SetKeyName(15, "");
			this.m_ImgButtons.Images.SetKeyName(16, "");
			this.m_ImgButtons.Images.SetKeyName(17, "");
			this.m_ImgButtons.Images.SetKeyName(18, "");
			this.m_ImgButtons.Images.SetKeyName(19, "");
			this.m_ImgButtons.Images.SetKeyName(20, "");
			this.m_ImgButtons.Images.SetKeyName(21, "");
			this.m_ImgButtons.Images.SetKeyName(22, "");
			this.m_ImgButtons.Images.SetKeyName(23, "");
			this.Name = "TormetoFunctionBar";
			this.Size = new Size(344, 40);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Throws TormetoArgumentException for a non-function key or a null state. The state is
		/// stored under the modifier combination, and its change events are hooked so that later
		/// edits refresh every button.
		/// </summary>
		public void SetFunctionState(FunctionKey function, FunctionModifierKeys modifiers, FunctionState state)
		{
			FunctionButton functionButton = this[function];
			if (functionButton == null)
			{
				throw new TormetoArgumentException();
			}
			if (state == null)
			{
				throw new TormetoArgumentException();
			}
			state.TextChanged += new EventHandler(this.FunctionState_StateChanged);
			state.EnabledChanged += new EventHandler(this.FunctionState_StateChanged);
			state.EmphasisVisibleChanged += new EventHandler(this.FunctionState_StateChanged);
			functionButton.States[(int)modifiers] = state;
			functionButton.UpdateModifiers();
			this.m_ToolStrip.SuspendLayout();
			this.UpdateLayout();
			this.m_ToolStrip.ResumeLayout();
			functionButton.Invalidate();
		}

		/// <summary>
		/// Never returns null. A missing state is created, stored and hooked, so edits made through
		/// the returned object still reach the bar.
		/// </summary>
		public FunctionState GetFunctionState(FunctionKey function, FunctionModifierKeys modifiers)
		{
			FunctionButton functionButton = this[function];
			if (functionButton == null)
			{
				throw new TormetoArgumentException();
			}
			FunctionState functionState = null;
			if (functionButton.States.ContainsKey((int)modifiers))
			{
				functionState = functionButton.States[(int)modifiers];
			}
			if (functionState == null)
			{
				functionState = new FunctionState();
				functionButton.States[(int)modifiers] = functionState;
				functionState.TextChanged += new EventHandler(this.FunctionState_StateChanged);
				functionState.EnabledChanged += new EventHandler(this.FunctionState_StateChanged);
				functionState.EmphasisVisibleChanged += new EventHandler(this.FunctionState_StateChanged);
			}
			return functionState;
		}

		private void FunctionCommands_CommandAdded(object sender, ComponentEventArgs e)
		{
			TormetoFunctionCommand command = (TormetoFunctionCommand)e.Component;
			this.UpdateModifiers();
		}

		private void FunctionCommands_CommandChanged(object sender, EventArgs e)
		{
			TormetoFunctionCommand command = (TormetoFunctionCommand)sender;
			this.UpdateModifiers();
			// A changed command can change a caption, and so the width it needs, hence the layout
			// pass as well.
			this.UpdateLayout();
		}

		/// <summary>
		/// Only raises ButtonClicked. Unlike a real click through FunctionKey_Clicked, it does not
		/// run m_Commands.PerformClick.
		/// </summary>
		public void PerformClick(FunctionKey function, FunctionModifierKeys modifiers)
		{
			if (this.ButtonClicked != null)
			{
				this.ButtonClicked(this, new FunctionEventArgs(function, modifiers));
			}
		}

		/// <summary>
		/// Picks one of three sizings. Example: with 580 px free, a widest caption of 60 (maxCaptionWidth) and
		/// 5 captioned buttons, 580/12 = 48 &lt; 60. Then 5*60 + 7*26 = 482 &lt; 580, so captioned
		/// buttons get 60 and the seven empty ones get (580 − 300)/7 = 40.
		/// </summary>
		private void UpdateLayout()
		{
			// The layout needs m_SizeUnit, which exists only after the handle has been created.
			if (this.m_SizeUnit == null)
			{
				return;
			}
			if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
			{
				return;
			}
			if (this.m_FunctionsEx[0] == null)
			{
				return;
			}
			this.m_ToolStrip.Font = new Font("MS UI Gothic", this.Font.Size, this.Font.Style, this.Font.Unit, this.Font.GdiCharSet, this.Font.GdiVerticalFont);
			this.SetButtonFont();
			this.Height = this.m_SizeUnit.FunctionBarHeight;
			// The tool strip fills the control, so its width is the control's width less the grip
			// and the overflow button.
			int availableWidth = this.m_ToolStrip.Width;
			availableWidth -= this.m_ToolStrip.GripRectangle.Width;
			int buttonHeight = this.m_ToolStrip.Height - 1;
			availableWidth -= this.m_ToolStrip.OverflowButton.Width;
			// 26 px is the smallest width a button is given, and it is also added to every caption
			// width.
			Size size = new Size(26, buttonHeight);
			int maxCaptionWidth = 0;
			int captionedCount = 0;
			foreach (FunctionButton functionButton in this.m_ToolStrip.Items)
			{
				if (!string.IsNullOrEmpty(functionButton.Text))
				{
					maxCaptionWidth = Math.Max(maxCaptionWidth, this.m_SizeUnit.GetControlWidth(StringTool.GetStringWidth(functionButton.Text)) + size.Width);
					captionedCount++;
				}
			}
			// First case, every caption fits in an equal twelfth. Example: 600 px free with a
			// widest caption of 45 gives 600/12 = 50 ≥ 45, so all buttons are 49 wide.
			if (availableWidth / 12 >= maxCaptionWidth)
			{
				foreach (FunctionButton functionButton in this.m_ToolStrip.Items)
				{
					functionButton.Size = new Size(availableWidth / 12 - 1, buttonHeight);
				}
			}
			else if (maxCaptionWidth * captionedCount + size.Width * (12 - captionedCount) < availableWidth)
			{
				int emptyButtonsWidth = availableWidth - maxCaptionWidth * captionedCount;
				foreach (FunctionButton functionButton in this.m_ToolStrip.Items)
				{
					if (string.IsNullOrEmpty(functionButton.Text))
					{
						functionButton.Size = new Size(emptyButtonsWidth / (12 - captionedCount), buttonHeight);
					}
					else
					{
						functionButton.Size = new Size(maxCaptionWidth, buttonHeight);
					}
				}
			}
			else
			{
				// Third case, captioned buttons share what is left after each empty button gets
				// 26. Example: 400 px free, widest caption 60, 5 captioned: 400/12 = 33 < 60 and
				// 300 + 182 ≥ 400, so (400 − 182)/5 = 43. If the share falls below 26, no size is
				// changed.
				int captionedWidth = (availableWidth - size.Width * (12 - captionedCount)) / captionedCount;
				if (size.Width <= captionedWidth)
				{
					foreach (FunctionButton functionButton in this.m_ToolStrip.Items)
					{
						if (string.IsNullOrEmpty(functionButton.Text))
						{
							functionButton.Size = size;
						}
						else
						{
							functionButton.Size = new Size(captionedWidth, buttonHeight);
						}
					}
				}
			}
			// Lays the strip out again so that items move in or out of the overflow menu after
			// being resized.
			if (this.m_ToolStrip.OverflowButton.Visible)
			{
				this.m_ToolStrip.PerformLayout();
			}
		}

		private void SetButtonFont()
		{
			FunctionButton[] functionsEx = this.m_FunctionsEx;
			foreach (FunctionButton functionButton in functionsEx)
			{
				// Every button gets the same family and the tool strip's size but keeps its own
				// style.
				functionButton.Font = new Font("MS UI Gothic", this.m_ToolStrip.Font.Size, functionButton.Font.Style, functionButton.Font.Unit, functionButton.Font.GdiCharSet, functionButton.Font.GdiVerticalFont);
			}
		}

		private void UpdateModifiers()
		{
			this.UpdateModifiers(true);
		}

		private void UpdateModifiers(bool parentFormActivated)
		{
			FunctionButton[] functionsEx = this.m_FunctionsEx;
			foreach (FunctionButton value in functionsEx)
			{
				this.SetButtonImage(value);
				value.UpdateModifiers(parentFormActivated);
			}
		}

		private void ClearModifiers()
		{
			FunctionButton[] functionsEx = this.m_FunctionsEx;
			foreach (FunctionButton value in functionsEx)
			{
				this.SetButtonImage(value);
				value.ClearModifiers();
			}
		}

		/// <summary>
		/// Picks the image from the modifiers held now. A button shown in the overflow drop-down
		/// uses the modifiers cached when the drop-down opened. The cast to FunctionModifierKeys
		/// relies on matching bit values.
		/// </summary>
		private void SetButtonImage(FunctionButton button)
		{
			Keys keys = Control.ModifierKeys;
			if (button.IsOnOverflow)
			{
				keys = button.ModifierKeysCache;
			}
			int num = this.FunctionKeyToInt(button.FunctionKey);
			TormetoFunctionCommand tormetoFunctionCommand = this.m_Commands.Find(button.FunctionKey, (FunctionModifierKeys)keys);
			if (tormetoFunctionCommand != null && tormetoFunctionCommand.EmphasisVisible)
			{
				num += 12;
			}
			// An index past the end of the image list leaves the current image in place.
			if (0 < this.m_ImgButtons.Images.Count && num <= this.m_ImgButtons.Images.Count - 1)
			{
				button.Image = this.m_ImgButtons.Images[num];
			}
		}

		/// <summary>
		/// Gives the base image index, 0–11. Any other key throws ArgumentException.
		/// </summary>
		private int FunctionKeyToInt(FunctionKey funcKey)
		{
			switch (funcKey)
			{
			case FunctionKey.F1:
				return 0;
			case FunctionKey.F2:
				return 1;
			case FunctionKey.F3:
				return 2;
			case FunctionKey.F4:
				return 3;
			case FunctionKey.F5:
				return 4;
			case FunctionKey.F6:
				return 5;
			case FunctionKey.F7:
				return 6;
			case FunctionKey.F8:
				return 7;
			case FunctionKey.F9:
				return 8;
			case FunctionKey.F10:
				return 9;
			case FunctionKey.F11:
				return 10;
			case FunctionKey.F12:
				return 11;
			default:
				throw new ArgumentException();
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// From here on UpdateLayout can run. OnLoad, OnFontChanged and OnSizeChanged each
			// trigger it.
			this.m_SizeUnit = new ControlSizeUnit(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.UpdateLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.UpdateLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.UpdateLayout();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// Only a Form that is the direct parent gets hooked. KeyPreview lets the form see keys
			// before the focused child does, so F-keys work wherever the focus is.
			if (base.Parent is Form)
			{
				Form form = (Form)base.Parent;
				form.KeyPreview = true;
				form.KeyDown += new KeyEventHandler(this.ParentForm_KeyDown);
				form.KeyUp += new KeyEventHandler(this.ParentForm_KeyUp);
				form.Activated += new EventHandler(this.ParentForm_Activated);
				form.Deactivate += new EventHandler(this.ParentForm_Deactivate);
				form.MenuStart += new EventHandler(this.ParentForm_MenuStart);
				form.MenuComplete += new EventHandler(this.ParentForm_MenuComplete);
				// Catches a MenuStrip added after this control, which FindMenuStrip would miss.
				form.ControlAdded += new ControlEventHandler(this.parentForm_ControlAdded);
				MenuStrip menuStrip = this.FindMenuStrip();
				if (menuStrip != null)
				{
					this.SetMenuEvent(menuStrip);
				}
			}
			base.OnParentChanged(e);
		}

		private void parentForm_ControlAdded(object sender, ControlEventArgs e)
		{
			if (e.Control is MenuStrip)
			{
				MenuStrip menu = e.Control as MenuStrip;
				this.SetMenuEvent(menu);
			}
		}

		private void SetMenuEvent(MenuStrip menu)
		{
			menu.MenuActivate += new EventHandler(this.menu_MenuActivate);
			menu.MenuDeactivate += new EventHandler(this.menu_MenuDeactivate);
		}

		private void menu_MenuDeactivate(object sender, EventArgs e)
		{
			this.UpdateModifiers();
			this.UpdateLayout();
		}

		private void menu_MenuActivate(object sender, EventArgs e)
		{
			this.UpdateModifiers();
			this.UpdateLayout();
		}

		/// <summary>
		/// Returns the first MenuStrip among the form's direct controls, or null.
		/// </summary>
		private MenuStrip FindMenuStrip()
		{
			if (!(base.Parent is Form))
			{
				return null;
			}
			Form form = base.Parent as Form;
			foreach (Control control in form.Controls)
			{
				if (control is MenuStrip)
				{
					return control as MenuStrip;
				}
			}
			return null;
		}

		private static void DebugWriteLine(string line)
		{
		}

		private void ParentForm_KeyDown(object sender, KeyEventArgs e)
		{
			this.UpdateModifiers();
			// Every key refreshes the modifiers, but the layout is redone only when the key data
			// carries Alt or the Control or Shift key code, since captions may change with them.
			if ((e.KeyData & Keys.Alt) == Keys.Alt || (e.KeyData & Keys.ControlKey) == Keys.ControlKey || (e.KeyData & Keys.ShiftKey) == Keys.ShiftKey)
			{
				this.m_ToolStrip.SuspendLayout();
				this.UpdateLayout();
				this.m_ToolStrip.ResumeLayout();
			}
			// A non-function key maps to null here and clicks nothing.
			FunctionButton functionButton = this[e.KeyCode];
			if (functionButton != null)
			{
				functionButton.PerformClick();
			}
			TormetoFunctionBar.DebugWriteLine(string.Format("ParentForm_KeyDown({0})", e.KeyCode));
		}

		private void ParentForm_KeyUp(object sender, KeyEventArgs e)
		{
			this.UpdateModifiers();
			if ((e.KeyData & Keys.Alt) == Keys.Alt || (e.KeyData & Keys.ControlKey) == Keys.ControlKey || (e.KeyData & Keys.ShiftKey) == Keys.ShiftKey)
			{
				this.m_ToolStrip.SuspendLayout();
				this.UpdateLayout();
				this.m_ToolStrip.ResumeLayout();
			}
			TormetoFunctionBar.DebugWriteLine(string.Format("ParentForm_KeyUp({0})", e.KeyCode));
		}

		private void ParentForm_Activated(object sender, EventArgs e)
		{
			this.UpdateModifiers();
			this.UpdateLayout();
			this.Enabled = true;
			TormetoFunctionBar.DebugWriteLine("ParentForm_Activated");
		}

		private void ParentForm_Deactivate(object sender, EventArgs e)
		{
			// Clears the modifier display and disables the bar while the form is inactive.
			// Activation turns it on again.
			this.ClearModifiers();
			this.UpdateLayout();
			this.Enabled = false;
			TormetoFunctionBar.DebugWriteLine("ParentForm_Deactivate");
		}

		private void ParentForm_MenuStart(object sender, EventArgs e)
		{
			this.UpdateModifiers();
			this.UpdateLayout();
			TormetoFunctionBar.DebugWriteLine("ParentForm_MenuStart");
		}

		private void ParentForm_MenuComplete(object sender, EventArgs e)
		{
			this.UpdateModifiers();
			this.UpdateLayout();
			TormetoFunctionBar.DebugWriteLine("ParentForm_MenuComplete");
		}

		private void OverflowDropDown_Opened(object sender, EventArgs e)
		{
			FunctionButton[] functionsEx = this.m_FunctionsEx;
			foreach (FunctionButton functionButton in functionsEx)
			{
				// Records the modifiers held at the moment the drop-down opens. SetButtonImage
				// reads this cache for overflow items, so their images keep matching that
				// combination.
				if (functionButton.IsOnOverflow)
				{
					functionButton.ModifierKeysCache = Control.ModifierKeys;
				}
			}
			this.UpdateModifiers();
			TormetoFunctionBar.DebugWriteLine("OverflowDropDown_Opened");
		}

		private void OverflowDropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			this.UpdateModifiers();
			// The cache is kept when the drop-down closed because an item was clicked; on any
			// other close it is reset to None on all twelve buttons.
			if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
			{
				FunctionButton[] functionsEx = this.m_FunctionsEx;
				foreach (FunctionButton functionButton in functionsEx)
				{
					functionButton.ModifierKeysCache = Keys.None;
				}
			}
			TormetoFunctionBar.DebugWriteLine("OverflowDropDown_Closed");
		}

		private void FunctionState_StateChanged(object sender, EventArgs e)
		{
			this.UpdateModifiers();
		}

		private void FunctionKey_Clicked(object sender, FunctionEventArgs args)
		{
			// Deferred through BeginInvoke, so handlers run after the current message completes.
			// Subscribers are told first, and only then is the command run.
			this.BeginInvoke(new Action(() =>
			{
				if (this.ButtonClicked != null)
				{
					this.ButtonClicked(this, args);
				}
				this.m_Commands.PerformClick(args.FunctionKey, args.ModifierKeys);
			}));
		}
	}
}
