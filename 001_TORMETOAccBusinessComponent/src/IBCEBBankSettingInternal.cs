using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCEB利用情報のInternalインターフェース
    /// </summary>
    internal interface IBCEBBankSettingInternal : IBCEBBankSetting
    {
        /// <summary>
        /// BEEB利用情報を削除する
        /// </summary>
        /// <param name="bankAccountId">口座ID</param>
        /// <returns>処理結果</returns>
        AccBusinessResult BatchErase_Internal(int bankAccountId);
	}
}
