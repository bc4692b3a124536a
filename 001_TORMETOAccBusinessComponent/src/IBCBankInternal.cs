using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 銀行口座関係情報を操作する業務コンポーネントが派生するinterface
    /// </summary>
    internal interface IBCBankInternal : IBCBank
    {

        /// <summary>
        /// 指定の補助科目が含まれている銀行をクリアします。（システム内呼出し用）
        /// </summary>
        /// <param name="hsID">補助科目ID</param>
        AccBusinessResult ClearHsID_Internal(int hsID);

        /// <summary>
        /// 銀行口座を取得する。（システム内呼出し用）
        /// </summary>
        /// <param name="beCondition">銀行口座条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankAccount>> FindAccountOriginal_Internal(BEBankAccountCondition beCondition);

    }

}
