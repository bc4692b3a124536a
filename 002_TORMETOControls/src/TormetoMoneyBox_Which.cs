/*
 * Handles keys, text changes, focus loss, paste and painting so that the text stays a canonical
 * amount: digits only, commas when FormatComma is on, at most one leading minus, and no leading
 * zeros. OnKeyPress simulates each key on a copy of the text and rejects it if the digit limit
 * would be exceeded; operator keys open the calculator instead of typing. It records whether a
 * backspace was accepted in m_IsBackSpaceKeyPress, and OnTextChanged compares the new text with
 * m_CacheText to tell when only a comma was deleted. OnTextChanged then reformats every change and
 * moves the caret by the change in length. OnLeave clamps to the limits, and WndProc blocks mouse
 * clicks while locked, paints the lock mask and routes pastes through digit truncation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
  public partial class TormetoMoneyBox
  {
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // While locked, every key is marked handled, but base.OnKeyDown still runs so KeyDown
      // subscribers are notified.
      if (this.ValueLocked == true)
      {
        e.Handled = true;
        base.OnKeyDown(e);
        return;
      }

      // Keeps only the modifier bits, so the test below accepts plain F8 and ignores Shift+F8,
      // Ctrl+F8 and Alt+F8.
      Keys mod = e.KeyData & Keys.Modifiers;

      if (this.ShowCalculator == true
        && this.ReadOnly == false
        && this.SuppressF8Key == false
        && e.KeyCode == Keys.F8
        && mod == Keys.None)
      {
        this.ShowCalculatorDialog();
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      // While locked, no character reaches the text, but base.OnKeyPress is still called.
      if (this.ValueLocked == true)
      {
        e.Handled = true;
        base.OnKeyPress(e);
        return;
      }

      bool keyOk = false;
      switch (e.KeyChar)
      {
        // An operator key opens the calculator with that operator. keyOk stays false, so the
        // character itself is never inserted.
        case '*':
        case '/':
        case '+':
          if (this.ShowCalculator == true)
          {
            this.ShowCalculatorDialog(e.KeyChar);
            keyOk = false;
          }
          break;
        // When minus is not allowed, '-' opens the calculator. When it is allowed, '-' away from
        // the start is read as subtraction, and '-' at the start with every character selected
        // opens the calculator only if the config flag is true. In every other case '-' falls
        // through to be typed as a sign; for example, with "1,000" fully selected and the flag
        // false, it is typed.
        case '-':
          if (this.AllowMinus == false && this.ShowCalculator == true)
          {
            this.ShowCalculatorDialog(e.KeyChar);
            keyOk = false;
          }
          else if (this.ShowCalculator == true)
          {
            if (this.SelectionStart != 0)
            {
              this.ShowCalculatorDialog(e.KeyChar);
              keyOk = false;
            }
            else if (CalculatorOnMinusIfAllSelected == true
              && this.SelectionStart == 0
              && 0 < this.SelectionLength && this.SelectionLength == this.Text.Length)
            {
              this.ShowCalculatorDialog(e.KeyChar);
              keyOk = false;
            }
          }
          break;
      }

      // Enter is rejected. Other control characters except backspace, such as Ctrl+C (0x03) and
      // Ctrl+V (0x16), pass through so that clipboard shortcuts still work.
      if (e.KeyChar == '\r'
          || e.KeyChar == '\n')
      {
        keyOk = false;
      }
      else if (char.IsControl(e.KeyChar)
        && e.KeyChar != '\b')
      {
        keyOk = true;
      }
      else if (e.KeyChar == ','
        && m_FormatComma == true)
      {
        // The comma itself is rejected, because keyOk stays false. "000" is queued as three key
        // presses, each checked on its own, so typing ",", on "12" gives "12,000" unless the digit
        // limit stops it.
        SendKeys.Send("000");
      }
      else
      {
        bool minus = false;   // マイナスをはらっている
        string money = "";

        // 入力チェック
        keyOk = this.IsAllowChar(e.KeyChar);

        // マイナスチェック
        if (keyOk && e.KeyChar == '-')
        {
          // When the text already has a minus outside the selection, the key is still let through
          // and m_IsMinus is set. OnTextChanged can then strip every minus from the malformed
          // result, which clears the sign. The check after this block cancels the key instead when
          // ShowCalculator is on.
          keyOk = this.IsAllowMinus(Text);
          if (!keyOk)
          {
            m_IsMinus = true;
            keyOk = true;
          }
        }

        // 桁数チェック
        if (keyOk && e.KeyChar == '\b')
        {
          // Simulates the backspace on a copy of the text: it removes the selection, or else the
          // character before the caret, then drops commas and counts the digits. For example, with
          // Digit 4 and MinusDigit 5, deleting the sign of "-12,345" leaves 5 digits, which is
          // over 4, so the key is rejected.
          string workText = Text;
          int workStart = this.SelectionStart;    // カーソル位置

          if (0 < this.SelectionLength)
          {
            workText = Text.Remove(this.SelectionStart, this.SelectionLength);
          }
          else if (0 < this.SelectionStart)
          {
            workText = Text.Remove(this.SelectionStart - 1, 1);
            workStart = this.SelectionStart - 1;
          }

          int commaCount = workText.Length;
          workText = this.RemoveComma(workText);
          workStart -= (commaCount - workText.Length);   //カンマの数を加味しない

          this.SplitMoneyString(workText, out money, out minus);
          if (m_AllowMinus == true && minus == true && 0 < m_MinusDigit)
          {
            if (m_MinusDigit < money.Length)
            {
              keyOk = false;
            }
          }
          else if (0 < m_Digit && m_Digit < money.Length)
          {
            keyOk = false;
          }

          // OnTextChanged reads this flag to detect a deleted comma, then resets it.
          m_IsBackSpaceKeyPress = keyOk;

        }
        else if (keyOk)
        {
          string workText = Text;
          int workStart = this.SelectionStart;    // カーソル位置

          // Simulates the typed character on a copy of the text. With Digit 4, typing '5' after
          // "1,234" gives "12345"; that is 5 digits, so the key is rejected.
          workText = Text.Remove(this.SelectionStart, this.SelectionLength);

          // マイナスが入力された場合の考慮
          if (e.KeyChar == '-')
          {
            // 入力済テキストにマイナスがない場合
            if (!workText.StartsWith("-"))
            {
              // '-' does not insert at the caret. It adds a leading sign, or removes one if the
              // text already starts with '-'.
              workText = workText.Insert(0, e.KeyChar.ToString());
            }
            else
            {
              // マイナスがあったら削除する
              workText = workText.Remove(0, 1);
            }
          }
          else
          {
            workText = Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, e.KeyChar.ToString());
          }

          int commaCount = workText.Length;
          workText = RemoveComma(workText);

          this.SplitMoneyString(workText, out money, out minus);
          if (m_AllowMinus == true && minus == true && 0 < m_MinusDigit)
          {
            if (m_MinusDigit < money.Length)
            {
              keyOk = false;
            }
          }
          else if (0 < m_Digit && m_Digit < money.Length)
          {
            keyOk = false;
          }
        }
      }

      // マイナスを入力できない状態でマイナスが入力された場合は入力を取り消す
      if ((e.KeyChar == '-')
        && this.ShowCalculator == true
        && false == this.IsAllowMinus(this.Text))
      {
        keyOk = false;
      }

      // A handled key is not inserted. base.OnKeyPress is still called either way.
      if (keyOk == false)
      {
        e.Handled = true;
      }

      base.OnKeyPress(e);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      // This handler also runs when it assigns Text itself. On that nested run the text is already
      // canonical, so it makes no further change.
      string editText = this.Text;
      int workStart = this.SelectionStart;    // カーソル位置

      // Backspace just after a comma deletes only the comma, which the reformat would put back, so
      // the digit before the caret is removed as well. For example, "1,234" with the caret after
      // the comma becomes "234".
      if (0 < workStart
        && m_IsBackSpaceKeyPress
        && this.IsDeleteComma(editText))
      {
        editText = CreateBackSpaceText(this.Text, workStart);
      }

      // Both steps remove commas and the yen or backslash prefix, and turn exponent or bracket
      // forms into plain numbers before validation.
      editText = this.RemoveComma(editText);        // 区切り文字削除
      editText = this.NomalizeNumber(editText);     // 数値文字列整形

      // Valid text has its minus moved to the front, for example "12-3" becomes "-123". Invalid
      // text either loses every minus, when m_IsMinus is set, or is cleared completely.
      if (this.CheckMoneyFormat(editText))
      {   // マネー文字列であるか
        editText = this.FormatMinus(editText);
      }
      else if (m_IsMinus == true)
      {
        editText = editText.Replace("-", "");
      }
      else
      {
        editText = "";
      }

      // マネー文字列整形
      bool minus = false;
      string money = "";
      this.SplitMoneyString(editText, out money, out minus);
      if (0 < money.Length)
      {
        // Leading zeros are trimmed. An all-zero entry becomes "0", with the caret placed after
        // it, or after "-0" when negative.
        money = money.TrimStart(new char[] { '0' });
        if (money.Length == 0)
        {
          money = "0";
          this.SelectionStart = (minus == true) ? 2 : 1;
        }
      }

      // 入力対象の数字の最大桁数チェック
      if (m_AllowMinus == true && minus == true && 0 < m_MinusDigit)
      {
        //マイナスの場合
        if (m_MinusDigit < money.Length)
        {
          editText = "";
        }
        else
        {
          // 編集されていても保持されているマイナスを追加した金額文字列を完成させる
          editText = this.BuildMoneyString(minus, this.AddComma(money), false);
        }
      }
      else if (0 < m_Digit && m_Digit < money.Length)
      {
        editText = "";
      }
      else
      {
        // 編集されていても保持されているマイナスを追加した金額文字列を完成させる
        editText = this.BuildMoneyString(minus, this.AddComma(money), false);
      }

      // コントロールのテキスト変更
      if (this.Text != editText)
      {
        int worklength = Text.Length;
        this.Text = editText;
        if (0 <= workStart)
        {
          // The caret moves by the change in text length. For example, "1234" with the caret at 4
          // becomes "1,234" with the caret at 4 - (4 - 5) = 5, at the end.
          int newStart = workStart - (worklength - editText.Length);
          if (0 <= newStart)
          {
            this.SelectionStart = newStart;
          }
        }
      }

      base.OnTextChanged(e);

      // テキストを保持
      m_CacheText = Text;
      m_IsBackSpaceKeyPress = false;

    }

    protected override void OnLeave(EventArgs e)
    {
      bool minus = false;
      string money = "";

      // Empty text stays empty, because BuildMoneyString returns "" when money is empty.
      if (0 < this.TextLength)
      {
        decimal dValue;
        if (decimal.TryParse(this.Text, out dValue) == false)
        {
          // 数値に変換できない場合は 0 とみなす
          dValue = Math.Max(MinLimit, 0);
        }

        // Leaving the box clamps silently to the limits. For example, with MaxLimit 500 the text
        // "1,000" becomes "500".
        if (MaxLimit != decimal.Zero
              && MaxLimit < dValue)
        {
          dValue = MaxLimit;
        }
        if (MinLimit != decimal.Zero
            && dValue < MinLimit)
        {
          dValue = MinLimit;
        }

        string valueText = dValue.ToString();
        this.SplitMoneyString(valueText, out money, out minus);
      }

      // マネー文字列整形
      if (0 < money.Length)
      {
        money = money.TrimStart(new char[] { '0' });
        if (money.Length == 0)
        {
          money = "0";
        }
        money = this.AddComma(money);
      }

      // format is true here, so "-0" is shown as "0". Assigning Text then runs OnTextChanged.
      this.Text = this.BuildMoneyString(minus, money, true);
      
      base.OnLeave(e);
    }
    
    protected override void WndProc(ref Message message)
    {
      // ロック制御
      if (this.ValueLocked == true)
      {
        // While locked, left, right and middle button presses and double-clicks are dropped, so
        // clicking cannot place a caret or select text.
        switch (message.Msg)
        {
          case 0x201:   // WM_LBUTTONDOWN
          case 0x203:   // WM_LBUTTONDBLCLK
          case 0x204:   // WM_RBUTTONDOWN
          case 0x207:   // WM_MBUTTONDOWN
          case 0x209:   // WM_MBUTTONDBLCLK
            return;
        }
      }

      // Paint messages draw the lock mask after the default painting. Paste messages go through
      // the digit-limit logic instead of the default paste.
      switch (message.Msg) {

        /* Paint メッセージ */
        case 0xF:   // WM_PAINT
          this.WmPaint(ref message);
          break;

        /* 非クライアント領域の描画メッセージ */
        case 0x85:    // WM_NCPAINT
          this.WmPaint(ref message);
          break;

        case 0x302:   // WM_PASTE
          this.WmPaste(ref message);
          break;

        default:
          base.WndProc(ref message);
          break;
      }
    }

    private void WmPaint(ref Message message)
    {
      // The normal text is drawn first, then the mask is drawn over it, but only while the control
      // is locked.
      base.WndProc(ref message);

      if (this.ValueLocked == true)
      {
        this.OverWriteString(this.m_LockString);
      }
    }

    private void WmPaste(ref Message message)
    {
      // 読み取り専用時は既定の処理に任せる
      if (this.ReadOnly == true)
      {
        // In read-only mode the default handling runs. When no text is available, when the
        // clipboard text is not a number, or when nothing fits, nothing is pasted.
        base.WndProc(ref message);
        return;
      }

      IDataObject clipData = ClipboardHelper.GetDataObject();
      if (clipData == null)
      {
        return;
      }

      if (false == clipData.GetDataPresent(DataFormats.UnicodeText))
      {
        return;
      }

      string pasteString = (string)clipData.GetData(DataFormats.UnicodeText);
      if (string.IsNullOrEmpty(pasteString))
      {
        return;
      }

      // 貼り付け文字列を整数文字列に整形
      pasteString = this.FormatIntegerString(pasteString);

      decimal nowMoney;
      if (!decimal.TryParse(pasteString, out nowMoney))
      {
        return;
      }

      // カンマを除いた数値文字列
      string textEditing = this.FormatIntegerString(this.Text);

      // カンマを除いたキャレット位置
      int selectStart = this.SelectionStart - this.GetCommaCount(this.Text, this.SelectionStart, false);

      // カンマを除いた選択文字数
      int selectLength = this.SelectionLength - this.GetCommaCount(this.SelectedText);

      string newText;
      // When the box holds only "0" and the caret is after it, the paste replaces the whole text,
      // so that pasting "5" gives "5" and not "05".
      if ((string.Compare(textEditing, "0", true) == 0) && 0 < selectStart)
      {
        newText = string.Empty;
        selectStart = 0;
      }
      else
      {
        newText = textEditing.Remove(selectStart, selectLength);
      }

      // Returns the pasted digits cut down to the space the digit limit leaves, with its sign. It
      // returns empty when nothing may be pasted.
      string workText = this.CreatePasteText(newText, pasteString, selectStart);
      if (string.IsNullOrEmpty(workText))
      {
        return; 
      }

      string nextText = newText.Insert(selectStart, workText);
      if (decimal.TryParse(nextText, out nowMoney) == false)
      {
        return;
      }
      // This assignment is reformatted by OnTextChanged, so the caret is calculated afterwards
      // from the displayed text.
      this.Text = nextText;

      // カンマ調整
      int pasteCommaCount = base.RemoveComma(this.Text).Length - nextText.Length;
      // textLength is the caret position counted without commas. Adding the commas met before that
      // many digits gives the displayed position. For example, pasting "12345" into an empty box
      // shows "12,345", with textLength 5 and 1 comma, so the caret goes to 6.
      int textLength = selectStart + workText.Length + pasteCommaCount;
      int commaCount = this.GetCommaCount(this.Text, textLength, true);

      // キャレット位置を設定
      this.SelectionLength = 0;
      this.SelectionStart = (textLength + commaCount) < 0
        ? 0 : textLength + commaCount;
    }

    /// <summary>
    /// 文字列から数値以外を除去
    /// </summary>
    /// <param name="text">対象文字列</param>
    /// <returns>数値以外の文字列を除去した文字列</returns>
    private string FormatIntegerString(string text)
    {
      text = this.NomalizeNumber(text);
      text = base.RemoveComma(text);
      // Only the part before the first '.' is kept, so decimal fractions are dropped and not
      // rounded.
      if (text.Contains("."))
      {
        string[] splittedTextAry
          = text.Split(new string[] { "." },
            StringSplitOptions.RemoveEmptyEntries);
        if (splittedTextAry.Length != 0)
        {
          return splittedTextAry[0];
        }
      }

      return text;
    }

    /// <summary>
    /// Counts the commas met while walking text elements until the length is reached. When
    /// ignoreComma is true, length counts only non-comma characters, so a comma-free position maps
    /// to a display position; when false, it counts every character. For example, "1,234" with
    /// length 3 gives 1 in both modes.
    /// </summary>
    private int GetCommaCount(string text, int length, bool ignoreComma)
    {
      if (string.IsNullOrEmpty(text) || length == 0)
      {
        return 0;
      }

      int count = 0;
      int totalLength = 0;

      TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
      while (enumerator.MoveNext())
      {
        if (totalLength == length)
        {
          break;
        }

        if (0 == string.Compare(enumerator.Current.ToString(), ",", true))
        {
          count ++;
          if (!ignoreComma)
          {
            totalLength++;
          }
        }
        else
        {
          totalLength++;
        }
      }

      return count;
    }

    /// <summary>
    /// 全体文字列に対するカンマの数を取得
    /// </summary>
    /// <param name="text">対象文字列</param>
    /// <returns>カンマの数</returns>
    private int GetCommaCount(string text)
    {
      // Counts commas as the difference in text-element counts with and without them.
      StringInfo baseStringInfo = new StringInfo(text);
      StringInfo subtractedStringInfo = new StringInfo(text.Replace(",", ""));
      return baseStringInfo.LengthInTextElements - subtractedStringInfo.LengthInTextElements;
    }

    /// <summary>
    /// コピー（文字列）制御
    /// </summary>
    /// <param name="beforeText">コピー前の文字列</param>
    /// <param name="pasteData">コピー文字列</param>
    /// <param name="selectionStart">置き換え位置</param>
    /// <returns></returns>
    private string CreatePasteText(string beforeText, string pasteData, int selectionStart)
    {
      // Returns the pasted number limited to the digits still free. A negative paste into a
      // non-negative text is allowed only at position 0, and is limited by MinusDigit, which falls
      // back to Digit. Pasting at position 0 of a negative text, or pasting a negative value into
      // one, returns empty. The remaining room is the limit minus the digits already present, kept
      // between 0 and the paste's own length. For example, with Digit 5, "123" plus paste "4567"
      // gives "45".
      if (string.IsNullOrEmpty(pasteData))
      {
        return pasteData;
      }

      if (!this.AllowMinus && pasteData.Contains("-"))
      {
        return string.Empty;
      }

      string textEditing = string.Empty;
      bool minus = false;
      this.SplitMoneyString(beforeText, out textEditing, out minus);

      string wrkText = string.Empty;
      bool wrkMinus = false;
      this.SplitMoneyString(pasteData, out wrkText, out wrkMinus);

      int textDigit = this.Digit;
      int minusDigit = this.MinusDigit;
      if (textDigit != 0 && minusDigit == 0)
      {
        // MinusDigit 0 means that Digit applies to negative values too.
        minusDigit = textDigit;
      }

      StringInfo editingStringInfo = new StringInfo(textEditing);
      StringInfo wrkStringInfo = new StringInfo(wrkText);
      int length = wrkStringInfo.LengthInTextElements;

      if (minus)
      {
        if (selectionStart <= 0)
        {
          return string.Empty;
        }
        else if (wrkMinus)
        {
          return string.Empty;
        }
        else if (0 < minusDigit)
        {
          length = minusDigit - editingStringInfo.LengthInTextElements;
        }
      }
      else
      {
        if (selectionStart <= 0)
        {
          if (wrkMinus)
          {
            if (0 < minusDigit)
            {
              length = minusDigit - editingStringInfo.LengthInTextElements;
            }
          }
          else if (0 < textDigit)
          {
            length = textDigit - editingStringInfo.LengthInTextElements;
          }
        }
        else
        {
          if (wrkMinus)
          {
            return string.Empty;
          }
          else if (0 < textDigit)
          {
            length = textDigit - editingStringInfo.LengthInTextElements;
          }
        }
      }

      if (length < 0)
      {
        length = 0;
      }
      else if (wrkStringInfo.LengthInTextElements < length)
      {
        length = wrkStringInfo.LengthInTextElements;
      }

      string formatedPasteText = wrkStringInfo.SubstringByTextElements(0, length);
      if (wrkMinus)
      {
        formatedPasteText = "-" + formatedPasteText;
      }

      return formatedPasteText;
    }

    /// <summary>
    /// バックススペース押下時削除制御
    /// </summary>
    /// <param name="text">入力テキスト</param>
    /// <param name="caretPos">キャレット位置</param>
    /// <returns>削除後の文字列</returns>
    private string CreateBackSpaceText(string text, int caretPos)
    {
      StringInfo textStringInfo = new StringInfo(text);          
      StringInfo cacheStringInfo = new StringInfo(m_CacheText);

      string rspText = text;
      // A character is removed only when exactly one element disappeared since the cached text,
      // which is the case of a single comma deleted by backspace.
      if ((cacheStringInfo.LengthInTextElements - textStringInfo.LengthInTextElements) ==1 ) 
      {
        rspText = text.Remove(caretPos - 1, 1);
      }
      
      return rspText;
    }
    
    /// <summary>
    /// カンマが削除された時かを判定
    /// </summary>
    /// <param name="text">情報</param>
    /// <returns>判定結果</returns>
    private bool IsDeleteComma(string text)
    {
      // Both counts are taken from comma characters. Comparing them with the text before the
      // change shows whether a comma was deleted.
      int nowCommaCount = this.GetCommaCount(text);
      int bufCommaCount = this.GetCommaCount(m_CacheText);

      // カンマが1つ以上なくなっていたらtrue
      return nowCommaCount < bufCommaCount; 
    }
    
    /// <summary>
    /// 入力可能な文字か
    /// </summary>
    /// <param name="ch">対象文字</param>
    /// <returns>判定結果</returns>
    private bool IsAllowChar(char ch)
    {
      // Digits and backspace are always accepted. '-' is accepted when minus is allowed and either
      // the calculator is off, or the caret is at the start and the all-selected calculator case
      // does not apply.
      if (char.IsDigit(ch)
        || ch == '\b')
      {
        return true;
      }
      else if (this.AllowMinus
        && ch == '-')
      {
        if (this.ShowCalculator == false)
        {
          return true;
        }

        if (this.ShowCalculator == true
          && this.SelectionStart == 0)
        {
          if (CalculatorOnMinusIfAllSelected == true
            && 0 < this.SelectionLength && this.SelectionLength == this.Text.Length)
          {
            // マイナスかつ全選択の場合は電卓を表示するため入力を許可しない
            return false;
          }
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// マイナス入力可能かどうかを判定
    /// </summary>
    /// <param name="text">対象文字列</param>
    /// <returns>判定結果</returns>
    private bool IsAllowMinus(string text)
    {
      // With no minus in the text, a new minus is allowed. Otherwise it is allowed only when the
      // existing minus lies inside the selection that will be replaced.
      if (text.IndexOf('-') == -1)
      {
        return true;
      }

      // 選択状態にあるかを調べる
      return (0 <= this.SelectedText.IndexOf('-'));
    }

    /// <summary>マネー文字列であるかを判定</summary>
    /// <param name="text">対象文字列</param>
    /// <returns>判定結果</returns>
    private bool CheckMoneyFormat(string text)
    {
      int minusCount = 0;

      foreach (char ch in text)
      {
        // Rejects any character for which Tool.GetStringLength reports a length other than 1.
        if (TORMETO.BaseFramework.Tool.GetStringLength(ch.ToString()) != 1)
        {
          return false;
        }

        if (!char.IsDigit(ch))
        {
          if (ch == '-')
          {
            minusCount++;
          }
          else
          {
            return false;
          }
        }
      }

      // マイナス入力不可のときは1つもマイナスがあってはならない
      if (this.m_AllowMinus == false
        && 0 < minusCount)
      {
        // Valid text holds digits and at most one '-', and holds no '-' at all when minus is not
        // allowed. The empty string counts as valid.
        return false;
      }

      // マイナス記号は0個または1つまで
      if (minusCount < 0 || 1 < minusCount)
      {
        return false;
      }


      return true;
    }

    /// <summary>
    /// マイナスを表示用に整形
    /// マイナス記号は先頭
    /// </summary>
    /// <param name="text">対象文字列</param>
    /// <returns>整形された文字列</returns>
    private string FormatMinus(string text)
    {
      string formatedText = text;

      int minusPosition = text.IndexOf('-');
      // A minus that is not at the start is moved to the front. A minus already at position 0 is
      // left unchanged.
      if (0 < minusPosition)
      {
        // マイナス記号を先頭に移動する
        formatedText = "-";
        formatedText += text.Remove(minusPosition, 1);
      }

      return formatedText;
    }

    /// <summary>
    /// 入力文字からマイナスと文字列に分割
    /// </summary>
    /// <param name="text">入力文字列</param>
    /// <param name="money">金額文字列</param>
    /// <param name="minus">マイナスか</param>
    private void SplitMoneyString(string text, out string money, out bool minus)
    {
      // Only a leading '-' counts as the sign. The remainder is returned unchanged, including any
      // commas.
      minus = text.StartsWith("-") ? true : false;
      money = minus ? text.Substring(1) : text;
    }

    /// <summary>
    /// マイナスと文字列から一つの文字列を作成する
    /// </summary>
    /// <param name="minus">マイナスであることを示す</param>
    /// <param name="money">金額文字列</param>
    /// <param name="format">表示用に整形するかどうか</param>
    private string BuildMoneyString(bool minus, string money, bool format)
    {
      string returnText = "";
      // In display mode, an empty amount gives "" and "0" never gets a sign. In editing mode the
      // sign is kept, so "-0" can stand while the user types.
      if (format)
      {
        if (0 < money.Length)
        {
          returnText = (money == "0")
            ? "" : ((minus == true) ? "-" : "");
          returnText += money;
        }
      }
      else
      {
        returnText = (minus == true) ? "-" : "";
        returnText += money;
      }

      return returnText;
    }

    /// <summary>
    /// カンマを付ける
    /// </summary>
    /// <param name="text">カンマを付ける対象</param>
    /// <returns>カンマをつけた文字列</returns>
    protected override string AddComma(string text)
    {
      // When FormatComma is off, these overrides return the text unchanged. WmPaste and
      // FormatIntegerString call base.RemoveComma directly, so a paste is stripped of commas
      // either way.
      return (m_FormatComma) ? base.AddComma(text): text;
    }

    /// <summary>
    /// カンマを除去
    /// </summary>
    /// <param name="text">カンマを除去する対象の文字列</param>
    /// <returns>カンマを除去した文字列</returns>
    protected override string RemoveComma(string text)
    {
      return (m_FormatComma) ? base.RemoveComma(text) : text;
    }


    /// <summary>
    /// ロック用の文字列を更新する
    /// </summary>
    private void UpdateLockText()
    {
      // The lock mask is rebuilt on every call, but repainted only while the control is locked.
      this.UpdateLockText(this.ValueLocked);
    }

    private void UpdateLockText(bool redraw)
    {
      this.m_LockString = this.GetLockString();

      if (redraw)
      {
        this.Invalidate();
      }
    }

    /// <summary>
    /// ロック用の文字列を得る
    /// </summary>
    /// <returns>ロック用の文字列</returns>
    private string GetLockString()
    {
      // A null or empty LockText falls back to "*". A LockText of two or more text elements is
      // used exactly as given.
      string lockText = (string.IsNullOrEmpty(this.LockText))
        ? DefaultLockText : this.LockText;

      StringInfo lockTextStringInfo = new StringInfo(lockText);
      if (2 <= lockTextStringInfo.LengthInTextElements)
      {
        return lockText;
      }

      StringBuilder lockStringBuilder = new StringBuilder();
      // A single-element LockText is repeated once per digit, 5 times when Digit is 0, and the
      // result is passed through AddComma.
      int length = (0 < this.Digit) ? this.Digit : 5;
      for (int i = 0; i < length; ++i)
      {
        lockStringBuilder.Append(lockText);
      }

      return this.AddComma(lockStringBuilder.ToString());
    }

    /// <summary>
    /// 数値文字列を整形する。（\マークは除去する。数値変換可能な文字列は通常形式に整形する。）
    /// <para>対象文字列の空白は除去。</para>
    /// </summary>
    /// <param name="text">対象文字列</param>
    /// <returns>数値文字列</returns>
    private string NomalizeNumber(string text)
    {
      // Spaces are trimmed. A leading backslash is removed and the rest is returned without
      // parsing, for example "\1,000" becomes "1,000". Text that already parses is returned
      // unchanged.
      text = text.Trim();
      if (text.StartsWith("\\")) 
      {
        return text.Remove(0, 1);
      }

      decimal wrkDecimal;
      if (decimal.TryParse(text, out wrkDecimal))
      {
        return text;
      }

      // 指数表現
      NumberStyles wrkStyles = NumberStyles.AllowLeadingSign
        | NumberStyles.AllowDecimalPoint
        | NumberStyles.AllowExponent;
      // The exponent form is rewritten as plain digits, for example "1E3" becomes "1000".
      if (decimal.TryParse(text, wrkStyles, null, out wrkDecimal))
      {
        return wrkDecimal.ToString();
      }

      // 括弧表現
      wrkStyles = NumberStyles.AllowLeadingSign
        | NumberStyles.AllowParentheses
        | NumberStyles.AllowDecimalPoint;
      // The parenthesised form becomes a negative number, for example "(500)" becomes "-500". Text
      // matching no form is returned unchanged for CheckMoneyFormat to reject.
      if (decimal.TryParse(text, wrkStyles, null, out wrkDecimal))
      {
        return wrkDecimal.ToString();
      }

      return text;
    }

    /// <summary>
    /// 電卓を初期化します。
    /// </summary>
    private void InitializeCalculator()
    {
      // The form and its two handlers are created only once per box. Later calls only refresh the
      // settings and the position.
      if (this.Calculator == null)
      {
        this.Calculator = new TormetoCalculator();
        this.Calculator.Deactivate += new EventHandler(this.Calculator_Deactivate);
        this.Calculator.FormClosing += new FormClosingEventHandler(this.Calculator_FormClosing);
      }

      // TormetoCalculatorの設定
      this.Calculator.IntegerDigit = this.Digit;
      // The box holds whole amounts only, so the calculator allows no decimal places.
      this.Calculator.DecimalDigit = 0;
      this.Calculator.MinusDigit = this.MinusDigit;
      this.Calculator.AllowMinus = this.AllowMinus;
      this.Calculator.FormatCamma = this.FormatComma;
      this.Calculator.MaxLimit = this.MaxLimit;
      this.Calculator.MinLimit = this.MinLimit;

      // TormetoCalculatorの位置設定
      Rectangle rect = this.RectangleToScreen(this.ClientRectangle);
      this.Calculator.StartPosition = FormStartPosition.Manual;

      if (this.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
      {
        // The form is placed directly under the box. A Fixed3D border is offset by 2 pixels so the
        // form clears the border.
        this.Calculator.Location = new Point(rect.Left - 2, rect.Bottom + 2);
      }
      else
      {
        this.Calculator.Location = new Point(rect.Left, rect.Bottom);
      }
    }
  }
}
