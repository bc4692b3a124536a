/*
 * Turns book type and edit item type enum values into Japanese label text for financial statements
 * patterns, each through a switch with one case per listed value.
 */
using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンのユーティリティ
    /// </summary>
    class FSPattarnUtility
    {
        /// <summary>
        /// 決算書形式名称取得
        /// </summary>
        /// <param name="bookType">取得したい決算書形式</param>
        /// <returns>取得した決算書形式を表す文言</returns>
        internal static String GetBookTypeName(BookType bookType)
        {
            // Five book types have labels. Any value without a case returns this empty string
            // rather than throwing, so an empty label means an unmapped book type.
            string bookTypeName = String.Empty;
            switch (bookType)
            {
                case BookType.GoukeiZandakaShisanhyo:
                    bookTypeName = "合計残高試算表";
                    break;

                case BookType.Hokokushiki:
                    bookTypeName = "報告式";
                    break;

                case BookType.Kanjo:
                    bookTypeName = "勘定式";
                    break;

                case BookType.Hikakushiki:
                    bookTypeName = "比較式";
                    break;

                case BookType.FRForm:
                    bookTypeName = "FR形式XBRL";
                    break;
            }

            return bookTypeName;
        }

        /// <summary>
        /// 決算書編集項目種別名称取得
        /// </summary>
        /// <param name="editItem">取得したい編集項目種別</param>
        /// <returns>取得した決算書編集項目種別を表す文言</returns>
        internal static String GetFsEditTypeName(FsEditItemType editItem)
        {
            // Six edit item types have labels. Any other value returns String.Empty, so callers
            // cannot tell an unmapped type from a deliberately blank one.
            string editTypeName = String.Empty;
            switch (editItem)
            {
                case FsEditItemType.String:
                    editTypeName = "文字列";
                    break;
                case FsEditItemType.CollectKmk:
                    editTypeName = "集約";
                    break;
                case FsEditItemType.ChangeBorderLine:
                    editTypeName = "罫線位置変更";
                    break;
                case FsEditItemType.PageBreak:
                    editTypeName = "改ページ";
                    break;
                case FsEditItemType.Shrink:
                    editTypeName = "縮小";
                    break;
                case FsEditItemType.Rename:
                    editTypeName = "名称変更";
                    break;
            }

            return editTypeName;
        }

    }
}
