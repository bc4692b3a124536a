/*
 * Tracks the last issued slip numbers, keyed by BuId, in a 13-slot array. Slot 0 is used in Unique
 * mode and slots 1 to 12 in monthly mode. GetNextNubmer and SetNumber both resolve the slot
 * through GetIndex, which first repairs a missing or short array, so the two can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumber です。</summary>
    [Serializable]
    public class BEJournalNumber : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalNumber()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int Id { get; set; }

        /// <summary>最終採番番号です。[0] が期を通した番号（重複チェックあり）、[1]～[12] が月ごとの番号です。</summary>
        public int[] Numbers { get; set; } = new int[13];

        #endregion

        #region メソッド

        /// <summary>指定の月（重複チェックありのときは期を通した番号）の次の番号を返します。</summary>
        public int GetNextNubmer(object value, JournalNumberMode journalNumberMode)
        {
            // Example: in monthly mode with month 4 and Numbers[4] = 15, this returns 16. The
            // array is not changed, so calling it twice gives 16 both times until SetNumber
            // records the number.
            return Numbers[GetIndex(value, journalNumberMode)] + 1;
        }

        /// <summary>番号を採番済みにします。最終採番番号より小さい番号では最終採番番号は変わりません。</summary>
        public void SetNumber(int value, object value1, JournalNumberMode journalNumberMode)
        {
            int index = GetIndex(value1, journalNumberMode);
            // Math.Max keeps each counter from going down. With Numbers[4] = 15, SetNumber(12, 4,
            // ...) leaves 15, while SetNumber(20, 4, ...) raises it to 20.
            Numbers[index] = Math.Max(Numbers[index], value);
        }

        private int GetIndex(object month, JournalNumberMode journalNumberMode)
        {
            // A null array, or one shorter than 13, is replaced by a 13-slot array with the
            // existing values copied to the front. Short data keeps its counts, and the added
            // slots start at 0.
            if (Numbers == null || Numbers.Length < 13)
            {
                var numbers = new int[13];
                if (Numbers != null)
                {
                    Array.Copy(Numbers, numbers, Numbers.Length);
                }
                Numbers = numbers;
            }
            // In Unique mode the month is ignored and slot 0 is used. Otherwise the month goes
            // through Convert.ToInt32, and a value outside the array's bounds (0 to 12 for a
            // 13-slot array) throws IndexOutOfRangeException when the array is accessed.
            return journalNumberMode == JournalNumberMode.Unique ? 0 : Convert.ToInt32(month);
        }

        #endregion
    }
}
