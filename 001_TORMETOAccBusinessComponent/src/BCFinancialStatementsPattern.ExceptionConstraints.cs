/*
 * Business-rule checks for financial statement patterns, one nested class per rule. Each
 * implements IBusinessConstraint, so a caller runs it through Check with a method context. Most
 * checks cast the context to BCFinancialStatementsPatternMethodContext and return quietly if the
 * cast fails. They read the edit item from Target and load layouts, edit lists, company data or
 * file paths through the context's Retrieve methods. A broken rule throws TormetoBCException,
 * usually with the Warning level. Some checks take the operation type, duplication type or book
 * types through their constructors instead of reading them from the context.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
	/// 決算書パターンビジネスコンポーネントのインプリメンテーションクラスです。
	/// </summary>
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
    {
        #region ExceptionConstraint

        #region 既存データチェック
        /// <summary> 決算書区分が異なる場合の例外チェック </summary>
        private partial class ExceptionConstraintWrongLayoutBase : IBusinessConstraint
        {
            /// <summary>
            /// Looks up the layout the edit item belongs to, then asks CheckEditItem whether that
            /// edit type may be created on the layout's display item type; it throws only when the
            /// answer is false.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                // A context of another type is not this component's, so the check is skipped
                // rather than failing.
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;

                // The layout list must be loaded before the Find below, because the lookup reads
                // FinancialStatementsLayoutList from the context.
                context.RetrieveLayoutList();

                // The layout is matched on the edit item's FinancialStatementsLayoutId; its
                // DisplayItemType is the base that the edit type is tested against.
                BEFinancialStatementsLayout layout = context.FinancialStatementsLayoutList.Find(item => item.Id == target.FinancialStatementsLayoutId);

                if (this.CheckEditItem(target, layout.DisplayItemType))
                    return;

                // The message names the rejected edit type through
                // FSPattarnUtility.GetFsEditTypeName.
                throw new TormetoBCException(
                    string.Format(
                        "指定した決算書集計軸に [{0}] 情報を作成できません。",
                        FSPattarnUtility.GetFsEditTypeName(target.EditItemType)),
                    System.Diagnostics.EventLogEntryType.Warning);
            }

            /// <summary>
            /// 指定した編集情報が指定した基本情報で作成できるかをチェックします。
            /// </summary>
            /// <param name="editItem">editItem</param>
            /// <param name="baseDispItemType">baseDispItemType</param>
            /// <returns>編集情報が基本情報で作成できる場合:true,作成出来ない場合:false</returns>
            private bool CheckEditItem(BEFinancialStatementsEditItem editItem, FsDisplayItemType baseDispItemType)
            {
                // Starts at true, so any edit type without a case below is allowed on every
                // display item type, and each case only turns the result to false.
                bool result = true;
                switch (editItem.EditItemType)
                {
                    case FsEditItemType.Position:
                        // This rule also depends on the book type held in this.m_BookType. For
                        // example, with Cr and a Br layout the result is false, while a book type
                        // other than Cr, Ci or Mng leaves it true.
                        if (this.m_BookType == BookType.Cr)
                        {
                            if (baseDispItemType == FsDisplayItemType.Br || baseDispItemType == FsDisplayItemType.Pl ||
                                baseDispItemType == FsDisplayItemType.Cr || baseDispItemType == FsDisplayItemType.Cf)
                                result = false;
                        }
                        else if (this.m_BookType == BookType.Ci || this.m_BookType == BookType.Mng)
                        {
                            // For Ci and Mng books, Position is allowed only on a Ci_Mng layout.
                            if (baseDispItemType != FsDisplayItemType.Ci_Mng)
                                result = false;
                        }
                        break;

                    case FsEditItemType.Assemble:
                        // Assemble is allowed only on a BrPl_Cr layout, whatever the book type.
                        if (baseDispItemType != FsDisplayItemType.BrPl_Cr)
                            result = false;
                        break;

                    case FsEditItemType.Lining:
                        // Lining needs a Dkei layout first. On a Dkei layout it is then rejected
                        // for Ci books with a Horizontal paper type and rejected outright for Mng
                        // books.
                        if (baseDispItemType != FsDisplayItemType.Dkei)
                            result = false;
                        else if (this.m_BookType == BookType.Ci)
                        {
                            if (editItem.PaperType == PaperType.Horizontal)
                                result = false;
                        }
                        else if (this.m_BookType == BookType.Mng)
                        {
                            result = false;
                        }
                        break;

                    // Notes follows the Position rule for Cr books, but Ci and Mng books can never
                    // hold Notes, whatever the layout.
                    case FsEditItemType.Notes:
                        if (this.m_BookType == BookType.Cr)
                        {
                            if (baseDispItemType == FsDisplayItemType.Br || baseDispItemType == FsDisplayItemType.Pl ||
                                baseDispItemType == FsDisplayItemType.Cr || baseDispItemType == FsDisplayItemType.Cf)
                                result = false;
                        }
                        else if (this.m_BookType == BookType.Ci || this.m_BookType == BookType.Mng)
                        {
                            result = false;
                        }
                        break;

                    case FsEditItemType.Expression:
                        // Expression is allowed only on an Inote layout.
                        if (baseDispItemType != FsDisplayItemType.Inote)
                            result = false;
                        break;

                    case FsEditItemType.Text:
                        // Text is rejected on each of these nine display item types and allowed on
                        // any other.
                        if (baseDispItemType == FsDisplayItemType.Br || baseDispItemType == FsDisplayItemType.Pl ||
                            baseDispItemType == FsDisplayItemType.Text || baseDispItemType == FsDisplayItemType.Cr ||
                            baseDispItemType == FsDisplayItemType.Cf || baseDispItemType == FsDisplayItemType.Dkei ||
                            baseDispItemType == FsDisplayItemType.Kben || baseDispItemType == FsDisplayItemType.Kkei ||
                            baseDispItemType == FsDisplayItemType.Ci_Mng)
                            result = false;
                        break;
                }
                return result;
            }
        }

        /// <summary> 重複する編集情報がある場合の例外チェック </summary>
        private class ExceptionConstraintDuplicativeEdit : IBusinessConstraint
        {
            /// <summary>
            /// The operation type decides whether the check runs, because only additions are
            /// tested.
            /// </summary>
            internal ExceptionConstraintDuplicativeEdit(OperationType operationType)
            {
                this.m_OperationType = operationType;
            }
            private readonly OperationType m_OperationType;

            private const string ErrorMessage = "指定した決算書集計軸には既に [{0}] 情報が存在します。";

            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                //種類毎にチェック方法を変えるために利用
                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                // Only Add is checked. For a modify, the stored row with the same layout and type
                // is usually the target itself, so it would always look like a duplicate.
                if (this.m_OperationType != OperationType.Add)
                    return;//追加時チェック以外はからだを抜ける

                // Only Text, Lining and Expression are limited to one per layout. Assemble and the
                // other types may appear several times.
                if (target.EditItemType != FsEditItemType.Text && target.EditItemType != FsEditItemType.Lining &&
                    target.EditItemType != FsEditItemType.Expression)
                    return;

                // The stored edit list is loaded here, and only after the cheap checks on
                // operation and type have passed.
                context.RetrieveEditList();

                // A duplicate is a stored edit with the same layout id and the same edit type. For
                // example, adding a second Lining to a layout that already has one throws.
                bool isDuplicate = context.BEFinancialStatementsEditList.Exists(
                    item => item.FinancialStatementsLayoutId == target.FinancialStatementsLayoutId && item.EditItemType == target.EditItemType);

                if (isDuplicate == false)
                    return;

                throw new TormetoBCException(
                    string.Format(ErrorMessage, FSPattarnUtility.GetFsEditTypeName(target.EditItemType)),
                    System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary> 罫線位置変更で出力なしを編集しようとした場合の例外チェック </summary>
        private class ExceptionConstraintWrongMoneyDisplayMode : IBusinessConstraint
        {
            private const string ErrorMessage = "[罫線位置変更] 情報の金額表示区分に [出力なし] を指定できません。";

            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                // Only Lining items are tested; for them MoneyDisplayMode.None (no output) is not
                // accepted.
                if (target.EditItemType != FsEditItemType.Lining)
                    return;

                if (target.MoneyDisplayMode != MoneyDisplayMode.None)
                    return;

                throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary> 編集情報内の項目名が未入力の場合の例外チェック </summary>
        private class ExceptionConstraintAssembleNoItemName : IBusinessConstraint
        {
            private const string ErrorMessage = "[集約] 情報に項目名を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                // Only Assemble items need an item name. Both null and an empty string are
                // rejected.
                if (target.EditItemType != FsEditItemType.Assemble)
                    return;

                if (string.IsNullOrEmpty(target.ItemName) == false)
                    return;

                throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary> 編集情報内の集約コードが未入力の場合の例外チェック </summary>
        private class ExceptionConstraintAssembleNoKmkRange : IBusinessConstraint
        {
            private const string ErrorMessage = "[集約] 情報に集約開始科目コードまたは集約終了科目コードを指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                if (target.EditItemType != FsEditItemType.Assemble)
                    return;

                // Both ends of the Assemble range are required. For example, a start code with an
                // empty end code throws.
                if (string.IsNullOrEmpty(target.CalcStartKmkCode) ||
                    string.IsNullOrEmpty(target.CalcEndKmkCode))
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>決算書編集情報の出力区分が変更された場合の例外チェックを行います。[Cat.368]</summary>
        private class ExceptionConstraintNotChangeFsItemType : IBusinessConstraint
        {
            /// <summary>
            /// Rejects an update that changes an edit item's type: the target's EditItemType is
            /// compared with that of the stored edit that has the same Id.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                // Reads BEFinancialStatementsEditList without calling RetrieveEditList, so it
                // relies on the list the context already holds.
                BEFinancialStatementsEdit edit = context.BEFinancialStatementsEditList.Find(
                    edt => edt.Id == target.Id);

                if (target.EditItemType != edit.EditItemType)
                {
                    throw new TormetoBCException(
                        "更新時は決算書編集情報の出力区分を変更できません。",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        #endregion

        #region 重複チェック

        /// <summary>「集約」で範囲コードが重複した場合の例外チェック</summary>
        private class ExceptionConstraintAssembleDuplicativeKmkRange : IBusinessConstraint
        {
            /// <summary>
            /// On Remove the check is skipped, and on Modify the item's own stored row is left out
            /// of the comparison.
            /// </summary>
            internal ExceptionConstraintAssembleDuplicativeKmkRange(OperationType operationType)
            {
                this.m_OperationType = operationType;
            }
            private readonly OperationType m_OperationType;

            private const string ErrorMessage = "[集約] 情報の集約範囲が他の [集約] 情報と重複しています。";

            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                if (target.EditItemType != FsEditItemType.Assemble)
                    return;

                if (this.m_OperationType == OperationType.Remove)
                    return;

                // The stored edits are loaded and then narrowed to the Assemble items on the same
                // layout as the target.
                context.RetrieveEditList();

                List<BEFinancialStatementsEdit> assembleEditList =
                    context.BEFinancialStatementsEditList.FindAll(item => item.FinancialStatementsLayoutId == target.FinancialStatementsLayoutId && item.EditItemType == FsEditItemType.Assemble);

                // With no other Assemble item on the layout there is nothing to overlap, so the
                // check ends early.
                if (assembleEditList.Count == 0)
                    return;

                BEFinancialStatementsLayout layout = context.FinancialStatementsLayoutList.Find(item => item.Id == target.FinancialStatementsLayoutId);

                // A local flag is used because a return inside the ForEach lambda only moves on to
                // the next item. Once the flag is set, later items are skipped.
                bool isDuplicated = false;

                assembleEditList.ForEach(edit =>
                {
                    if (isDuplicated)
                        return;

                    // When modifying, the row being edited is the target's own earlier range and
                    // must not count as an overlap with itself.
                    if (this.m_OperationType == OperationType.Modify && edit.Id == target.Id)
                        return;

                    //チェック除外
                    if (StringTool.Compare(edit.CalcEndKmkCode, target.CalcStartKmkCode, context.CollationType) < 0 && StringTool.Compare(edit.CalcEndKmkCode, target.CalcEndKmkCode, context.CollationType) < 0 ||
                        StringTool.Compare(edit.CalcStartKmkCode, target.CalcStartKmkCode, context.CollationType) > 0 && StringTool.Compare(edit.CalcStartKmkCode, target.CalcEndKmkCode, context.CollationType) > 0)
                        return;

                    // A stored range is set aside only if it lies wholly before the target's start
                    // or wholly after its end, using StringTool.Compare with the context's
                    // CollationType. For example, with target 100–199, a stored 200–299 is set
                    // aside, but 150–250 overlaps. A stored range ending exactly at 100 compares
                    // equal, not lower, so touching ranges also count as overlapping.
                    isDuplicated = true;
                });

                if (isDuplicated)
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }
        }
        #endregion

        #region 桁数チェック
        /// <summary> 勘定科目コードの桁数が、会社基本情報の勘定科目コード桁数を越えている場合の例外チェック </summary>
        private class ExceptionConstraintKmkCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// The message text goes through Organization.ReplaceCompanyText once, when the class
            /// is first used, and the label of the failing field is filled into {0}.
            /// </summary>
            private static readonly string ErrorMessageFormat = Organization.ReplaceCompanyText("{0}の桁数が、会社基本情報の勘定科目コード桁数を越えています。");

            private const string NameFormat = "勘定科目コード({0})";

            /// <summary>
            /// Compares each code on the edit item with the company's account code length. For
            /// example, with KmkCodeLength 5, a code of length 6 throws.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                // Company data is loaded first, because Comp.KmkCodeLength sets the upper limit.
                context.RetrieveComp();

                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;

                int maxCodeLen = context.Comp.KmkCodeLength;

                // The three codes are checked in a fixed order: insert position, then range start,
                // then range end. Only the first one that is too long is reported.
                if (this.IsOverLengt(target.InsertPositionKmkCode, maxCodeLen))
                    throw new TormetoBCException(string.Format(ErrorMessageFormat, string.Format(NameFormat, "挿入位置")));

                if (this.IsOverLengt(target.CalcStartKmkCode, maxCodeLen))
                    throw new TormetoBCException(string.Format(ErrorMessageFormat, string.Format(NameFormat, "集計開始")));

                if (this.IsOverLengt(target.CalcEndKmkCode, maxCodeLen))
                    throw new TormetoBCException(string.Format(ErrorMessageFormat, string.Format(NameFormat, "集計終了")));
            }

            /// <summary>
            /// Length is measured with StringTool.GetStringLength, the same measure the
            /// string-length check below uses.
            /// </summary>
            private bool IsOverLengt(string targetCode, int maxCodeLen)
            {
                return StringTool.GetStringLength(targetCode) > maxCodeLen;
            }
        }

        /// <summary>文字列桁数を超えている場合の例外チェックを行います。</summary>
        private class ExceptionConstraint文字列桁数 : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // The application type is tested first, before the context cast, so the whole
                // check is skipped for consolidated (Ci) applications.
                if (ApplicationInfo.Type == ApplicationType.Ci)
                    return;//連結はチェックしない。

                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;
                BEFinancialStatementsEditItem target = context.Target as BEFinancialStatementsEditItem;
                if (target == null)
                    return;

                // If the layout list cannot be loaded, or the layout is not found just below, the
                // check passes rather than failing.
                if (!context.RetrieveLayoutList())
                    return;

                BEFinancialStatementsLayout layout = context.FinancialStatementsLayoutList.Find(item => item.Id == target.FinancialStatementsLayoutId);
                if (layout == null)
                    return;

                // The text limit depends on the display item type of the layout the item belongs
                // to.
                if (IsLengthOver(target.Text, layout.DisplayItemType))
                    throw new TormetoBCException(string.Format("[{0}] 情報に設定可能な文字列の長さを超えています。", "文字列"));
            }

            private bool IsLengthOver(string text, FsDisplayItemType type)
            {
                int encodingLength;
                // Ci_Mng, Text and MngText layouts allow up to 80; every other layout allows 44.
                // For example, a text of length 50 throws on a Br layout but passes on a Text
                // layout.
                if (type == FsDisplayItemType.Ci_Mng ||
                   type == FsDisplayItemType.Text ||
                   type == FsDisplayItemType.MngText)
                {
                    encodingLength = 80;
                }
                else
                {
                    encodingLength = 44;
                }
                if (StringTool.GetStringLength(text) > encodingLength)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region 初期データチェック

        /// <summary>登録、更新の対象となる初期データが存在しない場合の例外チェック</summary>
        private class ExceptionConstraintInitDataFileNotExist : IBusinessConstraint
        {
            /// <summary>
            /// The duplication type chooses both where the pattern number comes from and which
            /// initial data files must exist.
            /// </summary>
            internal ExceptionConstraintInitDataFileNotExist(DuplicationType duplicationType)
            {
                this.m_duplicationType = duplicationType;
            }
            private readonly DuplicationType m_duplicationType;

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                if (context == null)
                    return;

                // Annual takes the pattern number from the source header, and the other types
                // use the context's data pattern.
                int patternNo = 0;

                if (this.m_duplicationType == DuplicationType.Annual)
                    patternNo = ((BEFinancialStatementsHeader)context.Source).Pattern;
                else
                    patternNo = context.DataPattern;


                // If the data file paths cannot be resolved for the pattern, the switch is skipped
                // and the not-found exception below is thrown.
                if (context.RetrieveDataFilePath(patternNo))
                {
                    // Returning from inside a case means the files were found. A duplication type
                    // with no case here, or a missing file, goes on to the throw.
                    switch (this.m_duplicationType)
                    {
                        case DuplicationType.Pattern:
                        case DuplicationType.Temporary:
                            // Pattern and Temporary need all three files, for layout, edit and
                            // notes. Annual needs only the layout file.
                            if (System.IO.File.Exists(context.DataFilePathLayout) &&
                              System.IO.File.Exists(context.DataFilePathEdit) &&
                              System.IO.File.Exists(context.DataFilePathNotes))
                                return;
                            break;

                        case DuplicationType.Annual:
                            if (System.IO.File.Exists(context.DataFilePathLayout))
                                return;
                            break;
                    }
                }

                // The same message is used whichever file is missing.
                throw new TormetoBCException(
                    ErrorMessageException.GetNotFindInitDataFileMessage,
                    System.Diagnostics.EventLogEntryType.Warning);
            }
        }
        #endregion

        #region 決算書反映処理チェック

        /// <summary>反映元の決算書種類が反映先と重複した場合の例外チェックを行います。</summary>
        private class ExceptionConstraintSameBookType : IBusinessConstraint
        {
            /// <summary>
            /// Works only on the book types passed to the constructor and never reads the method
            /// context.
            /// </summary>
            public ExceptionConstraintSameBookType(BookType baseBookType, List<BookType> targetBookTypeList)
            {
                this.m_BaseBookType = baseBookType;
                this.m_TargetBookTypeList = targetBookTypeList;
            }
            private readonly BookType m_BaseBookType;
            private readonly List<BookType> m_TargetBookTypeList;

            private const string ErrorMessage = "反映元の決算書種類が反映先と重複しています。";

            /// <summary>実装</summary>
            public void Check(BCMethodContext methodContext)
            {
                // The first target book type equal to the source throws, so later entries are not
                // examined.
                this.m_TargetBookTypeList.ForEach(targetBookType =>
                {
                    if (targetBookType == this.m_BaseBookType)
                        throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
                });
            }
        }

        /// <summary>反映先の決算書種類を指定しなかった場合の例外チェックを行います。</summary>
        private class ExceptionConstraintNotEmptyTargetBookTypeList : IBusinessConstraint
        {
            /// <summary>
            /// Rejects a reflection request that names no target book type. Like the other
            /// reflection checks, it ignores the context.
            /// </summary>
            public ExceptionConstraintNotEmptyTargetBookTypeList(List<BookType> targetBookTypeList)
            {
                this.m_TargetBookTypeList = targetBookTypeList;
            }
            private readonly List<BookType> m_TargetBookTypeList;

            private const string ErrorMessage = "反映先の決算書種類を指定してください。";

            /// <summary>実装</summary>
            public void Check(BCMethodContext methodContext)
            {
                if (this.m_TargetBookTypeList.Count == 0)
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>反映対象外の決算書種類が設定された場合の例外チェックを行います。</summary>
        private class ExceptionConstraintNotReflectableBookType : IBusinessConstraint
        {
            /// <summary>
            /// The source book type is checked first, so a bad source is reported before any bad
            /// target.
            /// </summary>
            public ExceptionConstraintNotReflectableBookType(BookType baseBookType, List<BookType> targetBookTypeList)
            {
                this.m_BaseBookType = baseBookType;
                this.m_TargetBookTypeList = targetBookTypeList;
            }
            private readonly BookType m_BaseBookType;
            private readonly List<BookType> m_TargetBookTypeList;

            private const string ErrorMessage = "{0}に設定できない決算書種類が指定されています。";

            /// <summary>実装</summary>
            public void Check(BCMethodContext methodContext)
            {
                // The message says whether the source or a target holds the book type that cannot
                // be used.
                if (this.IsNotReflectableBookType(this.m_BaseBookType))
                    throw new TormetoBCException(string.Format(ErrorMessage, "反映元"), System.Diagnostics.EventLogEntryType.Warning);

                this.m_TargetBookTypeList.ForEach(targetBookType =>
                {
                    if (this.IsNotReflectableBookType(targetBookType))
                        throw new TormetoBCException(string.Format(ErrorMessage, "反映先"), System.Diagnostics.EventLogEntryType.Warning);
                });
            }

            /// <summary>指定した決算書種類が連動不可の決算書種類かどうか判断します。</summary>
            /// <param name="target">判断対象の決算書種類</param>
            /// <returns>連動不可なら真</returns>
            private bool IsNotReflectableBookType(BookType target)
            {
                // Only Cr, Ci and Mng are reflectable. Every other BookType returns true, meaning
                // it cannot be used.
                bool result = true;
                switch (target)
                {
                    case BookType.Cr:
                    case BookType.Ci:
                    case BookType.Mng:
                        result = false;
                        break;
                }
                return result;
            }
        }

        /// <summary>反映する注記表がnullだった場合の例外チェック</summary>
        private class ExceptionConstraintNotesListNotNull : IBusinessConstraint
        {
            /// <summary>実装</summary>
            public void Check(BCMethodContext methodContext)
            {
                // The cast result is not checked for null here, unlike in the edit-item checks
                // above.
                BCFinancialStatementsPatternMethodContext castContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // A separate context that carries only the method code is built, so the not-null
                // check runs on its own Target and constraint state instead of the caller's.
                BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext();
                context.MethodCode = methodContext.MethodCode;

                bool hasNull = false;

                // Both a null list and a list with a null element count as missing notes.
                if (castContext.TargetNotesList == null)//対象の注記表がnullの場合
                    hasNull = true;
                else if (castContext.TargetNotesList.Exists(notes => notes == null))//対象の注記表にnullが含まれる場合
                    hasNull = true;

                if (hasNull)
                {
                    // The null Target is handed to ExceptionConstraintNotNull together with the
                    // 決算書注記表 message, so the error comes from that constraint and is not thrown
                    // here.
                    context.Target = null;
                    context.CheckConstraint(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書注記表")));
                }
            }
        }

        /// <summary>注記表の存在、存在した場合はチェックメソッドによってチェックを行います。</summary>
        private class ExceptionConstraintNotesListSpec : IBusinessConstraint
        {
            /// <summary>
            /// Runs the entity spec check once for each notes entry. It does not test the list for
            /// null; ExceptionConstraintNotesListNotNull handles that case.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext castContext = methodContext as BCFinancialStatementsPatternMethodContext;
                castContext.TargetNotesList.ForEach(notes =>
                {
                    // Each notes entry gets a fresh context, so a single
                    // ExceptionConstraintEntitySpec runs per entry and constraints do not pile up
                    // across entries.
                    BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext();
                    context.MethodCode = methodContext.MethodCode;
                    context.Constraints.Add(new ExceptionConstraintEntitySpec(notes));
                    context.Target = notes;
                    // CheckConstraints runs the spec check for this entry before the ForEach moves
                    // to the next one, so the first failing entry stops the loop.
                    context.CheckConstraints();
                });
            }
        }
        #endregion

        #endregion
    }
}
