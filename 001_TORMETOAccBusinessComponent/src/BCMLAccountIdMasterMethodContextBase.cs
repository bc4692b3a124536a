/*
 * Abstract base for master-maintenance method contexts whose target carries an ML account ID,
 * typed by the business result T it returns. Subclasses supply ValidateConstraints, Execute and
 * GetDuplicateMLAccountCount. The nested constraint uses GetDuplicateMLAccountCount to reject
 * duplicates, and writes its outcome into the context instead of throwing. The BusinessResult
 * property narrows the inherited result to T.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;

    internal abstract class BCMLAccountIdMasterMethodContextBase<T> : BCMasterLockMasterMethodContextBase
        where T : BusinessResult, new()
    {
        /// <summary>
        /// 業務制約チェック処理
        /// </summary>
        /// <returns>業務制約チェック終了時の処理結果</returns>
        public abstract T ValidateConstraints();

        /// <summary>
        /// 処理の実行
        /// </summary>
        /// <returns>処理の正常終了あるいは異常終了の判定結果</returns>
        public abstract T Execute();

        /// <summary>
        /// 重複しているML口座IDを持っている件数を取得する。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        /// <returns>重複しているML口座IDを持っている件数</returns>
        public abstract BusinessIntResult GetDuplicateMLAccountCount(IMLAccountId entity);

        /// <summary>
        /// 操作結果情報 を取得
        /// </summary>
        protected T BusinessResult
        {
            get
            {
                // The cast works after the methodCode constructor, which hands the base a new T; a
                // base result of another type would make this throw InvalidCastException.
                return (T)(base.BusinessResult);
            }
        }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMLAccountIdMasterMethodContextBase()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">マスター保守処理のメソッドコード</param>
        public BCMLAccountIdMasterMethodContextBase(string methodCode)
            : base(new T())
        {
            this.MethodCode = methodCode;
        }

        #endregion

        /// <summary>
        /// ML口座IDに対する重複チェック制約
        /// </summary>
        protected sealed class Constraint重複ID2_MoneyLook口座ID : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            /// <summary>
            /// ML口座ID の重複チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // methodContextのキャスト
                var McaBusinessAnalysisLayoutMethodContext = methodContext as BCMLAccountIdMasterMethodContextBase<T>;
                // The as-cast names the same T, so a context built with a different result type
                // also fails here and throws.
                if (McaBusinessAnalysisLayoutMethodContext == null)
                {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMLAccountIdMasterMethodContextBase を設定してください。");
                }

                IMLAccountId target = McaBusinessAnalysisLayoutMethodContext.Target as IMLAccountId;
                if (target == null)
                {
                    throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。IMLAccountId を実装したクラスを設定してください。");
                }
                var result = McaBusinessAnalysisLayoutMethodContext.GetDuplicateMLAccountCount(target);
                // A failed count is passed on via SetAccConstraintError and ends the check, so a
                // lookup error is never read as zero duplicates.
                if (result.Status == BusinessStatus.Error)
                {
                    // 取得に失敗した場合は取得でエラーが発生したことを設定する
                    McaBusinessAnalysisLayoutMethodContext.SetAccConstraintError(result);
                    return;
                }

                // Any positive count, for example 1, records constraint error "010" with a
                // unique-ID message built from MasterName; a count of 0 leaves the context
                // untouched.
                if (result.BusinessValue > 0)
                {
                    McaBusinessAnalysisLayoutMethodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(McaBusinessAnalysisLayoutMethodContext.MasterName));
                }
            }

            #endregion
        }
    }
}
