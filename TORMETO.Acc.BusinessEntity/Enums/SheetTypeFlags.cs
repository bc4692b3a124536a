using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>出力様式の指定です。OutputSheetTypeFlags の値を使います。</summary>
    public static class SheetTypeFlags
    {
        public const OutputSheetTypeFlags BalanceSheetNotes = OutputSheetTypeFlags.BalanceSheetNotes;
        public const OutputSheetTypeFlags Estimate = OutputSheetTypeFlags.Estimate;
        public const OutputSheetTypeFlags Execution = OutputSheetTypeFlags.Execution;
    }
}
