/*
 * Defines the constraint name constants for the HojoUnion and Hojo tables and a set of
 * IBusinessConstraint checks that run against a BCHojoMethodContext. Each check casts the incoming
 * context and returns silently when the cast fails or the data it needs is missing. Otherwise it
 * reports a failure through SetConstraintError with a numeric code and a message. The lock-related
 * checks read and write state shared on the context: LockUnionId, Targets, ExcusiveRecordList and
 * MasterLocks. ConstraintBeginBatchLock stores the records it locks back on the context, so a
 * later run with the same context skips locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目(BC)クラスです。
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        /// <summary>
        /// データベース制約エラーにおける制約名リストです。
        /// </summary>
        internal static class DbConstraints
        {
            #region 補助結合(テーブルはHojoUnion)

            /// <summary>
            /// Each value is spelled the same as its identifier; together they name the primary key
            /// and the two unique keys of the HojoUnion table.
            /// </summary>
            public const string PK_HojoUnion = "PK_HojoUnion";
            public const string UK_HojoUnion_Code_Name = "UK_HojoUnion_Code_Name";
            public const string UK_HojoUnion_ExtendedCode_Name = "UK_HojoUnion_ExtendedCode_Name";

            #endregion

            #region 補助科目(テーブルはHojo)

            /// <summary>
            /// Hojo-table names: one primary key, a unique key over HojoUnionId and KmkId, and
            /// foreign keys for the union, the account, the debit and credit tax classes, HsId and
            /// the cash-flow columns.
            /// </summary>
            public const string PK_Hojo = "PK_Hojo";
            public const string UK_Hojo_HojoUnionId_KmkId = "UK_Hojo_HojoUnionId_KmkId";
            public const string FK_Hojo_HojoUnionId = "FK_Hojo_HojoUnionId";
            public const string FK_Hojo_KmkId = "FK_Hojo_KmkId";
            public const string FK_Hojo_DrTaxClassId = "FK_Hojo_DrTaxClassId";
            public const string FK_Hojo_CrTaxClassId = "FK_Hojo_CrTaxClassId";
            public const string FK_Hojo_HsId = "FK_Hojo_HsId";
            public const string FK_Hojo_DrCfDirectId = "FK_Hojo_DrCfDirectId";
            public const string FK_Hojo_CrCfDirectId = "FK_Hojo_CrCfDirectId";
            public const string FK_Hojo_DrCfIndirectId = "FK_Hojo_DrCfIndirectId";
            public const string FK_Hojo_CrCfIndirectId = "FK_Hojo_CrCfIndirectId";
            public const string FK_Hojo_PlCfIndirectId = "FK_Hojo_PlCfIndirectId";

            #endregion
        }

        #region 制約クラス

        /// <summary>
        /// 補助科目IDと補助結合IDの不一致を表す制約クラスです。
        /// </summary>
        private sealed class ConstraintDisagreementHojoUnionId : IBusinessConstraint
        {
            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region Sourceのロック対象確認

                // Source is the row loaded for this call, while LockUnionId holds the union id
                // this context locked; the two are compared below.
                BEHojo target = methodContext.Source as BEHojo;
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                // If either cast fails the check doesn't apply, so it returns without an error.
                if (target == null || context == null)
                {
                    return;
                }

                var sourceId = context.LockUnionId;
                var targetId = target.HojoUnionId;
                // A null LockUnionId counts as a mismatch. Example: LockUnionId 5 with HojoUnionId
                // 7 gives error 524, while 5 with 5 passes.
                if (sourceId == null || sourceId != targetId)
                {
                    context.SetConstraintError("524",
                        "要求された補助科目は他のユーザーに修正されているため、実行を中止しました。"
                        + Environment.NewLine + "[最新の情報に更新] を実行して内容を確認してから、もう一度操作してください。");
                }

                #endregion
            }
        }

        /// <summary>
        /// 補助結合ID未指定項目を表す制約クラスです。
        /// </summary>
        private sealed class ConstraintUnspecifiedId : IBusinessConstraint
        {
            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region Targetsの補助結合ID確認

                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                if (context == null || context.Targets == null)
                {
                    return;
                }

                // All returns true for an empty Targets list, so an empty list passes; a single
                // entry with HojoUnionId 0 is enough for error 529.
                if (context.Targets.All(beHojo => beHojo.HojoUnionId != 0))
                {
                    return;
                }

                context.SetConstraintError("529",
                    "補助結合IDを指定していない補助科目が含まれているためロックできません。");

                #endregion
            }
        }

        /// <summary>
        /// 本体ロックに失敗した項目があるか確認する制約クラスです。
        /// </summary>
        private sealed class ConstraintBeginBatchLock : IBusinessConstraint
        {
            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region ロックに失敗した補助結合の情報を含んでいないか確認

                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                if (context == null || context.Targets == null)
                {
                    return;
                }

                // 排他ロックレコード一覧が設定済みであれば成功扱い。
                if (context.ExcusiveRecordList != null && context.ExcusiveRecordList.Count > 0)
                {
                    return;
                }

                // Locks are taken under the context's LockName with one key per HojoUnionId.
                // Distinct drops keys that compare equal, so several Hojo rows of one union
                // request a single lock.
                var bcExclusiveRecord = BCCommonFactory.Instance.CreateBCExclusiveRecord();
                BEExclusiveRecord target = new BEExclusiveRecord { Name = (methodContext).LockName };
                var multipleKeyList = context.Targets.ConvertAll(beHojo => new MultipleKey(beHojo.HojoUnionId));
                var lockResult = bcExclusiveRecord.BatchLock(target, multipleKeyList.Distinct().ToList());
                // Both a Completed status and IsLocked are required. A successful call that still
                // could not lock goes to the error branch.
                if (lockResult.Status == BusinessStatus.Completed && lockResult.IsLocked)
                {
                    // 排他ロックレコード一覧を更新する。
                    context.ExcusiveRecordList = lockResult.LockedRecords;
                }
                else
                {
                    // On failure the user id of the first exclusive record returned is turned into
                    // a user name, which is shown in the lock message under code 002.
                    var bcCommonSystemUser = BCCommonFactory.Instance.CreateBCCommonSystemUser();
                    string name =
                        bcCommonSystemUser.GetUserName_Internal(lockResult.ExclusiveRecords[0].UserId);
                    context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage1(Info, name));
                }

                #endregion
            }
        }

        /// <summary>
        /// 勘定科目ID未指定項目を表す制約クラスです。
        /// </summary>
        private sealed class ConstraintUnspecifiedKmkId : IBusinessConstraint
        {
            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region Targetsの勘定科目ID確認

                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                if (context == null || context.Targets == null)
                {
                    return;
                }

                // Same rule as the HojoUnionId check but on KmkId: an empty Targets list passes,
                // and any KmkId of 0 gives error 532.
                if (context.Targets.All(beHojo => beHojo.KmkId != 0))
                {
                    return;
                }

                context.SetConstraintError("532",
                    "勘定科目IDを指定していない補助科目が含まれているためロックできません。");

                #endregion
            }
        }

        /// <summary>
        /// マスタロックで入力権限のない勘定科目が指定されていないか確認する制約クラスです。
        /// </summary>
        private sealed class ConstraintSetReferenceMasterLock : IBusinessConstraint
        {
            /// <summary>
            /// Rows to test, fixed at construction; the check uses this list rather than
            /// context.Targets.
            /// </summary>
            private List<BEHojo> HojoList { get; set; }

            public ConstraintSetReferenceMasterLock(List<BEHojo> beHojoList)
            {
                HojoList = beHojoList;
            }

            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region MasterLockの取得

                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                if (context == null)
                {
                    return;
                }

                // Master locks are loaded lazily and shared on the context. If loading fails, the
                // check ends without adding an error of its own.
                if (context.MasterLocks == null)
                {
                    if (!context.RetrieveMasterLocks())
                    {
                        return;
                    }
                }

                #endregion

                #region MasterLockで入力権限のない勘定科目かのチェック

                // Any master lock entry for the row's KmkId fails the row, whatever its LockType.
                // The loop stops at the first match, so at most one 530 error is set however many
                // rows match.
                foreach (BEHojo beHojo in HojoList)
                {
                    if (context.MasterLocks.Exists(masterLock => masterLock.LockKmkId == beHojo.KmkId))
                    {
                        context.SetConstraintError("530",
                            "補助科目に入力権限のない [勘定科目] が指定されているため、ロックできません。");
                        return;
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 共通補助と科目別補助名称変更を指定して、変更先補助科目の共通補助フラグと一致しているかの制約クラスです。
        /// </summary>
        private sealed class ConstraintChangeToSameSection : IBusinessConstraint
        {
            /// <summary>
            /// 補助科目が既に変更先と同じ区分である時にエラーとして扱うメッセージの書式です。
            /// </summary>
            private static readonly string s_ErrorMessageFormat =
                "補助科目 '{0} {1}' は既に{2}であるため、変更できません。" + Environment.NewLine +
                "[最新の情報に更新] を実行して内容を確認してから、もう一度操作してください。";

            /// <summary>
            /// True when the change goes to the common section, false when it goes to the
            /// per-account section.
            /// </summary>
            private readonly bool m_ToCommonSection;

            /// <summary>
            /// 変更先補助科目の共通補助フラグを指定して本クラスのインスタンスを初期化します。
            /// </summary>
            /// <param name="toCommonSection">変更先補助科目が共通補助である場合は真、変更先補助科目が科目別補助の場合は偽</param>
            public ConstraintChangeToSameSection(bool toCommonSection)
            {
                m_ToCommonSection = toCommonSection;
            }

            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                #region コンテキスト取得終了

                var context = methodContext as BCHojoMethodContext;
                // The null-conditional operator makes a failed context cast arrive here as a null
                // row as well, so one check covers both cases.
                var beHojo = context?.Source as BEHojo;
                if (beHojo == null)
                {
                    return;
                }

                #endregion

                BEHojo target = beHojo;
                #region 他の補助科目データを取得する

                var bcHojo = new BCHojo();
                // Loads the common Hojo rows of the same union through a new BCHojo. If that query
                // fails, the check passes rather than reporting an error.
                var result = bcHojo.GetCommonHojoSimpleList(beHojo.HojoUnionId, 2);
                if (result.Status == BusinessStatus.Error)
                {
                    return;
                }

                #endregion

                #region Targetの共通補助フラグを確認する

                // A union counts as common when the query returns at least one row. The error
                // fires when the current section already equals the requested one: toCommon true
                // with rows present, or toCommon false with no rows.
                var isCommonHojo = result.Target.Count > 0;
                if ((m_ToCommonSection && isCommonHojo) || (!m_ToCommonSection && !isCommonHojo))
                {
                    // Example: m_ToCommonSection false and zero rows gives section 科目別補助 in
                    // message 540, together with the row's Code and Name.
                    var section = isCommonHojo ? "共通補助" : "科目別補助";
                    context.SetConstraintError("540",
                        string.Format(s_ErrorMessageFormat, target.Code, target.Name, section));
                }

                #endregion
            }
        }
        #endregion

    }
}
