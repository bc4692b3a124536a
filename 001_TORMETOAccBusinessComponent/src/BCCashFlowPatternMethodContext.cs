/*
 * Holds the per-call state for cash-flow pattern master operations on top of the master-lock
 * context base. It loads the record being acted on by id and supplies fixed names for messages and
 * locking. It also fetches header, layout and edit lists and the initial-data script path on
 * demand, keeping each for the life of the context. ExceptionConstraintCfDataFileExist runs as a
 * constraint against this context: it resolves the script path and throws when that file is not on
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using TORMETO.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCCashFlowPatternMethodContext : BCMasterLockMasterMethodContextBase
    {
        /// <summary>
        /// キャッシュ･フローパターンのリスト
        /// </summary>
        public List<BECashFlowPattern> CashFlowPatternList
        {
            get;
            set;
        }

        public BCCashFlowPatternMethodContext()
            : base()
        { }
        public BCCashFlowPatternMethodContext(BusinessResult result)
            : base(result)
        { }

        /// <summary>
        /// 機能名
        /// </summary>
        public override string MasterName
        {
            get { return "キャッシュ・フローパターン"; }
        }
        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName
        {
            get { return "キャッシュ・フローパターン"; }
        }
        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get { return "CashFlowPattern"; }
        }

        /// <summary>
        /// Selects by id through the cash-flow pattern data access, passing forUpdate straight
        /// through. It stores the first matching header in Source and returns true, or returns
        /// false when no row matches.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            BECashFlowPatternCondition beCondition = new BECashFlowPatternCondition() { Id = id };
            List<BECashFlowHeader> masterRecs = DAFactory.Instance.CreateDACashFlowPattern()
                .SelectHeader(beCondition, forUpdate);

            if (0 < masterRecs.Count)
            {
                this.Source = masterRecs[0];
                return true;
            }
            return false;
        }

        public List<BECashFlowHeader> CashFlowHeaderList
        {
            get;
            private set;
        }
        public bool RetrieveHeaderList()
        {
            // Any non-null list, even an empty one, counts as already loaded, so the lookup runs
            // at most once per context. After an error the property stays null, so a later call
            // tries again.
            if (this.CashFlowHeaderList != null)
            {
                return true;
            }

            // Calls Find with a null condition and keeps whatever list it returns.
            BusinessEntityResult<List<BECashFlowHeader>> res = new BCCashFlowPattern().Find(null);
            if (res.Status == BusinessStatus.Error)
            {
                // Copies the inner call's error code and message onto this context, so the caller
                // sees the failure through this context's result as well as the false return.
                base.SetConstraintError(res.ErrorCode, res.ErrorMessage);
                return false;
            }

            this.CashFlowHeaderList = res.Target;
            return true;
        }
        public List<BECashFlowLayout> CashFlowLayoutList
        {
            get;
            private set;
        }
        public bool RetrieveLayoutList()
        {
            if (this.CashFlowLayoutList != null)
            {
                return true;
            }
            // Fetches and caches the layouts the same way as the headers: cached on success, left
            // null and reported as a constraint error on failure.
            BusinessEntityResult<List<BECashFlowLayout>> res = new BCCashFlowPattern().FindLayout(null);
            if (res.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(res.ErrorCode, res.ErrorMessage);
                return false;
            }

            this.CashFlowLayoutList = res.Target;
            return true;
        }

        public List<BECashFlowEdit> CashFlowEditList { get; private set; }
        public Boolean RetrieveEditList()
        {
            if (this.CashFlowEditList != null)
            {
                return true;
            }
            // Edits come through the internal factory call rather than a newly created
            // BCCashFlowPattern, but are cached and reported the same way.
            BusinessEntityResult<List<BECashFlowEdit>> res =
                BCFactory.Instance.CreateBCCashFlowPatternInternal()
                .FindEdit_Internal(null);
            if (res.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(res.ErrorCode, res.ErrorMessage);
                return false;
            }
            this.CashFlowEditList = res.Target;
            return true;
        }


        public string DataFilePath { get; private set; }
        public bool RetrieveDataFilePath()
        {
            // 取得済みの場合は処理を抜ける。
            if (!String.IsNullOrEmpty(this.DataFilePath))
            {
                return true;
            }

            // スクリプトファイルのフルパスの取得
            string filePath = PathCreator.CreateScriptFilePath("CashFlowLayout.InitialData.sql");

            // When path creation gives null or empty, DataFilePath stays unset and false is
            // returned. The constraint below then throws just as it does for a missing file.
            if (String.IsNullOrEmpty(filePath))
            {
                return false;
            }

            this.DataFilePath = filePath;

            return true;
        }

        #region ロック対象テーブル設定メソッド
        /// <summary>
        /// マスタロックの起動前に調べる同時制御チェックの対象種別。
        /// 品目か部門かそれ以外のいずれか。
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Other means neither the item check nor the department check applies, so both
            // CheckMasterLockCore overrides below are left empty.
            get { return MasterLockItemType.Other; }
        }

        /// <summary>
        /// 表示対象でチェック(品目有り)。
        /// 更に機能固有のチェックを行いたい場合にはオーバーロードする。
        /// </summary>
        /// <param name="entity"></param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity) { }

        /// <summary>
        /// 表示対象でチェック(部門有り)
        /// 更に機能固有のチェックを行いたい場合にはオーバーロードする。
        /// </summary>
        /// <param name="entity"></param>
        protected override void CheckMasterLockCore(IBuMasterLock entity) { }
        #endregion
    }

    /// <summary>
    /// キャッシュ・フローパターンの初期データファイルの確認を行います。
    /// </summary>
    internal sealed class ExceptionConstraintCfDataFileExist
        : IBusinessConstraint
    {
        //-------------------------------------------------
        #region コンストラクタ
        //-------------------------------------------------
        internal ExceptionConstraintCfDataFileExist()
        { }
        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// Contexts of any other type return without checking. For this context the check passes
        /// only when the path resolves and File.Exists finds it. Otherwise a TormetoBCException
        /// with a Warning entry type is thrown rather than a constraint error being recorded.
        /// </summary>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCCashFlowPatternMethodContext bcContext = methodContext as BCCashFlowPatternMethodContext;

            // 機能別 ＢＣメソッドコンテキストでない場合抜ける。
            if (bcContext == null)
                return;

            // 初期データファイルが存在するか確認する。
            if (bcContext.RetrieveDataFilePath() &&
                File.Exists(bcContext.DataFilePath))
            {
                return;
            }
            // 存在しない。
            throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage,
                EventLogEntryType.Warning);
        }

        #endregion

    }
}
