/*
 * Carries sub-account records from one fiscal year into the current one, clears a given
 * sub-account type ID through the data layer, and registers a single sub-account together with a
 * master log entry. The annual update takes the "Hojo" lock and checks its constraints. In
 * re-update mode it then links incoming rows to stored rows that already match them, remaps
 * account, cash-flow and tax class IDs to the current year, rejects code collisions and
 * batch-creates what remains through BatchCreateCore. In both modes a new row's OrgId holds the Id
 * of the source row it came from. When an inner call fails, its error is recorded on the caller's
 * result, its result is attached as InnerResult, and the method returns at once.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目のマスター情報を管理するクラスです。
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        #region 年初更新

        /// <summary>
        /// The returned Target lists the stored sub-accounts first (re-update mode only), followed
        /// by the rows BatchCreateCore created. Re-update mode also writes one master log entry for
        /// each created row whose account is in beKmkList.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = "BCHJO951900")]
        [TransactionSupport(TransactionMode.Required)]
        #region ■補助科目(List) UpdateAnnual_Internal(補助科目(List)、再更新フラグ、会社、勘定科目(List)、入出金情報(List)、対象年度の勘定科目(List)、消費税区分更新区分、消費税区分(Dictionary）、補助種別情報(List))

        ///-----------------------------------------------------------------------------
        /// <summary>
        ///   <para>年初更新時に指定の補助科目条件を更新します。</para>
        /// </summary>
        /// <param name="beHojoList">補助科目(List)</param>
        /// <param name="reUpdate">再更新フラグ</param>
        /// <param name="beComp">会社</param>
        /// <param name="beKmkList">勘定科目(List)</param>
        /// <param name="beCashFlowItemList">入出金情報(List)</param>
        /// <param name="originAreaKmkList">対象年度の勘定科目(List)の組織情報</param>
        /// <param name="updateTaxClass">消費税区分更新区分</param>
        /// <param name="taxClassDict">消費税区分Dictionary</param>
        /// <param name="beHsList">補助種別情報(List)</param>
        /// <returns>更新結果</returns>
        TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<BEHojo>> IBCHojoInternal.UpdateAnnual_Internal(System.Collections.Generic.List<BEHojo> beHojoList, bool reUpdate, BEComp beComp, System.Collections.Generic.List<BEKmk> beKmkList, System.Collections.Generic.List<BECashFlowItem> beCashFlowItemList, System.Collections.Generic.List<BEKmk> originAreaKmkList, UpdateTaxClass updateTaxClass, System.Collections.Generic.Dictionary<int, BETaxClass> taxClassDict, System.Collections.Generic.List<BEHs> beHsList)
        {
            BusinessEntityResult<List<BEHojo>> retResult = new BusinessEntityResult<List<BEHojo>>();

            // The context wraps retResult, and every error exit below records its error on the
            // context and then returns retResult.
            var methodContext = new BCHojoMethodContext(retResult);
            methodContext.Targets = beHojoList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;
            methodContext.Comp = beComp;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEHojo>());
            methodContext.Constraints.Add(new ConstraintUpdateAnnualHojoCodeLength());

            // The lock is taken before the constraint check, so the check and every later read and
            // write run under the "Hojo" lock.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return retResult;
            }

            // Only the list is copied; the entries are the caller's objects, so the code padding
            // and ID rewrites below are visible through beHojoList too.
            List<BEHojo> targetCollection = new List<BEHojo>();
            targetCollection.AddRange(beHojoList);

            // Outside re-update mode this stays empty, so BatchCreateCore receives no stored rows
            // and the result holds only the created rows.
            List<BEHojo> originOutHojoList = new List<BEHojo>();

            //勘定科目Dictionary（現在組織情報取得用）
            Dictionary<int, BEKmk> kmkIdKeyDic = beKmkList.ToDictionary(kmk => kmk.Id);

            if (reUpdate)
            {
                // Maps a source-year account ID, as kept in a current account's OrgId, to that
                // current account. Zero OrgIds are skipped and the first account wins on
                // duplicates. Example: a current account with Id 40 and OrgId 7 moves an incoming
                // row with KmkId 7 to account 40.
                Dictionary<int, BEKmk> kmkOrgIdKeyDic = new Dictionary<int, BEKmk>();
                beKmkList.ForEach(delegate(BEKmk beKmk) {
                    if (beKmk.OrgId == 0) return;
                    if (!kmkOrgIdKeyDic.ContainsKey(beKmk.OrgId)) kmkOrgIdKeyDic.Add(beKmk.OrgId, beKmk);
                });

                // The collation type must be known before any code comparison below, because the
                // dictionaries and sets are built with collation-aware comparers.
                if (!methodContext.RetrieveCollationType()) return retResult;

                //'テーブルに登録されている補助科目の取得
                #region Find

                BusinessEntityResult<List<BEHojo>> targetHojoResult = this.Find(null);

                // Every stored sub-account; these seed the collision sets and lead the returned
                // list.
                originOutHojoList = targetHojoResult.Target;

                int comp_CodeLength = methodContext.Comp.HojoCodeLength;
                // The pattern matches any non-digit, so IsMatch returning false means the code is
                // all digits, and only such codes are zero-filled.
                Regex regexValidHojoCode = new Regex(@"[^0-9]");

                //'更新対象の外部組織に紐付く補助科目を更新対象から除外→DBにある院外組織の補助科目と比較し、同じものは更新しない。
                //DB一覧の補助科目から、更新対象の外部組織に紐付く補助科目を除いたDictionary
                //         キー→DB一覧の補助科目ID
                //         値  →DB一覧の補助科目
                Dictionary<int, BEHojo> associateTargetHojoDic = new Dictionary<int, BEHojo>();

                //'DB一覧の補助科目中の外部組織IDで裏引きするDictionary
                //キー→外部組織ID
                //'値→DB一覧の補助科目
                Dictionary<int, BEHojo> orgIdKeyHojoDic = new Dictionary<int, BEHojo>();

                // associateTargetHojoDic starts with every stored row and ends up holding the rows
                // still free to be linked by code and account. orgIdKeyHojoDic indexes stored rows
                // by nonzero OrgId, and the first row wins on duplicates.
                targetHojoResult.Target.ForEach(delegate(BEHojo target) {
                    associateTargetHojoDic.Add(target.Id, target);
                    if (target.OrgId == 0) return;
                    if (!orgIdKeyHojoDic.ContainsKey(target.OrgId)) orgIdKeyHojoDic.Add(target.OrgId, target);
                });
                
                targetCollection.RemoveAll(delegate(BEHojo target) {

                    // A stored row whose OrgId equals this incoming Id was already carried over
                    // from this source row. The incoming row is dropped from creation, and that
                    // stored row is no longer a candidate for linking.
                    if (orgIdKeyHojoDic.ContainsKey(target.Id))
                    {
                        associateTargetHojoDic.Remove(orgIdKeyHojoDic[target.Id].Id);
                        return true;
                    }

                    // Example with a code length of 5: Code "12" becomes "00012". ExtendedCode
                    // follows only if it equalled Code under the collation; a distinct extended
                    // code is kept as it was.
                    if (methodContext.Comp.HojoCodeFillZero && !regexValidHojoCode.IsMatch(target.Code))
                    {
                        string updateCode = target.Code.PadLeft(comp_CodeLength, '0');
                        if (StringTool.Equals(target.Code, target.ExtendedCode, methodContext.CollationType)) target.ExtendedCode = updateCode;
                        target.Code = updateCode;
                    }
                    return false;
                });

                #endregion

                //前処理
                targetCollection.ForEach(delegate(BEHojo target) {

                    //'連携用組織IDを連携用勘定科目IDから求める
                    target.KmkId = kmkOrgIdKeyDic[target.KmkId].Id;

                });

                //targetCollectionのコードと勘定科目IDから求めた連結キーから、targetCollectionへのDictionary 
                Dictionary<string, BEHojo> codeAndKmkIdKeyTargetDic = new Dictionary<string, BEHojo>(StringTool.CreateEqualityComparer(methodContext.CollationType));
                // Just before this, each remaining row's KmkId was replaced by the current account
                // found through kmkOrgIdKeyDic; a KmkId with no such account throws
                // KeyNotFoundException. Keys look like "[00012]-[40]" and compare with the
                // collation comparer. The first incoming row wins on a duplicate key.
                targetCollection.ForEach(delegate(BEHojo target) {
                    //'コードと勘定科目IDから求められる連結キー
                    string codeAndKmkIdKeyStr = string.Format("[{0}]-[{1}]", target.Code, target.KmkId);

                    if (!codeAndKmkIdKeyTargetDic.ContainsKey(codeAndKmkIdKeyStr)) codeAndKmkIdKeyTargetDic.Add(codeAndKmkIdKeyStr, target);
                });

                //'外部組織に紐付かずDBにも一致する補助科目が存在する補助科目をasociateTargetHojoDicから抽出
                List<BEHojo> eraceHojoList = associateTargetHojoDic.Values.ToList().FindAll(delegate(BEHojo updateAreaHojo) {

                    BEHojo sameKeyHojo;

                    //'コードと勘定科目IDから求められる連結キー
                    var codeAndKmkIdKeyStr = string.Format("[{0}]-[{1}]", updateAreaHojo.Code, updateAreaHojo.KmkId);

                    // FindAll has side effects here. When a free stored row matches an incoming
                    // row by code and account, the stored row takes the incoming Id as its OrgId
                    // and the incoming row is taken out of creation. Its key is also removed, so a
                    // second stored row with the same key cannot claim the same incoming row.
                    if (!codeAndKmkIdKeyTargetDic.TryGetValue(codeAndKmkIdKeyStr, out sameKeyHojo)) return false;

                    updateAreaHojo.OrgId = sameKeyHojo.Id;

                    //'外部組織紐付き補助科目を更新対象の補助科目一覧から除去し、
                    targetCollection.Remove(sameKeyHojo);

                    //'対象から除去したことを記録する
                    codeAndKmkIdKeyTargetDic.Remove(codeAndKmkIdKeyStr);

                    return true;
                });

                //外部組織IDを現在の補助科目IDに更新する
                BusinessEntityResult<List<BEHojo>> updateOrgResult = BCFactory.Instance.CreateBCHojoInternal().UpdateOrgID_Internal(eraceHojoList);
                // UpdateOrgID_Internal persists the OrgIds set above. On failure, the inner error
                // code minus its first eight characters is recorded.
                if (updateOrgResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(updateOrgResult.ErrorCode.Substring(8), updateOrgResult.ErrorMessage);
                    retResult.InnerResult = updateOrgResult;
                    return retResult;
                }


                // Indexes cash-flow items by OrgId, including 0, with the first item winning, so
                // source-year cash-flow IDs can be translated to current ones.
                Dictionary<int, BECashFlowItem> beCaxhFlowItemDic = new Dictionary<int, BECashFlowItem>();
                beCashFlowItemList.ForEach(delegate(BECashFlowItem target) {
                    if (!beCaxhFlowItemDic.ContainsKey(target.OrgId)) beCaxhFlowItemDic.Add(target.OrgId, target);
                });

                //'更新対象の補助科目の現在組織IDを作成し、一時Idは再付番する
                targetCollection.ForEach(delegate(BEHojo target) {


                    // OrgId keeps the source row's Id, and Id is reset to 0 so the row no longer
                    // carries a source-year ID. HsId survives only if that type still exists in
                    // beHsList.
                    target.OrgId = target.Id;

                    target.Id = 0;
                    // 補助種別が削除されていたら、補助種別はとりあえずは未設定扱いにする。
                    if (beHsList == null || beHsList.Exists(delegate(BEHs hs) { return target.HsId == hs.Id; }) == false)
                    {
                        target.HsId = 0;
                    }
                    target.HojoUnionId = 0;

                    // Each nonzero cash-flow ID becomes the Id of the item whose OrgId equals it.
                    // Zero means unset and is left alone. A nonzero ID with no matching item
                    // throws KeyNotFoundException.
                    if (target.DrCfDirectId != 0) target.DrCfDirectId = beCaxhFlowItemDic[target.DrCfDirectId].Id;
                    if (target.CrCfDirectId != 0) target.CrCfDirectId = beCaxhFlowItemDic[target.CrCfDirectId].Id;
                    if (target.DrCfIndirectId != 0) target.DrCfIndirectId = beCaxhFlowItemDic[target.DrCfIndirectId].Id;
                    if (target.CrCfIndirectId != 0) target.CrCfIndirectId = beCaxhFlowItemDic[target.CrCfIndirectId].Id;
                    if (target.PlCfIndirectId != 0) target.PlCfIndirectId = beCaxhFlowItemDic[target.PlCfIndirectId].Id;

                    // Tax class IDs are converted through taxClassDict only for these two modes;
                    // any other UpdateTaxClass value leaves them unchanged.
                    if (updateTaxClass == UpdateTaxClass.Tax8Percentage )
                    {
                        target.DrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, target.DrTaxClassId);
                        target.CrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, target.CrTaxClassId);
                    }
                    else if (updateTaxClass ==  UpdateTaxClass.tax10Percentage)
                    {
                        target.DrTaxClassId = TaxClassTool.Get10PercentTaxClassId(taxClassDict, target.DrTaxClassId);
                        target.CrTaxClassId = TaxClassTool.Get10PercentTaxClassId(taxClassDict, target.CrTaxClassId);
                    }

                });

                //'以下被り処理

                HashSet<string> codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(methodContext.CollationType));
                // Both sets are seeded with "[code]-[KmkId]" keys of the stored rows. An incoming
                // row therefore collides either with a stored row or with an earlier incoming row.
                HashSet<string> exCodeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(methodContext.CollationType));

                originOutHojoList.ForEach(delegate(BEHojo target) {
                    codeHashSet.Add(string.Format("[{0}]-[{1}]", target.Code, target.KmkId));
                    exCodeHashSet.Add(string.Format("[{0}]-[{1}]", target.ExtendedCode, target.KmkId));
                });

                //現在のDB
                //'なるべく、勘定科目在りのための用意を補助科目の段階で求められるようにしておく。
                //          Dictionary(Of Integer, BEKmk)(勘定科目IDキー、勘定科目)

                Dictionary<int, BEKmk> originAreaKmkDic = originAreaKmkList.ToDictionary(target => target.Id);

                // HashSet.Add returning false signals a collision, and Exists stops at the first
                // one. A code clash records "001" and an extended code clash records "008". The
                // method then returns before anything is created.
                if (targetCollection.Exists(delegate(BEHojo target)
                {
                    if (!codeHashSet.Add(string.Format("[{0}]-[{1}]", target.Code, target.KmkId)))
                    {
                        string message = ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target);

                        BEKmk kmk = null;
                        if (kmkIdKeyDic.TryGetValue(target.KmkId, out kmk))
                        {
                            BEKmk orgKmk = null;
                            // The prefix names the source-year account found through the current
                            // account's OrgId, in the form "勘定科目 'code name' の". If either lookup
                            // fails, the message has no prefix.
                            if (originAreaKmkDic.TryGetValue(kmk.OrgId, out orgKmk)) message = string.Format("{0} '{1} {2}' の", "勘定科目", orgKmk.Code, orgKmk.Name) + message;
                        }

                        methodContext.SetConstraintError("001", message);

                        return true;
                    }

                    if (!exCodeHashSet.Add(string.Format("[{0}]-[{1}]", target.ExtendedCode, target.KmkId)))
                    {
                        string message = ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, target.ExtendedCode);

                        BEKmk kmk = null;
                        if (kmkIdKeyDic.TryGetValue(target.KmkId, out kmk))
                        {
                            BEKmk orgKmk = null;
                            if (originAreaKmkDic.TryGetValue(kmk.OrgId, out orgKmk)) message = string.Format("{0} '{1} {2}' の", "勘定科目", orgKmk.Code, orgKmk.Name) + message;
                        }

                        methodContext.SetConstraintError("008", message);

                        return true;
                    }

                    return false;
                })) return retResult;

            }
            else   //'年度を跨いでコピーする場合は外部組織を保持する
            {
                // A copy across years does no matching or remapping. Rows keep their Id and
                // account IDs, and OrgId is set to that same Id.
                targetCollection.ForEach(delegate(BEHojo target) {
                    target.OrgId = target.Id;
                });
            }

            #region BatchCreateCore

            // The stored rows are passed along with the rows to create; in copy mode that list is
            // empty.
            BusinessEntityResult<List<BEHojo>> returnResult = BatchCreateCore(beComp, targetCollection, beKmkList, originOutHojoList);
            if (returnResult.Status == BusinessStatus.Error)
            {
                // Same error handling as after UpdateOrgID_Internal: the inner code minus its
                // first eight characters, with the inner result attached.
                methodContext.SetConstraintError(returnResult.ErrorCode.Substring(8), returnResult.ErrorMessage);
                retResult.InnerResult = returnResult;
                return retResult;
            }

            #endregion
            //'再更新モードのときはマスターログ作成

            if (reUpdate)
            {
                List<BEMasterLog> masterLogList = new List<BEMasterLog>();
                // One Update entry per created row whose current account is in kmkIdKeyDic. The
                // parent code is that account's code and every Old field is empty. Rows whose
                // account is not found get no entry.
                targetCollection.ForEach(delegate(BEHojo target) {
                    BEKmk oldBeKmk;
                    if(!kmkIdKeyDic.TryGetValue(target.KmkId, out oldBeKmk)) return;

                    BEMasterLog beMasterLog = new BEMasterLog()
                    {
                        Kind = MasterLogKind.Update,
                        Type = MasterLogType.HojoType,
                        NewCode = target.Code,
                        NewName = target.Name,
                        NewFormalName = target.FormalName,
                        NewParentCode = oldBeKmk.Code,

                        OldCode = string.Empty,
                        OldName = string.Empty,
                        OldFormalName = string.Empty,
                        OldParentCode = string.Empty,
                    };
                    masterLogList.Add(beMasterLog);
                });

                // No call is made when no entry was built.
                if (masterLogList.Count > 0)
                {
                    BusinessResult br = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                    if (br.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(br.ErrorCode.Substring(8), br.ErrorMessage);
                        retResult.InnerResult = br;
                        return retResult;
                    }
                }

            }

            #region 外部組織作成

            //'テーブルにある補助科目に結合して返却する
            originOutHojoList.AddRange(returnResult.Target);

            #endregion

            #region 返却情報設定

            //'結果値を代入
            retResult.Target = originOutHojoList;

            #endregion

            // Target was set just above to the stored rows followed by the newly created ones.
            return retResult;

        }

        #endregion

        #endregion

        #region 補助科目の補助種別IDクリア (補助種別ID)

        ///-----------------------------------------------------------------------------
        /// <summary>
        ///   <para>補助科目の補助種別IDをクリアします。</para>
        /// </summary>
        /// <param name="hsID">補助種別ID</param>
        /// <returns>処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = "BCHJO922900")]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCHojoInternal.ClearHsID_Internal(int hsID)
        {
            AccBusinessResult businessResult = new AccBusinessResult();
            var methodContext = new BCHojoMethodContext(businessResult);

            methodContext.MethodCode = MethodCode_ClearHsID;

            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // The result of CheckConstraints, which includes ConstraintBeginAllLocks, replaces
            // businessResult and is cast to AccBusinessResult.
            businessResult = (AccBusinessResult)methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                // ExclusiveLockUser is copied from the context, so the caller can see which user
                // holds the lock.
                businessResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return businessResult;
            }

            // Unlock is reached only after the clear completes; the error path above returns
            // before it.
            DAFactory.Instance.CreateDAHojo().BatchClearHsID(hsID);

            methodContext.Unlock();

            return businessResult;
        }

        #endregion

        #region 登録 (補助科目)

        ///-----------------------------------------------------------------------------
        /// <summary>
        ///   <para>指定された補助科目情報から補助科目を一件登録し、マスターログを作成します。</para>
        /// </summary>
        /// <param name="beHojo">補助科目情報</param>
        /// <param name="beKmk">勘定科目情報</param>
        /// <param name="collationType">照合順序</param>
        /// <returns>登録後の補助科目情報返却値</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = "BCHJO601900")]
        [TransactionSupport(TransactionMode.RequiresNew)]
        private BusinessEntityResult<BEHojo> CreateCoreWrapper(BEHojo beHojo, BEKmk beKmk, DatabaseCollationType? collationType)
        {
            // Runs in its own new transaction (RequiresNew) under the "Hojo" lock, and creates the
            // row through CreateCore with the given account and collation.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");
            BusinessEntityResult<BEHojo> retResult = CreateCore(beHojo, null, null, beKmk, collationType, false, true, false);

            if (retResult.Status == BusinessStatus.Error)
            {
                return retResult;
            }

            // Logged as an Update with empty Old fields, using beHojo's values after CreateCore
            // and the account code as the parent code.
            BEMasterLog beMasterLog = new BEMasterLog()
            {
                Kind = MasterLogKind.Update,
                Type = MasterLogType.HojoType,
                NewCode = beHojo.Code,
                NewName = beHojo.Name,
                NewFormalName = beHojo.FormalName,
                NewParentCode = beKmk.Code,

                OldCode = string.Empty,
                OldName = string.Empty,
                OldFormalName = string.Empty,
                OldParentCode = string.Empty,
            };
            BusinessResult result = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { beMasterLog }, true);
            if (result.Status == BusinessStatus.Error)
            {
                // If logging fails, the error is set on retResult, which still carries the
                // CreateCore outcome, and the inner result is attached.
                retResult.SetErrorInfo(result.ErrorCode.Substring(8), result.ErrorMessage);
                retResult.InnerResult = result;
            }

            return retResult;
        }
        #endregion
    }
}
