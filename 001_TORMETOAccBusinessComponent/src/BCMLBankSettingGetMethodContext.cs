/*
 * Fetches one MoneyLook bank account setting by id, and checks the write lock first when the
 * caller intends to update it. ValidateConstraints runs the write lock constraint with the system
 * id only when forUpdate is true. Execute loads the external master relational row, wraps it as
 * BEMLBankSetting and runs the base master lock helper. It then returns the entity together with
 * this context's ExclusiveRecord.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>照会のビジネスロジック実行クラス</summary>
    internal class BCMLBankSettingGetMethodContext : BCMLBankSettingMethodContextBase<BusinessEntityWithLockResult<BEMLBankSetting>>
    {
        #region プロパティ
        /// <summary>
        /// Id of the relational setting row that is passed to Get_Internal.
        /// </summary>
        private int m_Id;
        /// <summary>
        /// Used only by the write lock constraint and never by the load itself.
        /// </summary>
        private int m_SystemId;
        private bool m_ForUpdate;
        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public BCMLBankSettingGetMethodContext()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="methodCode">処理メソッドのコード</param>
        /// <param name="id">ID</param>
        public BCMLBankSettingGetMethodContext(string methodCode, int id, int systemId, bool forUpdate)
            :
            base(methodCode)
        {
            m_Id = id;
            m_SystemId = systemId;
            m_ForUpdate = forUpdate;
        }

        #endregion

        #region 制約チェックメソッド

        /// <summary>制約チェックを実行する</summary>
        /// <returns>制約チェック結果の型</returns>
        public override BusinessEntityWithLockResult<BEMLBankSetting> ValidateConstraints()
        {
            // For a read-only fetch no constraint runs, and the unchanged BusinessResult is
            // returned.
            if (m_ForUpdate)
            {
                return CheckConstraint(new Constraint書き込みロック1MoneyLook口座(m_SystemId));
            }
            return BusinessResult;
        }

        #endregion

        #region 実行メソッド

        /// <summary>照会処理を実行する</summary>
        /// <returns>処理結果の型</returns>
        public override BusinessEntityWithLockResult<BEMLBankSetting> Execute()
        {
            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Get_Internal(m_Id);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }

            var beMLBankSetting = new BEMLBankSetting(result.Target);
            CheckMasterLockHelper(beMLBankSetting);

            BusinessResult.Target = beMLBankSetting;
            // ExclusiveRecord is copied from this context so the caller receives it together with
            // the entity.
            BusinessResult.ExclusiveRecord = this.ExclusiveRecord;

            return BusinessResult;
        }

        #endregion

    }
}
