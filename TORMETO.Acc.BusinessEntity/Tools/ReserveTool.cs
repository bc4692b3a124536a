using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReserveTool の補助機能です。</summary>
    public static class ReserveTool
    {
        #region メソッド

        public static IntDate GetNextScheduledDate(BEReserve reserve)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
