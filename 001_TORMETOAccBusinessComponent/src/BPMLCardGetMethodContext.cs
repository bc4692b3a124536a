/*
 * Loads one MoneyLook card's stored setting into a given card, optionally for update.
 * ValidateConstraints requires a non-null card that meets spec, and adds a write-lock constraint
 * when forUpdate is set. Execute fetches the setting by Id and SystemId when the card has a
 * nonzero Id. Otherwise it searches settings by SystemId and applies the first match, if any. The
 * card is returned with the context's ExclusiveRecord attached.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカードを取得するメソッドの内部処理を行うビジネス処理クラスです。
    /// </summary>
    internal class BPMLCardGetMethodContext : BPMLCardMethodContextBase<BusinessEntityWithLockResult<BEMLCard>>
    {
        #region -- コンストラクタ --
        /// <summary>
        /// 指定したメソッドコードから、MoneyLookカードを取得するメソッドの内部処理を行うビジネス処理クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BPMLCardGetMethodContext() : base()
        {

        }

        /// <summary>
        /// 指定したメソッドコードとエンティティを基に、MoneyLookカードを取得するメソッドの内部処理を
        /// 行う業務処理クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLCard">MoneyLookカード</param>
        /// <param name="forUpdate">更新用レコードとして取得するかどうか</param>
        public BPMLCardGetMethodContext(string methodCode, BEMLCard beMLCard, bool forUpdate)
            : base(methodCode)
        {
            this.Target = beMLCard;
            this.m_ForUpdate = forUpdate;
        }
        #endregion
        #region -- 変数定義 --
        /// <summary>
        /// Set once in the constructor; it decides both whether the write lock is requested and the
        /// third argument passed to Get.
        /// </summary>
        private bool m_ForUpdate;
        #endregion
        #region -- プロパティ --
        /// <summary>
        /// 対象のエンティティを取得もしくは設定します。
        /// </summary>
        protected new BEMLCard Target
        {
            // A plain cast, so a non-BEMLCard target stored in the base property makes this getter
            // throw InvalidCastException.
            get { return (BEMLCard)base.Target; }
            set { base.Target = value; }
        }
        #endregion 

        #region -- IPsMethodContext メンバ --
        /// <summary>
        /// データベースオブジェクトが接続されていること、及び排他エラーが存在しないことの検証を行います。
        /// 上記の違反があった場合、業務制約処理結果を返します。
        /// 例外が発生した場合、例外をスローします。
        /// </summary>
        /// <returns>業務制約処理結果</returns>
        public override BusinessEntityWithLockResult<BEMLCard> ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();
            constraintList.Add(new ExceptionConstraintNotNull());
            constraintList.Add(new ExceptionConstraintSpec());
            if (this.m_ForUpdate)
	        {
                // The write lock is only requested when the card is read for update.
                constraintList.Add(new Constraint書き込みロック1MoneyLook口座());
	        }

            return this.CheckConstraints(constraintList);
        }

        /// <summary>
        /// MoneyLookのカードの登録済みの取得処理を行います。
        /// 例外が発生した場合、業務処理結果に例外を設定して返します。
        /// 処理に失敗した場合、もしくは制約エラーが発生した場合業務処理結果に処理結果を設定して返します。
        /// </summary>
        /// <returns>業務処理結果</returns>
        public override BusinessEntityWithLockResult<BEMLCard> Execute()
        {
            // 登録済みの場合
            if (this.Target.Id != 0)
            {
                // Looks up by both the setting Id and the account's SystemId and passes
                // m_ForUpdate through.
                BusinessEntityWithLockResult<BEMLCardSetting> getBeMLCardSetting = BCFactory.Instance.CreateBCMLCardSetting()
                    .Get(this.Target.Id, this.Target.MLAccountId.SystemId, this.m_ForUpdate);
                if (getBeMLCardSetting.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(getBeMLCardSetting);
                    return this.BusinessResult;
                }

                this.Target.UpdateCardSetting(getBeMLCardSetting.Target);
            }
            else
            {
                // カード設定から登録済みデータがあるかチェック
                BEMLCardSettingCondition beCondition = new BEMLCardSettingCondition() { SystemId = this.Target.MLAccountId.SystemId };
                // Searches by SystemId alone, because there is no Id to look up.
                BusinessEntityResult<List<BEMLCardSetting>> findBusinessResult = BCFactory.Instance.CreateBCMLCardSetting().Find(beCondition);
                if (findBusinessResult.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(findBusinessResult);
                    return this.BusinessResult;
                }

                List<BEMLCardSetting> beCardSettingList = findBusinessResult.Target;
                // No match leaves the card as passed in; with several matches only the first is
                // applied.
                if (beCardSettingList.Count > 0)
                {
                    // 登録済みデータがある場合
                    this.Target.UpdateCardSetting(beCardSettingList[0]);
                }
            }

            this.BusinessResult.Target = this.Target;
            // The context's ExclusiveRecord is copied onto the result so the caller receives it
            // with the card.
            this.BusinessResult.ExclusiveRecord = this.ExclusiveRecord;

            return this.BusinessResult;
        }
        #endregion
    }
}
