using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 手形期日一覧表を操作する業務コンポーネントが派生するIoC用inteface
    /// </summary>
    public interface IBCBillMaturityReport
    {

        /// <summary>
        /// 手形期日一覧表を作成する
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
        BIBillMaturityReportResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// 手形期日一覧表を作成する（電子記録債権）
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
        BIBillMaturityReportResult CalculateOutput_ElectronicRecords(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

    }

}
