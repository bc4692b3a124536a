using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipResultListForIntegrationErase です。</summary>
    [Serializable]
    public class BEInputSlipResultListForIntegrationErase : AccBusinessResult
    {
        #region コンストラクタ

        public BEInputSlipResultListForIntegrationErase()
        {
        }

        #endregion

        #region プロパティ

        public BusinessStatus Status { get; set; }
        public List<EraseResult> Target { get; set; } = new List<EraseResult>();

        #endregion

        #region メソッド

        public void SetErrorInfo(object value, object value1)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
