/*
 * Serves as the abstract base for tax calculators: it holds the shared input, working and result
 * state, while subclasses supply the initialisation, the calculation body, the result conversion
 * and extra flag text. Input amounts come from the supplied TaxCalcCondition and are copied into
 * two stores: an item-name dictionary read through GetInputValue, and per-category, per-tax-code
 * TaxMoneys entries read through the Get_ accessors. The Calc_ and CalcHelper methods all end in
 * CalcHelper, which multiplies, then divides, then rounds down. Calculate and ConvertResult each
 * run the subclass step first and its consistency check second. SetCalculationProcess publishes
 * the working objects and a flag summary into the condition's CalcOperationInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// 税率判定・計算機能を表すインターフェイスの実装。計算式に触れる部分はサブクラスに委譲する。
    /// </summary>
    internal abstract class CalculatorBase : ITaxCalculator
    {
        #region internal abstract methods

        /// <summary>
        /// 計算条件を初期化する処理。計算のときは、ここで初期化した計算条件を参照する
        /// </summary>
        public abstract void InitializeCalcCondition();

        /// <summary>
        /// 課税区分金額を初期化する処理。計算のときは、ここで初期化した課税区分金額を参照する
        /// </summary>
        public abstract void InitializeTaxCategoryMoneys();

        #endregion

        #region protected abstract methods

        /// <summary>
        /// 計算をする処理
        /// </summary>
        protected abstract void CalculateCore();

        /// <summary>
        /// 表示用の金額へ転記する処理
        /// </summary>
        protected abstract void ConvertResultCore();

        /// <summary>
        /// 表示用の金額へ転記する処理の、プログラミングミスを検出する処理
        /// </summary>
        protected abstract void ConvertResult_ProgramingMissCheck();

        /// <summary>
        /// フラグを取得する処理
        /// </summary>
        protected abstract string GetFlagValueCore();

        #endregion

        #region Constructor

        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <param name="condition">計算条件</param>
        protected CalculatorBase(TaxCalcCondition condition)
        {
            // The condition is stored as given, with no null check; every later read of input
            // amounts goes through it. The two stores start empty and are filled only by
            // AddTaxCategoryMoneys and AddTaxInfoDictionary.
            m_Condition = condition;
            m_TaxCategoryMoneys = new TaxCategoryMoneys();
            m_TaxInfoDictionary = new Dictionary<string, Decimal?>();
            Table = new TaxCalcTable();
            CalcResult = new TaxCalcResult();
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// 計算用テーブル
        /// </summary>
        protected TaxCalcTable Table { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// 申告区分
        /// </summary>
        protected 申告区分 ReportDivision
        {
            get
            {
                // The item must already be registered with a non-null value. Otherwise
                // GetInputValue throws ArgumentException, or Nullable.Value throws
                // InvalidOperationException. The Decimal-to-Int32 cast truncates any fraction and
                // throws OverflowException out of range. Any resulting integer becomes the enum
                // value, even one that names no member.
                return (申告区分)(Int32)GetInputValue("申告区分").Value;
            }
        }

        /// <summary>
        /// 修正申告であるかどうか
        /// </summary>
        protected Boolean Is修正申告
        {
            get
            {
                // Each comparison re-evaluates ReportDivision, so this performs two dictionary
                // lookups, and both can throw as described there.
                return ReportDivision == 申告区分.修正確定申告 || ReportDivision == 申告区分.修正中間申告;
            }
        }

        /// <summary>
        /// 中間申告(修正中間申告)以外であるかどうか
        /// </summary>
        protected Boolean IsNot中間申告
        {
            get
            {
                // True for every report division except the two interim kinds, including values
                // that name no enum member.
                return ReportDivision != 申告区分.中間申告 && ReportDivision != 申告区分.修正中間申告;
            }
        }


        /// <summary>
        /// 計算結果
        /// </summary>
        public TaxCalcResult CalcResult { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <param name="command">コマンド</param>
        public void PutCommand(ITaxCalcCommand command)
        {
            // The calculator must be attached before Execute, because the command reaches this
            // instance only through SetCalculator.
            command.SetCalculator(this);
            command.Execute();
        }

        /// <summary>
        /// 計算の結果を格納するオブジェクトに、計算に一時的に使用する変数を設定する
        /// </summary>
        public void SetCalculationProcess()
        {
            // The first five assignments hand over the live working objects, so CalcOperationInfo
            // sees whatever later changes are made to them.
            m_Condition.CalcOperationInfo.Table = Table;
            m_Condition.CalcOperationInfo.Condition = m_Condition;
            m_Condition.CalcOperationInfo.TaxCategoryMoneys = m_TaxCategoryMoneys;
            m_Condition.CalcOperationInfo.TaxInfoDictionary = m_TaxInfoDictionary;
            m_Condition.CalcOperationInfo.Result = CalcResult;
            // The flag text is built once, at the time of this call. GetFlagValue reads the report
            // division, both dates and CalcResult.ContainsOldTax. Those items must be registered
            // with non-null values before this method runs, or it throws.
            m_Condition.CalcOperationInfo.FlagValue = GetFlagValue();
        }

        /// <summary>
        /// 計算する
        /// </summary>
        public void Calculate()
        {
            // If CalculateCore throws, the table check below is skipped, so the check only ever
            // sees a table the subclass finished filling.
            CalculateCore();
            Table.ProgramingMissCheck();
        }

        /// <summary>
        /// 表示用のデータを作る
        /// </summary>
        public void ConvertResult()
        {
            // The conversion check runs only after ConvertResultCore returns normally, so it
            // inspects the finished result data.
            ConvertResultCore();
            ConvertResult_ProgramingMissCheck();
        }

        #endregion

        #region private methods

        /// <summary>
        /// フラグを取得する処理
        /// </summary>
        private String GetFlagValue()
        {
            // Each line is one label and value pair for diagnostics. The text ends with the
            // subclass's own flag text, and AppendLine leaves a trailing newline.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("集計期間開始日：{0}", this.CalcDateFrom));
            sb.AppendLine(String.Format("集計期間終了日：{0}", this.CalcDateTo));
            sb.AppendLine(String.Format("申告区分：{0}", this.ReportDivision));
            sb.AppendLine(String.Format("修正申告かどうか：{0}", this.Is修正申告));
            sb.AppendLine(String.Format("中間申告(修正中間申告)以外であるかどうか：{0}", this.IsNot中間申告));
            // This reflects CalcResult as it stands when SetCalculationProcess runs, not any later
            // state.
            sb.AppendLine(String.Format("旧税率の有無：{0}", this.CalcResult.ContainsOldTax));
            sb.AppendLine(GetFlagValueCore());

            return sb.ToString();
        }

        #endregion

        #region なるべく他のサブクラスから使わせたくないメソッド群

        /// <summary>
        /// 課税区分金額辞書に格納する
        /// </summary>
        /// <param name="key">csvキー</param>
        /// <param name="itemName">項目名</param>
        protected void AddTaxInfoDictionary(Int16 key, String itemName)
        {
            // TryGetValue leaves money null when the key is absent, so a missing key is stored as
            // a null entry rather than raising an error here.
            Decimal? money = null;
            m_Condition.CalcCondition.TryGetValue(key, out money);

            // Dictionary.Add throws ArgumentException for a repeated item name, so each name can
            // be registered only once per instance. A null stored here later makes GetInputValue
            // return null.
            m_TaxInfoDictionary.Add(itemName, money);
        }

        /// <summary>
        /// 課税区分金額を追加する
        /// </summary>
        /// <param name="key">csvキー</param>
        /// <param name="taxCode">課税区分コード</param>
        /// <param name="moneyType">割戻計算で使用する可能性がある金額のタイプ</param>
        /// <param name="category">業種区分</param>
        protected void AddTaxCategoryMoneys(Int16 key, String taxCode, 金額種類 moneyType, 業種区分 category = 業種区分.指定なし)
        {
            // The TaxMoneys entry is created on first use, so several calls with the same code and
            // category fill different slots of one shared entry.
            if (!m_TaxCategoryMoneys[category].ContainsKey(taxCode))
            {
                m_TaxCategoryMoneys[category].Add(taxCode, new TaxMoneys());
            }

            // When the key is absent, money stays null. Storing that null overwrites any amount
            // set earlier for the same slot.
            Decimal? money = null;
            if (m_Condition.TaxCategoryMoneys.ContainsKey(key))
            {
                money = m_Condition.TaxCategoryMoneys[key];
            }

            // Only these three money types write a slot. Any other value just leaves the newly
            // created or existing entry unchanged.
            switch (moneyType)
            {
                case 金額種類.税込金額:
                    m_TaxCategoryMoneys[category][taxCode].TaxIncludedMoney = money;
                    break;
                case 金額種類.積上消費税額:
                    m_TaxCategoryMoneys[category][taxCode].PileTaxMoney = money;
                    break;
                case 金額種類.税抜金額:
                    m_TaxCategoryMoneys[category][taxCode].TaxExcludedMoney = money;
                    break;
                // No action is needed here, because the entry was already ensured above.
                default:
                    break;
            }
        }

        /// <summary>
        /// 課税区分金額辞書から、指定した課税区分の金額が存在するかどうか
        /// </summary>
        /// <param name="taxCode">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Boolean HasMoney(String taxCode, 業種区分 category = 業種区分.指定なし)
        {
            // The checks run in a fixed order, included, then pile, then excluded, and the first
            // amount that HasValueNotZero accepts returns true. The Get_ accessors throw for the
            // total category, and the tax code should be registered through AddTaxCategoryMoneys
            // first.
            if(Operator.HasValueNotZero(Get_税込金額(taxCode, category)))
            {
                return true;
            }

            if(Operator.HasValueNotZero(Get_積上消費税額(taxCode, category)))
            {
                return true;
            }

            if (Operator.HasValueNotZero(Get_税抜金額(taxCode, category)))
            {
                return true;
            }

            // False when all three amounts fail HasValueNotZero.
            return false;
        }


        /// <summary>
        /// 計算結果に追加する
        /// </summary>
        /// <param name="resultKey">計算結果のキー</param>
        /// <param name="tableKey">計算用テーブルのキー</param>
        /// <param name="sheetType">書類種別</param>
        protected void AddResultItem(Int16 resultKey, Int16 tableKey, 書類種別 sheetType)
        {
            // The value is read from the calculation table at call time, so this must run after
            // the table entry has been computed.
            Decimal? money = Table[tableKey];
            // The subclass decides how the value is stored for the given sheet type.
            AddResultCore(resultKey, money, sheetType);
        }

        /// <summary>
        /// 計算結果に追加する実装
        /// </summary>
        /// <param name="resultKey">計算結果のキー</param>
        /// <param name="value">値</param>
        /// <param name="sheetType">書類種別</param>
        protected abstract void AddResultCore(Int16 resultKey, Decimal? value, 書類種別 sheetType);

        /// <summary>
        /// シートのデータ件数のチェック
        /// </summary>
        /// <param name="sheetName">シート名</param>
        /// <param name="actual">実際の件数</param>
        /// <param name="expected">期待値</param>
        protected static void SheetDataCountCheck(String sheetName, Int32 actual, Int32 expected)
        {
            // The match must be exact; both too many and too few rows raise TaxCalcException.
            if (actual != expected)
            {
                // The message carries the sheet name, the actual count and the required count, in
                // that order.
                throw new TaxCalcException(
                    new StringBuilder(String.Format("シート{0}のデータ件数が不正です。実際の件数：{1}、必要な件数{2}",
                        sheetName,
                        actual,
                        expected)).ToString()
                    );
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// 計算条件
        /// </summary>
        TaxCalcCondition m_Condition;

        /// <summary>
        /// 税区分金額辞書
        /// </summary>
        TaxCategoryMoneys m_TaxCategoryMoneys;

        /// <summary>
        /// 課税区分金額辞書
        /// </summary>
        Dictionary<String, Decimal?> m_TaxInfoDictionary;

        #endregion

        #region 課税区分

        /// <summary>
        /// 税抜金額を取得する
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected virtual Decimal? Get_税抜金額(String code, 業種区分 category = 業種区分.指定なし)
        {
            // The total category cannot be read through this accessor; it is rejected before the
            // dictionary lookup.
            if (category == 業種区分.合計)
            {
                throw new TaxCalcException("業種区分の合計を指定してこのメソッドを呼び出すことはできません。");
            }

            // The method is virtual, so an override changes what every Calc_税抜金額 method and
            // HasMoney see.
            return m_TaxCategoryMoneys[category][code].TaxExcludedMoney;
        }

        /// <summary>
        /// 税込金額を取得する
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected virtual Decimal? Get_税込金額(String code, 業種区分 category = 業種区分.指定なし)
        {
            // The total category is rejected here in the same way as in the excluded-amount
            // accessor.
            if(category == 業種区分.合計)
            {
                throw new TaxCalcException("業種区分の合計を指定してこのメソッドを呼び出すことはできません。");
            }

            // HasMoney and every Calc_税込金額 method read through this virtual accessor.
            return m_TaxCategoryMoneys[category][code].TaxIncludedMoney;
        }

        /// <summary>
        /// 積み上げた消費税額を取得する
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected virtual Decimal? Get_積上消費税額(String code, 業種区分 category = 業種区分.指定なし)
        {
            // The total category is rejected here as well.
            if (category == 業種区分.合計)
            {
                throw new TaxCalcException("業種区分の合計を指定してこのメソッドを呼び出すことはできません。");
            }

            // The Calc_積上消費税額 methods and HasMoney go through this accessor.
            return m_TaxCategoryMoneys[category][code].PileTaxMoney;
        }

        /// <summary>
        /// 税込金額　×　100　÷　103
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_100_103(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: an included amount of 10300 gives 10300 × 100 ÷ 103 = 10000.
            return CalcHelper(Get_税込金額(code, category), 100, 103);
        }

        /// <summary>
        /// 税込金額　×　100　÷　105
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_100_105(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10500 × 100 ÷ 105 = 10000.
            return CalcHelper(Get_税込金額(code, category), 100, 105);
        }

        /// <summary>
        /// 税込金額　×　100　÷　108
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_100_108(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10800 × 100 ÷ 108 = 10000.
            return CalcHelper(Get_税込金額(code, category), 100, 108);
        }

        /// <summary>
        /// 税込金額　×　100　÷　110
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_100_110(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 11000 × 100 ÷ 110 = 10000.
            return CalcHelper(Get_税込金額(code, category), 100, 110);
        }

        /// <summary>
        /// 税込金額　×　3　÷　103
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_3_103(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10300 × 3 ÷ 103 = 300.
            return CalcHelper_3_103(Get_税込金額(code, category));
        }

        /// <summary>
        /// 税込金額　×　4　÷　105
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_4_105(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10500 × 4 ÷ 105 = 400.
            return CalcHelper_4_105(Get_税込金額(code, category));
        }

        /// <summary>
        /// 税込金額　×　63　÷　1080
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_63_1080(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10800 × 63 ÷ 1080 = 630.
            return CalcHelper_63_1080(Get_税込金額(code, category));
        }

        /// <summary>
        /// 税込金額　×　624　÷　10800
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_624_10800(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10800 × 624 ÷ 10800 = 624.
            return CalcHelper_624_10800(Get_税込金額(code, category));
        }

        /// <summary>
        /// 税込金額　×　78　÷　1100
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税込金額_78_1100(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 11000 × 78 ÷ 1100 = 780.
            return CalcHelper_78_1100(Get_税込金額(code, category));
        }

        /// <summary>
        /// 税抜金額　×　63　÷　1000
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税抜金額_63_1000(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: an excluded amount of 10000 gives 10000 × 63 ÷ 1000 = 630.
            return CalcHelper_63_1000(Get_税抜金額(code, category));
        }

        /// <summary>
        /// 税抜金額　×　78　÷　1000
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_税抜金額_78_1000(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 10000 × 78 ÷ 1000 = 780.
            return CalcHelper_78_1000(Get_税抜金額(code, category));
        }

        /// <summary>
        /// 積み上げた消費税額　×　4　÷　5
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_積上消費税額_4_5(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: a piled amount of 500 gives 500 × 4 ÷ 5 = 400.
            return CalcHelper_4_5(Get_積上消費税額(code, category));
        }

        /// <summary>
        /// 積み上げた消費税額　×　63　÷　80
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_積上消費税額_63_80(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 800 × 63 ÷ 80 = 630.
            return CalcHelper_63_80(Get_積上消費税額(code, category));
        }

        /// <summary>
        /// 積み上げた消費税額　×　624　÷　800
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_積上消費税額_624_800(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 800 × 624 ÷ 800 = 624.
            return CalcHelper_624_800(Get_積上消費税額(code, category));
        }

        /// <summary>
        /// 積み上げた消費税額　×　78　÷　100
        /// </summary>
        /// <param name="code">課税区分</param>
        /// <param name="category">業種区分</param>
        protected Decimal? Calc_積上消費税額_78_100(String code, 業種区分 category = 業種区分.指定なし)
        {
            // Example: 1000 × 78 ÷ 100 = 780.
            return CalcHelper_78_100(Get_積上消費税額(code, category));
        }

        #region 汎用の割戻計算を用途別のメソッドにしたもの

        /// <summary>
        /// Example: 1000 × 3 ÷ 100 = 30.
        /// </summary>
        protected static Decimal? CalcHelper_3_100(Decimal? money)
        {
            return CalcHelper(money, 3, 100);
        }

        /// <summary>
        /// Example: 1000 × 4 ÷ 100 = 40.
        /// </summary>
        protected static Decimal? CalcHelper_4_100(Decimal? money)
        {
            return CalcHelper(money, 4, 100);
        }

        /// <summary>
        /// Example: 10000 × 63 ÷ 1000 = 630.
        /// </summary>
        protected static Decimal? CalcHelper_63_1000(Decimal? money)
        {
            return CalcHelper(money, 63, 1000);
        }

        /// <summary>
        /// Example: 10000 × 624 ÷ 10000 = 624.
        /// </summary>
        protected static Decimal? CalcHelper_624_10000(Decimal? money)
        {
            return CalcHelper(money, 624, 10000);
        }

        /// <summary>
        /// Example: 10000 × 78 ÷ 1000 = 780.
        /// </summary>
        protected static Decimal? CalcHelper_78_1000(Decimal? money)
        {
            return CalcHelper(money, 78, 1000);
        }

        /// <summary>
        /// Example: 630 × 17 ÷ 63 = 170. For 100 the quotient is 1700 ÷ 63 ≈ 26.98, and rounding
        /// down gives 26.
        /// </summary>
        protected static Decimal? CalcHelper_17_63(Decimal? money)
        {
            return CalcHelper(money, 17, 63);
        }

        /// <summary>
        /// Example: 780 × 22 ÷ 78 = 220.
        /// </summary>
        protected static Decimal? CalcHelper_22_78(Decimal? money)
        {
            return CalcHelper(money, 22, 78);
        }

        /// <summary>
        /// Example: 1000 × 25 ÷ 100 = 250.
        /// </summary>
        protected static Decimal? CalcHelper_25_100(Decimal? money)
        {
            return CalcHelper(money, 25, 100);
        }

        /// <summary>
        /// 金額　×　3　÷　103
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_3_103(Decimal? money)
        {
            // Example: 1000 × 3 = 3000, and 3000 ÷ 103 ≈ 29.13, which rounds down to 29.
            return CalcHelper(money, 3, 103);
        }

        /// <summary>
        /// 金額　×　4　÷　105
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_4_105(Decimal? money)
        {
            // Example: 1000 × 4 ÷ 105 ≈ 38.10, which rounds down to 38.
            return CalcHelper(money, 4, 105);
        }

        /// <summary>
        /// 金額　×　4　÷　5
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_4_5(Decimal? money)
        {
            // Example: 999 × 4 ÷ 5 = 799.2, which rounds down to 799.
            return CalcHelper(money, 4, 5);
        }

        /// <summary>
        /// 金額　×　63　÷　80
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_63_80(Decimal? money)
        {
            // Example: 100 × 63 ÷ 80 = 78.75, which rounds down to 78.
            return CalcHelper(money, 63, 80);
        }

        /// <summary>
        /// 金額　×　624　÷　800
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_624_800(Decimal? money)
        {
            // Example: 100 × 624 ÷ 800 = 78.
            return CalcHelper(money, 624, 800);
        }

        /// <summary>
        /// 金額　×　78　÷　100
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_78_100(Decimal? money)
        {
            // Example: 99 × 78 ÷ 100 = 77.22, which rounds down to 77.
            return CalcHelper(money, 78, 100);
        }

        /// <summary>
        /// 金額　×　63　÷　1080
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_63_1080(Decimal? money)
        {
            // For a non-exact case, 1000 gives about 58.33, and the result is rounded down to 58.
            return CalcHelper(money, 63, 1080); //金額 * 63/1080 = 金額 * 0.058333 = 消費税額
        }

        /// <summary>
        /// 金額　×　624　÷　10800
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_624_10800(Decimal? money)
        {
            // For example, 1000 gives about 57.78, and the result is rounded down to 57.
            return CalcHelper(money, 624, 10800); //金額 * 624/10800 = 金額 * 0.0578 = 消費税額
        }

        /// <summary>
        /// 金額　×　78　÷　1100
        /// </summary>
        /// <param name="money">値</param>
        protected static Decimal? CalcHelper_78_1100(Decimal? money)
        {
            // Example: 1000 × 78 ÷ 1100 ≈ 70.91, which rounds down to 70.
            return CalcHelper(money, 78, 1100);
        }

        #endregion

        /// <summary>
        /// 値と、掛ける数、割る数を指定して割戻計算し、端数を切り捨てる
        /// </summary>
        /// <param name="money">値</param>
        /// <param name="multiplier">掛ける数</param>
        /// <param name="divisor">割る数</param>
        protected static Decimal? CalcHelper(Decimal? money, Int32 multiplier, Int32 divisor)
        {
            // The multiplication happens before the division, and rounding down is applied once,
            // to the final quotient. Every derived amount in this class is produced in this one
            // step.
            return Operator.RoundDownHelper(Operator.SafeDiv(Operator.SafeMul(money, multiplier), divisor));
        }

        #endregion

        #region 計算条件

        #region 計算条件で使用する︙プロパティ

        /// <summary>
        /// 集計期間開始日
        /// </summary>
        protected Int32 CalcDateFrom
        {
            get
            {
                // The date is stored as a Decimal item and cast to Int32. A missing or null item
                // throws, so this must not be read before registration.
                return (Int32)GetInputValue("集計期間開始日").Value;
            }
        }

        /// <summary>
        /// 集計期間終了日
        /// </summary>
        protected Int32 CalcDateTo
        {
            get
            {
                // The same preconditions apply as for the start date: the item must be registered
                // and non-null.
                return (Int32)GetInputValue("集計期間終了日").Value;
            }
        }

        #endregion

        /// <summary>
        /// 指定した項目名の課税区分金額を取得する
        /// </summary>
        /// <param name="itemName">項目名</param>
        protected Decimal? GetInputValue(String itemName)
        {
            Decimal? result = null;

            // An unregistered name throws ArgumentException. A name registered with null returns
            // null, so callers that use .Value must make sure a value was supplied.
            if (!m_TaxInfoDictionary.TryGetValue(itemName, out result))
            {
                throw new ArgumentException("指定した項目は存在しません");
            }

            return result;
        }

        #endregion
    }
}
