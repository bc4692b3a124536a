/*
 * Master record with an ID, code, name, kana and a display flag. Its entry lines sit in
 * RemEntryList, which starts empty so entries can be added at once. The implemented interfaces
 * expose the ID, code and name to shared master code.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BERem です。</summary>
    [Serializable]
    public class BERem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IEntityUpdateTime
    {
        #region コンストラクタ

        public BERem()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        public string Code { get; set; }
        public bool DisplayMode { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public List<BERemEntry> RemEntryList { get; set; } = new List<BERemEntry>();

        #endregion
    }
}
