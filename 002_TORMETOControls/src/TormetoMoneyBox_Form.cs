/*
 * Manages the lifetime of one calculator form per box. The form is created on first use, opened
 * with the box's current text, hidden instead of closed, and reused on later opens. An OK close
 * writes the calculator's result back into the box. Both event handlers are detached before the
 * form is disposed along with the box.
 */
using System;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
  partial class TormetoMoneyBox
  {
    /// <summary>
    /// コンストラクタで呼び出されるメソッドです。
    /// </summary>
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The hidden calculator form is released with the box.
      if (disposing && this.Calculator != null)
      {
        // The handlers are unhooked first so that no Deactivate or FormClosing event can reach
        // this box while the form is being disposed.
        this.Calculator.Deactivate -= this.Calculator_Deactivate;
        this.Calculator.FormClosing -= this.Calculator_FormClosing;
        this.Calculator.Dispose();
        this.Calculator = null;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// 電卓を表示します。
    /// </summary>
    internal void ShowCalculatorDialog()
    {
      // The same three conditions guard both overloads. Whether F8 is suppressed is checked
      // separately, in OnKeyDown.
      if
        (this.ShowCalculator == true 
        && this.ReadOnly == false 
        && this.ValueLocked == false)
      {
        // Settings are copied to the form on every open, so any change to Digit, the limits or the
        // border made since the last open takes effect.
        this.InitializeCalculator();
        this.Calculator.ShowCalculator(this.Text);
      }
    }

    /// <summary>
    /// 演算子を指定して電卓を表示します。
    /// </summary>
    internal void ShowCalculatorDialog(char op)
    {
      if
       (this.ShowCalculator == true
       && this.ReadOnly == false
       && this.ValueLocked == false)
      {
        this.InitializeCalculator();
        // The pressed operator character is passed along with the current text.
        this.Calculator.ShowCalculator(this.Text, op);
      }
    }

    private void Calculator_Deactivate(object sender, EventArgs e)
    {
      // When the user clicks away, the form is only hidden, and the box's text is selected so the
      // next key press replaces it.
      Form frm = (Form)sender;
      frm.Hide();
      this.SelectAll();
    }

    private void Calculator_FormClosing(object sender, FormClosingEventArgs e)
    {
      Form frm = (Form)sender;
      // The result is written back only when the user closes the form and its DialogResult is OK.
      // The assignment then passes through OnTextChanged, which applies commas and digit limits.
      if (e.CloseReason == CloseReason.UserClosing
        && this.Calculator.DialogResult == DialogResult.OK)
      {
        this.Text = this.Calculator.Result.ToString();
        this.SelectAll();
      }
      frm.Hide();
      // A user close is cancelled. Disposing the form would break the reused Calculator field.
      if (e.CloseReason == CloseReason.UserClosing)
      {
        // The form is hidden whatever the close reason. A user close is also cancelled so the form
        // stays alive for reuse.
        e.Cancel = true;
      }
    }
  }
}
