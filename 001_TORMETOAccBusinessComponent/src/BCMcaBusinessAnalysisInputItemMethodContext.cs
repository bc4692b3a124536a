/*
 * Carries the caller's input item list in Targets and the database rows in SourceDict, keyed by
 * Id, for Modify, Get and their constraints. Retrieve loads the rows once and returns true on
 * every later call without another query. An empty read returns false and leaves SourceDict null,
 * so the next call queries again and constraints that depend on it skip their checks.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表入力項目を処理するメソッド コンテキスト
    /// </summary>
    internal class BCMcaBusinessAnalysisInputItemMethodContext :
        BCMasterMethodContext, ICollectionMethodContext<BEMcaBusinessAnalysisInputItem>
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMcaBusinessAnalysisInputItemMethodContext()
        {
        }

        /// <summary>
        /// 実行結果を指定するコンストラクタです
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCMcaBusinessAnalysisInputItemMethodContext(BusinessResult result) : base(result)
        {
        }
        #endregion
        #region マスタ名
        /// <summary>
        /// マスタ名を取得します
        /// </summary>
        public override string MasterName
        {
            get { return "経営分析表入力項目"; }
        }
        #endregion
        #region Lock名
        /// <summary>
        /// システム名を取得します
        /// </summary>
        public override string LockName
        {
            // The same string is passed to the exclusive-record lock check in the component, so
            // the two names must stay equal.
            get { return "McaBusinessAnalysisInputItem"; }
        }
        #endregion
        #region 経営分析表入力項目リストプロパティ
        /// <summary>
        /// DB 読み込み結果を DICTIONARY に格納したものです。
        /// </summary>
        public Dictionary<int, BEMcaBusinessAnalysisInputItem> SourceDict
        {
            get;
            set;
        }
        #endregion
        #region Targetプロパティ
        /// <summary>
        /// 経営分析表入力項目
        /// </summary>
        public List<BEMcaBusinessAnalysisInputItem> Targets
        {
            get;
            set;
        }
        #endregion
        #region データベースから経営分析表入力項目リストを取得します
        /// <summary>
        /// データベースから経営分析表入力項目リストを取得します
        /// </summary>
        /// <param name="forUpdate">更新の準備のためにデータを取得するかどうかのフラグ</param>
        /// <returns>処理結果。取得出来たか</returns>
        public bool Retrieve(bool forUpdate)
        {
            // 取得済みの場合は処理しない
            if (SourceDict != null) return true;

            // forUpdate goes straight to Select. The constraints in this document all call
            // Retrieve with false.
            var list = DAFactory.Instance.CreateDAMcaBusinessAnalysisInputItem().Select(forUpdate);

            // ToDictionary on the next line throws if two rows share an Id.
            if (list.Any())
            {
                // DB 読み込み結果を DICTIONARY に格納する。
                SourceDict = list.ToDictionary(item => item.Id);

                return true;
            }
            // Returning false leaves SourceDict null.
            return false;
        }
        #endregion
    }
}
