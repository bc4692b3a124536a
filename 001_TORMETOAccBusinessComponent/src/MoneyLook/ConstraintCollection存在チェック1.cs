/*
 * A batch constraint that requires the method context to implement
 * ISourceCollectionMethodContext<T>. It collects the Id of every target and asks the context to
 * load them all, optionally for update. When the load reports failure, it sets constraint error
 * 003 with a not-exist message built from the entity name.
 */
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.MoneyLook
{
    /// <summary>
    /// 一括処理の対象がすべて登録済みであることを確かめ、処理前のデータを読み込む制約です。
    /// </summary>
    /// <typeparam name="T">対象のエンティティ</typeparam>
    internal sealed class ConstraintCollection存在チェック1<T> : IBusinessConstraint
        where T : IEntityId
    {
        #region フィールド

        /// <summary>
        /// Passed straight to RetrieveCollection: true loads for update, false loads for reading.
        /// </summary>
        private readonly bool m_ForUpdate;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 更新用に読み込むかどうかを指定して作成します。
        /// </summary>
        /// <param name="forUpdate">更新用に読み込む場合は true</param>
        public ConstraintCollection存在チェック1(bool forUpdate)
        {
            m_ForUpdate = forUpdate;
        }

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 対象のIDをすべて読み込めなければ制約エラー "003" を設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // A context of the wrong type is treated as a programming error, so it throws instead
            // of setting a constraint error.
            var context = methodContext as ISourceCollectionMethodContext<T>;
            if (context == null)
            {
                throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。ISourceCollectionMethodContext を実装したクラスを設定してください。");
            }

            // The Ids are produced lazily by Select from Targets. A single false from
            // RetrieveCollection covers the whole batch, so the error does not say which target
            // was missing.
            if (!context.RetrieveCollection(context.Targets.Select(target => target.Id), m_ForUpdate))
            {
                // Only the code and message are set here; Check returns normally after that.
                methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.EntityName));
            }
        }

        #endregion
    }
}
