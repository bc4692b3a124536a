using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	#region クリップボードヘルパ
	/// <summary>
	/// クリップボード更新のヘルパクラス
	/// </summary>
	internal static class ClipboardHelper
	{
		/// <summary>
		/// クリップボードの更新処理
		/// 独自的な拡張処理があるときに使用するのがよい
		/// </summary>
		/// <returns>クリップボードのプロパティ</returns>
		public static IDataObject GetDataObject()
		{
			return GetDataObject(false);
		}

		/// <summary>
		/// エラーメッセージ抑止付きクリップボード更新処理
		/// </summary>
		/// <param name="suppressErrorMessage">エラー時にメッセージを表示しない場合はtrue</param>
		/// <returns>クリップボードのプロパティ</returns>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public static IDataObject GetDataObject(bool suppressErrorMessage)
		{

			try
			{
				// The clipboard can be held open by another process, which surfaces as
				// ExternalException.
				return Clipboard.GetDataObject();
			}
			catch (System.Runtime.InteropServices.ExternalException exception)
			{
				if (!suppressErrorMessage)
				{
					//なんかのエラー(多分エラーに対して固定)
					const string caption = "クリップボードエラー";
					// The warning is modal and shown on the calling thread.
					MessageBox.Show(exception.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			// Null on failure, so callers must check before reading formats.
			return null;
		}
	}
	#endregion

	/// <summary>
	/// アイミイベント引数
	/// </summary>
	/// <history>
	///		Mgr2013/4開発にて共有
	/// </history>
	public class ImeComposedEventArgs : EventArgs
	{
		String m_ResultText;	//検索されたテキスト列
		String m_KanaText;		//検索されたテキスト列

		/// <summary>コンストラクタ</summary>
		/// <remarks>基底イベントで変換後文字を返す</remarks>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		internal ImeComposedEventArgs(String resultText, String kanaText)
		{
			//イベント引数の生成
			this.m_ResultText = resultText;
			this.m_KanaText = kanaText;
		}

		/// <summary>
		/// 変換後の文字を返す
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public string ResultText{ get { return this.m_ResultText; } }
		public string KanaText{ get { return this.m_KanaText; } }
	}

	#region カスタムテキストボックスクラス定義
	/// <summary>
	/// 金額入力用テキストボックス
	/// </summary>
	/// <history>
	///		Mgr2013/4開発にて共有
	///		端数処理などが限定的対応
	/// </history>
	/// <history from="Mgr2013/5" to="">
	///		PCA端数処理ややこしなるので、存在チェックはこことは別なクラスで
	///		TextBoxであること意味なくなった希がする
	///		→TextBox単体で使用できる事を前提とするので、TextBoxでOK
	///		ユーザー入力時点もしくはプロパティ設定時点いずれなのか
	/// </history>
	/// <history from="Mgr2013/8" to="">
	///		ダウンで値が正当ならアップで処理返却、スペースでコードエラーになった(resultに値が入っていない)ので修正
	///		変わり身劇場版
	///		→ユーザー入力で必要な桁以上の入力を実行しても、入力前の値がそのまま返される
	///		→PCA入力規則参照
	///			・編集途中でもリアルタイム値更新
	///			
	///		デフォルト値で整数部12桁・少数部5桁に設定(Mgr2013/6時点の最大許容値)
	///		整形時点のプロパティで微浮動小数値の丸めを行う
	///		小数部や整数部を0桁伏せて入力した場合、整形でどうにかする
	///			→処理着手時に、入力者に小数部切り捨てられる事を通知すべし
	/// </history>
	/// <history from="Mgr2013/8" to="">
	///		終わってるコードが多い気がするから、RegEx使おうと思ったがそれも考え深いので、
	///		数叩きするのナシ
	///		
	///		整形を行うと符号がなくなるバグFIX
	/// </history>
	internal class TormetoCalcTextBox : TextBox
	{
		/// <summary>
		/// Hard ceilings that IntegerDigit and DecimalDigit are clamped to; typing checks use
		/// these, not the per-instance values.
		/// </summary>
		internal const int SupportIntegerDigit = 12;
		internal const int SupportDecimalDigit = 5;
		int m_IntegerDigit = SupportIntegerDigit;
		int m_DecimalDigit = 0;
		int m_MinusDigit = 0;
		bool m_AllowMinus = false;
		bool m_FormatComma = false;
		decimal m_MaxLimit = 0;
		decimal m_MinLimit = 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public TormetoCalcTextBox()
		{
			//テキストボックスのプロパティ設定
			this.TextAlign = HorizontalAlignment.Right;
		}


		#region TormetoNumberボックス用のプロパティ定義
		/// <summary>
		/// 整数部の桁数を設定する(1桁未満・12桁超は12桁に抑制する)
		///		完全に運用だけでした使えません
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("整数部に対する最大桁数")]
		[DefaultValue(typeof(short), "12")]
		public int IntegerDigit
		{
			get { return m_IntegerDigit; }
			set
			{
				// Out-of-range values become 12 rather than the nearest bound, so 0 also becomes
				// 12.
				if (value < 1 || SupportIntegerDigit < value)
				{
					//不正値なので、自動抑制する
					this.m_IntegerDigit = SupportIntegerDigit;
					return;
				}

				//セットするメソッドを拡張可能にする
				this.m_IntegerDigit = value;
			}
		}
		/// <summary>
		/// 小数部の桁数を設定する(0桁未満は0桁、5桁超は5桁に抑制する)
		///		完全に運用だけでした使えません
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("小数部に対する最大桁数")]
		[DefaultValue(typeof(short), "0")]
		public int DecimalDigit
		{
			get { return m_DecimalDigit; }
			set
			{
				if (value < 0)
				{
					//不正値なので、自動抑制する
					this.m_DecimalDigit = 0;
					return;
				}
				if (SupportDecimalDigit < value)
				{
					//不正値なので、自動抑制する
					this.m_DecimalDigit = SupportDecimalDigit;
					return;
				}

				this.m_DecimalDigit = value;
			}
		}
		/// <summary>
		/// マイナス値利用可能桁数を設定する(0は桁数制限なし)
		///		完全に運用だけでした使えません
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("マイナス金額の入力可能桁数")]
		[DefaultValue(typeof(short), "0")]
		public int MinusDigit
		{
			get { return m_MinusDigit; }
			set
			{
				// 0 means no digit limit for negative values; it is only checked when AllowMinus
				// is true.
				this.m_MinusDigit = value;
			}
		}
		/// <summary>
		/// マイナス値入力の可能性
		///		完全に運用だけでした使えません
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCA動作")]
		[Description("マイナス値の入力のが可能かどうか")]
		[DefaultValue(false)]
		public bool AllowMinus
		{
			get { return m_AllowMinus; }
			set
			{
				this.m_AllowMinus = value;
			}
		}
		/// <summary>
		/// 値整形を適時実行するプロパティ
		///		完全に運用だけでした使えません
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("３桁ごとにカンマを表示するように整形するかどうか")]
		[DefaultValue(false)]
		public bool FormatComma
		{
			get { return m_FormatComma; }
			set
			{
				this.m_FormatComma = value;
			}
		}
		/// <summary>
		/// 最大値指定
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("入力可能な最大値")]
		[DefaultValue(typeof(decimal), "0")]
		public decimal MaxLimit
		{
			get { return m_MaxLimit; }
			set
			{
				// 0 disables the upper bound, so zero itself cannot be set as a maximum.
				this.m_MaxLimit = value;
			}
		}
		/// <summary>
		/// 最小値指定
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		[Category("PCAデータ")]
		[Description("入力可能な最小値")]
		[DefaultValue(typeof(decimal), "0")]
		public decimal MinLimit
		{
			get { return m_MinLimit; }
			set
			{
				// 0 disables the lower bound, so zero itself cannot be set as a minimum.
				this.m_MinLimit = value;
			}
		}
		#endregion

		/// <summary>
		/// テキストボックスのテキストを初期化する
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public void InitializeText()
		{
			this.Text = String.Empty;
		}

		/// <summary>
		/// 該当テキストボックスに文字を追加する
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public void AddChar(char addedChar)
		{
			//カーソルを末尾に
			this.Select(Text.Length, 0);
			// Goes through the same validation as a keystroke at the caret, so rejected characters
			// leave the text unchanged.
			this.InsertCharCaretPos(addedChar);
		}

		/// <summary>
		/// 該当テキストボックスに文字を挿入する
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		///		おかしなところがいろいろ
		/// </history>
		/// <history from="Mgr2013/7" to="">
		///		PGM2013/8
		///		入力文字のチェック不足分対処、負の数部分の除去コードの不正
		///		微妙に迂回して整数小数の判定と負ポジション判定で調整
		/// </history>
		public void InsertCharCaretPos(char insertedChar)
		{
			//現在の文字列
			string afterValue = this.Text;
			//選択範囲を削除
			afterValue = afterValue.Remove(SelectionStart, SelectionLength);
			//選択範囲に入力された文字を挿入する
			afterValue = afterValue.Insert( SelectionStart, insertedChar.ToString() );

			//カンマ削除
			afterValue = this.RemoveComma(afterValue);

			//テスト入力表示を数表示かどうか判定
			if( !this.CheckFormatNumber(afterValue) )
			{
				//数以外の文字の際は、取り消し
				return;
			}


			//挿入後の数値文字列だが、まだ整形をしていない状態
			string testInt = string.Empty;
			string testDec = string.Empty;
			bool testMinus = false;
			// Split after commas are removed so separators do not count toward the digit limit.
			this.SplitNumberString(afterValue, ref testInt, ref testDec, ref testMinus);

			// Checked against the 12-digit ceiling, not IntegerDigit; the narrower limit is
			// applied in GetFormatNumberReflectSetting.
			if( SupportIntegerDigit < testInt.Length )
			{
				//整数部の桁数を超えたのでおしまい
				return;
			}

			//キャレット位置
			int caretPos = this.SelectionStart + this.SelectionLength;
			//コンマが入るとポジション位置ずれる
			string beforeValue = Text;
			// Setting Text runs OnTextChanged, which may reformat and add commas before the caret
			// is restored.
			this.Text = afterValue;

			if( 0 <= caretPos )
			{
				//コンマ分のポジション移動を戻す
				caretPos -= beforeValue.Length - Text.Length;
				//ポジション微調整
				if( 0 <= caretPos ) this.SelectionStart = caretPos;
			}
		}


		/// <summary>
		/// 入力されたdecimalのStringに値整形を行う
		/// </summary>
		/// <remarks>TormetoNumberボックスで呼ばれた時を想定している</remarks>
		/// <history from="Mgr2013/8" to="">
		///		ダウンで値が正当ならアップで処理返却、スペースでコードエラーになった
		///		（resultに値が入っていない）ので修正
		///		端数処理が必要（PCAだと多分、Convertが確定操作時に行われるみたい（あとで実験すると多分間違って無い））
		///		やっぱ考え深い手打ちは詰まる
		/// </history>
		public string GetFormatNumberReflectSetting(decimal decNumber)
		{
			//端数処理（DecimalDigitまでしかなかった場合と４４の場合で値の正当性判断が入る)
			decNumber = Tool.RoundOff(decNumber, this.DecimalDigit);
			//最大値最小値決定
			if( this.MaxLimit != decimal.Zero && this.MaxLimit < decNumber ) decNumber = this.MaxLimit;
			// The minimum is applied after the maximum, so if MinLimit exceeds MaxLimit the
			// minimum wins.
			if( this.MinLimit != decimal.Zero && decNumber < this.MinLimit ) decNumber = this.MinLimit;
			string value = decNumber.ToString();
			
			//桁数違反のテキストは表示に反映してはならない
			string integer = string.Empty;
			string dec = string.Empty;
			bool minus = false;
			this.SplitNumberString(value, ref integer, ref dec, ref minus);
			// Exceeding the digit limit clears the text rather than truncating.
			if( this.IntegerDigit < integer.Length )
			{
				//整数部の桁数違反
				value = string.Empty;
			}
			else if( this.AllowMinus & minus && 
				  this.MinusDigit != 0 && this.MinusDigit < integer.Length )
			{
				//マイナス値桁数違反
				value = string.Empty;
			}
			else if( !this.AllowMinus & minus )
			{
				//マイナス値利用不可
				value = string.Empty;
			}

			//更新(桁数違反値を画面に反映することを間抜けだがここで修正)
			if( this.Text != value ) this.Text = value;
			
			//カーソルを末尾に
			this.Select(Text.Length, 0);

			// Returns the displayed text, which OnTextChanged may have reformatted with commas.
			return this.Text;
		}



		#region 数値文字列操作
		/// <summary>
		/// 数値文字列を整数部と小数部とマイナスで分割する
		/// なんかいろいろ汚い
		/// </summary>
		private void SplitNumberString(string number, ref string integer, ref string dec, ref bool minus)
		{
			//マイナスで分割する
			minus = number.StartsWith("-") ? true : false;
			// Only a leading minus is stripped; CheckFormatNumber rejects a minus elsewhere.
			string value = minus ? number.Substring(1) : number;	//マイナスの始まりを除去
			
			//少数で分割する（わざわざメソッド呼び出すのやめた方がえーのかな）
			string[] splitdec = value.Split(new char[]{'.'},2);
			// Split with a limit of 2 keeps any further dots in the decimal part.
			if( splitdec.Length == 2 ) { integer = splitdec[0]; dec = splitdec[1]; }
			else if( splitdec.Length == 1 ){ integer = splitdec[0]; dec = string.Empty; }
			else { integer = string.Empty; dec = string.Empty; }
		}

		/// <summary>
		/// 数値整形を行った整数部と小数部からサギ文字列を作る
		/// </summary>
		private string BuildNumberString(string integer, string dec, bool minus)
		{
			string resultValue = string.Empty;
			resultValue += minus ? "-" : string.Empty;	//マイナス複合
			resultValue += integer;
			if( 0 < dec.Length )
			{
				resultValue += ".";	//小数点付加
				resultValue += dec;	//小数点付加
			}

			return resultValue;
		}

		private string AddComma(string integer)
		{
			string resultValue = string.Empty;	//返却値
			int length = integer.Length;		//文字列の長さ
			int count = 0;						//ループカウンタ
			foreach(char c in integer)
			{
				resultValue += c.ToString();
				// Adds a comma after the digit when the remaining count is a multiple of 3, e.g.
				// "1234567" becomes "1,234,567".
				if( (length - count - 1) % 3 == 0 )
				{
					// No comma after the last digit.
					if( count+1 < length )
					{
						resultValue += ",";
					}
				}

				//カウンタインクリメント
				count++;
			}

			return resultValue;
		}

		/// <summary>
		/// 文字列からカンマを削除する
		/// </summary>
		private string RemoveComma(string number)
		{
			string value = string.Empty;
			foreach(char c in number)
			{
				if( c != ',' ) value += c.ToString();
			}

			return value;
		}

		/// <summary>
		/// 数文字列としてチェックが必要な文字列のパターンチェックを行う
		/// ※TextBoxとかのままだと、「２０１２．１２１２．２２５５」
		/// とかいう実行処理チェックと異なる体系を歩く文字列も入力できてしまう
		/// </summary>
		/// <returns>true:数パターン、false:想定してない文字列</returns>
		/// <history from="Mgr2013/8" to="">
		///		引数がマルチバイト文字列を扱っていなかったので修正
		/// </history>
		private bool CheckFormatNumber(string checkText)
		{
			// Empty text is rejected, so clearing the box passes an empty string to FormatNumber,
			// which yields "0".
			if( string.IsNullOrEmpty(checkText) ) return false;

			int minusCount = 0;	//マイナス出現回数
			int decCount = 0;	//小数点出現回数
			foreach(char c in checkText)
			{
				//マルチバイト文字列チェック
				if( Tool.GetStringLength(c.ToString()) != 1 ) return false;

				if( c == '-' )
				{
					minusCount++;
					continue;
				}
				if( c == '.' )
				{
					decCount++;
					continue;
				}
				if( !Char.IsDigit(c) )
				{
					//数以外の文字の際は、ゴミ
					return false;
				}
			}

			//初期値が不正なものを登録しても値整形は行われない
			if( 1 < minusCount || 1 < decCount ) return false;	//マイナス少数は１つか０
			// A lone "-" or "-." passes here and is normalised by FormatNumber.
			if( minusCount == 1 && !checkText.StartsWith("-") ) return false;	//マイナスはstartswithのみ可能

			//ここまで生き残れたら、値整形のテストを充てる甲斐もない普通の文字列なお
			return true;
		}

		/// <summary>
		/// 数値として正しい文字列を値整形して返す
		/// </summary>
		/// <param name="number">数値として正しい文字列</param>
		/// <returns>値を整形した数字Text</returns>
		private string FormatNumber(string number)
		{
			//返却値
			string value = this.RemoveComma(number);

			//整数部と小数部に分離
			string integer = string.Empty;
			string dec = string.Empty;
			bool minus = false;
			this.SplitNumberString(value, ref integer, ref dec, ref minus);

			//整数部の先頭ゼロをトリム
			integer = integer.TrimStart('0');
			//トリムして文字なくなった場合は0を入れる
			if( integer.Length == 0 )
			{
				// A negative zero such as "-0.000" loses its sign, but "-0.5" keeps it.
				integer = "0";
				//小数は0 - 0.0000みたいなやつか
				//マイナスそのもの消す
				if( dec.Trim('0').Length == 0 ) minus = false;
			}
			
			//桁数違反チェック
			if( SupportIntegerDigit < integer.Length )
			{
				// A too-long integer part resets the value to 0 instead of truncating.
				value = "0";	//ここで整形されない場合は値は0
			}
			else
			{
				if( this.FormatComma )
				{
					//３桁ごとのカンマの挿入
					integer = this.AddComma(integer);
				}
			
				// Extra decimal digits are cut off without rounding, e.g. "1.234567" becomes
				// "1.23456".
				if( SupportDecimalDigit < dec.Length )
				{
					//小数点以下が有効なら桁数走査
					//小数点以下は廃棄したことの通知が必要かもしれない
					dec = dec.Substring(0, SupportDecimalDigit);
				}
				value = this.BuildNumberString(integer, dec, minus);
				
				//少数を入力しようとするんだけど、０になって行く現象
				//出力時点で少数位が消えているので、再構築
				if( number.EndsWith(".") ) value += ".";
			}

			return value;
		}
		#endregion

		/// <summary>
		/// テキスト変更に対する整形判定をキックするイベント
		/// （下位にデリゲートがつながる）
		/// </summary>
		/// <remarks>自クラス内であれこれできるのが利点</remarks>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		protected override void OnTextChanged(EventArgs e)
		{
			//値整形に不正な文字が入力されていないかどうか
			string testValue = this.RemoveComma(this.Text);
			if( !this.CheckFormatNumber(testValue) )
			{
				// Invalid or empty text turns into "0" after formatting.
				testValue = string.Empty;	//不正な文字列の入力
			}

			//数値整形
			testValue = this.FormatNumber(testValue);

			if (this.Text != testValue )
			{
				//キャレット位置
				int caretPos = this.SelectionStart;
				//コンマが入るとポジション位置ずれる
				string beforeValue = this.Text;
				// Reassigning Text re-enters this method once; the second pass sees
				// already-formatted text and stops.
				this.Text = testValue;

				if( 0 <= caretPos )
				{
					//コンマ分のポジション移動を戻す
					caretPos -= beforeValue.Length - this.Text.Length;
					//ポジション微調整
					if( 0 <= caretPos ) this.SelectionStart = caretPos;
				}
			}

			//標準アクション
			base.OnTextChanged(e);
		}
	}

	#endregion
}
