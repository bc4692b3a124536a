/*
 * Carries the per-call state for the daily occurrence entity, which the business-component
 * framework uses for loading and locking. Retrieve builds a key-only condition, runs the
 * data-access select and sets the first match as Source. Unlock deletes the exclusive record only
 * after a successful, non-repeated lock, so nested contexts do not release a lock held further
 * out. LockName comes from a field that ChangeLockName can replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

using System.Data;


namespace TORMETO.Acc.BusinessComponent
{
    internal class BCDateZanMethodContext : BCMethodContext, ICollectionMethodContext<BEDateZan>
    {
        /// <summary>
        /// Initial lock key; it stays in effect until ChangeLockName assigns a different one.
        /// </summary>
        private string m_LockName = "DateZan";

        //----------------------------------------------------------------------------------------------

        #region - 初期化 -

        public BCDateZanMethodContext()
            : base()
        {

        }
        public BCDateZanMethodContext(BusinessResult result)
            : base(result)
        {
        }



        #endregion

        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName
        {
            get { return "日次発生データ"; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return this.m_LockName; }
        }

        /// <summary>
        /// ロック名の変更
        /// </summary>
        /// <param name="lockName">ロック名</param>
        public void ChangeLockName(string lockName)
        {
            this.m_LockName = lockName;
        }

        /// <summary>
        /// プライマリーキーで取得
        /// ターゲットにソースを設定する
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DADateZan daDateZan     = DAFactory.Instance.CreateDADateZan();
            BEDateZanCondition con  = new BEDateZanCondition();
            // The condition carries only the primary key, so at most the rows with this Id come
            // back.
            con.Id = id;

            // The forUpdate flag goes unchanged to Select, so whether rows are held for update is
            // the caller's choice.
            List<BEDateZan> data = daDateZan.Select(con, forUpdate);

            // An empty result returns false and leaves Source untouched; with extra rows, all but
            // data[0] are ignored.
            if (0 < data.Count)
            {
                this.Source  = data[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// アンロック
        /// </summary>
        public override void Unlock()
        {
            // メソッドコンテキストにてロック、またはロック要求などのキャンセルがあったら
            if (this.LockResult == null || this.LockResult.Status == BusinessStatus.Error)
            {
                // ロックしない
                return;
            }

            // 対象のエンティティがロックされていない　又は　二重ロックだったら
            if (!this.LockResult.IsLocked || this.LockResult.IsRepeatedLock)
            {
                // アンロックしない
                return;
            }

            // 削除
            BEExclusiveRecord i_def = new BEExclusiveRecord();
            // The record to delete is keyed by the lock record's Id from LockResult, which may
            // differ from the entity id.
            i_def.Id = this.LockResult.LockedRecord.Id;

            // Both early returns above make this run only when the lock was newly taken by this
            // context and did not fail.
            BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(i_def);
        }

        #region - プロパティ -

        /// <summary>
        /// 対象エンティティリスト
        /// </summary>
        public List<BEDateZan> Targets { get; set; }

        #endregion



    }
}
