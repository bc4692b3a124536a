/*
 * Creates empty note records for one financial statements header, one note per paper type found in
 * the layout's heading items. It skips a paper type that already has notes. Items are visited in
 * ascending OrderNumber order. The order counter moves only when a note is actually inserted, so
 * new notes are numbered 1, 2, 3 and so on, with no gaps.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
  public partial class BCFinancialStatementsPattern
  {
    /// <summary>
    /// レイアウトパターンキーマスタの見出し項目から、決算書の注記を用紙ごとに空で作成します。
    /// </summary>
    /// <param name="layoutHeadItems">レイアウトパターンキーマスタの見出し項目</param>
    /// <param name="financialStatementsHeaderId">決算書ヘッダーID</param>
    private void InitializeNotes(List<BEFinancialStatementsLayout> layoutHeadItems, int financialStatementsHeaderId)
    {
      DAFinancialStatementsPattern da = DAFactory.Instance.CreateDAFinancialStatementsPattern();
      int orderNumber = 0;
      foreach (BEFinancialStatementsLayout item in layoutHeadItems.OrderBy(target => target.OrderNumber))
      {
        // An existing note for this paper type is left untouched and does not use up a number. For
        // example, if the second of three items already has notes, the first and third are
        // inserted as 1 and 2.
        if (da.FindNotesExist(financialStatementsHeaderId, item.PaperType))
        {
          continue;
        }
        // Each new note is visible (DisplayMode true) and has empty text. Its ItemName is copied
        // from the layout heading.
        da.InsertNotes(new BEFinancialStatementsNotes
        {
          FinancialStatementsHeaderId = financialStatementsHeaderId,
          PaperType = item.PaperType,
          ItemName = item.ItemName,
          OrderNumber = ++orderNumber,
          DisplayMode = true,
          Text = string.Empty
        });
      }
    }
  }
}
