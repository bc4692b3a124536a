using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>HojoTool の補助機能です。</summary>
    public static class HojoTool
    {
        #region メソッド

        public static List<BEHojo> PickOutOverlappingHojo(List<BEHojo> listBEHojo)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
