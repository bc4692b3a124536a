namespace TaxCalcTool
{
    /// <summary> EXCELワークシート名を保持するクラスです。 </summary>
    internal static class SheetName
    {
        #region 一般課税時のシート

        /// <summary> 申告書(一般課税)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_申告書_一般課税 = "[申告書(一般課税)]" ;

        /// <summary> 別表１・別表２シート出力時に指定するシート名です。 </summary>
        public const string Sheet_別表 = "[別表]" ;

        /// <summary> 付表２シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表２ = "[付表２]" ;

        /// <summary> 付表１シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表１ = "[付表１]" ;

        /// <summary> 付表２-(１)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表２_１ = "[付表２-(１)]" ;

        /// <summary> 付表２-(２)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表２_２ = "[付表２-(２)]" ;

        /// <summary> 付表１-(１)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表１_１ = "[付表１-(１)]" ;

        /// <summary> 付表１-(２)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表１_２ = "[付表１-(２)]" ;

        #endregion

        #region 簡易課税時のシート

        /// <summary> 申告書(簡易課税)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_申告書_簡易課税 = "[申告書(簡易課税)]" ;

        /// <summary> 付表５シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表５ = "[付表５]" ;

        /// <summary> 付表４シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表４ = "[付表４]" ;

        /// <summary> 付表５-(１)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表５_１ = "[付表５-(１)]" ;

        /// <summary> 付表５-(２)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表５_２ = "[付表５-(２)]" ;

        /// <summary> 付表４-(１)シート出力時に指定するシート名です。 </summary>
        public const string Sheet_付表４_１ = "[付表４-(１)]" ;

        /// <summary> 付表４-(２)シート出力する際に指定するシート名 </summary>
        public const string Sheet_付表４_２ = "[付表４-(２)]" ;
        #endregion

        #region R1課税時のシート
        /// <summary> 課税標準額等の内訳書シート出力する際に指定するシート名 </summary>
        public const string Sheet_課税標準額等の内訳書 = "[課税標準額等の内訳書]" ;
        #endregion
    }
}
