/*
 * Holds an automatic-entry master record (code, name, kana, and Kmk and Bu lock types) with an
 * ordered list of entry lines. SetEntryLineNumber rewrites each line's LineNumber from its
 * position in AutoEntryList, so it belongs after lines are added, removed or reordered.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAuto です。</summary>
    [Serializable]
    public class BEAuto : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEAuto()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so SetEntryLineNumber can loop over it at once unless a caller
        /// assigns null.
        /// </summary>
        public List<BEAutoEntry> AutoEntryList { get; set; } = new List<BEAutoEntry>();
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }

        #endregion

        #region メソッド

        /// <summary>明細の行番号を 1 から振り直します。</summary>
        public void SetEntryLineNumber()
        {
            for (int i = 0; i < AutoEntryList.Count; i++)
            {
                // Position 0 becomes 1, so three lines are numbered 1, 2, 3; an empty list numbers
                // nothing.
                AutoEntryList[i].LineNumber = i + 1;
            }
        }

        #endregion
    }
}
