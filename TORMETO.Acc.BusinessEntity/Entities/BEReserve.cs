/*
 * Describes a reserve journal record. It holds a code and name, the schedule fields (month, week
 * index, day, day of week and holiday setting), dates and counts, the KmkLockType and BuLockType
 * settings, the journal lines in ReserveEntryList and the users in ReserveUserList. Both lists
 * start empty. After lines are added, removed or reordered, SetEntryLineNumber renumbers them.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserve です。</summary>
    [Serializable]
    public class BEReserve : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEReserve()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public Days Day { get; set; }
        public DayOfWeekFlags DayOfWeek { get; set; }
        public HolidaySetting HolidaySetting { get; set; }
        public int Id { get; set; }
        public JournalClass JournalClass { get; set; }
        public string Kana { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public IntDate LastRegistDate { get; set; }
        public MonthFlags Month { get; set; }
        public string Name { get; set; }
        public short RemainCount { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }
        public IntDate ReserveDate { get; set; }
        public List<BEReserveEntry> ReserveEntryList { get; set; } = new List<BEReserveEntry>();
        public List<BEReserveUser> ReserveUserList { get; set; } = new List<BEReserveUser>();
        public IntDate ScheduledDate { get; set; }
        public short TotalCount { get; set; }
        public ReserveJournalType Type { get; set; }
        public WeekIndexFlags WeekIndex { get; set; }

        #endregion

        #region メソッド

        /// <summary>明細の行番号を 1 から振り直します。</summary>
        public void SetEntryLineNumber()
        {
            for (int i = 0; i < ReserveEntryList.Count; i++)
            {
                // Numbers follow list order, so three entries get 1, 2 and 3 whatever numbers they
                // held before. An empty list leaves nothing to change.
                ReserveEntryList[i].LineNumber = i + 1;
            }
        }

        #endregion
    }
}
