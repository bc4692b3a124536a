/*
 * Builds the MoneyLook card list by merging cards read through the external accessor with the
 * stored card settings. ValidateConstraints only requires a non-null accessor. Execute reads the
 * database collation type, fetches source cards, finds the stored settings for the condition, and
 * creates one BEMLCard per distinct account id found in either set, sorted by id. Each card pairs
 * the first source and the first setting that carry that id, either of which may be null, together
 * with the collation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカードを検索するメソッドの内部処理を行うビジネス処理クラスです。
    /// </summary>
    internal class BPMLCardFindMethodContext : BPMLCardMethodContextBase<BusinessEntityResult<List<BEMLCard>>>
    {
        #region -- コンストラクタ --
        /// <summary>
        /// 指定したメソッドコードから、MoneyLookカードを検索するメソッドの内部処理を行うビジネス処理クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BPMLCardFindMethodContext() : base()
        {

        }

        /// <summary>
        /// 指定したメソッドコードと接続情報協力者から、MoneyLookカードを検索するメソッドの内部処理を
        /// 行う業務処理クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="accessor">接続情報協力者</param>
        /// <param name="beCondition">対象の条件情報</param>
        public BPMLCardFindMethodContext(string methodCode, IExternalApiAccessor accessor, BEMLCardSettingCondition beCondition)
            : base(methodCode)
        {
            // The accessor is the only input FindCard receives for reading the external cards.
            this.m_Accessor = accessor;
            this.Condition = beCondition;
        }
        #endregion
        #region -- 変数定義 --
        /// <summary>
        /// 接続情報協力者
        /// </summary>
        private readonly IExternalApiAccessor m_Accessor;

        /// <summary>
        /// 照合順序区分
        /// </summary>
        private DatabaseCollationType m_DatabaseCollationType;
        #endregion
        #region -- プロパティ --
        /// <summary>
        /// 対象の条件情報を取得もしくは設定します。
        /// </summary>
        protected new BEMLCardSettingCondition Condition
        {
            get
            {
                return (BEMLCardSettingCondition)base.Condition;
            }

            set
            {
                base.Condition = value;
            }
        }
        #endregion

        #region -- IPsMethodContext メンバ --
        /// <summary>
        /// 接続情報協力者の接続情報が存在していることの検証を行います。
        /// 上記の違反があった場合、業務制約処理結果を返します。
        /// 例外が発生した場合、例外をスローします。
        /// </summary>
        /// <returns>業務制約処理結果</returns>
        public override BusinessEntityResult<List<BEMLCard>> ValidateConstraints()
        {
            // The accessor is the only precondition checked; a null Condition is not rejected
            // here.
            return base.CheckConstraint(new ExceptionConstraintNullパラメータ接続情報(this.m_Accessor));
        }

        /// <summary>
        /// MoneyLookのカードの検索処理を行います。
        /// 例外が発生した場合、業務処理結果に例外を設定して返します。
        /// 処理に失敗した場合、もしくは制約エラーが発生した場合業務処理結果に処理結果を設定して返します。
        /// </summary>
        /// <returns>業務処理結果</returns>
        public override BusinessEntityResult<List<BEMLCard>> Execute()
        {
            // 照合順序区分を取得する
            BusinessResult getBusinessResult = this.GetDatabaseCollationType();
            // GetDatabaseCollationType returns this context's own result, so this tests the
            // context's status rather than the collation query itself.
            if (getBusinessResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(getBusinessResult);
                return this.BusinessResult;
            }

            // MoneyLookのカードを取得する
            BusinessEntityResult<List<BEMLCardSource>> cardSourceResult = BCFactory.Instance.CreateBCMLSource().FindCard(this.m_Accessor);
            if (cardSourceResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(cardSourceResult);
                return this.BusinessResult;
            }

            // カード設定情報を一括取得する
            BusinessEntityResult<List<BEMLCardSetting>> cardSettingResult = BCFactory.Instance.CreateBCMLCardSetting().Find(this.Condition);
            if (cardSettingResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(cardSettingResult);
                return this.BusinessResult;
            }

            // MoneyLookカードの作成と格納
            this.BusinessResult.Target = this.CreateMLCardList(cardSourceResult.Target, cardSettingResult.Target).ToList();

            return this.BusinessResult;
        }

        /// <summary>
        /// 照合順序区分を取得する。
        /// </summary>
        /// <returns>業務処理結果</returns>
        private BusinessResult GetDatabaseCollationType()
        {
            // Only a Completed result stores the collation; any other status leaves the field at
            // its default value and is not reported as an error.
            var getCollation = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty);
            if (getCollation.Status == BusinessStatus.Completed)
            {
                this.m_DatabaseCollationType = getCollation.BusinessValue;
            }
            return this.BusinessResult;
        }

        /// <summary>
        /// MoneyLookのカードエンティティの作成
        /// </summary>
        /// <param name="mlCardSourceCollection">MoneyLookのカードエンティティ</param>
        /// <param name="mlCardSettingCollection">MoneyLookのカード設定エンティティ</param>
        /// <returns>MoneyLookのカードエンティティリスト</returns>
        private IEnumerable<BEMLCard> CreateMLCardList(IEnumerable<BEMLCardSource> mlCardSourceCollection, IEnumerable<BEMLCardSetting> mlCardSettingCollection)
        {
            // Deferred: nothing is built until the sequence is enumerated, and each id scans both
            // collections again, so the cost grows with ids times collection sizes.
            return this.SelectMLAccountId(mlCardSourceCollection, mlCardSettingCollection).Select(mlAccountId =>
            {
                return this.CreateMLCard(mlAccountId, mlCardSourceCollection, mlCardSettingCollection);
            });
        }

        /// <summary>
        /// MoneyLookのアカウントIDのコレクションの作成
        /// </summary>
        /// <param name="mlCardSourceCollection">MoneyLookのカードエンティティ</param>
        /// <param name="mlCardSettingCollection">MoneyLookのカード設定エンティティ</param>
        /// <returns>MoneyLookのアカウントID</returns>
        private IEnumerable<MLAccountId> SelectMLAccountId(IEnumerable<BEMLCardSource> mlCardSourceCollection, IEnumerable<BEMLCardSetting> mlCardSettingCollection)
        {
            // Union drops duplicate ids, so an account present in both sources yields one card,
            // and OrderBy sorts with MLAccountId's default comparer: source ids {A, B} and setting
            // ids {B, C} give A, B, C.
            return mlCardSourceCollection.Select(mlCardSource => mlCardSource.MLAccountId)
                .Union(mlCardSettingCollection.Select(mlCardSetting => mlCardSetting.MLAccountId)).OrderBy(id => id);
        }

        /// <summary>
        /// MoneyLookのエンティティを作成
        /// </summary>
        /// <param name="mlAccountId">アカウントID</param>
        /// <param name="mlCardSourceCollection">MoneyLookのカードエンティティ</param>
        /// <param name="mlCardSettingCollection">MoneyLookのカード設定エンティティ</param>
        /// <returns>MoneyLookのエンティティ</returns>
        private BEMLCard CreateMLCard(MLAccountId mlAccountId, IEnumerable<BEMLCardSource> mlCardSourceCollection, IEnumerable<BEMLCardSetting> mlCardSettingCollection)
        {
            // Either side may be null when the id exists only in the other collection; for C above
            // the card gets a null source and its setting.
            return new BEMLCard(mlCardSourceCollection.FirstOrDefault(mlCardSource => mlCardSource.MLAccountId == mlAccountId),
                mlCardSettingCollection.FirstOrDefault(mlCardSetting => mlCardSetting.MLAccountId == mlAccountId), this.m_DatabaseCollationType);
        }
        #endregion
    }
}
