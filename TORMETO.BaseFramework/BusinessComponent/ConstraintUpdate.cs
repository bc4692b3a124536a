/*
 * Detects a concurrent update by comparing the update times of the context's Target and Source,
 * and records a constraint error when they differ by more than the tolerance. The code and message
 * are fixed at construction, and Check reads only the context.
 */
using System;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象 (Target) が取得後にほかの利用者に更新されていないことを、Source との更新日時の比較でチェックします。
    /// ConstraintExist の後に置きます。
    /// </summary>
    public class ConstraintUpdate : IBusinessConstraint
    {
        /// <summary>既定の制約コードです。</summary>
        public const string DefaultCode = "004";

        /// <summary>同じ更新とみなす更新日時の差 (ミリ秒) です。</summary>
        public const int UpdateDiffTime = 50;

        private readonly string m_Code;
        private readonly string m_Message;

        /// <summary>既定のコードとメッセージで作成します。</summary>
        public ConstraintUpdate()
            : this(DefaultCode, null)
        {
        }

        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="errMsg">メッセージ</param>
        public ConstraintUpdate(string errMsg)
            : this(DefaultCode, errMsg)
        {
        }

        /// <summary>制約コードとメッセージを指定して作成します。</summary>
        /// <param name="errCode">制約コード</param>
        /// <param name="errMsg">メッセージ</param>
        public ConstraintUpdate(string errCode, string errMsg)
        {
            m_Code = errCode;
            m_Message = errMsg;
        }

        /// <summary>制約をチェックします。</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            IEntityUpdateTime target = methodContext.Target as IEntityUpdateTime;
            IEntityUpdateTime source = methodContext.Source as IEntityUpdateTime;
            // If either side lacks IEntityUpdateTime, or Source is missing, the check is skipped
            // silently instead of failing.
            if (target == null || source == null)
            {
                return;
            }
            // Taking the absolute difference makes the order irrelevant, and a gap of exactly 50
            // ms still passes. Example: times 40 ms apart pass, while 60 ms apart raise the error.
            if (Math.Abs((target.UpdateTime - source.UpdateTime).TotalMilliseconds) > UpdateDiffTime)
            {
                methodContext.SetConstraintError(m_Code, m_Message ?? ErrorMessageConstraint.GetUpdateMessage1(methodContext.EntityName));
            }
        }
    }
}
