/*
 * Method context for tax class operations. It supplies the entity and lock names to the base
 * context, loads one tax class by Id into Source for the Id and lock constraints, and carries the
 * entity list used in batch creation. RetrieveCurrentDataArea looks up the data area the caller is
 * logged on to and keeps it in CurrentDataArea, which ConstraintOtherUserLogOn and
 * Initialize_Internal in BCTaxClass read afterwards.
 */
#region Housen
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
#endregion

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Implements ICollectionMethodContext&lt;BETaxClass&gt;, exposing Targets for the batch
    /// creation checks in BCTaxClass.
    /// </summary>
    internal class BCTaxClassMethodContext : BCMasterMethodContext,
        ICollectionMethodContext<BETaxClass>

    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public BCTaxClassMethodContext() { }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="result">業務結果</param>
        public BCTaxClassMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// エンティティの名称を取得します
        /// </summary>
        public override string EntityName
        {
            get { return "税区分"; }
        }

        /// <summary>
        /// マスタ名称を返します。
        /// </summary>
        public override string MasterName
        {
            get { return "税区分"; }
        }

        /// <summary>
        /// ロック名。
        /// </summary>
        public override string LockName
        {
            // Lock key for this entity, separate from the display names returned by EntityName and
            // MasterName.
            get { return "TaxClass"; }
        }

        /// <summary>
        /// 現在の領域を取得します
        /// </summary>
        public BECommonDataArea CurrentDataArea { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 1エンティティ取得する標準メソッドです。
        /// </summary>
        /// <param name="id">取得対象のエンティティのID</param>
        /// <param name="forUpdate">参照排他有無(True:参照排他有り)</param>
        /// <returns>検索結果(true=該当データ有り,false=該当データ無し)</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Selects by Id and passes the forUpdate flag to the DA. Only the first row is stored
            // in Source; when no row matches, false is returned and Source is left unchanged.
            DATaxClass da = DAFactory.Instance.CreateDATaxClass();
            BETaxClassCondition condition = new BETaxClassCondition();
            condition.Id = id;
            List<BETaxClass> records = da.Select(condition, forUpdate);
            if (0 < records.Count)
            {
                this.Source = records[0];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 参照排他無しで、ヘルパーを読込む
        /// </summary>
        public bool RetrieveHelper()
        {
            // Delegates to the base overload without locking.
            return this.RetrieveHelper(false);
        }

        /// <summary>
        /// 現在ログインしているDBの領域データを取得します
        /// (取得できるのは、現在の領域一件(存在しない場合はnull)です)
        /// </summary>
        public bool RetrieveCurrentDataArea()
        {
            //ログオン中の領域名を取得
            BPContext context = CallContextAccessor.GetBPContext();
            // Returns false without a lookup when the call context has no logon area name;
            // CurrentDataArea then keeps its earlier value, which is null for a new context.
            if (string.IsNullOrEmpty(context.LogOnDataArea))
            {
                return false;
            }

            BECommonDataAreaCondition condition = new BECommonDataAreaCondition();
            condition.Name = context.LogOnDataArea;

            BusinessEntityResult<List<BECommonDataArea>> result =
                BCCommonFactory.Instance.CreateBCCommonDataArea().Find(condition);

            // A failed Find, an empty list or a null first entry all count as not found; when
            // several areas match, only the first is used.
            if (result.Status == BusinessStatus.Error ||
                result.Target.Count == 0 ||
                result.Target[0] == null)
            {
                return false;
            }

            // This is the only place CurrentDataArea is assigned, since its setter is private.
            this.CurrentDataArea = result.Target[0];
            return true;
        }

        /// <summary>
        /// 処理対象税区分リスト
        /// </summary>
        public List<BETaxClass> Targets { get; set; }
        #endregion
    }

}
