/*
 * Copies the edit items of one report type's financial statement layouts onto the matching layouts
 * of other report types under the same header; the class also erases a whole pattern and searches
 * headers. ReflectPattren validates its input, takes a named lock and checks constraints, then
 * loads the base layouts and edits once. For each target type it loads that type's rows, pairs
 * layouts by ReflectId within each paper type, deletes the target edits a copy would replace and
 * inserts clones of the base edits. The helpers share dictionaries that SetReflectDic clears and
 * refills, so they are rebuilt before each use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DataAccess = TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using BaseFramework = TORMETO.BaseFramework;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンのBCサービスプロバイダ
    /// </summary>
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPattern, IBCFinancialStatementsPatternInternal
    {
        #region パブリック メソッド

        /// <summary>
        /// パターン反映処理
        /// </summary>
        /// <param name="beTargetHeader">BE決算書ヘッダー</param>
        /// <param name="baseBookType">反映元帳票種類</param>
        /// <param name="targetBookTypeList">反映先帳票種類リスト</param>
        /// <returns>BE決算書パターン</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCFSP591900")]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityResult<BEFinancialStatementsPattern> ReflectPattren(BEFinancialStatementsHeader beTargetHeader, BookType baseBookType, List<BookType> targetBookTypeList)
        {
            BusinessEntityResult<BEFinancialStatementsPattern> result = new BusinessEntityResult<BEFinancialStatementsPattern>();
            result.Target = new BEFinancialStatementsPattern();

            // The collation is passed to the method context, presumably for the constraint checks,
            // which run after the null checks below.
            DatabaseCollationType collation = BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
            BCFinancialStatementsPatternMethodContext methodContext = new BCFinancialStatementsPatternMethodContext(result)
            {
                Target = beTargetHeader,
                MethodCode = MethodCode_Reflect,
                CollationType = collation
            };

            #region メソッド固有の制約の追加
            // These null checks run before any constraint is added, because the constraint
            // constructors and the TargetId assignment dereference the header and the target list.
            if (beTargetHeader == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("決算書ヘッダー"), System.Diagnostics.EventLogEntryType.Warning);
            }

            if (targetBookTypeList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("反映先決算書種類リスト"), System.Diagnostics.EventLogEntryType.Warning);
            }

            // TargetId ties the context, and with it the lock name and the existence checks, to
            // this header.
            methodContext.TargetId = beTargetHeader.Id;

            // Exceptionタイプの制約
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beTargetHeader));
            // These three constraints cover the target list itself: it must not be empty, base and
            // targets must be a reflectable pairing, and the base type must not also be a target.
            methodContext.Constraints.Add(new ExceptionConstraintNotEmptyTargetBookTypeList(targetBookTypeList));
            methodContext.Constraints.Add(new ExceptionConstraintNotReflectableBookType(baseBookType, targetBookTypeList));
            methodContext.Constraints.Add(new ExceptionConstraintSameBookType(baseBookType, targetBookTypeList));
            methodContext.Constraints.Add(new ExceptionConstraintHeaderLocked());

            // Constraintタイプの制約
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beTargetHeader)));
            // Besides the existence check, the header must be updatable, and the referenced
            // account pattern master must not be locked for editing.
            methodContext.Constraints.Add(new ConstraintUpdateHeader(beTargetHeader));
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock(
                TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.KmkPattern,
                TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.MessageType.Edit));

            #endregion // メソッド固有の制約の追加
            // The lock is taken before the constraints are checked, so the existence and update
            // checks and the later writes all see the same state.
            BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);

            // CheckConstraints returns a new result object, so the cast restores the typed result;
            // on error nothing has been read or written yet.
            result = (BusinessEntityResult<BEFinancialStatementsPattern>)methodContext.CheckConstraints();
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                return result;
            }

            #region データの取得

            // One condition object serves every query; ReportType is later overwritten per target,
            // while the header id and index ordering stay fixed.
            BEFinancialStatementsLayoutAndEditCondition editAndLayoutCondition = new BEFinancialStatementsLayoutAndEditCondition()
            {
                FinancialStatementsHeaderId = beTargetHeader.Id,
                FinancialStatementsHeaderIdOperator = WhereQueryOperator.And,
                ReportType = baseBookType,
                ReportTypeOperator = WhereQueryOperator.And,
                OrderBy = BEFinancialStatementsLayoutAndEditCondition.OrderByType.Index,
                OrderByDirection = true,
            };

            // レイアウトを取得
            BusinessEntityResult<List<BEFinancialStatementsLayout>> baseLayoutResult = this.FindLayout(editAndLayoutCondition);
            if (baseLayoutResult.Status == BaseFramework.BusinessStatus.Error)
            {
                // Substring(8) drops the first eight characters of the inner error code, so an
                // eleven-character code like this method's own code would leave only its last
                // three.
                methodContext.SetConstraintError(baseLayoutResult.ErrorCode.Substring(8), baseLayoutResult.ErrorMessage);
                result.InnerResult = baseLayoutResult;
                return result;
            }

            // 編集を取得
            BusinessEntityResult<List<BEFinancialStatementsEdit>> baseEditResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(editAndLayoutCondition);
            if (baseEditResult.Status == BaseFramework.BusinessStatus.Error)
            {
                methodContext.SetConstraintError(baseEditResult.ErrorCode.Substring(8), baseEditResult.ErrorMessage);
                result.InnerResult = baseEditResult;
                return result;
            }

            // These base dictionaries are reused for every paper type and target; each
            // SetReflectDic call clears them first.
            Dictionary<int, BEFinancialStatementsLayout> baseLayoutDic = new Dictionary<int, BEFinancialStatementsLayout>();
            Dictionary<int, List<BEFinancialStatementsEdit>> baseEditDic = new Dictionary<int, List<BEFinancialStatementsEdit>>();

            #endregion 

            // Only the count from the last batch insert or the header update is kept; earlier
            // counts are overwritten.
            int effectCount = 0;

            // 反映先分繰り返し
            if (targetBookTypeList.Exists(targetBookType =>
            {
                List<PaperType> paperTypeList = new List<PaperType>
                {
                    PaperType.Bs,
                    PaperType.Pl,
                    PaperType.Cs,
                    PaperType.Ss
                };

                if (baseBookType != BookType.ManageAccounting && targetBookType != BookType.ManageAccounting)
                {
                    paperTypeList.Add(PaperType.Sr);
                }

                // Switching ReportType makes the next two queries return the target type's layouts
                // and edits instead of the base type's.
                editAndLayoutCondition.ReportType = targetBookType;

                Dictionary<int, BEFinancialStatementsLayout> targetLayoutDic = new Dictionary<int, BEFinancialStatementsLayout>();
                Dictionary<int, List<BEFinancialStatementsEdit>> targetEditDic = new Dictionary<int, List<BEFinancialStatementsEdit>>();

                // Ids are collected over all paper types of this target and removed in one delete
                // call.
                List<int> deleteEditIdList = new List<int>();

                // レイアウトを取得
                BusinessEntityResult<List<BEFinancialStatementsLayout>> targetLayoutResult = this.FindLayout(editAndLayoutCondition);
                if (targetLayoutResult.Status == BaseFramework.BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(targetLayoutResult.ErrorCode.Substring(8), targetLayoutResult.ErrorMessage);
                    result.InnerResult = targetLayoutResult;
                    return true;
                }

                // 編集を取得
                BusinessEntityResult<List<BEFinancialStatementsEdit>> targetEditResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(editAndLayoutCondition);
                if (targetEditResult.Status == BaseFramework.BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(targetEditResult.ErrorCode.Substring(8), targetEditResult.ErrorMessage);
                    result.InnerResult = targetEditResult;
                    return true;
                }

                // 各帳票キー分繰り返し
                paperTypeList.ForEach(paperType =>
                {
                    // 反映データを反映元、反映先のディクショナリにセット
                    this.SetReflectDic(paperType, baseLayoutResult.Target, baseEditResult.Target, baseLayoutDic, baseEditDic);
                    editAndLayoutCondition.ReportType = targetBookType;
                    // Both sides are keyed by ReflectId for the same paper type, so a base layout
                    // and a target layout with the same ReflectId are treated as the same
                    // position.
                    this.SetReflectDic(paperType, targetLayoutResult.Target, targetEditResult.Target, targetLayoutDic, targetEditDic);

                    // 反映対象のidを取得
                    deleteEditIdList.AddRange(this.GetDeleteReflectEditId(targetLayoutDic, targetEditDic, baseLayoutDic, targetBookType));
                });

                // 削除対象を削除
                DataAccess.DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteEdit(deleteEditIdList);

                // 削除対象をローカルのリストから削除
                List<BEFinancialStatementsEdit> newEditList = new List<BEFinancialStatementsEdit>();
                // The deleted edits are also removed from the in-memory list, so the rebuilt
                // dictionaries and the order numbers computed in GetReflectEdit see only the edits
                // that remain.
                deleteEditIdList.ForEach(id =>
                {
                    targetEditResult.Target.RemoveAll(item => item.Id == id);
                });

                // 各帳票キー分繰り返し
                paperTypeList.ForEach(paperType =>
                {
                    // 反映データを反映元、反映先のディクショナリにセット
                    this.SetReflectDic(paperType, baseLayoutResult.Target, baseEditResult.Target, baseLayoutDic, baseEditDic);
                    // The dictionaries must be rebuilt here because after the first loop they hold
                    // only the last paper type, and the target list has changed since.
                    this.SetReflectDic(paperType, targetLayoutResult.Target, targetEditResult.Target, targetLayoutDic, targetEditDic);

                    // 編集のリストを取得
                    newEditList.AddRange(this.GetReflectEdit(targetLayoutDic, targetEditDic, baseLayoutDic, baseEditDic, targetBookType));
                });

                // 反映処理
                DataAccess.DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Edit(newEditList, out effectCount, true);

                // False lets Exists move on to the next target type.
                return false;
            }))
            {
                // Reached only when a target read failed; the error was already recorded through
                // SetConstraintError and InnerResult.
                return result;
            }

            // This runs once, after all target types were reflected, inside the RequiresNew
            // transaction.
            BEFinancialStatementsHeader updatedHeader = DataAccess.DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateHeader(beTargetHeader, out effectCount);
            // The header returned by the update, not the caller's instance, is handed back.
            result.Target.Header = updatedHeader;

            return result;
        }

        /// <summary>
        /// Produces the new edits for one paper type: for each ReflectId present on both sides,
        /// every base edit that passes IsReflectableEdit for the target layout is cloned onto that
        /// target layout and report type.
        /// </summary>
        private List<BEFinancialStatementsEdit> GetReflectEdit(
            Dictionary<int, BEFinancialStatementsLayout> layoutDic,
            Dictionary<int, List<BEFinancialStatementsEdit>> editDic,
            Dictionary<int, BEFinancialStatementsLayout> baseLayoutDic,
            Dictionary<int, List<BEFinancialStatementsEdit>> baseEditDic,
            BookType bookType)
        {
            List<BEFinancialStatementsEdit> reflectEditList = new List<BEFinancialStatementsEdit>();

            foreach (int key in baseLayoutDic.Keys)
            {
                // Base layouts without a partner in the target are skipped, so nothing is copied
                // to positions the target lacks.
                if (layoutDic.ContainsKey(key))
                {
                    BEFinancialStatementsLayout layout = layoutDic[key];

                    int maxOrderNum = 0;
                    // Max throws on an empty sequence, so a target layout with no remaining edits
                    // starts numbering from zero.
                    if (editDic[key].Any())
                    {
                        // editDic always has this key because SetReflectDic adds a list for every
                        // layout it adds.
                        maxOrderNum = editDic[key].Max(item => item.OrderNumber);
                    }

                    baseEditDic[key].ForEach(edit =>
                    {
                        // The filter is checked against the target layout, because whether an item
                        // may appear depends on the target's display type and paper type.
                        if (!this.IsReflectableEdit(layout, edit, bookType))
                        {
                            return;
                        }

                        BEFinancialStatementsEdit newEdit = edit.Clone();
                        newEdit.FinancialStatementsLayoutId = layout.Id;
                        newEdit.ReportType = bookType;

                        // 組み込み合計で採番していないなら
                        if (edit.OrderNumber != 0)
                        {
                            // Copied edits are numbered after the target's remaining ones: if
                            // those have order numbers 1, 2 and 5, base edits numbered 3, 0 and 7
                            // become 6, 0 and 7.
                            newEdit.OrderNumber = ++maxOrderNum;
                        }

                        reflectEditList.Add(newEdit);
                    });
                }
            }

            return reflectEditList;
        }

        /// <summary>
        /// Returns the ids of target edits that IsReflectableEdit accepts on paired layouts; these
        /// are the kinds a reflection would supply, so they are cleared before the copies are
        /// inserted.
        /// </summary>
        private List<int> GetDeleteReflectEditId(
            Dictionary<int, BEFinancialStatementsLayout> layoutDic,
            Dictionary<int, List<BEFinancialStatementsEdit>> editDic,
            Dictionary<int, BEFinancialStatementsLayout> baseLayoutDic,
            BookType bookType)
        {
            List<int> editIdList = new List<int>();

            foreach (int key in baseLayoutDic.Keys)
            {
                if (layoutDic.ContainsKey(key))
                {
                    BEFinancialStatementsLayout layout = layoutDic[key];
                    editDic[key].ForEach(edit =>
                    {
                        if (this.IsReflectableEdit(layout, edit, bookType))
                        {
                            editIdList.Add(edit.Id);
                        }
                    });
                }
            }

            return editIdList;
        }

        /// <summary>
        /// Decides whether an edit item kind may exist on a layout of the given report type; the
        /// same rule governs both deletion and copying, so the two passes always agree.
        /// </summary>
        private bool IsReflectableEdit(BEFinancialStatementsLayout layout, BEFinancialStatementsEdit edit, BookType bookType)
        {
            switch (bookType)
            {
                case BookType.Todokede:
                    if (layout.DisplayItemType != FsDisplayItemType.Paper
                        && (edit.EditItemType == FsEditItemType.Image || edit.EditItemType == FsEditItemType.Character))
                    {
                        return false;
                    }
                    break;
                case BookType.Firm:
                    switch (edit.EditItemType)
                    {
                        // Kanpyo and Chou are always allowed; any item kind not named in this
                        // switch also falls through to true.
                        case FsEditItemType.Kanpyo:
                        case FsEditItemType.Chou:
                            break;
                        case FsEditItemType.Character:
                            if (layout.DisplayItemType != FsDisplayItemType.Paper)
                            {
                                return false;
                            }
                            break;
                        case FsEditItemType.VerticalLine:
                            // For Firm, vertical lines are allowed only on Pl, Cs and Ss layouts,
                            // so a vertical line on a Bs or Sr layout is neither deleted nor
                            // copied.
                            if (layout.PaperType != PaperType.Pl
                                && layout.PaperType != PaperType.Cs
                                && layout.PaperType != PaperType.Ss)
                            {
                                return false;
                            }
                            break;
                        case FsEditItemType.Image:
                            // Images are never reflected into Firm.
                            return false;
                    }
                    break;
                case BookType.ManageAccounting:
                    switch (edit.EditItemType)
                    {
                        case FsEditItemType.Kanpyo:
                        case FsEditItemType.Chou:
                            break;
                        case FsEditItemType.Character:
                            if (layout.DisplayItemType != FsDisplayItemType.Paper)
                            {
                                return false;
                            }
                            break;
                        case FsEditItemType.VerticalLine:
                        // ManageAccounting accepts neither vertical lines nor images, whatever the
                        // layout.
                        case FsEditItemType.Image:
                            return false;
                    }
                    break;
            }

            // Report types without a case here impose no restriction.
            return true;
        }

        /// <summary>
        /// Fills the two dictionaries for one paper type, keyed by ReflectId, with each layout and
        /// the edits whose LayoutId is that layout's Id.
        /// </summary>
        private void SetReflectDic(PaperType paperType, List<BEFinancialStatementsLayout> layoutList, List<BEFinancialStatementsEdit> editList,
            Dictionary<int, BEFinancialStatementsLayout> layoutDic,
            Dictionary<int, List<BEFinancialStatementsEdit>> editDic)
        {
            layoutDic.Clear();
            editDic.Clear();
            layoutList.ForEach(layout =>
            {
                // A ReflectId of zero marks a layout that takes no part in reflection, so it never
                // gets paired.
                if (layout.ReflectId == 0)
                {
                    return;
                }
                if (layout.PaperType != paperType)
                {
                    return;
                }

                // Dictionary.Add throws if two layouts of the same paper type share a ReflectId.
                layoutDic.Add(layout.ReflectId, layout);
                List<BEFinancialStatementsEdit> list = editList.FindAll(edit => edit.LayoutId == layout.Id);

                if (list != null)
                {
                    // FindAll returns an empty list rather than null when nothing matches, so
                    // every layout added above also gets an entry here, possibly empty.
                    editDic.Add(layout.ReflectId, list);
                }
            });
        }

        /// <summary>
        /// 決算書パターンの削除
        /// </summary>
        /// <param name="beFinancialStatementsHeader">BE決算書ヘッダー</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCFSP030900")]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessResult Erase(BEFinancialStatementsHeader beFinancialStatementsHeader)
        {
            // Erase removes the header and everything under it in one RequiresNew transaction.
            BusinessResult result = new BusinessResult();
            BCFinancialStatementsPatternMethodContext methodContext = new BCFinancialStatementsPatternMethodContext(result);
            methodContext.Target = beFinancialStatementsHeader;
            methodContext.MethodCode = MethodCode_Erase;

            // Exceptionタイプの制約
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書ヘッダー")));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beFinancialStatementsHeader));
            // ConstraintBeginLock is added after the spec check, so it is evaluated only once the
            // header passes validation.
            methodContext.Constraints.Add(new ConstraintBeginLock());

            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage2(BCFinancialStatementsPattern.Info, beFinancialStatementsHeader)));
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage2(BCFinancialStatementsPattern.Info, beFinancialStatementsHeader)));
            // The last constraint governs whether this erase may go ahead at all.
            methodContext.Constraints.Add(new ConstraintEraseDisapprove());

            // The lock name comes from the context, so the lock covers the same header as the
            // constraint checks and the deletes.
            BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);

            result = methodContext.CheckConstraints();
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                return result;
            }

            DataAccess.DAFinancialStatementsPattern daFSPattern = DataAccess.DAFactory.Instance.CreateDAFinancialStatementsPattern();

            // 注記を削除する。
            daFSPattern.DeleteNotes(beFinancialStatementsHeader.Id);

            // 編集を削除する。
            daFSPattern.DeleteEditByHeaderId(beFinancialStatementsHeader.Id);

            // レイアウトを削除する。
            daFSPattern.DeleteLayout(beFinancialStatementsHeader.Id);
            
            // 決算書ヘッダーを削除する。
            daFSPattern.DeleteHeader(beFinancialStatementsHeader);

            // Unlock is reached only on success; the error return above leaves the unlock to the
            // context or lock owner.
            methodContext.Unlock();
            return result;
        }

        /// <summary>
        /// 決算書ヘッダーの検索
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE決算書ヘッダーリスト</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCFSP050900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEFinancialStatementsHeader>> Find(BEFinancialStatementsHeaderCondition beCondition)
        {
            BusinessEntityResult<List<BEFinancialStatementsHeader>> result = new BusinessEntityResult<List<BEFinancialStatementsHeader>>();
            // Find runs outside any transaction and only reads.
            BaseFramework.BusinessComponent.BCMethodContext methodContext = new BCFinancialStatementsPatternMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // Exceptionタイプの制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEFinancialStatementsHeader>>)methodContext.CheckConstraints();
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                return result;
            }

            // The condition goes straight to the data layer, which builds the header query.
            result.Target = DataAccess.DAFactory.Instance.CreateDAFinancialStatementsPattern().SelectHeader(beCondition);

            return result;
        }

        #endregion // パブリック メソッド
    }
}
