/*
 * Describes one financial statements definition by id, name, pattern number, title set id and
 * version, with an update time. BEFinancialStatementsPattern holds one of these as its Header.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsHeader です。</summary>
    [Serializable]
    public class BEFinancialStatementsHeader : BusinessEntityBase, IEntityId, IMasterIntId, IDataPattern, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEFinancialStatementsHeader()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>更新日時（同時に更新されていないかを確かめる）</summary>
        public DateTime UpdateTime { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The layout, edit and notes classes reach this header through their
        /// FinancialStatementsHeaderId values. The layout also carries its own Pattern and Version
        /// fields.
        /// </summary>
        public int Pattern { get; set; }
        public int TitleSetId { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
