/*
 * Shows one function key as a tool-strip button whose caption, tooltip, bold emphasis and enabled
 * flag follow the modifier keys being held. GetFunctionState picks a state from the States
 * dictionary, and a matching command from the shared command collection overrides it.
 * UpdateModifiers and ClearModifiers apply the result to the button. On the overflow menu
 * ModifierKeysCache replaces the live modifiers, and OnClick clears it after raising
 * ButtonClicked. ClickThroughToolStrip lets the click that activates its window also reach its
 * items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    class FunctionButton : ToolStripButton
    {
        /// <summary>
        /// Keyed by the Keys modifier value cast to int, e.g. (int)(Keys.Shift | Keys.Control); a
        /// combination with no entry resolves to the shared null state.
        /// </summary>
        private Dictionary<int, FunctionState> m_States = new Dictionary<int, FunctionState>();
        /// <summary>
        /// A single reused instance, so each command-derived result is overwritten by the next
        /// lookup that finds a visible command.
        /// </summary>
        private FunctionState m_CommandState = new FunctionState();

        private FunctionKey m_Key;
        private Keys m_ModifierKeysCache;
        private FunctionCommandCollection m_Commands;

        public event FunctionEventHandler ButtonClicked;

        private System.ComponentModel.IContainer components;

        public FunctionButton(FunctionKey key, FunctionCommandCollection commands)
            : base()
        {
            InitializeComponent();

            m_Key = key;
            m_Commands = commands;

            this.Anchor = AnchorStyles.Left;
        }

        public Dictionary<int, FunctionState> States
        {
            get { return m_States; }
        }

        public Keys ModifierKeysCache
        {
            get { return m_ModifierKeysCache; }
            set { m_ModifierKeysCache = value; }
        }

        public FunctionKey FunctionKey
        {
            get { return m_Key; }
        }

        private FunctionState GetFunctionState(Keys modifierKeys)
        {
            FunctionState state = null;
            // The Keys.None passed by ClearModifiers is ignored here too, so an overflow button
            // keeps showing the cached combination.
            if (IsOnOverflow)
            {
                // ModifierKeysCache は変更を受け付けてしまうので
                // 操作可能状態になったところでキーを固定する
                modifierKeys = ModifierKeysCache;
            }

            if (m_States.ContainsKey((int)modifierKeys))
            {
                state = m_States[(int)modifierKeys];
            }

            if (state == null)
            {
                state = NullFanctionState.Value;
            }


            // A matching command overrides the dictionary result; the Keys value is cast straight
            // to FunctionModifierKeys, so the two enums are matched by number.
            TormetoFunctionCommand command = m_Commands.Find(m_Key, (FunctionModifierKeys)modifierKeys);
            if (command != null)
            {
                if (command.Visible)
                {
                    m_CommandState.Text = command.Text;
                    m_CommandState.ToolTipText = command.ToolTipText;
                    m_CommandState.Enabled = command.Enabled;
                    m_CommandState.EmphasisVisible = command.EmphasisVisible;
                    state = m_CommandState;
                }
                else
                {
                    // A hidden command yields the disabled null state even when the dictionary has
                    // an entry for the same combination.
                    state = NullFanctionState.Value;
                }
            }

            return state;
        }

        public void ClearModifiers()
        {
            FunctionState state = GetFunctionState(Keys.None);
            this.UpdateModifiersCore(state, false);
        }

        private void UpdateModifiersCore(FunctionState state, bool parentFormActivated)
        {
            // When the state has no tooltip, the caption is used as the tooltip.
            string tooltip = state.ToolTipText;
            if (string.IsNullOrEmpty(tooltip))
            {
                tooltip = state.Text;
            }
            this.Text = state.Text;
            this.ToolTipText = tooltip;

            if (state.EmphasisVisible)
            {
                // Only the weight changes; size, unit and character-set settings carry over from
                // the current font.
                Font = new Font("MS UI Gothic", Font.Size, FontStyle.Bold, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }
            else
            {
                Font = new Font("MS UI Gothic", Font.Size, FontStyle.Regular, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }

            // An inactive parent form forces the button off whatever the state says;
            // ClearModifiers always takes this path.
            if (parentFormActivated)
            {
                this.Enabled = state.Enabled;
            }
            else
            {
                this.Enabled = false;
            }
        }

        public void UpdateModifiers()
        {
            UpdateModifiers(true);
        }

        public void UpdateModifiers(bool parentFormActivated)
        {
            FunctionState state = GetFunctionState(Control.ModifierKeys);
            this.UpdateModifiersCore(state, parentFormActivated);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // The state is resolved again at click time, so a click under a disabled or missing
            // state raises nothing and leaves the cache as it is.
            FunctionState state = GetFunctionState(Control.ModifierKeys);
            if (state.Enabled)
            {
                if (ButtonClicked != null)
                {
                    FunctionModifierKeys modifierkeys = (FunctionModifierKeys)Control.ModifierKeys;
                    if (IsOnOverflow)
                    {
                        modifierkeys = (FunctionModifierKeys)ModifierKeysCache;
                    }
                    ButtonClicked(this, new FunctionEventArgs(m_Key, modifierkeys));
                }
                // Clearing the cache before the refresh makes the button show its unmodified
                // state.
                ModifierKeysCache = Keys.None;
                UpdateModifiers();

            }
        }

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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }

    class ClickThroughToolStrip : ToolStrip
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const uint WM_MOUSEACTIVATE = 0x0021;
            const uint MA_ACTIVATE = 1;
            const uint MA_ACTIVATEANDEAT = 2;

            // When the base handler would activate the window and discard the mouse message,
            // switching the result to plain activation lets the same click also reach the strip's
            // items.
            base.WndProc(ref m);
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                if (m.Result.Equals((IntPtr)MA_ACTIVATEANDEAT))
                {
                    m.Result = (IntPtr)MA_ACTIVATE;
                }
            }
        }
    }
}
