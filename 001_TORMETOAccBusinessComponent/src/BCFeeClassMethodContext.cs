/*
 * Supplies the fee-class details to the shared master method context: the display name, the code
 * used in the exclusive-lock table, and how one record is loaded by id.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// （会計BC）手数料区分メソッド実行時条件クラスです。
    /// </summary>
    /// 
    internal class BCFeeClassMethodContext : BCMasterMethodContext
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCFeeClassMethodContext() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">検索結果対象</param>
        public BCFeeClassMethodContext(BusinessResult result) : base(result) { }
        #endregion

        #region このクラスの外部に公開しているプロパティです。
        /// <summary>マスタ名</summary>
        public override string MasterName
        {
            get { return "手数料区分"; }
        }

        /// <summary>排他テーブル上のマスタ種別コード</summary>
        public override string LockName
        {
            get { return "FeeClass"; }
        }

        /// <summary>
        /// マスタデータを取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用フラグ</param>
        /// 
        /// <returns>取得成否</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {

            // Selects by Id and passes forUpdate through to the data access. The first row becomes
            // Source; an empty result returns false and leaves Source as it was.
            DAFeeClass DAFeeClass = DAFactory.Instance.CreateDAFeeClass();
            BEFeeClassCondition condition = new BEFeeClassCondition();
            condition.Id = id;

            List<BEFeeClass> result = DAFeeClass.Select(condition, forUpdate);

            if (result.Count > 0)
            {
                this.Source = result[0];
                return true;
            }
            return false;
        }

        #endregion
    }
}
