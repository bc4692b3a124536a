/*
 * Creates and queries MasterLog records. BCMasterLog checks its input through a
 * BCMasterLogMethodContext, resolves the logged-on area user, and hands record lists to
 * DAMasterLog for batch insert or select. Create_Internal inserts records the caller supplies.
 * BatchCreate and BatchCreate_Internal first switch the BPContext to a named data area, then build
 * one Add record per Kmk, Hojo and Bu entry and insert them in that order. The method context
 * holds per-call state: a lazily fetched BPContext, a collation type loaded once, and the
 * AreaUser, which is also cached in the BPContext cache under a key per database name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCMasterLogクラス
    /// </summary>
    [
    ExceptionContext("マスター履歴", "BCMLG", ServerLayerType.BusinessComponent),
    LoggingContext(),
    SessionContext(SessionMode.Required),
    ]
    public class BCMasterLog : System.ContextBoundObject, IBCMasterLogInternal, IBCMasterLog
	{
        #region [定数/変数]
        /// <summary>
        /// Master name passed to GetNotExistRefMasterMessage1 when an insert hits the user-id
        /// foreign key, so the error text names this master.
        /// </summary>
        internal const string Info = "マスター履歴";
        internal const string ErrCode = "BCMLG";
        /// <summary>
        /// Suffix appended to each method code to form the MethodException error code, e.g.
        /// MethodCode_Create + ExpErrCode gives "BCMLG010900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Eight-character method codes; each is set on the method context and, with ExpErrCode
        /// appended, on the matching MethodException attribute.
        /// </summary>
        private const string MethodCode_Create = "BCMLG010";
        private const string MethodCode_Find = "BCMLG050";
        private const string MethodCode_BatchCreate = "BCMLG601";

        /// <summary>
        /// Code used only by ContainsAreaUser_Internal's attribute, giving "BCMLG925900".
        /// </summary>
        private const string MethodCode_ContainsAreaUser = "BCMLG925";

        /// <summary>
        /// Database constraint names compared against ReferenceConstraintException.Constraint in
        /// the insert catch blocks to pick a readable error.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_MasterLog = "PK_MasterLog";
            public const string FK_MasterLog_UserId = "FK_MasterLog_UserId";
        }
        #endregion

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BCMasterLog() : base()
        {
        }

        #region [一覧メソッド]

        /// <summary>
        /// マスター履歴新規(内部用)
        /// </summary>
        /// <param name="beMasterLogList">BEMasterLog</param>
        /// <returns>BusinessResult</returns>
        /// <remarks>
        /// [(BC)マスター履歴(内部用)-データベース更新(新規・インポート用)](#BCMLG010)
        /// </remarks>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEMasterLog>> IBCMasterLogInternal.Create_Internal(List<BEMasterLog> beMasterLogList, bool isAutoSetting)
        {
            // 返却用変数の宣言
            BusinessEntityResult<List<BEMasterLog>> ret = new BusinessEntityResult<List<BEMasterLog>>();

            // Method用BusinessContext 作成
            BCMasterLogMethodContext methodContext = new BCMasterLogMethodContext(ret);
            // The collection constraints added below read the list through Targets, so it must be
            // set before CheckConstraints runs.
            methodContext.Targets = beMasterLogList;
            methodContext.MethodCode = MethodCode_Create;
            // Constraints run in the order added when CheckConstraints is called; an Error status
            // from either returns before any user lookup or database write.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEMasterLog>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEMasterLog>());

            // 制約チェック
            ret = (BusinessEntityResult<List<BEMasterLog>>)methodContext.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // When true, every record's UserId is overwritten with the current area user's Id,
            // e.g. three records with UserId 0, 5 and 9 all get that one Id; when false the
            // caller's UserId values are kept and the area user is not looked up.
            if (isAutoSetting == true)
            {
                // If the collation type or area user cannot be loaded, ret is returned as it
                // stands and nothing is inserted.
                if (methodContext.RetrieveAreaUser() == false)
                {
                    return ret;
                }
                beMasterLogList.ForEach(target =>
                {
                    target.UserId = methodContext.AreaUser.Id;
                });
            }

            // A new DAMasterLog instance is created per call from the shared DAFactory.
            DAMasterLog daMasterLog = DAFactory.Instance.CreateDAMasterLog();

            try
            {
                // データベース更新
                int lastSequenceNo;
                // The same isAutoSetting flag is forwarded, and the list BatchInsert returns
                // becomes the result Target.
                ret.Target = daMasterLog.BatchInsert(beMasterLogList, isAutoSetting, out lastSequenceNo);
            }
            catch (DuplicateKeyConstraintException)
            {
                // 重複エラーは共通で処理するので、rethrowする
                throw;
            }
            catch (ReferenceConstraintException ex)
            {
                // Stays null only until the switch assigns it; any constraint name other than the
                // user-id key leaves through the rethrow instead.
                ConstraintReferenceTo constraint = null;

                // A bare throw inside this catch rethrows the original
                // ReferenceConstraintException with its stack, so unmapped constraints propagate
                // to the caller unchanged.
                switch (ex.Constraint)
                {
                    // 領域ユーザー
                    case DbConstraints.FK_MasterLog_UserId:
                        {
                            // A missing area user referenced by UserId is reported as constraint
                            // "007" with a message built from Info and the referenced master's
                            // name.
                            constraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "領域ユーザー"));
                        }
                        break;
                    // 制約・外部キー違反が未定義、もしくは想定外の場合
                    default:
                        {
                            // エラーを再スロー
                            throw;
                        }
                }

                // The mapped constraint error replaces ret as the method's return value.
                return methodContext.SetConstraintError(constraint);
            }

            return ret;
        }

        /// <summary>
        /// 指定した条件に合致するマスター履歴を検索する。
        /// </summary>
        /// <param name="beCondition">BEMasterLogCondition</param>
        /// <returns>マスター履歴（BEMasterLog）</returns>
        /// <remarks>
        /// [(BC)マスター履歴-データベース検索](#BCMLG050)
        /// </remarks>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityResult<List<BEMasterLog>> Find(BEMasterLogCondition beCondition)
        {
            // 返却用変数の宣言
            BusinessEntityResult<List<BEMasterLog>> ret = new BusinessEntityResult<List<BEMasterLog>>();

            // Method用BusinessContext 作成
            BCMethodContext context = new BCMasterLogMethodContext(ret);
            // Find works on a condition rather than a target list, so the condition spec
            // constraint below reads it from here.
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;
            // Only the condition spec is checked; unlike Create_Internal there is no area user
            // lookup or data area switch.
            context.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約チェック
            ret = (BusinessEntityResult<List<BEMasterLog>>)context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // マスター履歴検索
            DAMasterLog daMasterLog = DAFactory.Instance.CreateDAMasterLog();
            // The condition is passed straight to the data layer; whatever list it returns, empty
            // included, becomes Target.
            List<BEMasterLog> beMasterLogList = daMasterLog.Select(beCondition);

            // 返却用変数へ設定
            ret.Target = beMasterLogList;

            return ret;
        }
        #endregion

        #region [個別メソッド]

        /// <summary>
        /// マスター履歴一括作成
        /// </summary>
        /// <param name="dataAreaName">データ領域物理名</param>
        /// <returns>BusinessResult</returns>
        /// <remarks>
        /// [(BC)マスター履歴-データベース更新](#BCMLG601)
        /// </remarks>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityResult<List<BEMasterLog>> BatchCreate(string dataAreaName)
        {
            // 返却用変数の宣言
            BusinessEntityResult<List<BEMasterLog>> ret = new BusinessEntityResult<List<BEMasterLog>>();

            // Method用BusinessContext 作成
            BCMasterLogMethodContext methodContext = new BCMasterLogMethodContext(ret);
            methodContext.MethodCode = MethodCode_BatchCreate;
            // The data area must exist and be in Normal or MaintenanceMode status; any other
            // status fails CheckConstraints and the method returns before switching databases.
            methodContext.Constraints.Add(new Constraints.ConstraintExistDataArea(dataAreaName, new List<DataAreaStatus>() { DataAreaStatus.Normal, DataAreaStatus.MaintenanceMode}));

            // 制約チェック
            ret = (BusinessEntityResult<List<BEMasterLog>>)methodContext.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // Switching first makes the area user lookup, the three Find calls and the insert all
            // run against the named data area, and makes the cache key built from
            // BPContext.DatabaseName refer to it.
            CallContextAccessor.GetBPContext().ChangeDatabase(dataAreaName);

            if (methodContext.RetrieveAreaUser() == false)
            {
                return ret;
            }
            
            // Every record built below is stamped with this one user id.
            int userId = methodContext.AreaUser.Id;

            // 課目情報検索
            var kmkRet = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition());
            if (kmkRet.Status == BusinessStatus.Error)
            {
                // Substring(8) drops the first eight characters of the nested error code; with a
                // code shaped like this class's own, e.g. "BCMLG010900", it keeps "900". The
                // nested result is kept as InnerResult and ret is returned without inserting.
                methodContext.SetConstraintError(kmkRet.ErrorCode.Substring(8), kmkRet.ErrorMessage);
                ret.InnerResult = kmkRet;
                return ret;
            }

            // 補助科目情報検索
            var hojoRet = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition());
            if (hojoRet.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(hojoRet.ErrorCode.Substring(8), hojoRet.ErrorMessage);
                ret.InnerResult = hojoRet;
                return ret;
            }

            // 部門情報検索
            var buRet = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition());
            if (buRet.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(buRet.ErrorCode.Substring(8), buRet.ErrorMessage);
                ret.InnerResult = buRet;
                return ret;
            }

            // マスター履歴に新規作成用リストを作成
            List<BEMasterLog> beMasterLogList = new List<BEMasterLog>();
            // Records are appended Kmk first, then Hojo, then Bu, e.g. 2 Kmk, 3 Hojo and 1 Bu give
            // six records in that order. Each is an Add with empty Old fields, as these are
            // initial entries.
            kmkRet.Target.ForEach(beKmk =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.Kmk;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beKmk.Code;
                beMasterLog.NewFormalName = beKmk.FormalName;
                beMasterLog.NewName = beKmk.Name;
                beMasterLog.NewParentCode = string.Empty;
                beMasterLogList.Add(beMasterLog);
            });

            // IDと課目情報のDictionaryを作成
            Dictionary<int, BEKmk> kmkDic = kmkRet.Target.ToDictionary(target => target.Id);

            hojoRet.Target.ForEach(beHojo =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.Hojo;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beHojo.Code;
                beMasterLog.NewFormalName = beHojo.FormalName;
                beMasterLog.NewName = beHojo.Name;
                // The parent code is the code of the Kmk whose Id equals KmkId; a KmkId absent
                // from the fetched Kmk list throws KeyNotFoundException.
                beMasterLog.NewParentCode = kmkDic[beHojo.KmkId].Code;
                beMasterLogList.Add(beMasterLog);
            });

            buRet.Target.ForEach(beBu =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.BumonTag;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beBu.Code;
                // Bu records carry no formal name and no parent code, only Code and Name.
                beMasterLog.NewFormalName = string.Empty;
                beMasterLog.NewName = beBu.Name;
                beMasterLog.NewParentCode = string.Empty;
                beMasterLogList.Add(beMasterLog);
            });

            DAMasterLog daMasterLog = DAFactory.Instance.CreateDAMasterLog();

            try
            {
                // データベース更新
                int lastSequenceNo;
                // Passes true, as Create_Internal does when it stamps UserId itself, since UserId
                // is already filled from the area user.
                ret.Target = daMasterLog.BatchInsert(beMasterLogList, true, out lastSequenceNo);
            }
            catch (DuplicateKeyConstraintException)
            {
                // 重複エラーは共通で処理するので、rethrowする
                throw;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraint = null;

                // Same mapping as in Create_Internal: only the user-id foreign key becomes a
                // constraint error, every other constraint is rethrown.
                switch (ex.Constraint)
                {
                    // 領域ユーザー
                    case DbConstraints.FK_MasterLog_UserId:
                        {
                            constraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "領域ユーザー"));
                        }
                        break;
                    // 制約・外部キー違反が未定義、もしくは想定外の場合
                    default:
                        {
                            // エラーを再スロー
                            throw;
                        }
                }

                return methodContext.SetConstraintError(constraint);
            }

            return ret;
        }
        /// <summary>
        /// マスター履歴一括作成
        /// </summary>
        /// <param name="dataAreaName">データ領域物理名</param>
        /// <returns>BusinessResult</returns>
        /// <remarks>
        /// [(BC)マスター履歴-データベース更新](#BCMLG601)
        /// </remarks>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEMasterLog>> IBCMasterLogInternal.BatchCreate_Internal(string dataAreaName, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList)
        {
            // 返却用変数の宣言
            BusinessEntityResult<List<BEMasterLog>> ret = new BusinessEntityResult<List<BEMasterLog>>();

            // Method用BusinessContext 作成
            BCMasterLogMethodContext methodContext = new BCMasterLogMethodContext(ret);
            methodContext.MethodCode = MethodCode_BatchCreate;
            // Same data area check as BatchCreate, allowing Normal and MaintenanceMode.
            methodContext.Constraints.Add(new Constraints.ConstraintExistDataArea(dataAreaName, new List<DataAreaStatus>() { DataAreaStatus.Normal, DataAreaStatus.MaintenanceMode}));

            // 制約チェック
            ret = (BusinessEntityResult<List<BEMasterLog>>)methodContext.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // Must precede RetrieveAreaUser and any fallback Find so both read from the chosen
            // data area.
            CallContextAccessor.GetBPContext().ChangeDatabase(dataAreaName);

            if (methodContext.RetrieveAreaUser() == false)
            {
                return ret;
            }
            
            int userId = methodContext.AreaUser.Id;

            // A null list is fetched from the data area; a non-null list, even an empty one, is
            // used as given, e.g. passing an empty Bu list yields no Bu records and no Bu lookup.
            if (beKmkList == null)
            {
                // 課目情報検索
                var kmkRet = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition());
                if (kmkRet.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(kmkRet.ErrorCode.Substring(8), kmkRet.ErrorMessage);
                    ret.InnerResult = kmkRet;
                    return ret;
                }
                // From here on beKmkList is never null, whichever path set it.
                beKmkList = kmkRet.Target;
            }
            if (beHojoList == null)
            {
                // 補助科目情報検索
                var hojoRet = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition());
                if (hojoRet.Status == BusinessStatus.Error)
                {
                    // Substring(8) keeps the part of the nested code after its first eight
                    // characters, and the nested result is attached as InnerResult.
                    methodContext.SetConstraintError(hojoRet.ErrorCode.Substring(8), hojoRet.ErrorMessage);
                    ret.InnerResult = hojoRet;
                    return ret;
                }
                beHojoList = hojoRet.Target;
            }
            if (beBuList == null)
            {
                // 部門情報検索
                var buRet = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition());
                if (buRet.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(buRet.ErrorCode.Substring(8), buRet.ErrorMessage);
                    ret.InnerResult = buRet;
                    return ret;
                }
                beBuList = buRet.Target;
            }

            // マスター履歴に新規作成用リストを作成
            List<BEMasterLog> beMasterLogList = new List<BEMasterLog>();
            // Record building matches BatchCreate exactly, only the sources differ: caller lists
            // or fetched ones.
            beKmkList.ForEach(beKmk =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.Kmk;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beKmk.Code;
                beMasterLog.NewFormalName = beKmk.FormalName;
                beMasterLog.NewName = beKmk.Name;
                beMasterLog.NewParentCode = string.Empty;
                beMasterLogList.Add(beMasterLog);
            });

            // IDと課目情報のDictionaryを作成
            Dictionary<int, BEKmk> kmkDic = beKmkList.ToDictionary(target => target.Id);

            beHojoList.ForEach(beHojo =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.Hojo;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beHojo.Code;
                beMasterLog.NewFormalName = beHojo.FormalName;
                beMasterLog.NewName = beHojo.Name;
                // Parent code comes from the Kmk list in use, so supplying Hojo without the
                // matching Kmk entries fails here.
                beMasterLog.NewParentCode = kmkDic[beHojo.KmkId].Code;
                beMasterLogList.Add(beMasterLog);
            });

            beBuList.ForEach(beBu =>
            {
                BEMasterLog beMasterLog = new BEMasterLog();
                beMasterLog.Kind = MasterLogKind.BumonTag;
                beMasterLog.Type = MasterLogType.Add;
                beMasterLog.UserId = userId;
                beMasterLog.OldCode = string.Empty;
                beMasterLog.OldFormalName = string.Empty;
                beMasterLog.OldName = string.Empty;
                beMasterLog.OldParentCode = string.Empty;
                beMasterLog.NewCode = beBu.Code;
                beMasterLog.NewFormalName = string.Empty;
                beMasterLog.NewName = beBu.Name;
                beMasterLog.NewParentCode = string.Empty;
                beMasterLogList.Add(beMasterLog);
            });

            DAMasterLog daMasterLog = DAFactory.Instance.CreateDAMasterLog();

            try
            {
                // データベース更新
                int lastSequenceNo;
                // The insert runs inside the same Required transaction as the checks above.
                ret.Target = daMasterLog.BatchInsert(beMasterLogList, true, out lastSequenceNo);
            }
            catch (DuplicateKeyConstraintException)
            {
                // 重複エラーは共通で処理するので、rethrowする
                throw;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraint = null;

                // Foreign-key mapping identical to the other two insert methods.
                switch (ex.Constraint)
                {
                    // 領域ユーザー
                    case DbConstraints.FK_MasterLog_UserId:
                        {
                            constraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "領域ユーザー"));
                        }
                        break;
                    // 制約・外部キー違反が未定義、もしくは想定外の場合
                    default:
                        {
                            // エラーを再スロー
                            throw;
                        }
                }

                return methodContext.SetConstraintError(constraint);
            }

            return ret;
        }
        #endregion

        #region [領域ユーザ参照チェック]
        /// <summary>
        /// 領域ユーザ参照チェック(内部用)
        /// </summary>
        /// <param name="areaUserId">領域ユーザーID</param>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsAreaUser + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessBoolResult IBCMasterLogInternal.ContainsAreaUser_Internal(int areaUserId)
        {
            // Runs no constraint checks or area user lookup; BusinessValue is whatever
            // ContainsAreaUserId reports for the given id.
            return new BusinessBoolResult
            {
                BusinessValue = DAFactory.Instance.CreateDAMasterLog().ContainsAreaUserId(areaUserId)
            };
        }
        #endregion
    }

    /// <summary>
    /// マスター履歴のMethodContext
    /// </summary>
    internal class BCMasterLogMethodContext : BCMasterMethodContext, ICurrentAreaUserMethodContext, ICollectionMethodContext<BEMasterLog>
    {
        #region [フィールド]

        // BPContext
        private BPContext m_BPContext;

        // データベース照合順序
        private DatabaseCollationType? m_CollationType;

        #endregion

        #region [コンストラクタ/デストラクタ]
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMasterLogMethodContext() : base()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">BusinessResult</param>
        public BCMasterLogMethodContext(BusinessResult result) : base(result)
        {
        }
        #endregion

        #region [プロパティ]

        /// <summary>
        /// マスター名
        /// </summary>
        public override string MasterName
        {
            get
            {
                // Master name reported by the base method context for this master.
                return "マスター履歴";
            }
        }

        public override string LockName
        {
            get
            {
                // Name returned to the base context as this master's LockName.
                return "MasterLog";
            }
        }

        /// <summary>
        /// Looks up one record by Id through DAMasterLog, forwarding forUpdate to the select; zero
        /// rows returns false and leaves Source untouched.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // 指定されたIDを持つマスター履歴を検索する。
            // DAMasterLog入手
            DAMasterLog daMasterLog = DAFactory.Instance.CreateDAMasterLog();

            // 検索条件作成
            BEMasterLogCondition condition = new BEMasterLogCondition();
            condition.Id = id;

            // マスター履歴取得
            List<BEMasterLog> beMasterLogList = daMasterLog.Select(condition, forUpdate);

            // 結果を返す
            if (0 < beMasterLogList.Count)
            {
                // Only the first row is kept as Source; Id selects a single record, so further
                // rows are not expected.
                this.Source = beMasterLogList[0];
                return true;
            }
            else
            {
                // 存在しない場合
                return false;
            }
        }

        #endregion

        #region [ICurrentAreaUserMethodContext]
        /// <summary>
        /// 登録対象の領域ユーザーの情報を保持するEntity
        /// </summary>
        public BECommonAreaUser AreaUser
        {
            // Set by RetrieveAreaUser, or beforehand by a caller, in which case RetrieveAreaUser
            // keeps the existing value.
            get;
            set;
        }

        /// <summary>
        /// 現在接続している領域ユーザーの情報をデータベースから読み込み、
        /// プロパティに格納する。
        /// </summary>
        public bool RetrieveAreaUser()
        {
            // データベースの照合順序判別
            if (this.RetrieveCollationType() == false)
            {
                // The collation type is needed before any user lookup because the cache tool below
                // is created from CollationType, whose getter throws until it has a value. It is
                // checked even when AreaUser is already set.
                return false;
            }

            // Keyed per database, e.g. DatabaseName "X" gives "AccAreaUserX", so users from
            // different data areas do not share a cache entry.
            string cacheKey = "AccAreaUser"
                                + this.BPContext.DatabaseName;

            // Resolution order is the property, then the BPContext cache, then a fresh lookup of
            // the logged-on user.
            if (this.AreaUser != null)
            {
                // 既にプロパティにセットされている場合は処理終了
                return true;
            }
            else if (BPContext.Cache.ContainsKey(cacheKey))
            {
                // キャッシュにあれば利用
                this.AreaUser = (BECommonAreaUser)BPContext.Cache[cacheKey];
                // A cached entry is reused without touching the database.
                return true;
            }
            else
            {
                // プロパティにセット
                this.AreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().GetLogOnUser_Internal();
                
                // 参照されそうな領域ユーザ情報をキャッシュにセット
                CacheToolFactory
                    .CreateLogOnUserCacheTool(this.CollationType)
                    .Set(this.AreaUser, this.BPContext, false);

                // True only when the lookup produced a user; callers then read AreaUser.Id.
                return (this.AreaUser != null);
            }
        }
        #endregion

        #region [ICollectionMethodContext]
        /// <summary>
        /// 処理対象のBE情報
        /// </summary>
        public List<BEMasterLog> Targets
        {
            // Read by collection constraints such as those Create_Internal adds.
            get;
            set;
        }
        #endregion

        #region [IDataAreaMethodContext]
        /// <summary>
        /// Fetched once from the call context and reused for the rest of this context's life.
        /// </summary>
        public BPContext BPContext
        {
            get
            {
                // Lazy fetch: the first access stores the call context's BPContext in the field.
                if (this.m_BPContext == null)
                {
                    this.m_BPContext = CallContextAccessor.GetBPContext();
                }
                return this.m_BPContext;
            }
        }
        #endregion

        #region [DatabaseCollationType]
        /// <summary>
        /// データベース照合順序
        /// </summary>
        public DatabaseCollationType CollationType
        {
            get
            {
                // Reading .Value throws InvalidOperationException if no collation type has been
                // loaded or set, so RetrieveCollationType must succeed first.
                return this.m_CollationType.Value;
            }
            set
            {
                // Setting a value directly makes RetrieveCollationType skip its database query.
                this.m_CollationType = value;
            }
        }

        /// <summary>
        /// データベース照合順序が未取得の場合、データベースから取得。
        /// </summary>
        public bool RetrieveCollationType()
        {
            // 既にある場合は処理終了
            if (this.m_CollationType.HasValue == true)
            {
                // Once loaded, the collation type is reused for the life of this context.
                return true;
            }

            // 先回りして照合順序取得
            BusinessResult<DatabaseCollationType> collationResult
                        = BCCommonFactory.Instance.CreateBCDatabaseManager()
                            .GetDatabaseCollation(this.BPContext.DatabaseName);

            // On failure the error is recorded on this context and false is returned, which makes
            // RetrieveAreaUser fail too.
            if (collationResult.Status == BusinessStatus.Error)
            {
                // Substring(8, 3) takes the three characters after the first eight, e.g. "900"
                // from "BCMLG010900"; an error code shorter than eleven characters would throw
                // here.
                this.SetConstraintError(
                    collationResult.ErrorCode.Substring(8, 3),
                    collationResult.ErrorMessage);
                return false;
            }

            // データベースから照合順序のみ取得
            this.m_CollationType = collationResult.BusinessValue;

            // The stored value is now available through CollationType.
            return true;
        }
        #endregion
    }
}
