using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析式マスター IBC クラス
    /// </summary>
    public interface IBCBusinessAnalysisExpression
    {
        /// <summary>
        /// 変更
        /// </summary>
        /// <param name="beBusinessAnalysisItem"></param>
        /// <returns></returns>
        BusinessEntityResult<BEBusinessAnalysisItem> Modify(BEBusinessAnalysisItem beBusinessAnalysisItem);

        /// <summary>
        /// 検索
        /// </summary>
        /// <returns></returns>
        BusinessEntityResult<List<BEBusinessAnalysisItem>> Find();

        /// <summary>
        /// 経営分析式検索
        /// </summary>
        /// <returns></returns>
        BusinessEntityResult<List<BEBusinessAnalysisExpression>> Find_Expression();

        /// <summary>
        /// [ex]会計システム集計(外部連携)
        /// 集計結果取得
        /// </summary>
        BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> Find_Total();

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        BusinessEntityWithLockResult<BEBusinessAnalysisItem> Get(int id, bool forUpdate);

        /// <summary>
        /// 選択した集計項目IDを集計式として使用した、経営分析項目の件数を取得
        /// </summary>
        /// <param name="id">集計項目ID</param>
        /// <returns></returns>
        BusinessIntResult GetContainMasterCount(int id);

        /// <summary>
        /// [ex]会計システム集計(外部連携)
        /// 式一括変更
        /// </summary>
        /// <param name="beBusinessAnalysisExpressionList"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BEBusinessAnalysisExpression>> ModifyExpression(List<BEBusinessAnalysisExpression> beBusinessAnalysisExpressionList);

        /// <summary>
        /// プログラムが起動されたことをビジネスコンポーネントへ通知します。
        /// </summary>
        /// <returns>
        /// Abstractクラスの同メソッドを参照してください。
        /// </returns>
        BusinessResult Initialize();
    }

    /// <summary>
    /// 経営分析式マスター IBC interface internal用
    /// </summary>
    internal interface IBCBusinessAnalysisExpressionInternal : IBCBusinessAnalysisExpression
    {
        /// <summary>
        /// 集計項目参照チェック用に該当IDのFlag1を変更して、集計項目参照チェックメソッド呼び出し
        /// </summary>
        /// <param name="id">集計項目ＩＤ（(S100XX～S120XX)）</param>
        /// <returns></returns>
        AccBusinessResult ModifyEntry_Internal(int id);
    }
}
