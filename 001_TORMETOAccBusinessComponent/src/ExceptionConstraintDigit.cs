/*
 * Throws when an edited expression's StandardValue has more integer or decimal digits than its
 * stored expression allows. The stored expressions are read again by the ids in Targets. Each
 * target is paired with its stored copy by id, and the digits of its value are counted from the
 * value's string form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算式：桁数チェックを行うための例外制約クラス
    /// </summary>
    internal sealed class ExceptionConstraintDigit
        : IBusinessConstraint
    {

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            // 改めてレコードを取得
            List<int> idList = new List<int>();
            context.Targets.ForEach(
                delegate(BEBusinessAnalysisExpression target)
                {
                    idList.Add(target.Id);
                });
            // Reads the stored expressions that hold the allowed IntegerDigit and DecimalDigit; a
            // context that already holds SourceList reuses it.
            context.Retrieve(idList, false);

            // Both counters are overwritten for each target before use, so no value carries over
            // between targets.
            int decimalPart = 0;
            int integralPart = 0;

            context.Targets.ForEach(
                delegate(BEBusinessAnalysisExpression target)
                {
                    BEBusinessAnalysisExpression source 
                        = context.SourceList.Find(
                        delegate(BEBusinessAnalysisExpression tmpSource)
                        {
                            return tmpSource.Id == target.Id;
                        });

                    // 小数部の桁数
                    string value = target.StandardValue.ToString().TrimEnd('0');
                    // Example with '.' as the separator: a decimal 123.4500 prints with its
                    // trailing zeros, trims to "123.45", and gives 2 decimal digits; 100 trims to
                    // "1", has no '.', and gives 0.
                    int pos = value.IndexOf('.');
                    decimalPart = (pos == -1) ? 0 : value.Substring(pos + 1).Length;

                    // 整数部の桁数
                    decimal tmp
                        = (target.StandardValue > 0) ? Math.Floor(target.StandardValue) : Math.Abs(Math.Ceiling(target.StandardValue));
                    // Negative values use the absolute value of the ceiling, so both 123.45 and
                    // -123.45 count 3 integer digits.
                    integralPart = tmp.ToString().Length;


                    // When the integer part is 0 (for example 0.5), only the decimal digits are
                    // tested.
                    if ( ( tmp > 0 && source.IntegerDigit < integralPart ) || source.DecimalDigit < decimalPart)
                    {
                        throw new TormetoBCException( string.Format("経営分析計算式 '{0}' の整数桁数または小数桁数に誤りがあります。", source.Name), EventLogEntryType.Warning);
                    }

                });
        }
    }
}
