/*
 * Keeps one progress record per ProgressType and exposes operations to upsert, delete, cancel,
 * reset and read it. The class attributes set exception mapping, logging and session handling, and
 * each operation runs in a required transaction. The internal operations validate through
 * BCProgressMethodContext, which looks a record up by type through DAProgress and stores the first
 * match in Source. Cancel and Initialize first take the sync lock named "Progress", which matches
 * the context's LockName. Get never reports "not found". When no row exists, it returns an unsaved
 * entity that holds only the requested type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 進捗状況 の BC クラスです。
    /// </summary>
    [ExceptionContext(BCProgress.Info, BCProgress.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCProgress : System.ContextBoundObject, IBCProgressInternal, IBCProgress
    {
        #region 定数定義

        /// <summary>
        /// エンティティ情報K
        /// </summary>
        internal const string Info = "進捗状況";

        /// <summary>
        /// エラーコードK
        /// </summary>
        internal const string ErrCode = "BCPRG";

        /// <summary>
        /// 想定外エラーコードK
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// メソッド種類K - Modify
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";

        /// <summary>
        /// メソッド種類K - Erase
        /// </summary>
        private const string MethodCode_Erase = ErrCode + "030";

        /// <summary>
        /// メソッド種類K - Cancel
        /// </summary>
        private const string MethodCode_Cancel = ErrCode + "960";
        
        /// <summary>
        /// メソッド種類K - Initialize
        /// </summary>
        private const string MethodCode_Initialize = ErrCode + "703";
        
        /// <summary>
        /// メソッド種類K - Get
        /// </summary>
        private const string MethodCode_Get = ErrCode + "060";
        
        /// <summary>
        /// DB制約名
        /// </summary>
        internal static class DbConstraints
        {
            #region 主キー制約K

            /// <summary>
            /// Name of the primary key constraint on the progress table.
            /// </summary>
            public const string PK_Progress = "PK_Progress";

            #endregion
        }

        #endregion
        
        /// <summary>
        /// 進捗状況の登録を行います。
        /// </summary>
        /// <param name="beProgress">進捗状況のエンティティ</param>
        /// <returns>登録処理の実施結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCProgress.MethodCode_Modify + BCProgress.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEProgress> IBCProgressInternal.Modify_Internal(BEProgress beProgress)
        {
            // This placeholder is passed to the context constructor and then replaced by the
            // result that CheckConstraints returns.
            BusinessEntityResult<BEProgress> ret = new BusinessEntityResult<BEProgress>();

            BCProgressMethodContext context = new BCProgressMethodContext(ret);
            context.Target = beProgress;
            // The method code here is "BCPRG020". The MethodException attribute appends
            // ExpErrCode, giving "BCPRG020900" as the code for unexpected errors.
            context.MethodCode = BCProgress.MethodCode_Modify;
            // Not-null and spec checks are registered here and evaluated together by
            // CheckConstraints below.
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());

            // エンティティ属性チェック
            ret = (BusinessEntityResult<BEProgress>)context.CheckConstraints();
            // A failed check returns before any database access.
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            try
            {
                // ターゲットが存在するか
                if (context.Retrieve(beProgress.Type, false))
                {
                    var progress = (BEProgress)context.Source;
                    // 実行中は更新しない
                    if (progress.Status == ProgressStatus.InProcess)
                    {
                        ret.Target = progress;
                    }
                    else
                    {
                        // 存在する場合は更新する
                        int count = 0;
                        ret.Target = DAFactory.Instance.CreateDAProgress().Update(beProgress, out count);
                    }
                }
                else
                {
                    // 存在しない場合は登録する
                    ret.Target = DAFactory.Instance.CreateDAProgress().Insert(beProgress);
                }
            }
            catch (DuplicateKeyConstraintException)
            {
                // Key and reference constraint exceptions propagate unchanged out of the method.
                throw;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// 進捗状況を取消します。
        /// </summary>
        /// <param name="beProgress">進捗状況のエンティティ</param>
        /// <returns>取消処理の実施結果</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = BCProgress.MethodCode_Erase + BCProgress.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCProgressInternal.Erase_Internal(BEProgress beProgress)
        {
            BusinessResult ret = new BusinessResult();

            // リモートオブジェクト呼出用コンテキスト作成
            BCProgressMethodContext context = new BCProgressMethodContext(ret)
            {
                Target = beProgress,
                MethodCode = BCProgress.MethodCode_Erase,
                Constraints =
                {
                    new ExceptionConstraintNotNull(),
                    new ExceptionConstraintSpec(),
                }
            };

            // エンティティ属性チェック
            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            try
            {
                // The delete runs directly after validation, without first checking that a row
                // exists for the type.
                DAFactory.Instance.CreateDAProgress().Delete(beProgress);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// 進捗状況を取消します。
        /// </summary>
        /// <param name="type">進捗状況の種別</param>
        /// <returns>取消処理の実施結果</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = BCProgress.MethodCode_Cancel + BCProgress.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCProgressInternal.Cancel_Internal(ProgressType type)
        {
            //同期処理取得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Progress");

            // The result carries no entity; it only reports the status.
            BusinessResult ret = new BusinessResult();

            // Runs under the "Progress" sync lock taken above, the same lock name
            // Initialize_Internal uses, and updates the status of the row for this type.
            DAFactory.Instance.CreateDAProgress().UpdateStatus(type);

            return ret;
        }
        
        /// <summary>
        /// 進捗状況を初期化します。
        /// </summary>
        /// <param name="type">進捗状況の種別</param>
        [MethodException(ExceptionVerbType.Other, ErrCode = BCProgress.MethodCode_Initialize + BCProgress.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        void IBCProgressInternal.Initialize_Internal(ProgressType type)
        {
            //同期処理取得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Progress");

            // Only Type is set, so the inserted row has the entity's default values for every
            // other field.
            var data = new BEProgress()
            {
                Type = type,
            };

            try
            {
                // Deleting first removes any existing row for this type, so the insert does not
                // collide with PK_Progress and the record is reset to defaults.
                DAFactory.Instance.CreateDAProgress().Delete(data);
                DAFactory.Instance.CreateDAProgress().Insert(data);
            }
            catch (DuplicateKeyConstraintException)
            {
                throw;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }
        }

        /// <summary>
        /// 進捗状況の取得を行います。
        /// </summary>
        /// <param name="progressType">進捗状況の種別</param>
        [MethodException(ExceptionVerbType.Find, ErrCode = BCProgress.MethodCode_Get + BCProgress.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEProgress> Get(ProgressType progressType)
        {
            //戻り値
            BusinessEntityResult<BEProgress> ret = new BusinessEntityResult<BEProgress>();

            //検証情報
            BCProgressMethodContext context = new BCProgressMethodContext(ret);
            // No constraints are registered, so Get performs no validation of its input.
            context.MethodCode = BCProgress.MethodCode_Get;

            // The boolean result is ignored; the Source check below decides. Source is only
            // assigned when a row is found.
            context.Retrieve(progressType, false);
            if (context.Source == null)
            {
                // When no row exists, a new entity is returned with only Type set. It is not
                // saved.
                ret.Target = new BEProgress()
                {
                    Type = progressType
                };
            }
            else
            {
                // The stored record is returned without a lock, since Retrieve was called with
                // forUpdate false.
                ret.Target = (BEProgress)context.Source;
            }

            return ret;
        }
        
    }

    /// <summary>
    /// BCProgress用メソッドコンテキストクラス
    /// </summary>
    internal class BCProgressMethodContext : TORMETO.BaseFramework.BusinessComponent.BCMethodContext
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCProgressMethodContext()
        {
        }

        /// <summary>
        /// BusinessResult を指定してインスタンスを生成
        /// </summary>
        /// <param name="result">BusinessRusult</param>
        public BCProgressMethodContext(BusinessResult result) : base(result)
        {
        }

        #endregion

        /// <summary>
        /// エンティティ名を返す
        /// </summary>
        /// <value>エンティティ名 : String 型</value>
        public override string EntityName
        {
            // Fixed entity name, used in place of the caller-supplied names that the maintenance
            // context takes.
            get { return "進捗状況"; }
        }

        /// <summary>
        /// ロックオブジェクト名を返す
        /// </summary>
        /// <value>ロックオブジェクト名 : String 型</value>
        public override string LockName
        {
            // Matches the sync lock name "Progress" taken in Cancel_Internal and
            // Initialize_Internal.
            get { return "Progress"; }
        }

        /// <summary>
        /// 進捗状況の種別
        /// </summary>
        public ProgressType ProgressType { get; set; }

        /// <summary>
        /// 抽出条件_キーを元に進捗状況を抽出する
        /// </summary>
        /// <param name="progressType">進捗状況の種別</param>
        /// <param name="forUpdate">更新の要/不要</param>
        /// <returns>取得できた場合は true</returns>
        public bool Retrieve(ProgressType progressType, bool forUpdate)
        {
            DAProgress da = DAFactory.Instance.CreateDAProgress();
            BEProgressCondition cond = new BEProgressCondition();
            cond.Type = progressType;

            // Select filters on type only, and forUpdate is passed through to the data access
            // layer.
            List<BEProgress> list = da.Select(cond, forUpdate);
            // When several rows match, only the first one is used.
            if (0 < list.Count)
            {
                //取得結果をソースにセットする
                this.Source = list[0];
                return true;
            }

            // On no match, Source keeps whatever value it held before the call.
            return false;
        }

        /// <summary>
        /// 取得ヘルパーメソッド
        /// </summary>
        /// <param name="forUpdate">更新の要/不要</param>
        /// <returns>取得結果</returns>
        protected override bool RetrieveHelper(bool forUpdate)
        {
            ProgressType type = ProgressType.Import;

            //Target が存在する場合は、 Target 使用
            BEProgress entity = this.Target as BEProgress;
            // Example: when Target is a BEProgress, its Type wins even if a Condition or the
            // ProgressType property is also set.
            if (entity != null)
            {
                type = entity.Type;
            }
            else
            {
                //Target が存在しない場合は、Condition を使用
                BEProgressCondition cond = this.Condition as BEProgressCondition;
                if (cond != null)
                {
                    type = cond.Type;
                }
                else
                {
                    // With neither a Target nor a Condition, the type comes from the ProgressType
                    // property of this context.
                    type = this.ProgressType;
                }
            }

            // The chosen type goes through the same lookup as a direct Retrieve call, so Source is
            // set the same way.
            return this.Retrieve(type, forUpdate);
        }
    }
}
