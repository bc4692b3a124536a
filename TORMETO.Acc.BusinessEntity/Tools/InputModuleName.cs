/*
 * Exposes the InputProgramClass enum names as reserved input module names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>伝票の入力モジュール名です。</summary>
    public static class InputModuleName
    {
        /// <summary>
        /// 利用者が入力モジュール名に使えない予約語（システム自身の入力プログラム区分の名前）の一覧を取得します。
        /// </summary>
        public static List<string> GetReservedInputModuleNames
        {
            // Builds a new list on each access, so a caller may change it without affecting later
            // reads.
            get { return Enum.GetNames(typeof(InputProgramClass)).ToList(); }
        }
    }
}
