/*
 * Applies a batch of MoneyLook card changes to their stored card settings. The constructor takes
 * the card list as Targets. ValidateConstraints checks that the collection is non-null and meets
 * spec, then adds the lock constraint. Execute batch-modifies the settings of cards in Regist
 * state and copies each updated setting back to its card by account id. It then batch-erases the
 * settings of cards in UnRegist state, removes those cards from the list and releases the locks. A
 * failure in either batch call records the error and returns before Unlock is reached.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookのカードを一括調整するメソッドの内部処理を行うビジネス処理クラスです。
    /// </summary>
    internal class BPMLCardBatchAdjustMethodContext : BPMLCardCollectionMethodContextBase<BusinessEntityResult<List<BEMLCard>>>
    {
        #region -- コンストラクタ --
        /// <summary>
        /// MoneyLookのカードの一括調整するメソッドの内部処理を行うビジネス処理クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BPMLCardBatchAdjustMethodContext() : base()
        {

        }

        /// <summary>
        /// メソッドコードとMoneyLookのカードを指定してMoneyLookのカードの一括調整するメソッドの内部処理を
        /// 行うビジネス処理クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLCardList">MoneyLookのカードリストのコレクション</param>
        public BPMLCardBatchAdjustMethodContext(string methodCode, List<BEMLCard> beMLCardList)
            : base(methodCode)
        {
            // Execute reads and later removes entries from this list, so the returned card list
            // can be shorter than the one passed in.
            this.Targets = beMLCardList;
        }
        #endregion

        #region -- IPsMethodContext メンバ --
        /// <summary>
        /// データベースオブジェクトが接続されていること、及び排他エラーが存在しないことの検証を行います。
        /// 上記の違反があった場合、業務制約処理結果を返します。
        /// 例外が発生した場合、例外をスローします。
        /// </summary>
        /// <returns>業務制約処理結果</returns>
        public override BusinessEntityResult<List<BEMLCard>> ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();
            constraintList.Add(new ExceptionConstraintCollectionNotNull<BEMLCard>());
            constraintList.Add(new ExceptionConstraintCollectionSpec<BEMLCard>());
            // The lock constraint comes last in the list; Execute releases it with Unlock only at
            // the end of a successful run.
            constraintList.Add(new ConstraintBeginAllLocks());
           
            return this.CheckConstraints(constraintList);
        }

        /// <summary>
        /// MoneyLookのカードの一括調整処理を行います。
        /// 例外が発生した場合、業務処理結果に例外を設定して返します。
        /// 処理に失敗した場合、もしくは制約エラーが発生した場合業務処理結果に処理結果を設定して返します。
        /// </summary>
        /// <returns>業務処理結果</returns>
        public override BusinessEntityResult<List<BEMLCard>> Execute()
        {
            // カード設定エンティティコレクションの作成
            List<BEMLCardSetting> updateCardSettingList = this.Targets.Where(target => target.MatchState == ExternalMatchState.Regist).Select(target =>
            {
                // Cards in Regist state contribute their RegistTargetCardSetting; cards in any
                // other state are left out of the update.
                return target.RegistTargetCardSetting;
            }).ToList();

            // An empty list skips BatchModify entirely.
            if (updateCardSettingList.Count != 0)
            {
                // カード設定情報の一括更新
                BusinessEntityResult<List<BEMLCardSetting>> batchModifyBusinessResult = BCFactory.Instance.CreateBCMLCardSetting().BatchModify(updateCardSettingList);
                if (batchModifyBusinessResult.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(batchModifyBusinessResult);
                    return this.BusinessResult;
                }

                // 更新後のMoneyLookのカードにカード設定を格納
                batchModifyBusinessResult.Target.ForEach(updateEntity =>
                {
                    // Updated settings are matched back to cards by MLAccountId, the first
                    // matching card is used, and a returned setting with no matching card is
                    // ignored.
                    BEMLCard mlCardEntity = this.Targets.FirstOrDefault(target => target.MLAccountId == updateEntity.MLAccountId);
                    if (mlCardEntity != null)
                    {
                        mlCardEntity.UpdateCardSetting(updateEntity);
                    }
                });
            }

            // カード設定エンティティコレクションの作成
            List<BEMLCardSetting> eraseList = this.Targets.Where(target => target.MatchState == ExternalMatchState.UnRegist).Select(target =>
            {
                return target.EraseTargetCardSetting;
            }).ToList();

            if (eraseList.Count != 0)
            {
                // カード設定情報を一括削除する
                BusinessResult eraseBusinessResult = BCFactory.Instance.CreateBCMLCardSetting().BatchErase(eraseList);
                // On an erase failure this returns early; the modifications made by the previous
                // step are not undone here.
                if (eraseBusinessResult.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(eraseBusinessResult);
                    return this.BusinessResult;
                }

                // Drops every card whose account id appears in eraseList: five cards with two in
                // UnRegist state leave three in the result.
                this.Targets.RemoveAll(target => eraseList.Exists(eraseEntity => eraseEntity.MLAccountId == target.MLAccountId));
            }

            // 引数と戻り値のリストの要素数が変わるので引数にセットする。
            this.BusinessResult.Target = this.Targets;
            // Only reached when neither batch call failed.
            this.Unlock();
            return this.BusinessResult;
        }
        #endregion
    }
}
