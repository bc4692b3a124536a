/*
 * Copies a batch of source-area account items into the company's own area for the annual update,
 * and separately clears one head/branch office ID from every account item. The annual update first
 * takes the "Kmk" sync lock and checks its constraints. When re-updating, it drops or relinks
 * items already present in the own area, rewrites the rest so their IDs and references point at
 * own-area rows, and rejects duplicates before inserting. Every inserted row keeps its source ID
 * in OrgId, which later steps use to translate source references into own-area IDs. Key violations
 * raised by the insert become constraint errors, and on success the method returns the own area's
 * full account list, read again after the insert.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.DataAccess;

    /// <summary>
    /// [BC]勘定科目
    /// </summary>
    [SessionContext(SessionMode.CallerShared), LoggingContext, OperationLogContext]
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    public partial class BCKmk : ContextBoundObject, IBCKmkInternal, IBCKmk
    {
        /// <summary>
        /// [IBC]年次更新
        /// </summary>
        /// <param name="beKmkList">対象勘定科目情報(ソース領域データ)</param>
        /// <param name="reUpdate">必要な場合自動的に再更新を行うかどうか</param>
        /// <param name="beComp">会社マスタ情報</param>
        /// <param name="beCashFlowItemList">キャッシュフロー集計情報(自領域データ)</param>
        /// <param name="beFinancingItemList">資金繰実績集計情報(自領域データ)</param>
        /// <param name="updateTaxClass">消費税の更新</param>
        /// <param name="taxClassDict">税区分情報Dictionary(自領域データ)</param>
        /// <param name="beHsList">本社支社情報List(自領域データ)。 取得出来ない場合null。BC内で例外として処理する</param>
        /// <returns>BusinessEntityResult<BEKmk> 更新後の勘定科目情報List</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_UpdateAnnual + "900")]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEKmk>> IBCKmkInternal.UpdateAnnual_Internal(List<BEKmk> beKmkList, bool reUpdate, BEComp beComp, List<BECashFlowItem> beCashFlowItemList, List<BEFinancingItem> beFinancingItemList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict, List<BEHs> beHsList)
        {
            // 戻り値作成
            BusinessEntityResult<List<BEKmk>> retResult = new BusinessEntityResult<List<BEKmk>>();

            // The method context shares retResult, so errors set through
            // methodContext.SetConstraintError land in the value this method returns.
            var methodContext = new BCKmkMethodContext(retResult)
            {
                Targets = beKmkList,
                MethodCode = MethodCode_UpdateAnnual,
                Comp = beComp
            };

            // 制約条件
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEKmk>());
            // These constraints run only at CheckConstraints below, after the sync lock is taken.
            // A null beKmkList therefore ends the call there, before any list work.
            methodContext.Constraints.Add(new ConstraintUpdateAnnualKmkCodeLength());

            // 同期処理マネージャ。同期用テーブルをロックする。
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");

            //不変条件チェック
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                // retResult already carries the error that the constraint check set, so it is
                // returned as is, with no rows touched.
                return retResult;
            }

            // 勘定科目更新対象配列(ソース・自領域混在)
            var targetCollection = new List<BEKmk>();
            targetCollection.AddRange(beKmkList);
            // The list is sorted before IDs are assigned because the ConnectionKmkId loop further
            // down can only resolve a link to a source item that appears earlier in this list.
            targetCollection.Sort(CompareKmkConnection);

            // 自領域の全勘定科目情報配列
            List<BEKmk> allKmkList = new List<BEKmk>();

            // This counts only rows whose Id is 0. In the re-update branch every remaining item is
            // set to 0; in the other branch only items that arrive with Id 0 are counted.
            int insertCount;
            // 再更新する場合
            if (reUpdate)
            {
                // データベースの照合順序
                BPContext context = CallContextAccessor.GetBPContext();
                // The collation is used later so that code comparisons, dictionary keys and hash
                // sets treat strings the way the database does; otherwise, for example, case
                // differences could slip past the duplicate checks and then fail at insert.
                BusinessResult<DatabaseCollationType> getCollationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName);
                DatabaseCollationType collationType = getCollationResult.BusinessValue;

                // 会社マスタ情報.勘定科目属性パターンから取得した既存の自領域勘定科目情報配列

                int kmkAttributePattern = (methodContext.Comp == null) ? 0 : methodContext.Comp.DefaultKmkAttributePattern;
                var kmkCondition = new BEKmkCondition()
                {
                    Pattern = kmkAttributePattern
                };
                // This reads the own area's existing items for the company's attribute pattern.
                // The same list seeds allKmkList, which is then used for the duplicate checks and
                // for resolving connections.
                var kmkListResult = this.Find(kmkCondition);
                allKmkList = kmkListResult.Target;

                // 勘定科目桁を取得する
                int kmkCodeLength = methodContext.Comp.KmkCodeLength;

                // 数字以外
                var zeroPatternRegex = new Regex(@"[^0-9]");

                // 共通化情報のあるターゲット勘定科目情報
                Dictionary<int, BEKmk> associateTargetKmkDic = new Dictionary<int, BEKmk>();
                // associateTargetKmkDic starts with every existing item keyed by Id; items already
                // linked get removed from it below, so what remains is the set of candidates for
                // relinking. orgIdKeyKmkDic keeps the first existing item for each nonzero OrgId
                // and ignores later ones.
                Dictionary<int, BEKmk> orgIdKeyKmkDic = new Dictionary<int, BEKmk>();
                kmkListResult.Target.ForEach(target =>
                {
                    // Dictionary.Add throws on a duplicate key, so this relies on the existing
                    // item IDs being unique.
                    associateTargetKmkDic.Add(target.Id, target);
                    if (target.OrgId == 0)
                    {
                        return;
                    }

                    if (!orgIdKeyKmkDic.ContainsKey(target.OrgId))
                    {
                        orgIdKeyKmkDic.Add(target.OrgId, target);
                    }
                });

                // ソースの勘定科目情報の中から共通化されているものを除く
                targetCollection.RemoveAll(target =>
                {
                    // When a source item's Id is already an OrgId in the own area, it was copied
                    // before. It is dropped from the insert list, and its own-area copy is removed
                    // from the relink candidates so it cannot be matched a second time.
                    if (orgIdKeyKmkDic.ContainsKey(target.Id))
                    {
                        associateTargetKmkDic.Remove(orgIdKeyKmkDic[target.Id].Id);

                        return true;
                    }

                    // 会社マスタ情報.「科目コードの前ゼロ落とし情報」していて、すべて数値の場合にHITするように 
                    if (methodContext.Comp.KmkCodeFillZero && !zeroPatternRegex.IsMatch(target.Code))
                    {
                        // This branch runs only when the code has no non-digit characters. For
                        // example, code "12" with a KmkCodeLength of 5 becomes "00012", and a code
                        // already at the length or longer stays unchanged.
                        string padZeroCode = target.Code.PadLeft(kmkCodeLength, '0');

                        //コード・拡張コードのどちらにも入力されていた場合は両方の値を変える
                        if (StringTool.Equals(target.Code, target.ExtendedCode, collationType))
                        {
                            target.ExtendedCode = padZeroCode;
                        }
                        target.Code = padZeroCode;


                    }

                    return false;
                });

                // ソースの勘定科目情報情報Dictionary(コードと発生要因が同一な勘定科目が存在しないかチェックする用)
                Dictionary<string, BEKmk> codeAndTypeKeyTargetDic = new Dictionary<string, BEKmk>(StringTool.CreateEqualityComparer(collationType));

                targetCollection.ForEach(target =>
                {
                    // The key joins the code and the numeric income type, so code "00012" with
                    // type 1 gives "[00012]-[1]". Only the first source item per key is kept, and
                    // the comparer follows the database collation.
                    string key = string.Format("[{0}]-[{1}]", target.Code, (int)target.IncomeType);
                    if (!codeAndTypeKeyTargetDic.ContainsKey(key))
                    {
                        codeAndTypeKeyTargetDic.Add(key, target);
                    }
                });

                // 更新先が自領域の勘定科目情報対象の配列
                var updateOrgIdTargetList = associateTargetKmkDic.Values.ToList().FindAll(updateAreaKmk =>
                {
                    // ソースの勘定科目情報と同一コード・発生要因が存在しなければfalse
                    string key = string.Format("[{0}]-[{1}]", updateAreaKmk.Code, (int)updateAreaKmk.IncomeType);
                    BEKmk sourceKmk;
                    // An existing unlinked item matches when a remaining source item has the same
                    // code and income type. It is then linked to that source by OrgId instead of
                    // inserting a copy.
                    if (!codeAndTypeKeyTargetDic.TryGetValue(key, out sourceKmk))
                    {
                        return false;
                    }

                    // 存在していた場合、ソース勘定科目情報の主キーを適用
                    updateAreaKmk.OrgId = sourceKmk.Id;

                    // Removing the source from both the insert list and the key dictionary ensures
                    // each source item links to at most one existing item.
                    targetCollection.Remove(sourceKmk);
                    codeAndTypeKeyTargetDic.Remove(key);


                    return true;
                });

                // 共通化されていた勘定科目は情報を更新する配列
                BusinessEntityResult<List<BEKmk>> updateOrgIdResult = BCFactory.Instance.CreateBCKmkInternal().UpdateOrgID_Internal(updateOrgIdTargetList);
                if (updateOrgIdResult.Status == BusinessStatus.Error)
                {
                    // The error code is cut by the length of this method's code, keeping only the
                    // part after that prefix, so the error can be re-raised under UpdateAnnual's
                    // own method code. The inner result is kept alongside it.
                    methodContext.SetConstraintError(updateOrgIdResult.ErrorCode.Substring(MethodCode_UpdateAnnual.Length), updateOrgIdResult.ErrorMessage);
                    retResult.InnerResult = updateOrgIdResult;
                    return retResult;
                }

                // KeyがOrgIDのCFDictionary
                Dictionary<int, BECashFlowItem> orgIdKeyCFItemDic = new Dictionary<int, BECashFlowItem>();
                Dictionary<int, BEFinancingItem> orgIdKeyFinancingItemDic = new Dictionary<int, BEFinancingItem>();
                // Both lookups map a source aggregate ID (the item's OrgId) to the own-area item,
                // and only the first item per OrgId is kept. They are what the reference rewriting
                // below relies on.
                beCashFlowItemList.ForEach(target =>
                {
                    if (!orgIdKeyCFItemDic.ContainsKey(target.OrgId))
                    {
                        orgIdKeyCFItemDic.Add(target.OrgId, target);
                    }
                });
                beFinancingItemList.ForEach(target =>
                {
                    if (!orgIdKeyFinancingItemDic.ContainsKey(target.OrgId))
                    {
                        orgIdKeyFinancingItemDic.Add(target.OrgId, target);
                    }
                });

                // ソースの勘定科目情報から共通化されていた勘定科目の情報を外す
                targetCollection.RemoveAll(target =>
                {
                    if (updateOrgIdTargetList.Contains(target))
                    {
                        // 取り除いた場合
                        return true;
                    }

                    // IDはOrgIDに
                    target.OrgId = target.Id;
                    // From here on, OrgId holds the source ID and Id 0 marks the row for insertion
                    // with a newly generated key.
                    target.Id = 0;

                    // 本社支社情報はBeHsList取得できない場合はBE.HsIdに0を設定
                    if (beHsList == null || !beHsList.Exists(hs => target.HsId == hs.Id))
                    {
                        // A head/branch office ID that does not exist in the own area, or any ID
                        // when beHsList is null, is cleared to 0 instead of being copied.
                        target.HsId = 0;
                    }

                    // CF情報もOrgIDからIDに書き換える処理
                    if (target.DrCfDirectId != 0)
                    {
                        // A value of 0 means no cash-flow item, so it is left as is. Any other
                        // source ID must appear as an OrgId in beCashFlowItemList, or the
                        // dictionary indexer throws KeyNotFoundException.
                        target.DrCfDirectId = orgIdKeyCFItemDic[target.DrCfDirectId].Id;
                    }

                    if (target.CrCfDirectId != 0)
                    {
                        target.CrCfDirectId = orgIdKeyCFItemDic[target.CrCfDirectId].Id;
                    }

                    if (target.DrCfIndirectId != 0)
                    {
                        target.DrCfIndirectId = orgIdKeyCFItemDic[target.DrCfIndirectId].Id;
                    }

                    if (target.CrCfIndirectId != 0)
                    {
                        target.CrCfIndirectId = orgIdKeyCFItemDic[target.CrCfIndirectId].Id;
                    }

                    if (target.PlCfIndirectId != 0)
                    {
                        target.PlCfIndirectId = orgIdKeyCFItemDic[target.PlCfIndirectId].Id;
                    }

                    // Unlike the cash-flow IDs, the financing IDs have no zero check. Whatever
                    // value each one holds, including 0, must exist as an OrgId in
                    // beFinancingItemList, or a KeyNotFoundException is thrown.
                    target.DrFinancingId = orgIdKeyFinancingItemDic[target.DrFinancingId].Id;

                    target.CrFinancingId = orgIdKeyFinancingItemDic[target.CrFinancingId].Id;

                    // 消費税種区分も8%,10%の税区分IDを自領域のIDに求めてコピーする処理
                    if (updateTaxClass == UpdateTaxClass.Tax8Percent)
                    {
                        // The tax class IDs are remapped only for the 8% and 10% options; for any
                        // other UpdateTaxClass value the source IDs pass through unchanged.
                        target.DrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, target.DrTaxClassId);
                        target.CrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, target.CrTaxClassId);
                    }
                    else if (updateTaxClass == UpdateTaxClass.Tax10Percent)
                    {
                        target.DrTaxClassId = TaxClassTool.Get10PercentTaxClassId(taxClassDict, target.DrTaxClassId);
                        target.CrTaxClassId = TaxClassTool.Get10PercentTaxClassId(taxClassDict, target.CrTaxClassId);
                    }

                    return false;
                });

                // 一括ソースのコードHashSet
                var codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                var exCodeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));

                // 勘定科目属性情報連絡番号HashSet
                var attributeLinkNumberHashSet = new HashSet<int>();

                // 自領域の全勘定科目を既存のコードHashSetに入れる
                allKmkList.ForEach(target =>
                {
                    // The sets start with the own area's existing code and extended-code keys, so
                    // the batch is checked against both stored rows and its own earlier items.
                    codeHashSet.Add(string.Format("[{0}]-[{1}]", target.Code, (int)target.IncomeType));
                    exCodeHashSet.Add(string.Format("[{0}]-[{1}]", target.ExtendedCode, (int)target.IncomeType));

                    // 勘定科目属性情報連絡番号削除可能かのチェック
                    if (!TORMETO.Acc.BusinessEntity.KmkAttributeTool.CanDelete(target.KmkAttributeLinkNumber))
                    {
                        // Only link numbers for which CanDelete returns false are tracked; the
                        // others are exempt from the uniqueness check.
                        attributeLinkNumberHashSet.Add(target.KmkAttributeLinkNumber);
                    }
                });
                // Exists stops at the first conflicting item, so at most one constraint error is
                // recorded. HashSet.Add both tests for and records each key, which lets a repeat
                // inside the batch fail on its second occurrence.
                if (targetCollection.Exists(target =>
                {
                    // 一括ソースでHashSetに入れられるかどうか(入れられなければ重複)
                    if (!codeHashSet.Add(string.Format("[{0}]-[{1}]", target.Code, (int)target.IncomeType)))
                    {
                        // "001" reports a duplicate of code plus income type.
                        methodContext.SetConstraintError(
                            "001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));

                        return true;
                    }

                    // 一括ソースの拡張コードでHashSetに入れられるかどうか
                    if (!exCodeHashSet.Add(string.Format("[{0}]-[{1}]", target.ExtendedCode, (int)target.IncomeType)))
                    {
                        // "008" reports a duplicate of extended code plus income type, checked
                        // only after the plain code passed.
                        methodContext.SetConstraintError(
                            "008",
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, target.ExtendedCode));

                        return true;
                    }

                    // 一括ソースの科目属性情報を持っている勘定科目で重複していないかどうか
                    if (!TORMETO.Acc.BusinessEntity.KmkAttributeTool.CanDelete(target.KmkAttributeLinkNumber) &&
                        !attributeLinkNumberHashSet.Add(target.KmkAttributeLinkNumber))
                    {
                        // RetrieveKmkAttribute works on methodContext.Target, so the target has to
                        // be set first. When the call returns false, the method stops here without
                        // setting error 528.
                        methodContext.Target = target;
                        if (!methodContext.RetrieveKmkAttribute())
                        {
                            return true;
                        }

                        methodContext.SetConstraintError(
                            "528",
                            string.Format("勘定科目属性 [{0}] の勘定科目は既に更新先領域で登録されているため、更新できません。",
                            methodContext.TargetAttribute.FormalName));

                        return true;
                    }

                    return false;
                }))
                {
                    return retResult;
                }
            }
            else
            {
                // 再更新しない場合
                targetCollection.ForEach(target => target.OrgId = target.Id);
            }

            // In the re-update path, all rows still in targetCollection have Id 0 at this point.
            insertCount = targetCollection.Count(target => target.Id == 0); // 新規登録用データの件数

            // 挿入先主キー
            int id = 0;

            // The generator is called only when something needs a new key, once for the whole
            // batch.
            if (insertCount > 0)
            {
                // 主キー採番
                id = new DAIdGenerator().New("Kmk", insertCount);
            }

            // This maps source IDs (OrgId) to own-area items, first the existing ones and then
            // each target as it is assigned. It stays empty before the loop when reUpdate is
            // false, because allKmkList was never filled.
            var newOrgIdKeyKmkDic = new Dictionary<int, BEKmk>();
            allKmkList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!newOrgIdKeyKmkDic.ContainsKey(target.OrgId))
                {
                    newOrgIdKeyKmkDic.Add(target.OrgId, target);
                }
            });

            // 新規データにIDを採番していく
            targetCollection.ForEach(target =>
            {

                // 新規データにIDを採番していく
                if (target.Id == 0)
                {
                    // Keys run consecutively from the generated start. For example, if New returns
                    // 500 for three new rows, they get 500, 501 and 502 in sorted list order.
                    target.Id = id++;
                }

                // 関連科目ID変換処理
                if (target.ConnectionKmkId != 0)
                {
                    BEKmk connectionTarget = null;
                    // A connection is translated only if the linked source item is already in the
                    // dictionary; otherwise the source ID stays as is, and a bad reference would
                    // surface as FK_Kmk_ConnectionKmkId at insert.
                    if (newOrgIdKeyKmkDic.TryGetValue(target.ConnectionKmkId, out connectionTarget))
                    {
                        target.ConnectionKmkId = connectionTarget.Id;
                    }
                }

                // The target is registered after its own connection lookup, so later rows can
                // resolve links to it, and the first item for an OrgId still wins.
                if (!newOrgIdKeyKmkDic.ContainsKey(target.OrgId))
                {
                    newOrgIdKeyKmkDic.Add(target.OrgId, target);
                }
                allKmkList.Add(target);
            });

            // ターゲットを挿入する
            try
            {
                int ret;
                // All rows go in one batch. Key violations come back as exceptions and are
                // translated below.
                DAFactory.Instance.CreateDAKmk().BatchInsert(targetCollection, out ret);
            }
            catch (DuplicateKeyConstraintException exception)
            {
                ConstraintUnique retConstraintUnique;
                // Only the two known unique keys become error "001" or "008"; any other constraint
                // name is rethrown unchanged.
                switch (exception.Constraint)
                {
                    // UKエラー
                    // 勘定科目情報
                    case "UK_Kmk_Code_IncomeType":
                        retConstraintUnique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;

                    case "UK_Kmk_ExtendedCode_IncomeType":
                        retConstraintUnique = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;

                    default:
                        throw;
                }

                // The cast relies on SetConstraintError returning the same result object that the
                // context was built with.
                return (BusinessEntityResult<List<BEKmk>>)methodContext.SetConstraintError(retConstraintUnique);
            }
            catch (ReferenceConstraintException exception)
            {
                ConstraintReferenceTo retConstraintReferenceTo;
                // Each known foreign key maps to error "007" together with the name of the master
                // table it points to; unknown names are rethrown.
                switch (exception.Constraint)
                {
                    // FKエラー
                    // TABLE 勘定科目情報
                    // 消費税種区分
                    case "FK_Kmk_DrTaxClassId":
                    case "FK_Kmk_CrTaxClassId":
                        retConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
                        break;

                    // 本社支社情報
                    case "FK_Kmk_HsId":
                        retConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
                        break;

                    // 関連科目
                    case "FK_Kmk_ConnectionKmkId":
                        retConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "関連科目"));
                        break;

                    // キャッシュ・フロー集計情報
                    case "FK_Kmk_DrCfDirectId":
                    case "FK_Kmk_CrCfDirectId":
                    case "FK_Kmk_DrCfIndirectId":
                    case "FK_Kmk_CrCfIndirectId":
                    case "FK_Kmk_PlCfIndirectId":
                        retConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "キャッシュ・フロー集計情報"));
                        break;

                    // 資金繰実績集計情報
                    case "FK_Kmk_DrFinancingId":
                    case "FK_Kmk_CrFinancingId":
                        retConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "資金繰実績集計情報"));
                        break;

                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BEKmk>>)methodContext.SetConstraintError(retConstraintReferenceTo);
            }

            // 再更新する場合
            if (reUpdate)
            {
                // ソースを対象に マスタログを一括登録
                var masterLogList = new List<BEMasterLog>();
                // Master log rows are written only in the re-update path, one Insert entry per row
                // in targetCollection, with all old values left empty.
                targetCollection.ForEach(target =>
                {
                    var masterLog = new BEMasterLog()
                    {
                        Kind = MasterLogKind.Insert,
                        Type = MasterLogType.TORMETO,
                        NewCode = target.Code,
                        NewName = target.Name,
                        NewFormalName = target.FormalName,
                        NewParentCode = string.Empty,
                        OldCode = string.Empty,
                        OldName = string.Empty,
                        OldFormalName = string.Empty,
                        OldParentCode = string.Empty
                    };
                    masterLogList.Add(masterLog);
                });

                // データのみログ登録
                if (masterLogList.Count > 0)
                {
                    // Any error from the log write is re-coded with the same prefix stripping used
                    // for the OrgId update.
                    BusinessResult masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                    if (masterLogResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(masterLogResult.ErrorCode.Substring(MethodCode_UpdateAnnual.Length), masterLogResult.ErrorMessage);
                        retResult.InnerResult = masterLogResult;
                        return retResult;
                    }
                }

            }

            // 更新後、全項目情報取得
            var kmkCondition2 = new BEKmkCondition()
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern
            };
            // The own area is read again so the caller gets every item, both relinked and
            // inserted, and not just the rows passed in. This second read uses Comp without a null
            // fallback.
            BusinessEntityResult<List<BEKmk>> resultAll = this.Find(kmkCondition2);

            retResult.Target = resultAll.Target;

            return retResult;
        }

        /// <summary>
        /// [IBC]「本社支社」クリア
        /// </summary>
        /// <param name="hsID">本社支社ID</param>
        /// <returns>AccBusinessResult</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ClearHsID + "900")]
        [TransactionSupport(TransactionMode.Supported)]
        AccBusinessResult IBCKmkInternal.ClearHsID_Internal(int hsID)
        {
            // This result is replaced by whatever CheckConstraints returns.
            AccBusinessResult retResult = new AccBusinessResult();

            // コンストラクタ
            var methodContext = new BCKmkMethodContext(retResult)
            {
                MethodCode = MethodCode_ClearHsID
            };
            // The lock constraint acquires the exclusive locks during CheckConstraints. If it
            // fails, the user holding the lock is reported back to the caller.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // 同期処理マネージャ。同期用テーブルをロックする。
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");

            // The cast depends on the context returning the AccBusinessResult it was created with.
            retResult = (AccBusinessResult)methodContext.CheckConstraints();
            if (retResult.Status == BusinessStatus.Error)
            {
                retResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return retResult;
            }

            // This clears the given head/branch office ID from all account item rows in a single
            // data-access call.
            DAFactory.Instance.CreateDAKmk().BatchClearHsID(hsID);

            // Unlock is reached only on the success path, after the clear has run.
            methodContext.Unlock();

            return retResult;
        }
    }
}
