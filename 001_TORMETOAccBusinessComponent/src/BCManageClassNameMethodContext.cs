/*
 * Adapts the BCMasterMethodContext base to the 管理仕訳名称 master by supplying its display name, its
 * key in the exclusive table, and a lookup by Id. Retrieve fills Source, which
 * BCManageClassName.Get then returns.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// （会計BC）管理仕訳名称メソッド実行時条件クラスです。
    /// </summary>
    internal class BCManageClassNameMethodContext : BCMasterMethodContext
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCManageClassNameMethodContext() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        public BCManageClassNameMethodContext(BusinessResult result) : base(result) { }
        #endregion

        #region プロパティ
        /// <summary>マスタ名</summary>
        public override string MasterName
        {
            // Reuses BCManageClassName.Info, so messages built from MasterName match those that
            // the business component builds.
            get { return BCManageClassName.Info; }
        }

        /// <summary>排他テーブル上のマスタ種別コード</summary>
        public override string LockName
        {
            // Fixed key that identifies this master's rows in the exclusive table.
            get { return "ManageClassName"; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// マスタデータを取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用フラグ</param>
        /// <returns>取得成否</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The search condition sets only Id, and forUpdate is passed straight through to
            // Select.
            List<BEManageClassName> result = DAFactory.Instance.CreateDAManageClassName().Select(new BEManageClassNameCondition { Id = id }, forUpdate);
            if (result.Count > 0)
            {
                // Only the first row is kept; on an empty list Source is left unchanged and false
                // is returned.
                this.Source = result[0];
                return true;
            }
            return false;
        }
        #endregion
    }
}
