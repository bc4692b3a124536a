/*
 * Serializable pair of a Pattern number and an OutLine text. Unlike the other entities here, it
 * does not derive from BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DataPattern です。</summary>
    [Serializable]
    public class DataPattern
    {
        #region コンストラクタ

        public DataPattern()
        {
        }

        /// <summary>
        /// Sets both properties; the parameterless constructor leaves Pattern at 0 and OutLine
        /// null.
        /// </summary>
        public DataPattern(int pattern, string outLine)
        {
            this.Pattern = pattern;
            this.OutLine = outLine;
        }

        #endregion

        #region プロパティ

        /// <summary>データパターン</summary>
        public int Pattern { get; set; }
        /// <summary>データパターンの概要（パターン名の既定値に使う）</summary>
        public string OutLine { get; set; }

        #endregion
    }
}
