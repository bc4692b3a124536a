namespace TaxCalcTool
{
    /// <summary> 集計情報（集計条件に記載されている科目）の名称 </summary>
    internal static class TaxInfoName
    {
        /// <summary>
        /// 仕入控除税額の計算方法
        /// </summary>
        public const string 仕入控除税額の計算方法 = "仕入控除税額の計算方法";

        /// <summary>
        /// 仕入控除税額の計算方法(95%ルールを適用するか)
        /// </summary>
        public const string 仕入控除税額の計算方法_95ルールを適用するか
            = "仕入控除税額の計算方法(95%ルールを適用するか)";

        /// <summary>
        /// 集計期間開始日
        /// </summary>
        public const string 集計期間開始日 = "集計期間開始日";

        /// <summary>
        /// 集計期間終了日
        /// </summary>
        public const string 集計期間終了日 = "集計期間終了日";

        /// <summary>
        /// 申告区分
        /// </summary> 
        public const string 申告区分 = "申告区分";

        /// <summary>
        /// 開始年月日
        /// </summary>
        public const string 中間申告時の課税期間開始日 = "(中間申告時の)課税期間開始日";

        /// <summary>
        /// 終了年月日
        /// </summary>
        public const string 中間申告時の課税期間終了日 = "(中間申告時の)課税期間終了日";
        
        /// <summary>
        /// 基準期間の課税売上高
        /// </summary>
        public const string 基準期間の課税売上高 = "基準期間の課税売上高";

        /// <summary>
        /// (修正申告時の)既確定税額
        /// </summary>
        public const string 修正申告時の既確定税額 = "(修正申告時の)既確定税額";

        /// <summary>
        /// (修正申告時の)既確定譲渡割額
        /// </summary>
        public const string 修正申告時の既確定譲渡割額 = "(修正申告時の)既確定譲渡割額";

        /// <summary>
        /// 積み上げ方式
        /// </summary>
        public const string 積み上げ方式 = "積み上げ方式";

        /// <summary>
        /// 売上積み上げ方式
        /// </summary>
        public const string 売上積み上げ方式 = "売上積み上げ方式";

        /// <summary>
        /// 仕入積み上げ方式
        /// </summary>
        public const string 仕入積み上げ方式 = "仕入積み上げ方式";

        /// <summary>
        /// 中間納付税額
        /// </summary>
        public const string 中間納付税額 = "中間納付税額";

        /// <summary>
        /// 中間納付譲渡割額
        /// </summary>
        public const string 中間納付譲渡割額 = "中間納付譲渡割額";

        /// <summary>
        /// 課税割合に準ずる割合
        /// </summary> 
        public const string 課税割合に準ずる割合 = "課税割合に準ずる割合";


        /// <summary>
        /// 課税貨物に係る消費税額に入力額を使用 
        /// </summary> 
        public const string 課税貨物に係る消費税額に入力額を使用 = "課税貨物に係る消費税額に入力額を使用";

        /// <summary>
        /// 課税貨物に係る消費税額（共通3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_共通のみ3P = "課税貨物に係る消費税額_共通のみ3%";

        /// <summary>
        /// 課税貨物に係る消費税額（共通4P）
        /// </summary>
        public const string 課税貨物に係る消費税額_共通のみ4P = "課税貨物に係る消費税額_共通のみ4%";

        /// <summary>
        /// 課税貨物に係る消費税額（共通6.3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_共通のみ6_3P = "課税貨物に係る消費税額_共通のみ6.3%";

        /// <summary>
        /// 課税貨物に係る消費税額（課税3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_課税のみ3P = "課税貨物に係る消費税額_課税のみ3%";

        /// <summary>
        /// 課税貨物に係る消費税額（課税4P）
        /// </summary>
        public const string 課税貨物に係る消費税額_課税のみ4P = "課税貨物に係る消費税額_課税のみ4%";

        /// <summary>
        /// 課税貨物に係る消費税額（課税6.3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_課税のみ6_3P = "課税貨物に係る消費税額_課税のみ6.3%";

        /// <summary>
        /// 課税貨物に係る消費税額（非課税3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_非課税のみ3P = "課税貨物に係る消費税額_非課税のみ3%";

        /// <summary>
        /// 課税貨物に係る消費税額（非課税4P）
        /// </summary>
        public const string 課税貨物に係る消費税額_非課税のみ4P = "課税貨物に係る消費税額_非課税のみ4%";

        /// <summary>
        /// 課税貨物に係る消費税額（非課税6.3P）
        /// </summary>
        public const string 課税貨物に係る消費税額_非課税のみ6_3P = "課税貨物に係る消費税額_非課税のみ6.3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（共通上段3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_共通のみ3P = "納税義務の免除に対する消費税額の調整額共通のみ3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（共通上段4P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_共通のみ4P = "納税義務の免除に対する消費税額の調整額共通のみ4%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（共通上段6.3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_共通のみ6_3P = "納税義務の免除に対する消費税額の調整額共通のみ6.3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（課税上段3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_課税のみ3P = "納税義務の免除に対する消費税額の調整額課税のみ3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（課税上段4P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_課税のみ4P = "納税義務の免除に対する消費税額の調整額課税のみ4%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（課税上段6.3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_課税のみ6_3P = "納税義務の免除に対する消費税額の調整額課税のみ6.3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（非課税上段3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_非課税のみ3P = "納税義務の免除に対する消費税額の調整額非課税のみ3%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（非課税上段4P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_非課税のみ4P = "納税義務の免除に対する消費税額の調整額非課税のみ4%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（非課税上段6.3P）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_非課税のみ6_3P = "納税義務の免除に対する消費税額の調整額非課税のみ6.3%";

        /// <summary>
        /// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額（共通上段3P）
        /// </summary>
        public const string 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3P = "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%";

        /// <summary>
        /// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額（共通上段4P）
        /// </summary>
        public const string 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4P = "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%";

        /// <summary>
        /// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額（共通上段6.3P）
        /// </summary>
        public const string 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6_3P = "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%";

        /// <summary>
        /// 「調整対象固定資産を課税業務用に転用した場合の調整額」（下段3P）
        /// </summary>
        public const string 調整対象固定資産を課税業務用に適用した場合の調整額3P = "調整対象固定資産を課税業務用に適用した場合の調整額3%";

        /// <summary>
        /// 「調整対象固定資産を課税業務用に転用した場合の調整額」（下段4P）
        /// </summary>
        public const string 調整対象固定資産を課税業務用に適用した場合の調整額4P = "調整対象固定資産を課税業務用に適用した場合の調整額4%";

        /// <summary>
        /// 「調整対象固定資産を課税業務用に転用した場合の調整額」（下段6.3P）
        /// </summary>
        public const string 調整対象固定資産を課税業務用に適用した場合の調整額6_3P = "調整対象固定資産を課税業務用に適用した場合の調整額6.3%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（共通上段8P）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_共通のみ8P = "前課税期間以前の特定課税仕入の返還額共通のみ8%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（課税上段8P）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_課税のみ8P = "前課税期間以前の特定課税仕入の返還額課税のみ8%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（非課税上段8P）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_非課税のみ8P = "前課税期間以前の特定課税仕入の返還額非課税のみ8%";

        /// <summary>
        /// 課税貨物に係る消費税額（共通のみ7.8%）
        /// </summary>
        public const string 課税貨物に係る消費税額_共通のみ7_8P = "課税貨物に係る消費税額_共通のみ7.8%";

        /// <summary>
        /// 課税貨物に係る消費税額（共通のみ6.24%）
        /// </summary>
        public const string 課税貨物に係る消費税額_共通のみ6_24P = "課税貨物に係る消費税額_共通のみ6.24%";

        /// <summary>
        /// 課税貨物に係る消費税額（課税のみ7.8%）
        /// </summary>
        public const string 課税貨物に係る消費税額_課税のみ7_8P = "課税貨物に係る消費税額_課税のみ7.8%";

        /// <summary>
        /// 課税貨物に係る消費税額（課税のみ6.24%）
        /// </summary>
        public const string 課税貨物に係る消費税額_課税のみ6_24P = "課税貨物に係る消費税額_課税のみ6.24%";

        /// <summary>
        /// 課税貨物に係る消費税額（非課税のみ7.8%）
        /// </summary>
        public const string 課税貨物に係る消費税額_非課税のみ7_8P = "課税貨物に係る消費税額_非課税のみ7.8%";

        /// <summary>
        /// 課税貨物に係る消費税額（非課税のみ6.24%）
        /// </summary>
        public const string 課税貨物に係る消費税額_非課税のみ6_24P = "課税貨物に係る消費税額_非課税のみ6.24%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（共通のみ7.8%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_共通のみ7_8P = "納税義務の免除に対する消費税額の調整額共通のみ7.8%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（共通のみ6.24%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_共通のみ6_24P = "納税義務の免除に対する消費税額の調整額共通のみ6.24%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（課税のみ7.8%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_課税のみ7_8P = "納税義務の免除に対する消費税額の調整額課税のみ7.8%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（課税のみ6.24%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_課税のみ6_24P = "納税義務の免除に対する消費税額の調整額課税のみ6.24%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（非課税のみ7.8%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_非課税のみ7_8P = "納税義務の免除に対する消費税額の調整額非課税のみ7.8%";

        /// <summary>
        /// 納税義務の免除に対する消費税額の調整額（非課税のみ6.24%）
        /// </summary>
        public const string 納税義務の免除に対する消費税額の調整額_非課税のみ6_24P = "納税義務の免除に対する消費税額の調整額非課税のみ6.24%";

        /// <summary>
        /// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額（共通のみ7.8%）
        /// </summary>
        public const string 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7_8P = "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8%";

        /// <summary>
        /// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額（共通のみ6.24%）
        /// </summary>
        public const string 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6_24P = "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24%";

        /// <summary>
        /// 調整対象固定資産を課税業務用に転用した場合の調整額（課税のみ7.8%）
        /// </summary>
        public const string 調整対象固定資産を課税業務用に転用した場合の調整額7_8P = "調整対象固定資産を課税業務用に転用した場合の調整額7.8%";

        /// <summary>
        /// 調整対象固定資産を課税業務用に転用した場合の調整額（課税のみ6.24%）
        /// </summary>
        public const string 調整対象固定資産を課税業務用に転用した場合の調整額6_24P = "調整対象固定資産を課税業務用に転用した場合の調整額6.24%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（共通のみ10%）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_共通のみ10P = "前課税期間以前の特定課税仕入の返還額共通のみ10%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（課税のみ10%）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_課税のみ10P = "前課税期間以前の特定課税仕入の返還額課税のみ10%";

        /// <summary>
        /// 前課税期間以前の特定課税仕入の返還額（非課税のみ10%）
        /// </summary>
        public const string 前課税期間以前の特定課税仕入の返還額_非課税のみ10P = "前課税期間以前の特定課税仕入の返還額非課税のみ10%";
    }

    /// <summary>
    /// These constants are the exact item names used as keys in the aggregation condition file, so
    /// the strings must match that file character for character, including full-width parentheses
    /// and the "%" sign. The identifiers use P for "%" and _ for ".", so the key for 6.3% ends in
    /// "6.3%". The names are not consistent about joining: the "課税貨物" keys put "_" before "共通のみ",
    /// while the "納税義務の免除" and "返還額" keys join it directly. The 3%, 4% and 6.3% "調整対象固定資産" keys use
    /// "適用" in their text, while the 7.8% and 6.24% keys use "転用", so the names cannot be built
    /// from a single pattern. The underlying values 1 and 2 must match whatever numbers the
    /// condition file uses for the calculation method.
    /// </summary>
    internal enum 仕入控除税額の計算方法
    {
        個別対応方式 = 1 ,
        一括比例配分方式 = 2 ,
    }
}
