using System;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// テーブルビューの基本的な機能を処理する基底クラスです。ユーザー処理によるデータベースへのアクセスは行いません。
    /// </summary>
    public abstract class TableTool
    {
        #region 静的メソッド

        /// <summary>
        /// 金額を指定した桁数にて小数以下を切捨てする場合に使用してください。
        /// </summary>
        /// <param name="inputValue">金額を指定してください。</param>
        public static float RoundOff(float inputValue)
        {
            // Scaling by 10000 and casting to long truncates toward zero.
            // The rounding then works on the digit in the thousands place
            // of the scaled value, that is the first decimal of the input. For example 12.56 gives
            // 125600; its digit 5 rounds up to 130000, and the method returns 13.
            long roundOff = (long)(inputValue * 10000);

            int nife = (int)Math.Pow(10, 4);
            // For negative inputs the remainder and the digit are negative, so the digit is taken
            // as its absolute value and the value is rounded away from zero: -12.56 gives -13.
            if (Math.Abs(roundOff / (nife / 10) % 10) <= 4)
            {
                //0～4なら切り捨てる
                roundOff = roundOff - roundOff % nife;
            }
            else
            {
                //5～9なら繰り上げる
                long nokori = roundOff % nife;
                roundOff = roundOff - nokori + ((0 < nokori) ? nife : -nife);
            }
            inputValue = roundOff;
            inputValue = inputValue / 10000;
            return inputValue;
        }

        /// <summary>
        /// ProfileSettings から OutlookView で使用するカスタム設定を取得します。
        /// </summary>
        /// <param name="entryName">取得する項目名を指定します。</param>
        /// <param name="defaultValue">取得した項目の値がない場合に使用する標準値を指定します。</param>
        /// <returns>指定した項目のカスタム設定の取得結果を返します。</returns>
        public static bool GetCustomSettings(string entryName, bool defaultValue)
        {
            // Any failure while reading the server config or profile, including a missing section
            // or entry, falls back to defaultValue.
            try
            {
                using (ApplicationConfigReader appConfig = ApplicationConfigReader.FromServer(false))
                using (ProfileSettings setting = ProfileSettings.CreateCommonProfile(appConfig.AppId))
                {
                    // Settings come from the shared "Controls" section of the common profile for
                    // this application id.
                    return setting.Sections["Controls"].Entries[entryName].GetBool(defaultValue);
                }
            }
            catch { }
            return defaultValue;
        }

        #endregion 静的メソッド

    }
}
