/*
 * Calculates a consumption tax return by handing the work to an external tool. The constructor
 * chooses the tool's calculation type and cuts the ordered condition and money key lists to the
 * part that type uses. Run writes the condition file and the per-tax-class money file into a new
 * temporary folder, starts the tool (through mono when running on Mono) and reads its result file
 * into named sheets. The keys in both input files are 1-based positions in those lists, so the
 * order of the key strings must match the tool. Execute throws on tool errors, while
 * Execute_H26Pattern only records them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess.Calculation
{
    /// <summary>
    /// 消費税申告書の計算を消費税計算ツール（TaxCalcTool.exe、プログラムの隣）に任せる計算クラスです。
    /// 消費税集計表の税区分ごとの合計と消費税情報をツールの入力ファイル（集計条件.csv・税区分別金額.csv）に書き、
    /// ツールを実行して、その出力（集計結果.csv）の帳票ごとの行を消費税申告書にします。
    /// ツールの入力のキーは位置で決まります（ツールの各計算クラスの InitializeCalcCondition / InitializeTaxCategoryMoneys の順）。
    /// </summary>
    internal sealed class TaxCalcToolCalculator : TaxReturnFormCalculatorBase
    {
        #region 定数

        /// <summary>
        /// 一般課税の税区分別金額のキーの順（業種区分の数字、税区分コード 2 文字、金額種類の数字 0 税込・1 積上消費税額・2 税抜）。
        /// 計算タイプ 0 は先頭の 72、3 は 78、4 はすべて。
        /// </summary>
        private const string GeneralMoneyKeys = "0A00 0B1012 0B3012 0B4012 0C10 0C30 0C40 0D10 0D30 0D40 0E10 0E30 0E40 0F00 0G00 0H00 0P00 0Q101 0Q301 0Q401 0R10 0R30 0R40 0S101 0S301 0S401 0T10 0T30 0T40 0U101 0U301 0U401 0V10 0V30 0V40 0W00 0X00 0ｱ00 0ｲ00 0ｳ11 0ｳ31 0ｳ41 0ｴ11 0ｴ31 0ｴ41 0ｵ11 0ｵ31 0ｵ41 0ｶ11 0ｶ31 0ｶ41 0ｷ11 0ｷ31 0ｷ41 0ｸ11 0ｸ31 0ｸ41 0ｺ42 0ｻ42 0ｽ42 0ｾ42 0ﾀ42 0ﾁ42 0B5012 0B6012 0C50 0C60 0D50 0D60 0E50 0E60 0Q501 0Q601 0R50 0R60 0S501 0S601 0T50 0T60 0U501 0U601 0V50 0V60 0ｳ51 0ｳ61 0ｴ51 0ｴ61 0ｵ51 0ｵ61 0ｶ51 0ｶ61 0ｷ51 0ｷ61 0ｸ51 0ｸ61 0ｺ52 0ｻ52 0ｽ52 0ｾ52 0ﾀ52 0ﾁ52";

        /// <summary>一般課税の集計条件のキーの順（計算タイプ 0 は先頭の 40、3 は 43、4 はすべて）</summary>
        private const string GeneralConditionKeys = "仕入控除税額の計算方法|仕入控除税額の計算方法(95%ルールを適用するか)|集計期間開始日|集計期間終了日|申告区分|(中間申告時の)課税期間開始日|(中間申告時の)課税期間終了日|基準期間の課税売上高|(修正申告時の)既確定税額|(修正申告時の)既確定譲渡割額|売上積み上げ方式|仕入積み上げ方式|中間納付税額|中間納付譲渡割額|課税割合に準ずる割合|課税貨物に係る消費税額に入力額を使用|課税貨物に係る消費税額_共通のみ3%|課税貨物に係る消費税額_共通のみ4%|課税貨物に係る消費税額_共通のみ6.3%|課税貨物に係る消費税額_課税のみ3%|課税貨物に係る消費税額_課税のみ4%|課税貨物に係る消費税額_課税のみ6.3%|課税貨物に係る消費税額_非課税のみ3%|課税貨物に係る消費税額_非課税のみ4%|課税貨物に係る消費税額_非課税のみ6.3%|納税義務の免除に対する消費税額の調整額共通のみ3%|納税義務の免除に対する消費税額の調整額共通のみ4%|納税義務の免除に対する消費税額の調整額共通のみ6.3%|納税義務の免除に対する消費税額の調整額課税のみ3%|納税義務の免除に対する消費税額の調整額課税のみ4%|納税義務の免除に対する消費税額の調整額課税のみ6.3%|納税義務の免除に対する消費税額の調整額非課税のみ3%|納税義務の免除に対する消費税額の調整額非課税のみ4%|納税義務の免除に対する消費税額の調整額非課税のみ6.3%|課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%|課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%|課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%|調整対象固定資産を課税業務用に適用した場合の調整額3%|調整対象固定資産を課税業務用に適用した場合の調整額4%|調整対象固定資産を課税業務用に適用した場合の調整額6.3%|前課税期間以前の特定課税仕入の返還額共通のみ8%|前課税期間以前の特定課税仕入の返還額課税のみ8%|前課税期間以前の特定課税仕入の返還額非課税のみ8%|課税貨物に係る消費税額_共通のみ7.8%|課税貨物に係る消費税額_共通のみ6.24%|課税貨物に係る消費税額_課税のみ7.8%|課税貨物に係る消費税額_課税のみ6.24%|課税貨物に係る消費税額_非課税のみ7.8%|課税貨物に係る消費税額_非課税のみ6.24%|納税義務の免除に対する消費税額の調整額共通のみ7.8%|納税義務の免除に対する消費税額の調整額共通のみ6.24%|納税義務の免除に対する消費税額の調整額課税のみ7.8%|納税義務の免除に対する消費税額の調整額課税のみ6.24%|納税義務の免除に対する消費税額の調整額非課税のみ7.8%|納税義務の免除に対する消費税額の調整額非課税のみ6.24%|課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8%|課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24%|調整対象固定資産を課税業務用に転用した場合の調整額7.8%|調整対象固定資産を課税業務用に転用した場合の調整額6.24%|前課税期間以前の特定課税仕入の返還額共通のみ10%|前課税期間以前の特定課税仕入の返還額課税のみ10%|前課税期間以前の特定課税仕入の返還額非課税のみ10%";

        /// <summary>簡易課税の税区分別金額のキーの順（計算タイプ 1 は先頭の 68、2 は 80、5 はすべて）</summary>
        private const string SimpleMoneyKeys = "1B1012 1B3012 1B4012 1C10 1C30 1C40 2B1012 2B3012 2B4012 2C10 2C30 2C40 3B1012 3B3012 3B4012 3C10 3C30 3C40 4B1012 4B3012 4B4012 4C10 4C30 4C40 5B1012 5B3012 5B4012 5C10 5C30 5C40 0D10 0D30 0D40 0E10 0E30 0E40 0F00 0H00 6B1012 6B3012 6B4012 6C10 6C30 6C40 1B5012 1B6012 1C50 1C60 2B5012 2B6012 2C50 2C60 3B5012 3B6012 3C50 3C60 4B5012 4B6012 4C50 4C60 5B5012 5B6012 5C50 5C60 6B5012 6B6012 6C50 6C60 0D50 0D60 0E50 0E60";

        /// <summary>簡易課税の集計条件のキーの順</summary>
        private const string SimpleConditionKeys = "集計期間開始日|集計期間終了日|申告区分|(中間申告時の)課税期間開始日|(中間申告時の)課税期間終了日|基準期間の課税売上高|(修正申告時の)既確定税額|(修正申告時の)既確定譲渡割額|積み上げ方式|中間納付税額|中間納付譲渡割額";

        /// <summary>ツールのファイルの文字コード</summary>
        private static readonly Encoding ShiftJis = Encoding.GetEncoding(932);

        #endregion

        #region フィールド

        private readonly BEAccCondition m_Condition;
        private readonly BITaxReportResult m_TaxReportResult;
        /// <summary>
        /// Tax classes by Id. The indexer lookups on this dictionary throw for unknown ids, which
        /// is why GetTotals keeps only rows whose class is present.
        /// </summary>
        private readonly Dictionary<int, BETaxClass> m_TaxClasses;
        private readonly List<BETaxInfo> m_TaxInfos;
        /// <summary>
        /// The calculation type, passed to the tool as its first argument.
        /// </summary>
        private readonly int m_TaxType;
        /// <summary>
        /// Condition key names in the tool's order. A name's 1-based index is its key in the
        /// condition file.
        /// </summary>
        private readonly List<string> m_ConditionKeys;
        /// <summary>
        /// Money keys as (business category, tax class code, money kind) in the tool's order. Only
        /// the part that applies to m_TaxType is kept, and each key's index plus one is its key in
        /// the money file.
        /// </summary>
        private readonly List<Tuple<int, string, int>> m_MoneyKeys = new List<Tuple<int, string, int>>();
        /// <summary>
        /// Keys that only later calculation types have. They let a tax class that is not yet
        /// applicable be told apart from one that no calculation type uses.
        /// </summary>
        private readonly List<Tuple<int, string, int>> m_LaterMoneyKeys;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 条件の期間の終了日と会社の消費税方式からツールの計算タイプ（0～5）を決めて作成します。
        /// </summary>
        internal TaxCalcToolCalculator(BEAccCondition condition, BEComp comp, BITaxReportResult taxReportResult, List<BETaxClass> taxClasses, List<BETaxInfo> taxInfos)
        {
            m_Condition = condition;
            m_TaxReportResult = taxReportResult;
            // ToDictionary throws if two tax classes share an Id.
            m_TaxClasses = taxClasses.ToDictionary(taxClass => taxClass.Id);
            // Null tax info is treated as an empty list.
            m_TaxInfos = taxInfos ?? new List<BETaxInfo>();
            bool simple = comp.TaxMode == TaxMode.RWSuppliedAtTaxRate;
            // era is 0, 1 or 2, depending on where the end of the calculation period falls against
            // two cutoff dates. Both comparisons are strict, so a period that ends exactly on a
            // cutoff date belongs to the later era.
            int era = condition.CalcDateTo < new IntDate(20150401) ? 0 : condition.CalcDateTo < new IntDate(20191001) ? 1 : 2;
            // For example, general taxation in era 1 gives type 3, and simple taxation in era 2
            // gives type 5.
            m_TaxType = simple ? new[] { 1, 2, 5 }[era] : new[] { 0, 3, 4 }[era];
            // Simple taxation always takes the first 11 condition names; general taxation takes
            // the first 40, 43 or 62, depending on era.
            int conditionCount = simple ? 11 : new[] { 40, 43, 62 }[era];
            int moneyCount = simple ? new[] { 68, 80, 132 }[era] : new[] { 72, 78, 126 }[era];
            m_ConditionKeys = (simple ? SimpleConditionKeys : GeneralConditionKeys).Split('|').Take(conditionCount).ToList();
            // Each space-separated token becomes one key for every money-kind digit after its
            // third character, so a token with three trailing digits gives three consecutive keys.
            // The digit arithmetic needs ASCII digits in the first and trailing positions.
            foreach (string token in (simple ? SimpleMoneyKeys : GeneralMoneyKeys).Split(' '))
            {
                for (int i = 3; i < token.Length; i++)
                {
                    m_MoneyKeys.Add(Tuple.Create(token[0] - '0', token.Substring(1, 2), token[i] - '0'));
                }
            }
            // Keys past moneyCount are copied to m_LaterMoneyKeys before they are removed from
            // m_MoneyKeys, so these two steps must stay in this order. GetRange throws if
            // moneyCount exceeds the number of expanded keys.
            m_LaterMoneyKeys = m_MoneyKeys.GetRange(moneyCount, m_MoneyKeys.Count - moneyCount);
            m_MoneyKeys.RemoveRange(moneyCount, m_MoneyKeys.Count - moneyCount);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// あとの様式の計算タイプだけが持つ税区分（業種）に金額がないか検証します（7.8% の区分を平成 27 年の様式で集計するなど）。
        /// </summary>
        public override UnappliedDataValidatedResult ValidateUnappliedData()
        {
            // For each total row, an error is returned when its (category, code) pair appears only
            // among the later keys. Pairs found in both lists, or in neither, pass.
            foreach (KeyValuePair<int, BETaxReport> total in this.GetTotals())
            {
                string code = m_TaxClasses[total.Value.TaxClassId].Code;
                if (!m_MoneyKeys.Exists(key => key.Item1 == total.Key && key.Item2 == code) && m_LaterMoneyKeys.Exists(key => key.Item1 == total.Key && key.Item2 == code))
                {
                    return new UnappliedDataValidatedResult
                    {
                        ErrorMessage = string.Format("まだ適用されていない消費税区分 '{0}' が使用されているため、集計できません。", code),
                    };
                }
            }
            return new UnappliedDataValidatedResult { IsSuccess = true };
        }

        /// <summary>
        /// 第六種事業のない計算タイプ（簡易課税 1）で、第六種事業の仕訳があるかを返します。業種指定方法が 0 なら勘定科目、それ以外は部門の指定です。
        /// </summary>
        public override bool ExistsUnappliedTaxCategoryData_Journal(out BusinessType businessTypeCode)
        {
            // businessTypeCode is set even when the result is false. A missing tax info entry
            // counts as method 0 (account).
            BETaxInfo method = m_TaxInfos.Find(info => info.ItemName == "業種指定方法");
            businessTypeCode = method == null || method.Numeric == 0 ? BusinessType.Account : BusinessType.Bu;
            // Only calculation type 1 is checked here; for it, any Type6 row counts as unapplied
            // data.
            return m_TaxType == 1 && m_TaxReportResult.Type6 != null && m_TaxReportResult.Type6.Count > 0;
        }

        /// <summary>
        /// 計算します（平成25年以前の様式）。ツールが計算できなかったときは例外です。
        /// </summary>
        public override BETaxReturnForm Execute()
        {
            // Run records tool errors in H26PatternCalcErrorMessage instead of throwing, so
            // Execute turns a non-empty message into a TormetoBCException once the run is over.
            BETaxReturnForm form = this.Run();
            if (!string.IsNullOrEmpty(this.H26PatternCalcErrorMessage))
            {
                throw new TormetoBCException(this.H26PatternCalcErrorMessage);
            }
            return form;
        }

        /// <summary>
        /// 計算します（平成26年以降の様式）。ツールが計算できなかったときは H26PatternCalcErrorMessage にその理由を入れます。
        /// </summary>
        public override BETaxReturnForm Execute_H26Pattern()
        {
            return this.Run();
        }

        /// <summary>
        /// 入力ファイルを作業フォルダーに書いてツールを実行し、出力を読みます。
        /// </summary>
        private BETaxReturnForm Run()
        {
            // A unique folder per run stops concurrent calculations from sharing input and output
            // files. The finally block deletes the folder and everything in it once the result has
            // been read.
            string folder = Path.Combine(Path.GetTempPath(), "TaxCalcTool-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                WriteKeys(Path.Combine(folder, "集計条件.csv"), this.GetConditionValues());
                WriteKeys(Path.Combine(folder, "税区分別金額.csv"), this.GetMoneyValues());
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TaxCalcTool.exe");
                // The tool is given the calculation type and the folder path in quotes.
                string arguments = m_TaxType + " \"" + folder + "\"";
                // Type.GetType("Mono.Runtime") is non-null only when running on Mono, and in that
                // case the exe is started through the mono command.
                bool mono = Type.GetType("Mono.Runtime") != null;
                ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments) { UseShellExecute = false, CreateNoWindow = true };
                using (Process process = Process.Start(info))
                {
                    // Blocks until the tool exits. The outcome is then judged from the result file
                    // alone.
                    process.WaitForExit();
                }
                // The result is read here, before the finally block deletes the folder.
                return this.ReadResult(Path.Combine(folder, "集計結果.csv"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// 集計条件のキーと値（期間は条件から、ほかは同じ名前の消費税情報の数値または金額）。
        /// </summary>
        private IEnumerable<KeyValuePair<int, decimal>> GetConditionValues()
        {
            for (int i = 0; i < m_ConditionKeys.Count; i++)
            {
                string name = m_ConditionKeys[i];
                if (name == "集計期間開始日")
                {
                    // The dates are written in their integer form, through the IntDate-to-int
                    // cast.
                    yield return new KeyValuePair<int, decimal>(i + 1, (int)m_Condition.CalcDateFrom);
                    continue;
                }
                if (name == "集計期間終了日")
                {
                    yield return new KeyValuePair<int, decimal>(i + 1, (int)m_Condition.CalcDateTo);
                    continue;
                }
                BETaxInfo taxInfo = m_TaxInfos.Find(info => info.ItemName == name);
                // Names with no tax info, or whose data type is String, are left out of the file,
                // so the tool gets no line for that key.
                if (taxInfo != null && taxInfo.DataType != TaxInfoDataType.String)
                {
                    // Money-type info writes its Money field; other non-string types write their
                    // Numeric field.
                    yield return new KeyValuePair<int, decimal>(i + 1, taxInfo.DataType == TaxInfoDataType.Money ? taxInfo.Money : taxInfo.Numeric);
                }
            }
        }

        /// <summary>
        /// 税区分別金額のキーと値（業種ごとの消費税集計表の、税区分の合計行の税込金額・積上消費税額・税抜金額）。
        /// </summary>
        private IEnumerable<KeyValuePair<int, decimal>> GetMoneyValues()
        {
            // The totals are computed once and then searched for each key.
            List<KeyValuePair<int, BETaxReport>> totals = this.GetTotals();
            for (int i = 0; i < m_MoneyKeys.Count; i++)
            {
                Tuple<int, string, int> key = m_MoneyKeys[i];
                // Find returns a default KeyValuePair when nothing matches, and its Value is null,
                // so a missing combination produces no line.
                BETaxReport total = totals.Find(row => row.Key == key.Item1 && m_TaxClasses[row.Value.TaxClassId].Code == key.Item2).Value;
                // Money kind 0 picks the tax-included amount, 1 the accumulated tax, and any other
                // digit the tax-excluded amount.
                decimal? money = total == null ? null : key.Item3 == 0 ? total.TaxIncludedMoney : key.Item3 == 1 ? total.PileTaxMoney : total.TaxExcludedMoney;
                if (money.HasValue)
                {
                    yield return new KeyValuePair<int, decimal>(i + 1, money.Value);
                }
            }
        }

        /// <summary>
        /// 業種区分（0 指定なし、1～6 第一～第六種）ごとの、消費税集計表の税区分の合計行を返します。
        /// </summary>
        private List<KeyValuePair<int, BETaxReport>> GetTotals()
        {
            // The array index is the business category: 0 for no specification, 1 to 6 for types
            // one to six.
            List<BETaxReport>[] lists = { m_TaxReportResult.NoSpecification, m_TaxReportResult.Type1, m_TaxReportResult.Type2, m_TaxReportResult.Type3,
                m_TaxReportResult.Type4, m_TaxReportResult.Type5, m_TaxReportResult.Type6 };
            List<KeyValuePair<int, BETaxReport>> totals = new List<KeyValuePair<int, BETaxReport>>();
            for (int category = 0; category < lists.Length; category++)
            {
                (lists[category] ?? new List<BETaxReport>()).FindAll(row => row.Type == DataType.TotalRow && m_TaxClasses.ContainsKey(row.TaxClassId))
                    .ForEach(row => totals.Add(new KeyValuePair<int, BETaxReport>(category, row)));
            }
            return totals;
        }

        /// <summary>
        /// 「キー,値」の行と [EOF] をツールの文字コードで書きます。
        /// </summary>
        private static void WriteKeys(string path, IEnumerable<KeyValuePair<int, decimal>> values)
        {
            // The file is replaced rather than appended to, and the writer is closed before the
            // tool reads the file.
            using (StreamWriter writer = new StreamWriter(path, false, ShiftJis))
            {
                foreach (KeyValuePair<int, decimal> value in values)
                {
                    writer.WriteLine(value.Key + "," + value.Value);
                }
                writer.WriteLine("[EOF]");
            }
        }

        /// <summary>
        /// ツールの出力を帳票（[申告書(一般課税)] など）ごとの「行番号,金額」として読みます。[Error] のときはそのメッセージを残します。
        /// </summary>
        private BETaxReturnForm ReadResult(string path)
        {
            BETaxReturnForm form = new BETaxReturnForm();
            // With no result file there is nothing to read. The message is set and an empty form
            // is returned, which Execute turns into an exception.
            if (!File.Exists(path))
            {
                this.H26PatternCalcErrorMessage = "消費税の計算ができませんでした。";
                return form;
            }
            Dictionary<int, decimal> sheet = null;
            foreach (string line in File.ReadAllLines(path, ShiftJis))
            {
                // The text starts after the 10-character "Message = " prefix and runs up to the
                // stack trace marker, or to the end of the line. Reading stops at the first such
                // line, and any sheets read before it are kept.
                if (line.StartsWith("Message = "))
                {
                    // [Error] の行のあとのメッセージ（スタックトレースの前まで）
                    int end = line.IndexOf("：StackTrace");
                    this.H26PatternCalcErrorMessage = "消費税の計算ができませんでした。" + Environment.NewLine + line.Substring(10, (end < 0 ? line.Length : end) - 10);
                    break;
                }
                else if (line.StartsWith("[") && line != "[EOF]")
                {
                    // A bracketed header other than the end marker starts a new sheet, named by
                    // the header without its brackets.
                    sheet = new Dictionary<int, decimal>();
                    form.Sheets[line.Trim('[', ']')] = sheet;
                }
                else if (sheet != null && line.Contains(","))
                {
                    // Lines before the first header are ignored, and only the first two
                    // comma-separated fields are used. int.Parse and decimal.Parse throw on
                    // malformed values, and a repeated line number overwrites the earlier amount.
                    string[] pair = line.Split(',');
                    sheet[int.Parse(pair[0])] = decimal.Parse(pair[1]);
                }
            }
            return form;
        }

        #endregion
    }
}
