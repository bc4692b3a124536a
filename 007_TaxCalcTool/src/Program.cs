/*
 * Runs as a console tool that takes a tax calculation type number and a folder from its arguments.
 * It loads two CSV files of short keys and decimal amounts from that folder into a
 * TaxCalcCondition, and uses the type to pick a calculator. The calculator is run by sending it a
 * TaxCalcCommand. A results CSV is then written back to the same folder, and the tax type and
 * flags on the result decide which sections it contains. On success the two input files are
 * deleted and the exit code is 0. An exception instead writes an [Error] section to the results
 * file and sets exit code 2. All files are read and written as Shift_JIS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// Main is the entry point. The private methods handle argument checks, CSV input, calculator
    /// dispatch and CSV output in that order.
    /// </summary>
    public static class Program
    {
        #region 定数、変数
        /// <summary>
        /// 計算過程を記録するオブジェクト。
        /// </summary>
        internal static CalcOperationInfo s_CalcOperationInfo;

        /// <summary>
        /// テストフラグ。Mainメソッドに引数を与えて単体でテストを行う際にtrueとする。
        /// </summary>
        internal static bool s_TestFlag = false;

        /// <summary>
        /// エンコードの種類。
        /// </summary>
        static Encoding UseEncode = Encoding.GetEncoding("Shift_JIS");
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// コマンドライン引数に、消費税管理方法の文字列と、集計条件が書き込まれるcsvファイルの絶対パスを指定する。
        /// </summary>
        /// <param name="args">[消費税管理方法を示す0～5の文字列]  [csvファイルの絶対パスが入ったフォルダパス]</param>
        /// <remarks></remarks>
        public static void Main(string[] args)
        {
            //計算中間テーブルコピー用変数の初期化
            s_CalcOperationInfo = null;

            // Without arguments the tool prints a message, waits for Enter, and ends with code 2
            // before touching any file.
            if ((args == null || args.Length == 0))
            {
                Console.WriteLine("このプログラムを直接起動することはできません。");
                Console.ReadLine();
                Environment.Exit(2);
            }

            // condition is declared outside the try block but is only used inside it.
            TaxCalcCondition condition = null;
            try
            {
                //準備
                condition = new TaxCalcCondition(ValidateArgment(args)); //引数チェックの後、集計条件クラスにて処理を行うクラスへ引き渡される
                // The tax type is fixed in the constructor before the CSV values are loaded into
                // the condition's dictionaries.
                ReadCSV(args[1], condition);                                //csvから集計条件を読み込む

                //計算。
                TaxCalcResult result = Calculate(condition);

                //結果のCSVファイルを出力
                if (!s_TestFlag)
                {
                    // The R1 types each have their own writer. A plain type and its _H27 variant
                    // share one writer, and both are cast to the same result class.
                    if (condition.TaxType == 消費税の集計計算タイプ.一般課税_R1)
                    {
                        WriteCSV_一般課税_R1(result, args[1]);
                    }
                    else if (condition.TaxType == 消費税の集計計算タイプ.簡易課税_R1)
                    {
                        WriteCSV_簡易課税_R1(result, args[1]);
                    }
                    else if (condition.TaxType == 消費税の集計計算タイプ.一般課税 || condition.TaxType == 消費税の集計計算タイプ.一般課税_H27)
                    {
                        WriteCSV_一般課税(result, args[1]);
                    }
                    else if (condition.TaxType == 消費税の集計計算タイプ.簡易課税 || condition.TaxType == 消費税の集計計算タイプ.簡易課税_H27)
                    {
                        WriteCSV_簡易課税(result, args[1]);
                    }
                }

                // Deletion is only reached on the success path, so the input CSVs stay in place
                // when calculation or writing throws.
                DeleteCSV(args[1]);

                Environment.ExitCode = 0; //正常終了
            }
            catch (Exception ex)
            {
                //異常終了
                Environment.ExitCode = 2; //異常終了
                // The error is written to the same 集計結果.csv, so a caller finds either results or
                // an [Error] section under one file name.
                if (!s_TestFlag)
                {
                    WriteError(ex, args[1]);
                }
            }
        }
        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 引数をチェックする。
        /// </summary>
        /// <param name="args">[0:消費税の集計計算タイプ、1:csvファイルの絶対パスが入ったフォルダパス]</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static 消費税の集計計算タイプ ValidateArgment(string[] args)
        {
            // A wrong argument count or a missing folder ends the process at once with code 1,
            // bypassing Main's catch block, so no error file is written.
            if (args.Length != 2)
            {
                Environment.Exit(1);
            }
            if (Directory.Exists(args[1]) == false)
            {
                Environment.Exit(1);
            }

            int _TaxType = 0;
            // A non-numeric first argument throws, and Main turns that into exit code 2 with an
            // error file.
            if (int.TryParse(args[0], out _TaxType) == false)
            {
                throw new ArgumentException("消費税管理方法の変換に失敗しました。第１引数は数値で指定してください。");
            }

            // Only the numbers 0 to 5 pass. They are cast directly to the enum, so each maps to
            // the member with that numeric value.
            if (_TaxType != 0
                && _TaxType != 1
                && _TaxType != 2
                && _TaxType != 3
                && _TaxType != 4
                && _TaxType != 5)
            {
                throw new ArgumentException("消費税管理方法の変換に失敗しました。第１引数は 0 or 1 or 2 or 3 or 4 or 5 を指定してください。");
            }

            return (消費税の集計計算タイプ)_TaxType;
        }

        /// <summary>
        /// csvから集計条件を読み込む
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="condition"></param>
        private static void ReadCSV(string folderPath, TaxCalcCondition condition)
        {
            //集計条件.csvを読み込む
            ReadCore(System.IO.Path.Combine(folderPath, "集計条件.csv"), condition.CalcCondition);
            //税区分別金額.csvを読み込む
            ReadCore(System.IO.Path.Combine(folderPath, "税区分別金額.csv"), condition.TaxCategoryMoneys);
        }

        /// <summary>
        /// Reads lines of the form "key,value" into the dictionary until an [EOF] line or the end
        /// of the stream. Fields after the second one are ignored.
        /// </summary>
        private static void ReadCore(string path, IDictionary<short, decimal?> targetDict)
        {
            //Key取得
            using (StreamReader streamReader = new StreamReader(path, UseEncode))
            {
                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine();
                    string[] values = line.Split(',');

                    //終了文字のチェック。
                    if (values[0] == "[EOF]")
                    {
                        // Lines after [EOF] are never read, and a file without [EOF] is read to
                        // its end.
                        return;
                    }

                    //値（Key）を取得する。
                    short Key = Convert.ToInt16(values[0]);
                    // A key that is not numeric or lies outside the short range (for example
                    // 40000) throws in the Convert calls. An empty value field also throws, and
                    // the exception reaches Main's catch.
                    decimal? value = Convert.ToDecimal(values[1]);

                    //辞書に格納する
                    targetDict.Add(Key, value);
                }
            }
        }

        /// <summary>
        /// 計算を開始する。
        /// </summary>
        private static TaxCalcResult Calculate(TaxCalcCondition condition)
        {
            //計算後の納付税額
            ITaxCalculator calculator = null;

            // Each of the six types gets its own calculator. Their classes all implement
            // ITaxCalculator, so the rest of this method does not depend on the type.
            if (condition.TaxType == 消費税の集計計算タイプ.一般課税)
            {
                calculator = new GeneralCalculator(condition);
            }
            else if (condition.TaxType == 消費税の集計計算タイプ.簡易課税)
            {
                calculator = new SimpleCalculator(condition);
            }
            else if (condition.TaxType == 消費税の集計計算タイプ.簡易課税_H27)
            {
                calculator = new SimpleCalculator_H27(condition);
            }
            else if (condition.TaxType == 消費税の集計計算タイプ.一般課税_H27)
            {
                calculator = new GeneralCalculator_H27(condition);
            }
            else if (condition.TaxType == 消費税の集計計算タイプ.一般課税_R1)
            {
                calculator = new GeneralCalculator_R1(condition);
            }
            else if (condition.TaxType == 消費税の集計計算タイプ.簡易課税_R1)
            {
                calculator = new SimpleCalculator_R1(condition);
            }

            //計算開始
            calculator.PutCommand(new TaxCalcCommand());

            // The result is read only after PutCommand has been called, so the calculation has run
            // by the time CalcResult is returned.
            return calculator.CalcResult;
        }

        private static void WriteCSV_一般課税(TaxCalcResult result, string folderPath)
        {
            // The cast expects the general-tax calculator to have produced a GeneralResult. Any
            // other type throws InvalidCastException, which Main reports as exit code 2.
            GeneralResult innerResult = (GeneralResult)result.InnerResult;
            using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(folderPath, "集計結果.csv"), false, UseEncode))
            {
                streamWriter.WriteLine("[申告書(一般課税)]");
                WriteCore(streamWriter, innerResult.Results_申告書);

                // The attached-table section is only written when the result flags that it must be
                // submitted.
                if (result.RequiredCalcAttachedList == 別表の有無.別表の提出あり) 
                {
                    streamWriter.WriteLine("[別表]");
                    WriteCore(streamWriter, innerResult.Results_別表);
                }

                // When old-rate data is present, 付表１ and 付表２-(２) are written; otherwise a single
                // 付表２ section is written instead.
                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表１]");
                    WriteCore(streamWriter, innerResult.Results_付表１);

                    streamWriter.WriteLine("[付表２-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表２ー２);
                }
                else
                {
                    streamWriter.WriteLine("[付表２]");
                    WriteCore(streamWriter, innerResult.Results_付表２);
                }
                // The [EOF] marker follows the same convention ReadCore uses to stop reading.
                streamWriter.WriteLine("[EOF]");
            }
        }

        private static void WriteCSV_一般課税_R1(TaxCalcResult result, string folderPath)
        {
            // The R1 layout always writes the breakdown, 付表２-(１) and 付表１-(１). The (２) tables are
            // added after their (１) counterparts only when old-rate data exists.
            R1GeneralResult innerResult = (R1GeneralResult)result.InnerResult;
            using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(folderPath, "集計結果.csv"), false, UseEncode))
            {
                streamWriter.WriteLine("[申告書(一般課税)]");
                WriteCore(streamWriter, innerResult.Results_申告書);

                streamWriter.WriteLine("[課税標準額等の内訳書]");
                WriteCore(streamWriter, innerResult.Results_課税標準額等の内訳書);

                streamWriter.WriteLine("[付表２-(１)]");
                WriteCore(streamWriter, innerResult.Results_付表２ー１);

                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表２-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表２ー２);
                }

                streamWriter.WriteLine("[付表１-(１)]");
                WriteCore(streamWriter, innerResult.Results_付表１ー１);

                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表１-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表１ー２);
                }

                streamWriter.WriteLine("[EOF]");
            }
        }

        private static void WriteCSV_簡易課税(TaxCalcResult result, string folderPath)
        {
            // The simplified-tax layout mirrors the general one: old-rate data gives 付表４ plus
            // 付表５-(２), and otherwise only 付表５ is written.
            SimpleResult innerResult = (SimpleResult)result.InnerResult;
            using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(folderPath, "集計結果.csv"), false, UseEncode))
            {
                streamWriter.WriteLine("[申告書(簡易課税)]");
                WriteCore(streamWriter, innerResult.Results_申告書);

                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表４]");
                    WriteCore(streamWriter, innerResult.Results_付表４);

                    streamWriter.WriteLine("[付表５-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表５ー２);
                }
                else
                {
                    streamWriter.WriteLine("[付表５]");
                    WriteCore(streamWriter, innerResult.Results_付表５);
                }
                streamWriter.WriteLine("[EOF]");
            }
        }

        private static void WriteCSV_簡易課税_R1(TaxCalcResult result, string folderPath)
        {
            // As in the general R1 writer, the (２) tables appear only when old-rate data exists,
            // each placed right after its (１) counterpart.
            R1SimpleResult innerResult = (R1SimpleResult)result.InnerResult;
            using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(folderPath, "集計結果.csv"), false, UseEncode))
            {
                streamWriter.WriteLine("[申告書(簡易課税)]");
                WriteCore(streamWriter, innerResult.Results_申告書);

                streamWriter.WriteLine("[課税標準額等の内訳書]");
                WriteCore(streamWriter, innerResult.Results_課税標準額等の内訳書);

                streamWriter.WriteLine("[付表４-(１)]");
                WriteCore(streamWriter, innerResult.Results_付表４ー１);

                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表４-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表４ー２);
                }

                streamWriter.WriteLine("[付表５-(１)]");
                WriteCore(streamWriter, innerResult.Results_付表５ー１);

                if (result.ContainsOldTax == 旧税率の有無.旧税率データあり)
                {
                    streamWriter.WriteLine("[付表５-(２)]");
                    WriteCore(streamWriter, innerResult.Results_付表５ー２);
                }

                streamWriter.WriteLine("[EOF]");
            }
        }

        private static void WriteCore(StreamWriter streamWriter, IDictionary<short, decimal?> targetDict)
        {
            // Entries with a null value are left out entirely, so a missing key in the output
            // means "no amount". Lines follow the dictionary's enumeration order.
            foreach (KeyValuePair<short, decimal?> pair in targetDict)
            {
                if (pair.Value.HasValue)
                {
                    // For example, key 10 with value 1500.5 is written as "10,1500.5". The decimal
                    // is formatted with the current culture.
                    string s = string.Join(",", pair.Key, pair.Value);
                    streamWriter.WriteLine(s);
                }
            }
        }

        private static void WriteError(Exception ex, string folderPath)
        {
            // The results file is overwritten, so anything written before the exception is
            // replaced. This error file has no [EOF] line.
            using (StreamWriter sw = new StreamWriter(System.IO.Path.Combine(folderPath, "集計結果.csv"), false, UseEncode))
            {
                sw.WriteLine("[Error]");
                sw.WriteLine("Message = " + ex.Message + "：StackTrace = " + ex.StackTrace);
            }
        }

        private static void DeleteCSV(string folderPath)
        {
            //集計する前に作成されたCSVを削除
            System.IO.File.Delete(System.IO.Path.Combine(folderPath, "集計条件.csv"));
            // File.Delete does not throw when the file is already absent, so this step passes even
            // if an input file is missing.
            System.IO.File.Delete(System.IO.Path.Combine(folderPath, "税区分別金額.csv"));
        }

        /// <summary>
        /// Writes a readable dump of the recorded calculation to 計算内容.txt in the current directory.
        /// It covers the calculation table, the arguments, the received and interpreted conditions,
        /// the amounts and the flag value.
        /// </summary>
        private static void Write計算内容(CalcOperationInfo info, string[] args)
        {
            string filePath = System.IO.Path.Combine(Environment.CurrentDirectory, "計算内容.txt");
            using (StreamWriter streamWriter = new StreamWriter(filePath, false, UseEncode))
            {
                streamWriter.WriteLine("■ 計算テーブルの内容");
                foreach (string line in info.Table)
                {
                    streamWriter.WriteLine(line);
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ コマンドライン引数");
                // The first argument is printed both as it was typed and as the enum member name
                // taken from the condition.
                streamWriter.WriteLine("第１引数：" + args[0] + " " + info.Condition.TaxType.ToString());
                streamWriter.WriteLine("第２引数：" + args[1]);
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ 受け取った集計条件");
                foreach (KeyValuePair<short, decimal?> pair in info.Condition.CalcCondition)
                {
                    streamWriter.WriteLine(pair.ToString());
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ 受け取った税区分別金額");
                foreach (KeyValuePair<short, decimal?> pair in info.Condition.TaxCategoryMoneys)
                {
                    streamWriter.WriteLine(pair.ToString());
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ 集計条件");
                foreach (KeyValuePair<string, decimal?> pair in info.TaxInfoDictionary)
                {
                    streamWriter.WriteLine(pair.ToString());
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ 税区分別金額");
                foreach (string str in info.TaxCategoryMoneys)
                {
                    streamWriter.WriteLine(str);
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("■ フラグの値");
                streamWriter.WriteLine(info.FlagValue);
                streamWriter.WriteLine();
            }
        }
        #endregion

    }
}
