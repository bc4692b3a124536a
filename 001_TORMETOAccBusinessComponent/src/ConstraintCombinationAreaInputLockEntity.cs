/*
 * Checks whether any Kmk or Bu record touched by a data receive into a combination area is locked,
 * and records a lock error through the base class when one is. The base Check calls this
 * overridden CheckCore for Source. CombinationAreaKmk and CombinationAreaBu are among the check
 * types it re-checks, so it calls CheckCore for Target too. This version does not read the
 * entity's own lock interfaces, as the base CheckCore does. It loads KmkList or BuList through
 * BCCombinationAreaMethodContext instead, and uses the entity only to build the error message.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;


namespace TORMETO.Acc.BusinessComponent
{ 
    /// =====================================================================
    /// <summary>
    /// データ受け入れ 科目/部門のロック制約
    /// </summary>
    /// 
    /// <remarks>
    /// データ受け入れで使用される
    /// 科目/部門のロック制約
    /// BusinessEntityを利用するが、
    /// 部門を登録する際に利用する。
    /// </remarks>
    /// =====================================================================
    internal class ConstraintCombinationAreaInputLockEntity : ConstraintInputLockEntity 
    {
        #region メソッド

        #region コンストラクタ

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// 初期化処理
        /// </remarks>
        /// 
        /// <param name="checkType">チェック方法</param>
        /// =====================================================================
        public ConstraintCombinationAreaInputLockEntity(ConstraintCheckType checkType)
            : base(checkType)
        {

        }

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// 初期化処理
        /// </remarks>
        /// 
        /// <param name="checkType">チェック方法</param>
        /// <param name="messageType">メッセージの指定</param>
        /// =====================================================================
        public ConstraintCombinationAreaInputLockEntity(ConstraintCheckType checkType, MessageType messageType)
            :base(checkType,messageType)
        {

        }
        #endregion

        #region ロックチェック

        /// =====================================================================
        /// <summary>
        /// ロックエラーのチェック処理
        /// </summary>
        /// 
        /// <remarks>
        /// ロックエラーのチェック処理
        /// </remarks>
        /// 
        /// <param name="entity">ロック状態を確認したエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>判定結果 true成功、false失敗</returns>
        /// =====================================================================
        protected override bool CheckCore(object entity, BCMethodContext methodContext)
        {

            //結果OKです
            bool result = true;

            // Set alongside the result in the switch so that SetError can name the master whose
            // lock stopped the operation, 勘定科目 or 部門.
            string masterName=string.Empty ;

            //Entity(領域マスタ)がnullだったら処理終了
            
            if (entity == null)
            { return true; }

            //メソッドコンテキストはBCCombinationAreaMethodContextか？
            BCCombinationAreaMethodContext context = methodContext as BCCombinationAreaMethodContext;
            // Any other context type returns false without recording an error, which also makes
            // the base Check skip the Target check.
            if (context == null)
            { 
                //違います！
                return false;
            }

            
           

            //チェック対象を処理によって分けている。
            switch (m_CheckType)
            {
                //科目
                case ConstraintCheckType.CombinationAreaKmk :
                    // m_CheckType picks which list is examined. The Kmk and Bu checks never both
                    // run in one call, so one constraint instance covers one master only.
                    result = CheckKmk(context );
                    masterName = "勘定科目";

                    break ;
                 //部門
                case ConstraintCheckType.CombinationAreaBu:
                    result = CheckBu(context );
                    masterName = "部門";
                    break ;

                //それ以外
                default :
                    // Other check types fail silently: no error is set, yet false is returned, so
                    // the base Check ends as it does after a failed Source check.
                    return false;
            }

            //ロックエラー有
            if (result == false)
            {
                // SetError maps both combination-area check types to the operation word 合算データを受入.
                // The message shape then follows m_MessageType, which stays at Detailed, its
                // default, when the single-argument constructor was used.
                SetError(entity, masterName, methodContext);
                return false;
            }

            return true;
        }

        /// =====================================================================
        /// <summary>
        /// 科目のロックチェック
        /// </summary>
        /// 
        /// <remarks>
        /// 科目のロックチェック
        /// </remarks>
        /// 
        /// <param name="context">BC問い合わせ用コンテキスト</param>
        /// <returns>true 科目WithDtlList内に科目ロック状態(KmkLockTypr)がLocked科目がない）、false科目WithDtlList内に科目ロック状態(KmkLockTypr)がLocked科目がある</returns>
        /// =====================================================================
        private bool CheckKmk(BCCombinationAreaMethodContext context)
        {
 
            //科目WithDtlをDBから探す
            //false(取得失敗)ならfalseを戻す
            if (!context.RetrieveKmkList())
            {

                // A failed retrieval is treated the same as finding a locked record, so CheckCore
                // reports it with the same lock message.
                return false;
            }

            
            //科目WithDtlList内に科目ロック状態(KmkLockTypr)がLocked科目がある
            //あればfalseを戻す
            if (context.KmkList.Exists(
                    delegate(BEKmk kmk)
                    {
                        // Only the Locked state counts here, whereas the base CheckCore rejects
                        // any state other than None; an empty KmkList passes.
                        return ( kmk.KmkLockType == MasterLockType.Locked );
                    }))
            {
                return false;
            }

            //ここに来る＝ロックされた科目がないのでtrueを戻す
            return true;
        }

        /// =====================================================================
        /// <summary>
        /// 部門のロックチェック
        /// </summary>
        /// 
        /// <remarks>
        /// 部門のロックチェック
        /// </remarks>
        /// 
        /// <param name="context">制約BCのコンテキスト</param>
        /// <returns>true 部門WithDtlList内に部門ロック状態(BuLockTypr)がLocked部門がない）、false部門WithDtlList内に部門ロック状態(BuLockTypr)がLocked部門がある</returns>
        /// =====================================================================
        private bool CheckBu(BCCombinationAreaMethodContext context)
        {

            //部門WithDtlをDBから探す
            //false(取得失敗)ならfalseを戻す
            if (!context.RetrieveBuList())
            {

                // As with Kmk, failing to load the Bu list yields the lock error rather than a
                // separate message.
                return false;
            }


            //部門WithDtlList内に部門ロック状態(BuLockTypr)がLocked部門がある
            //あればfalseを戻す
            if (context.BuList.Exists(
                    delegate(BEBu bu)
                    {
                        // Exists stops at the first Locked entry; an empty BuList passes.
                        return (bu.BuLockType == MasterLockType.Locked);
                    }))
            {
                return false;
            }

            //ここに来る＝ロックされた部門がないのでtrueを戻す
            return true;
        }
        #endregion

        #endregion
    }
}
