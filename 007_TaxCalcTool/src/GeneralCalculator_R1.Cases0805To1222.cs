// 本別表四 2.税額控除に係る消費税額等（第六面）令和1年10月1日以降用
namespace TaxCalcTool
{
    internal partial class GeneralCalculator_R1 : GeneralCalculatorBase
    {
        #region 税額控除に係る消費税額等（第六面）令和1年10月1日以降用

        /// <summary>
        /// Calc_Case_805 through 831 form blocks that share one shape: a 共通のみ input, 課税のみ and 非課税のみ
        /// inputs, their combination, a 積上 figure and a TaxationCargo merge. This case supplies the
        /// 積上 figure that case 806 merges with entry 804.
        /// </summary>
        protected virtual decimal? Calc_Case_805()
        {
            // The keys pair by position (ｳ with ｴ, ｵ with ｶ, ｷ with ｸ) and only the trailing digit
            // changes per block: 1 here, 3 in the 4% block, 4 for 6.3%, 6 for 6.24% and 5 for
            // 7.8%. A new block must keep that digit consistent with the inputs it reads.
            return CalcAdd_Sub_積上消費税額("ｳ1", "ｵ1", "ｷ1", "ｴ1", "ｶ1", "ｸ1");
        }
        protected virtual decimal? Calc_Case_806()
        {
            // Entry 804 and this case's 積上 figure are both passed to TaxationCargo, and that
            // helper decides how they combine; nothing is chosen here.
            return TaxationCargo.GetValue(Table[804], Table[805]);
        }
        protected virtual decimal? Calc_Case_807()
        {
            // The 共通のみ input is read under every credit method, so under any method other than
            // 個別対応方式 it is the only non-null input of cases 807 to 809.
            return GetInputValue("課税貨物に係る消費税額_共通のみ4%");
        }
        protected virtual decimal? Calc_Case_808()
        {
            // Returning null rather than zero means GetInputValue is never called, so a 課税のみ value
            // entered under another method does not reach the entry.
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_課税のみ4%");
        }
        protected virtual decimal? Calc_Case_809()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_非課税のみ4%");
        }
        protected virtual decimal? Calc_Case_810()
        {
            // Under a method other than 個別対応方式, two of the three operands are null, so this total
            // depends on how SafeAdd treats null operands.
            return Operator.SafeAdd(Table[807], Table[808], Table[809]);
        }
        protected virtual decimal? Calc_Case_811()
        {
            return CalcAdd_Sub_積上消費税額("ｳ3", "ｵ3", "ｷ3", "ｴ3", "ｶ3", "ｸ3");
        }
        protected virtual decimal? Calc_Case_812()
        {
            // Merges the 4% input total from case 810 with the 4% 積上 figure from case 811, in the
            // same way as case 806 does for its block.
            return TaxationCargo.GetValue(Table[810], Table[811]);
        }
        protected virtual decimal? Calc_Case_813()
        {
            return GetInputValue("課税貨物に係る消費税額_共通のみ6.3%");
        }
        protected virtual decimal? Calc_Case_814()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_課税のみ6.3%");
        }
        protected virtual decimal? Calc_Case_815()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_非課税のみ6.3%");
        }
        protected virtual decimal? Calc_Case_816()
        {
            // Same combination as case 810, using the three 6.3% inputs of cases 813 to 815.
            return Operator.SafeAdd(Table[813], Table[814], Table[815]);
        }
        protected virtual decimal? Calc_Case_817()
        {
            return CalcAdd_Sub_積上消費税額("ｳ4", "ｵ4", "ｷ4", "ｴ4", "ｶ4", "ｸ4");
        }
        protected virtual decimal? Calc_Case_818()
        {
            // The 6.3% result in entry 818 is read by cases 819, 832 and 1003 and by the 0調整 check
            // behind case 951, so a change here reaches all of them.
            return TaxationCargo.GetValue(Table[816], Table[817]);
        }
        /// <summary>
        /// The numbering skips 819 because that slot holds the cross-rate total defined after the
        /// 7.8% block; the 6.24% block starts at 820.
        /// </summary>
        protected virtual decimal? Calc_Case_820()
        {
            return GetInputValue("課税貨物に係る消費税額_共通のみ6.24%");
        }
        protected virtual decimal? Calc_Case_821()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            // Like the 4% and 6.3% blocks, the 課税のみ and 非課税のみ 6.24% inputs are read only under
            // 個別対応方式.
            return GetInputValue("課税貨物に係る消費税額_課税のみ6.24%");
        }
        protected virtual decimal? Calc_Case_822()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_非課税のみ6.24%");
        }
        protected virtual decimal? Calc_Case_823()
        {
            return Operator.SafeAdd(Table[820], Table[821], Table[822]);
        }
        protected virtual decimal? Calc_Case_824()
        {
            return CalcAdd_Sub_積上消費税額("ｳ6", "ｵ6", "ｷ6", "ｴ6", "ｶ6", "ｸ6");
        }
        protected virtual decimal? Calc_Case_825()
        {
            // The 6.24% result in entry 825 feeds case 819, case 1005 and the 0調整 check.
            return TaxationCargo.GetValue(Table[823], Table[824]);
        }
        protected virtual decimal? Calc_Case_826()
        {
            return GetInputValue("課税貨物に係る消費税額_共通のみ7.8%");
        }
        protected virtual decimal? Calc_Case_827()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_課税のみ7.8%");
        }
        protected virtual decimal? Calc_Case_828()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("課税貨物に係る消費税額_非課税のみ7.8%");
        }
        protected virtual decimal? Calc_Case_829()
        {
            return Operator.SafeAdd(Table[826], Table[827], Table[828]);
        }
        protected virtual decimal? Calc_Case_830()
        {
            return CalcAdd_Sub_積上消費税額("ｳ5", "ｵ5", "ｷ5", "ｴ5", "ｶ5", "ｸ5");
        }
        protected virtual decimal? Calc_Case_831()
        {
            // The 7.8% result in entry 831 feeds case 819, case 1006 and the 0調整 check.
            return TaxationCargo.GetValue(Table[829], Table[830]);
        }

        // 種別1・3
        protected virtual decimal? Calc_Case_819()
        {
            // Only entries 818, 825 and 831 are totalled here; the merged results of cases 806 and
            // 812 are not part of this figure.
            return Operator.SafeAdd(Table[818], Table[825], Table[831]);
        }

        #endregion

        #region 税額控除に係る消費税額等（第七面）令和1年10月1日以降用

        ///////////////////////////種別2・4
        protected virtual decimal? Calc_Case_832()
        {// 種別2・4
            // For 種別2・4 only the 6.3% block result is carried over; unlike case 819, the 6.24% and
            // 7.8% results are left out.
            return Table[818];
        }
        ///////////////////////////

        #endregion

        #region 納税義務の免除を受けないこととなった場合の控除対象消費税額等の調整額の計算明細書（第二面）令和1年10月1日以降用

        protected virtual decimal? Calc_Case_901()
        {
            // The 9xx cases repeat the 8xx input pattern for five rates (3%, 4%, 6.3%, 6.24%,
            // 7.8%). Each rate has a 共通のみ input that is always read and 課税のみ and 非課税のみ inputs read
            // only under 個別対応方式, but no 積上 or TaxationCargo step.
            return GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ3%");
        }
        protected virtual decimal? Calc_Case_902()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            // Besides feeding case 904, this 3% 課税のみ value is added directly into case 1108, so it
            // affects that total only under 個別対応方式.
            return GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ3%");
        }
        protected virtual decimal? Calc_Case_903()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ3%");
        }
        protected virtual decimal? Calc_Case_904()
        {
            // The 3% total in entry 904 is reused by cases 913, 922 and 1001 and by the 0調整 check.
            return Operator.SafeAdd(Table[901], Table[902], Table[903]);
        }
        protected virtual decimal? Calc_Case_905()
        {
            return GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ4%");
        }
        protected virtual decimal? Calc_Case_906()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            // This 4% 課税のみ value is also added directly in case 1116.
            return GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ4%");
        }
        protected virtual decimal? Calc_Case_907()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ4%");
        }
        protected virtual decimal? Calc_Case_908()
        {
            // The 4% total in entry 908 is reused by cases 913, 922 and 1002 and by the 0調整 check.
            return Operator.SafeAdd(Table[905], Table[906], Table[907]);
        }
        protected virtual decimal? Calc_Case_909()
        {
            return GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ6.3%");
        }
        protected virtual decimal? Calc_Case_910()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ6.3%");
        }
        protected virtual decimal? Calc_Case_911()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ6.3%");
        }
        protected virtual decimal? Calc_Case_912()
        {
            // The 6.3% total in entry 912 is reused by cases 913, 922 and 1003 and by the 0調整
            // check.
            return Operator.SafeAdd(Table[909], Table[910], Table[911]);
        }
        /// <summary>
        /// The numbering skips 913 because that slot holds the five-rate total defined below.
        /// </summary>
        protected virtual decimal? Calc_Case_914()
        {
            return GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ6.24%");
        }
        protected virtual decimal? Calc_Case_915()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ6.24%");
        }
        protected virtual decimal? Calc_Case_916()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ6.24%");
        }
        protected virtual decimal? Calc_Case_917()
        {
            // The 6.24% total in entry 917 feeds cases 913 and 1005 and the 0調整 check, but not
            // case 922.
            return Operator.SafeAdd(Table[914], Table[915], Table[916]);
        }
        protected virtual decimal? Calc_Case_918()
        {
            return GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ7.8%");
        }
        protected virtual decimal? Calc_Case_919()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ7.8%");
        }
        protected virtual decimal? Calc_Case_920()
        {
            if (InputTaxCreditType != 仕入控除税額の計算方法.個別対応方式)
                return null;
            return GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ7.8%");
        }
        protected virtual decimal? Calc_Case_921()
        {
            // The 7.8% total in entry 921 feeds cases 913 and 1006 and the 0調整 check, but not case
            // 922.
            return Operator.SafeAdd(Table[918], Table[919], Table[920]);
        }
        ///////////////////////////種別1・3
        protected virtual decimal? Calc_Case_913()
        {// 種別1・3
            // Adds all five rate totals. For example, with 904 = 1,000, 908 = 200, 912 = 300, 917
            // = 400 and 921 = 500, this gives 2,400, while case 922 gives 1,500.
            return Operator.SafeAdd(Table[904], Table[908], Table[912], Table[917], Table[921]);
        }
        ///////////////////////////種別2・4
        protected virtual decimal? Calc_Case_922()
        {
            // 種別2・4 keeps only the 3%, 4% and 6.3% totals; entries 917 and 921 are left out.
            return Operator.SafeAdd(Table[904], Table[908], Table[912]);
        }
        ///////////////////////////

        #endregion

        #region 経過措置対象課税資産の譲渡等がある場合の控除対象消費税額等の計算表（特定課税仕入れがない課税期間がある法人用）（第三面）令和1年10月1日以降用

        // 特定課税仕入に係る消費税額の0調整の要否取得
        protected virtual decimal? Calc_Case_951()
        {
            // The enum is stored as 1 (調整する) or 0 (調整しない) so that other cases can test Table[951]
            // == 1. Any other enum value throws TaxCalcException instead of falling back to a
            // default.
            switch (RequiredAdjustReverseChargeTaxMoney())
            {
                case 特定課税仕入に係る消費税額の0調整の要否.調整する: return 1;
                case 特定課税仕入に係る消費税額の0調整の要否.調整しない: return 0;
                default: throw new TaxCalcException("不正な特定課税仕入に係る消費税額の0調整の要否です。");
            }
        }
        /// <summary>
        /// Adjustment is needed only when entry 518 and every listed 7xx, 8xx and 9xx entry is zero
        /// or empty; a single non-zero value turns it off. For example, if everything is empty
        /// except 831 = 100, the result is 調整しない and case 951 yields 0.
        /// </summary>
        private 特定課税仕入に係る消費税額の0調整の要否 RequiredAdjustReverseChargeTaxMoney()
        {
            // Entry 518 is tested on its own first; a non-zero value there ends the check before
            // the thirteen other entries are read.
            if (Operator.HasValueNotZero(Table[518]))
                return 特定課税仕入に係る消費税額の0調整の要否.調整しない;
            if (Operator.HasValuesNotZero(Table[708], Table[716], Table[724], Table[734], Table[742], Table[818], Table[825], Table[831], Table[904], Table[908], Table[912], Table[917], Table[921]))
                return 特定課税仕入に係る消費税額の0調整の要否.調整しない;
            return 特定課税仕入に係る消費税額の0調整の要否.調整する;
        }

        protected virtual decimal? Calc_Case_961()
        {
            // When case 951 is 1 and entry 406 has a value, that value is replaced by 0; an empty
            // 406 still passes through as null. If 951 is null, the lifted comparison is false and
            // 406 passes through unchanged.
            if (Table[951] == 1 && Table[406, State.HasValue])
                return 0m;
            return Table[406];
        }
        protected virtual decimal? Calc_Case_962()
        {
            // Same rule for entry 412; the result is read by case 1006.
            if (Table[951] == 1 && Table[412, State.HasValue])
                return 0m;
            return Table[412];
        }
        protected virtual decimal? Calc_Case_963()
        {
            if (Table[951] == 1 && Table[416, State.HasValue])
                return 0m;
            return Table[416];
        }

        #endregion

        #region 控除対象仕入税額等の計算表（第三面）令和1年10月1日以降用

        protected virtual decimal? Calc_Case_1001()
        {
            // The 3% line combines entry 708 with the 3% adjustment total from case 904.
            return Operator.SafeAdd(Table[708], Table[904]);
        }
        protected virtual decimal? Calc_Case_1002()
        {
            return Operator.SafeAdd(Table[716], Table[908]);
        }
        protected virtual decimal? Calc_Case_1003()
        {
            // The 6.3% line takes the possibly zeroed case 961 instead of entry 406, so the case
            // 951 decision flows into this sum together with cargo entry 818 and adjustment 912.
            return Operator.SafeAdd(Table[724], Table[961], Table[818], Table[912]);
        }
        protected virtual decimal? Calc_Case_1005()
        {
            return Operator.SafeAdd(Table[734], Table[825], Table[917]);
        }
        protected virtual decimal? Calc_Case_1006()
        {
            // The 7.8% line likewise uses case 962 (entry 412 after 0調整) alongside 742, 831 and
            // 921.
            return Operator.SafeAdd(Table[742], Table[962], Table[831], Table[921]);
        }

        // 種別1
        protected virtual decimal? Calc_Case_1004()
        {
            return Operator.SafeAdd(Table[1001], Table[1002], Table[1003], Table[1005], Table[1006]);
        }
        // 種別2
        protected virtual decimal? Calc_Case_1007()
        {
            return Operator.SafeAdd(Table[1001], Table[1002], Table[1003]);
        }
        #endregion

        #region 課税仕入れ等の税額の計算表または特定新規設立法人の納付税額の計算表（第七面）令和1年10月1日以降用

        /////////////////令和1年10月以降（ｽに軽減を含むケース）
        protected virtual decimal? Calc_Case_1101()
        {
            // Each 11xx rate block follows one pattern: a 税込 amount from the S row, a 積上 figure
            // from the same row, a StockPileCalc merge, subtraction of the T row, a cargo merge,
            // and the 9xx 課税のみ adjustment. Each block calls the helper variant named for its rate.
            return Calc_税込金額_3_103("S1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1102()
        {
            return Get_積上消費税額("S1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1103()
        {
            // StockPileCalc decides how the 税込-based value of case 1101 and the 積上 value of case
            // 1102 are combined.
            return StockPileCalc.GetValue(Table[1101], Table[1102]);
        }
        protected virtual decimal? Calc_Case_1104()
        {
            return Calc_税込金額_3_103("T1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1105()
        {
            // The S-row result from case 1103 minus the T-row amount from case 1104.
            return Operator.SafeSub(Table[1103], Table[1104]);
        }
        protected virtual decimal? Calc_Case_1106()
        {
            return CalcSub_積上消費税額("ｵ1", "ｶ1");
        }
        protected virtual decimal? Calc_Case_1107()
        {
            // Merges entry 802 with the ｵ1/ｶ1 積上 difference. The 3% total in case 1108 does not
            // read this entry, and neither does the 4% total in case 1116 read case 1115.
            return TaxationCargo.GetValue(Table[802], Table[1106]);
        }
        protected virtual decimal? Calc_Case_1108()
        {
            // Entry 902 is null unless the method is 個別対応方式, so outside that method this total
            // reduces to what SafeAdd gives for entry 1105 alone.
            return Operator.SafeAdd(Table[1105], Table[902]);
        }

        protected virtual decimal? Calc_Case_1109()
        {
            return Calc_税込金額_4_105("S3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1110()
        {
            return Calc_積上消費税額_4_5("S3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1111()
        {
            return StockPileCalc.GetValue(Table[1109], Table[1110]);
        }
        protected virtual decimal? Calc_Case_1112()
        {
            return Calc_税込金額_4_105("T3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1113()
        {
            return Operator.SafeSub(Table[1111], Table[1112]);
        }
        protected virtual decimal? Calc_Case_1114()
        {
            return CalcSub_積上消費税額("ｵ3", "ｶ3");
        }
        protected virtual decimal? Calc_Case_1115()
        {
            return TaxationCargo.GetValue(Table[808], Table[1114]);
        }
        protected virtual decimal? Calc_Case_1116()
        {
            // The 4% block total adds the 4% 課税のみ adjustment from case 906.
            return Operator.SafeAdd(Table[1113], Table[906]);
        }

        protected virtual decimal? Calc_Case_1117()
        {
            return Calc_税込金額_63_1080("S4", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1118()
        {
            return Calc_積上消費税額_63_80("S4", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1119()
        {
            return StockPileCalc.GetValue(Table[1117], Table[1118]);
        }
        protected virtual decimal? Calc_Case_1120()
        {
            return Calc_税込金額_63_1080("T4", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1121()
        {
            return Operator.SafeSub(Table[1119], Table[1120]);
        }

        protected virtual decimal? Calc_Case_1122()
        {
            // Table[391] selects the source: only value 1 reads the ｽ4 row, and any other value
            // leaves this entry null.
            if (Table[391] == 1)
            {
                decimal? input_6_3 = Calc_税抜金額_63_1000("ｽ4", 業種区分.指定なし);
                // A non-null result is forced to 0 when case 951 is 1, matching cases 961 to 963.
                // For example, if ｽ4 gives 500, the result is 0 when 951 is 1 and 500 when 951 is
                // 0.
                return (Table[951] == 1 && input_6_3 != null) ? 0 : input_6_3;
            }
            return null;
        }
        protected virtual decimal? Calc_Case_1123()
        {
            decimal? input_6_3 = null;
            // Mode 1 reads the ｾ4 row; mode 2 converts the 8% 課税のみ input through
            // CalcHelper_63_1000; any other mode returns null before the zeroing step. In mode 2,
            // case 1122 is null while this case may hold a value, and case 1124 subtracts it.
            if (Table[391] == 1)
                input_6_3 = Calc_税抜金額_63_1000("ｾ4", 業種区分.指定なし);
            else if (Table[391] == 2)
                input_6_3 = CalculatorBase.CalcHelper_63_1000(GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%"));
            else
                return null;

            // A null Table[951] makes the comparison false, so the unzeroed value is kept.
            return (Table[951] == 1 && input_6_3 != null) ? 0 : input_6_3;
        }

        protected virtual decimal? Calc_Case_1124()
        {
            return Operator.SafeSub(Table[1122], Table[1123]);
        }
        protected virtual decimal? Calc_Case_1125()
        {
            return CalcSub_積上消費税額("ｵ4", "ｶ4");
        }
        protected virtual decimal? Calc_Case_1126()
        {
            return TaxationCargo.GetValue(Table[814], Table[1125]);
        }
        protected virtual decimal? Calc_Case_1127()
        {
            // Unlike the 3% and 4% totals, the 6.3% total includes its cargo merge (case 1126,
            // built on entry 814) as well as the ｽ/ｾ difference from case 1124 and adjustment 910.
            return Operator.SafeAdd(Table[1121], Table[1124], Table[1126], Table[910]);
        }

        protected virtual decimal? Calc_Case_1129()
        {
            return Calc_税込金額_624_10800("S6", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1130()
        {
            return Calc_積上消費税額_624_800("S6", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1131()
        {
            return StockPileCalc.GetValue(Table[1129], Table[1130]);
        }
        protected virtual decimal? Calc_Case_1132()
        {
            return Calc_税込金額_624_10800("T6", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1133()
        {
            // Same S-minus-T subtraction for the 6.24% rows; this block has no ｽ/ｾ step.
            return Operator.SafeSub(Table[1131], Table[1132]);
        }
        protected virtual decimal? Calc_Case_1134()
        {
            return CalcSub_積上消費税額("ｵ6", "ｶ6");
        }
        protected virtual decimal? Calc_Case_1135()
        {
            return TaxationCargo.GetValue(Table[821], Table[1134]);
        }
        protected virtual decimal? Calc_Case_1136()
        {
            // The 6.24% total adds the cargo merge from case 1135 (on entry 821) and the 課税のみ
            // adjustment 915.
            return Operator.SafeAdd(Table[1133], Table[1135], Table[915]);
        }

        protected virtual decimal? Calc_Case_1137()
        {
            return Calc_税込金額_78_1100("S5", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1138()
        {
            return Calc_積上消費税額_78_100("S5", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1139()
        {
            return StockPileCalc.GetValue(Table[1137], Table[1138]);
        }
        protected virtual decimal? Calc_Case_1140()
        {
            return Calc_税込金額_78_1100("T5", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1141()
        {
            return Operator.SafeSub(Table[1139], Table[1140]);
        }

        protected virtual decimal? Calc_Case_1142()
        {
            // Mirrors case 1122 for 7.8%, reading the ｽ5 row only in mode 1 and applying the same
            // 951 zeroing.
            if (Table[391] == 1)
            {
                decimal? input_7_8 = Calc_税抜金額_78_1000("ｽ5", 業種区分.指定なし);
                return (Table[951] == 1 && input_7_8 != null) ? 0 : input_7_8;
            }
            return null;
        }
        protected virtual decimal? Calc_Case_1143()
        {
            decimal? input_7_8 = null;
            // In mode 2 the 10% 課税のみ input goes through CalcHelper_78_1000; modes other than 1 and
            // 2 return null.
            if (Table[391] == 1)
                input_7_8 = Calc_税抜金額_78_1000("ｾ5", 業種区分.指定なし);
            else if (Table[391] == 2)
                input_7_8 = CalculatorBase.CalcHelper_78_1000(GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ10%"));
            else
                return null;

            return (Table[951] == 1 && input_7_8 != null) ? 0 : input_7_8;
        }

        protected virtual decimal? Calc_Case_1144()
        {
            return Operator.SafeSub(Table[1142], Table[1143]);
        }
        protected virtual decimal? Calc_Case_1145()
        {
            return CalcSub_積上消費税額("ｵ5", "ｶ5");
        }
        protected virtual decimal? Calc_Case_1146()
        {
            return TaxationCargo.GetValue(Table[827], Table[1145]);
        }
        protected virtual decimal? Calc_Case_1147()
        {
            // The 7.8% total combines the S/T difference, the ｽ/ｾ difference, the cargo merge on
            // entry 827 and adjustment 919.
            return Operator.SafeAdd(Table[1141], Table[1144], Table[1146], Table[919]);
        }

        ///////////////////////////種別1・3
        protected virtual decimal? Calc_Case_1128()
        {// 種別1・3
            // 種別1・3 adds all five rate totals of the 11xx blocks.
            return Operator.SafeAdd(Table[1108], Table[1116], Table[1127], Table[1136], Table[1147]);
        }
        ///////////////////////////種別2・4
        protected virtual decimal? Calc_Case_1148()
        {// 種別2・4
            // 種別2・4 adds only the 3%, 4% and 6.3% totals.
            return Operator.SafeAdd(Table[1108], Table[1116], Table[1127]);
        }

        //////////////////令和1年9月以前（ｽに軽減を含むケース）
        protected virtual decimal? Calc_Case_1201()
        {
            // The 12xx cases repeat the 11xx pattern with Q/R rows, the ｳ/ｴ 積上 keys, cargo entries
            // 801 and 807, and the 共通のみ adjustments 901 and 905 instead of the 課税のみ ones.
            return Calc_税込金額_3_103("Q1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1202()
        {
            return Get_積上消費税額("Q1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1203()
        {
            return StockPileCalc.GetValue(Table[1201], Table[1202]);
        }
        protected virtual decimal? Calc_Case_1204()
        {
            return Calc_税込金額_3_103("R1", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1205()
        {
            return Operator.SafeSub(Table[1203], Table[1204]);
        }
        protected virtual decimal? Calc_Case_1206()
        {
            return CalcSub_積上消費税額("ｳ1", "ｴ1");
        }
        protected virtual decimal? Calc_Case_1207()
        {
            return TaxationCargo.GetValue(Table[801], Table[1206]);
        }
        protected virtual decimal? Calc_Case_1208()
        {
            // Entry 901 is a 共通のみ input, read under every credit method, so unlike case 1108 this
            // sum gets its adjustment regardless of InputTaxCreditType.
            return Operator.SafeAdd(Table[1205], Table[901]);
        }
        protected virtual decimal? Calc_Case_1209()
        {
            return Calc_税込金額_4_105("Q3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1210()
        {
            return Calc_積上消費税額_4_5("Q3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1211()
        {
            return StockPileCalc.GetValue(Table[1209], Table[1210]);
        }
        protected virtual decimal? Calc_Case_1212()
        {
            return Calc_税込金額_4_105("R3", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1213()
        {
            return Operator.SafeSub(Table[1211], Table[1212]);
        }
        protected virtual decimal? Calc_Case_1214()
        {
            return CalcSub_積上消費税額("ｳ3", "ｴ3");
        }
        protected virtual decimal? Calc_Case_1215()
        {
            // Merges entry 807, the 4% 共通のみ input, with the ｳ3/ｴ3 積上 difference.
            return TaxationCargo.GetValue(Table[807], Table[1214]);
        }
        protected virtual decimal? Calc_Case_1216()
        {
            return Operator.SafeAdd(Table[1213], Table[905]);
        }
        protected virtual decimal? Calc_Case_1217()
        {
            return Calc_税込金額_63_1080("Q4", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1218()
        {
            return Calc_積上消費税額_63_80("Q4", 業種区分.指定なし);
        }
        protected virtual decimal? Calc_Case_1219()
        {
            return StockPileCalc.GetValue(Table[1217], Table[1218]);
        }
        protected virtual decimal? Calc_Case_1220()
        {
            return Calc_税込金額_63_1080("R4", 業種区分.指定なし);
        }

        protected virtual decimal? Calc_Case_1221()
        {
            // The Q4-row result of case 1219 minus the R4-row amount of case 1220.
            return Operator.SafeSub(Table[1219], Table[1220]);
        }

        protected virtual decimal? Calc_Case_1222()
        {
            // Same Table[391] and 951 rule as case 1122, but reading the ｺ4 row; any mode other
            // than 1 yields null.
            if (Table[391] == 1)
            {
                decimal? input_6_3 = Calc_税抜金額_63_1000("ｺ4", 業種区分.指定なし);
                return (Table[951] == 1 && input_6_3 != null) ? 0 : input_6_3;
            }
            return null;
        }
        #endregion
    }
}
