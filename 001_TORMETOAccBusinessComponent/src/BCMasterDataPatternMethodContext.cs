using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// データパターン（勘定科目属性のパターン）ごとのマスタを操作するメソッドコンテキストの基底クラスです。
    /// </summary>
    internal abstract class BCMasterDataPatternMethodContext : BCMasterLockMasterMethodContextBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected BCMasterDataPatternMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        protected BCMasterDataPatternMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 確認済みのデータパターン（0 は未確認）
        /// </summary>
        public int DataPattern { get; protected set; }

        /// <summary>
        /// データパターンの勘定科目リスト
        /// </summary>
        public List<BEKmk> KmkList { get; protected set; }

        #endregion

        #region メソッド

        /// <summary>
        /// データパターンの勘定科目を取得し、KmkList にセットします。
        /// </summary>
        /// <param name="pattern">データパターン</param>
        /// <returns>取得できれば true</returns>
        public abstract bool RetrieveKmk(int pattern);

        /// <summary>
        /// データパターンがマスタにあることを確かめ、DataPattern にセットします。
        /// </summary>
        /// <param name="dataPattern">データパターン</param>
        /// <returns>あれば true</returns>
        public abstract bool RetrieveDataPattern(int dataPattern);

        #endregion
    }
}
