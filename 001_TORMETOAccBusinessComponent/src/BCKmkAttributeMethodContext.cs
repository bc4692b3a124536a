/*
 * Method context for account item attributes, carrying the master and lock names, the loaded
 * source entity, company info and the current data area. Retrieve loads one attribute by link
 * number under the company's default pattern into Source. RetrieveComp loads company info once and
 * keeps it in Comp. RetrieveCurrentDataArea finds the data area whose name matches the database
 * name in the current BP context. Failures in company loading are recorded as constraint errors,
 * while the other lookups simply return false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Authorization;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Master.KmkAttribute;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>科目属性のメソッドコンテキスト</summary>
    internal class BCKmkAttributeMethodContext : BCMasterMethodContext
    {

        #region コンストラクタ
        /// <summary>
        /// 新規インスタンスを生成し、このプロパティのすべての初期値を設定します。
        /// </summary>
        public BCKmkAttributeMethodContext()
        {
        }

        /// <summary>
        /// 新規インスタンスを生成し、指定した<see cref="BusinessResult"/>を、
        /// 自身が保持する<see cref="BusinessResult"/>とします。
        /// </summary>
        public BCKmkAttributeMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// マスター名を返します。
        /// </summary>
        public override string MasterName
        {
            get { return "勘定科目属性"; }
        }

        /// <summary>
        /// ロック名を返します。
        /// </summary>
        public override string LockName
        {
            get { return "KmkAttribute"; }
        }

        /// <summary>現在表示している領域がロックされているかどうかを表す値</summary>
        public bool IsCurrentDataAreaLocked
        {
            get;
            set;
        }
        #endregion

        #region メソッド
        #region 勘定科目属性エンティティ取得
        /// <summary>
        /// DA層を呼び出して、パラメータで指定された形式の勘定科目属性を取得し、
        /// 自身のIBusinessEntityBase型へ保持する。
        /// </summary>
        /// <param name="linkNumber">リンク番号</param>
        /// <param name="forUpdate">更新のために存在確認する可能性がある場合はtrue</param>
        /// <returns>正常終了の場合はtrue、異常終了の場合はfalse</returns>
        public override bool Retrieve(int linkNumber, bool forUpdate)
        {
            // Company info here comes from BCComp.Get(false), not the cache, and is not stored in
            // Comp. forUpdate is passed through to the DA Select.
            DAKmkAttribute da = DAFactory.Instance.CreateDAKmkAttribute();

            BEKmkAttributeCondition cond = new BEKmkAttributeCondition();
            cond.LinkNumber = linkNumber;

            BusinessEntityResult<BEComp> comp = BCFactory.Instance.CreateBCComp().Get(false);
            if (comp.Status == BusinessStatus.Error)
            {
                SetConstraintError(comp.ErrorCode.Substring(8), comp.ErrorMessage);
                BusinessResult.InnerResult = comp;
                return false;
            }
            cond.Pattern = comp.Target.DefaultKmkAttributePattern;

            var atts = da.Select(cond, forUpdate);
            if (0 < atts.Count)
            {
                this.Source = atts[0];
                return true;
            }
            else
            {
                // No match returns false without recording a constraint error, leaving Source
                // unchanged.
                return false;
            }
        }
        #endregion
        #endregion

        #region プロパティ
        /// <summary>会社基本のエンティティを返します</summary>
        public BEComp Comp { get; protected set; }

        /// <summary>会社基本情報エンティティを取得し、プロパティに格納します</summary>
        /// <returns>処理が正常終了した場合にはtrue、エラーが発生した場合はfalse</returns>
        public bool RetrieveComp()
        {
            // Once loaded, Comp is reused, so repeated calls make no further lookups.
            if (this.Comp != null)
            {
                return true;
            }
            BusinessEntityResult<BEComp> res = BCFactory.Instance.CreateBCComp().GetCache();
            if (res.Status == BusinessStatus.Error)
            {
                // Three characters from index 8 of the company error code become this context's
                // error code, and the company result is attached as InnerResult.
                SetConstraintError(res.ErrorCode.Substring(8, 3), res.ErrorMessage);
                this.BusinessResult.InnerResult = res;
                return false;
            }
            this.Comp = res.Target;
            return true;
        }

        /// <summary>現在表示している領域の領域の情報を返します</summary>
        public BECommonDataArea CurrentDataArea
        {
            get;
            private set;
        }

        /// <summary>現在表示している領域情報取得</summary>
        /// <returns>処理が正常終了した場合にはtrue、エラーが発生した場合はfalse</returns>
        public bool RetrieveCurrentDataArea()
        {
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Without a database name in the BP context there is nothing to look up, so the method
            // returns false and records no error.
            if (String.IsNullOrEmpty(bpContext.DatabaseName))
            {
                return false;
            }
            BusinessEntityResult<List<BECommonDataArea>> areaRes = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCCommonDataArea().Find(new BECommonDataAreaCondition()
            {
                Name = bpContext.DatabaseName
            });
            if (areaRes.Status == BusinessStatus.Error)
            {
                return false;
            }

            // Indexing [0] requires a non-empty result; an empty list returns false.
            if (areaRes.Target.Count == 0 || areaRes.Target[0] == null)
            {
                return false;
            }

            this.CurrentDataArea = areaRes.Target[0];
            return true;
        }
        #endregion
    }
}
