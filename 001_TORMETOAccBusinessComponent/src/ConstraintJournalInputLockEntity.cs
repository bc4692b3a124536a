/*
 * Applies the lock check of ConstraintInputLockEntity to journal vouchers. The overridden
 * CheckCore first makes sure company info, the common Bu and Kmk data are on
 * BCJournalMethodContextJournalBase. It loads them itself or, when m_IsRetrieveMaster is false,
 * requires that they were loaded earlier. It then walks the voucher's JournalDataList and stops at
 * the first row whose Kmk or Bu lock state is not None after CheckMasterLock, passing that row to
 * SetError. Missing master data records error 011 with its own message and fails the check, which
 * the base Check treats like a lock.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// =====================================================================
    /// <summary>
    /// 伝票用 科目/部門 の制約
    /// </summary>
    /// 
    /// <remarks>
    /// 仕訳伝票で使用される
    /// 科目/部門ロック用の制約処理クラス
    /// </remarks>
    /// =====================================================================
    internal class ConstraintJournalInputLockEntity : ConstraintInputLockEntity
    {

        #region メンバ変数


        /// <summary>マスタ情報を取得するかどうか</summary>
        private bool m_IsRetrieveMaster = true;

        #endregion

        #region メソッド

        #region コンストラクタ

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// コンストラクタ
        /// </remarks>
        /// 
        /// <param name="checkType">チェック種別</param>
        /// =====================================================================
        public ConstraintJournalInputLockEntity(ConstraintCheckType checkType)
            : base(checkType)
        {

        }

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// コンストラクタ
        /// </remarks>
        /// 
        /// <param name="checkType">チェック種別</param>
        /// <param name="messageType">メッセージ種別</param>
        /// =====================================================================
        public ConstraintJournalInputLockEntity(ConstraintCheckType checkType, ConstraintInputLockEntity.MessageType messageType)
            :base(checkType,messageType)
        {

        }


        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// コンストラクタ
        /// </remarks>
        /// 
        /// <param name="checkType">チェック種別</param>
        /// <param name="messageType">メッセージ種別</param>
        /// <param name="isRetrieveMaster">マスタ情報を取得するかどうか</param>
        /// =====================================================================
        public ConstraintJournalInputLockEntity(ConstraintCheckType checkType, ConstraintInputLockEntity.MessageType messageType, bool isRetrieveMaster)
            :base(checkType,messageType)
        {
            // Only this constructor can turn loading off; the other two keep the field at true.
            m_IsRetrieveMaster = isRetrieveMaster;
        }

        #endregion

        #region ロックチェック

        /// =====================================================================
        /// <summary>
        /// ロックエラーのチェック処理オーバーライド
        /// </summary>
        /// 
        /// <remarks>
        /// ロックエラーのチェック処理オーバーライド
        /// </remarks>
        /// 
        /// <param name="entity">ロック状態を確認したエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>判定結果 true成功、false失敗</returns>
        /// =====================================================================
        protected override bool CheckCore(object entity, BCMethodContext methodContext)
        {
            // This override is written for a BCJournalMethodContextJournalBase context and a
            // BEJournal entity, and both casts feed the steps below directly.
            BCJournalMethodContextJournalBase contextJournalBase = methodContext as BCJournalMethodContextJournalBase;

            BEJournal target = entity as BEJournal;

            if (m_IsRetrieveMaster)
            {
                //会社基本情報取得
                if (contextJournalBase.XComp == null)
                {
                    // XComp and CommonBu are loaded only when absent, so data already on the
                    // context is reused. RetrieveKmk, by contrast, runs on every call and takes
                    // the voucher as its argument.
                    if (!contextJournalBase.RetrieveXComp())
                    {
                        methodContext.SetConstraintError(ErrorCode, BaseFramework.Menu.Organization.ReplaceCompanyText("会社基本情報を取得できませんでした。"));
                        return false;
                    }
                }
                //共通部門取得
                if (contextJournalBase.CommonBu == null)
                {
                    if (!contextJournalBase.RetrieveCommonBu())
                    {
                        methodContext.SetConstraintError(ErrorCode, "共通部門を取得できませんでした。");
                        return false;
                    }
                }

                //勘定科目取得
                if (!contextJournalBase.RetrieveKmk(target))
                {
                    methodContext.SetConstraintError(ErrorCode, "勘定科目を取得できませんでした。");
                    return false;
                }
            }
            else
            {
                //会社基本情報取得
                if (contextJournalBase.XComp == null)
                {
                    // Without loading, each piece must already be on the context. The first one
                    // missing records error 011 and ends the check.
                    methodContext.SetConstraintError(ErrorCode, BaseFramework.Menu.Organization.ReplaceCompanyText("会社基本情報が取得されていませんでした。"));
                    return false;
                }
                 //共通部門取得
                if (contextJournalBase.CommonBu == null)
                {
                    methodContext.SetConstraintError(ErrorCode, "共通部門が取得されていませんでした。");
                    return false;
                }
                
                //勘定科目
                if (contextJournalBase.KmkDictionary == null)
                {
                    // Only a null KmkDictionary fails here; whether it holds this voucher's Kmk
                    // entries is not tested at this point.
                    methodContext.SetConstraintError(ErrorCode, "勘定科目が取得されていませんでした。");
                    return false;
                }
            }

            
            //ロックエラーメッセージ出力用
            string erroritem = string.Empty;


            //伝票情報の科目 / 部門 がロック状態かどうか確認
            BEJournalData ErrorData = target.JournalDataList.Find(
                    delegate(BEJournalData journalData)
                {
                    //科目
                    IKmkMasterLock kmktarget = journalData ;

                    //部門
                    IBuMasterLock buTarget = journalData ;


                    if (entity == null || (kmktarget == null && buTarget == null))
                    {
                        return true;
                    }


                    //科目
                    if (kmktarget != null)
                    {
                        // Kmk is checked before Bu for each row, so a row locked on both reports
                        // 勘定科目. Rows are scanned in list order, and Find stops at the first hit.
                        contextJournalBase.CheckMasterLock(kmktarget);

                        if (kmktarget.KmkLockType != MasterLockType.None)
                        {
                            // erroritem is captured by the delegate, so the name of the locked
                            // master survives the Find call and reaches SetError.
                            erroritem="勘定科目";
                            return true;
                        }


                    }

                    //部門
                    if (buTarget != null)
                    {
                        contextJournalBase.CheckMasterLock(buTarget);

                        // Any state other than None counts as locked, as in the base class.
                        if (buTarget.BuLockType != MasterLockType.None)
                        {
                            erroritem = "部門";
                            return true;
                        }

                    }

                    // A row whose Kmk and Bu states are both None lets the search continue. If no
                    // row matches, Find returns null.
                    return false;
                }
            );

            if (ErrorData != null)
            {
                // The offending row, not the voucher, is passed as the entity, so a Simple message
                // shows the row's code and name. For example, if rows one and two are clear and
                // row three has a Bu lock, only row three is reported, as 部門.
                SetError(ErrorData, erroritem, methodContext);
                return false;
            
            }


            // An empty JournalDataList finds no row and passes.
            return true;
        }
        #endregion

        #endregion
    }
}
