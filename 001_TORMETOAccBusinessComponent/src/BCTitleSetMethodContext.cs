/*
 * Supplies the title-set master's display name, lock name and single-record lookup to the context
 * that BCTitleSet builds for each operation. Retrieve reads a record by Id through DATitleSet and
 * passes forUpdate to the select. It stores the first match in Source, which BCTitleSet.Get copies
 * into its result's Target.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.TypeInterface;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC帳票タイトル情報のメソッドコンテキスト
    /// </summary>
    class BCTitleSetMethodContext : BCMasterMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCTitleSetMethodContext() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        public BCTitleSetMethodContext(BusinessResult result)  : base(result){}

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// マスター名
        /// </summary>
        public override string MasterName
        {
            // BCTitleSet passes this name to its error-message builders, so it appears in
            // not-exist, update and unique-name messages.
            get { return "帳票タイトルセット"; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return "TitleSet"; }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// BETitleSetを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            //帳票タイトル情報を取得
            DATitleSet da = DAFactory.Instance.CreateDATitleSet();
            BETitleSetCondition beTitleSetCondition = new BETitleSetCondition();
            beTitleSetCondition.Id = id;
            List<BETitleSet> beTitleSetList = da.Select(beTitleSetCondition, forUpdate);

            // An empty result returns false without touching Source. When several rows come back,
            // only the first is kept.
            if (0 < beTitleSetList.Count)
            {
                //BE帳票タイトル情報退避
                this.Source = beTitleSetList[0];
                return true;
            }
            return false;
        }

        #endregion メソッド
    }
}
