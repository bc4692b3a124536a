/*
 * Copies the financial statement pattern settings to the FinancialStatements table as one unit.
 * ReadTargetDataForDatabase reads four lists (headers, layouts, edit rows and notes) and bundles
 * them into a single BEXFinancialStatements inside a one-element list. UpdateCore takes element 0
 * of that list, turns each untyped list into a typed generic list, and hands all four to
 * UpdateAnnual_Internal together with the area title sets from the method context. A read that
 * reports Error stops the whole read, so no partial bundle is returned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書設定(決算書パターン) の入力を制御する責務を持つ Business Component 。
    /// </summary>
    internal class TransferDetailFinancialStatementsPattern : XTransferDetailBase
    {
        /// <summary>
        /// プログレスバーに表示する内容を取得します。　
        /// </summary>
        public override string ProgressDetails
        {
            get { return "決算書設定(決算書パターン)を登録中..."; }
        }

        /// <summary>
        /// 転送先に登録するデータベーステーブル名
        /// </summary>
        public override string TargetTableName
        {
            get { return "FinancialStatements"; }
        }

        /// <summary>
        /// BusinessComponent にて制御対象となる Core （自前の保守用BusinessEntity生成BC）を設定してください。
        /// </summary>
        protected override void InitializeCoreList()
        {
            // Registers one core for each list that ReadTargetDataForDatabase gathers, in the same
            // header, layout, edit, notes order.
            CoreList.Add(new TransferDetailCoreFinancialStatementsHeader());
            CoreList.Add(new TransferDetailCoreFinancialStatementsLayout());
            CoreList.Add(new TransferDetailCoreFinancialStatementsEdit());
            CoreList.Add(new TransferDetailCoreFinancialStatementsNotes());
        }

        /// <summary>
        /// 転送元より 登録対象となるBusinessEntityList を取得します。
        /// </summary>
        /// <param name="businessResult"> データベース検索結果 以下の情報が有効です
        /// Status               処理結果
        /// ErrorMessage         エラー発生時メッセージ
        /// ErrorMessageDetails  エラー発生時メッセージ詳細
        /// </param>
        /// <returns>転送対象のBusinessEntity</returns>
        protected override IList ReadTargetDataForDatabase(out BusinessResult businessResult)
        {
            // This one object is both the out businessResult and the holder of the returned list,
            // so the status the caller sees and the data it gets always come from the same result.
            BusinessEntityResult<List<BEXFinancialStatements>> repEntityList = new BusinessEntityResult<List<BEXFinancialStatements>>();
            // Collects all four lists step by step; it is only placed in the result after every
            // read has passed its error check.
            BEXFinancialStatements entity = new BEXFinancialStatements();

            //決算書設定（決算書パターン）を取得
            var fsPatternHeaderResult = BCFactory.Instance.CreateBCFinancialStatementsPattern().Find(null);
            // Only Error stops the read; any other status, including one meaning nothing was
            // found, falls through and Target is stored as the header list.
            if (fsPatternHeaderResult.Status == BusinessStatus.Error)
            {
                // Copies the failing read's code and message and returns null, so any lists
                // already set on entity are dropped with it.
                repEntityList.SetErrorInfo(fsPatternHeaderResult.ErrorCode, fsPatternHeaderResult.ErrorMessage);
                businessResult = repEntityList;
                return null;
            }
            var fsPatternHeaderList = fsPatternHeaderResult.Target;
            entity.HeaderList = fsPatternHeaderList;

            //決算書パターン(書式)を取得
            var FsPatternLayoutResult = BCFactory.Instance.CreateBCFinancialStatementsPattern().FindLayout(null);
            if (FsPatternLayoutResult.Status == BusinessStatus.Error)
            {
                repEntityList.SetErrorInfo(FsPatternLayoutResult.ErrorCode, FsPatternLayoutResult.ErrorMessage);
                businessResult = repEntityList;
                return null;
            }
            var fsPatternLayoutList = FsPatternLayoutResult.Target;
            entity.LayoutList = fsPatternLayoutList;

            //決算書パターン(編集行)を取得
            var fsPatternEditResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(null);
            if (fsPatternEditResult.Status == BusinessStatus.Error)
            {
                repEntityList.SetErrorInfo(fsPatternEditResult.ErrorCode, fsPatternEditResult.ErrorMessage);
                businessResult = repEntityList;
                return null;
            }
            var fsPatternEditList = fsPatternEditResult.Target;
            entity.EditList = fsPatternEditList;

            //決算書パターン(注記)を取得
            var fsPatternNotesResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindNote_Internal(null);
            if (fsPatternNotesResult.Status == BusinessStatus.Error)
            {
                repEntityList.SetErrorInfo(fsPatternNotesResult.ErrorCode, fsPatternNotesResult.ErrorMessage);
                businessResult = repEntityList;
                return null;
            }
            var fsPatternNotesList = fsPatternNotesResult.Target;
            entity.NotesList = fsPatternNotesList;

            // Wraps the whole pattern set as a single element, which is why UpdateCore only ever
            // reads index 0.
            repEntityList.Target = new List<BEXFinancialStatements>() { entity };
            businessResult = repEntityList;
            return repEntityList.Target;
        }

        /// <summary>
        /// データベース登録処理
        /// </summary>
        /// <param name="targetEntityList">転送対象となるBusinessEntityList</param>
        /// <param name="methodContext">前後処理の情報</param>
        /// <returns>データベース登録結果</returns>
        protected override BusinessResult UpdateCore(IList targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The cast relies on element 0 being the bundle built by ReadTargetDataForDatabase;
            // any further elements are ignored.
            var targetEntity = (BEXFinancialStatements)targetEntityList[0];
            //途中更新の可能性があるのでILIstをジェネリクスに変換しておきます。
            var headerList = new List<BEFinancialStatementsHeader>(targetEntity.HeaderList.OfType<BEFinancialStatementsHeader>());
            // OfType keeps only elements of the expected entity type and skips nulls and other
            // types, and the new List copies them, so later changes to the entity's lists do not
            // reach these copies.
            var layoutList = new List<BEFinancialStatementsLayout>(targetEntity.LayoutList.OfType<BEFinancialStatementsLayout>());
            var editList = new List<BEFinancialStatementsEdit>(targetEntity.EditList.OfType<BEFinancialStatementsEdit>());
            var notesList = new List<BEFinancialStatementsNotes>(targetEntity.NotesList.OfType<BEFinancialStatementsNotes>());

            // The four typed lists go through in one call along with the original and updated area
            // title sets, and that call's result is returned unchanged as the update result.
            return BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().UpdateAnnual_Internal(headerList, layoutList, editList, notesList,
                methodContext.OriginAreaTitleSetList, methodContext.UpdateAreaTitleSetList);
        }

        /// <summary>
        /// 独自BusinessEntity 当クラス内だけで使用する独自クラスです。
        /// </summary>
        public class BEXFinancialStatements : BusinessEntityBase
        {
            /// <summary>
            /// 決算書設定情報リスト
            /// </summary>
            public IList HeaderList
            {
                // Holds the Target of the header Find; stored as an untyped IList and given its
                // type only in UpdateCore.
                get;
                set;
            }
            /// <summary>
            /// 決算書設定(書式)情報リスト
            /// </summary>
            public IList LayoutList
            {
                // Holds the Target of FindLayout, typed as BEFinancialStatementsLayout during the
                // update.
                get;
                set;
            }
            /// <summary>
            /// 決算書設定(編集行)情報リスト
            /// </summary>
            public IList EditList
            {
                // Holds the Target of FindEdit_Internal, filtered to BEFinancialStatementsEdit
                // before the update.
                get;
                set;
            }
            /// <summary>
            /// 決算書設定(注記)情報リスト
            /// </summary>
            public IList NotesList
            {
                // Holds the Target of FindNote_Internal, filtered to BEFinancialStatementsNotes
                // before the update.
                get;
                set;
            }
        }
    }
}
