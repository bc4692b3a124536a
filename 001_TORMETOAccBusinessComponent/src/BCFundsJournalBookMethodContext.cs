/*
 * Report-method context for the funds journal book. Unlike its siblings, its entity name is a
 * field that starts with a default literal and can be replaced through SetEntityName. It also
 * implements ICollectionMethodContext<BEFundsJournalDataId> through the settable Targets list, so
 * the framework can work on a caller-supplied set of IDs.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 資金繰実績明細表メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCFundsJournalBookMethodContext : BCReportMethodContext, ICollectionMethodContext<BEFundsJournalDataId>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCFundsJournalBookMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCFundsJournalBookMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Initialised per instance, so a name set through SetEntityName affects only this context.
        /// </summary>
        private string m_EntityName = "キャッシュ・フロー明細書";

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            // Returns whatever SetEntityName last stored, or the default literal if it was never
            // called.
            get { return m_EntityName; }
        }

        /// <summary>
        /// 業務エンティティ名を設定します。
        /// </summary>
        /// <param name="entityName"></param>
        public void SetEntityName(string entityName)
        {
            // No check is made, so a null or empty name is stored as given and returned by
            // EntityName.
            this.m_EntityName = entityName;
        }

        /// <summary>
        /// 更新対象IDリスト
        /// </summary>
        public List<BEFundsJournalDataId> Targets { get; set; }

        #endregion
    }
}
