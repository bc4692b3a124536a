/*
 * Event data for a date cell whose entered year, month and day are being fixed into a date.
 * Handlers read the entered parts and may assign FixedDate. Assigning it marks the arguments
 * dirty, so the raising code can check the internal IsDirty to tell whether any handler supplied a
 * date.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    public class DateCellFixInputDateEventArgs : CellEventArgs
    {
        private int m_Year;
        private int m_Month;
        private int m_Day;
        private DateItemType m_ItemType;
        private bool m_Dirty;
        /// <summary>
        /// Starts as today's date. If no handler assigns FixedDate, this value is kept and IsDirty
        /// stays false.
        /// </summary>
        private IntDate m_FixedDate = IntDate.Today;

        internal DateCellFixInputDateEventArgs(Point point, string cellName, int year, int month, int day, DateItemType ItemType)
            : base(point, cellName)
        {
            m_Year = year;
            m_Month = month;
            m_Day = day;
            m_ItemType = ItemType;
        }

        internal DateCellFixInputDateEventArgs(Point point, string cellName, ViewElementType elemType, int year, int month, int day, DateItemType ItemType)
            : base(point, cellName, elemType)
        {
            m_Year = year;
            m_Month = month;
            m_Day = day;
            m_ItemType = ItemType;
        }
        public int Year
        {
            get { return m_Year; }
        }

        public int Month
        {
            get { return m_Month; }
        }

        public int Day
        {
            get { return m_Day; }
        }

        public DateItemType ItemType
        {
            get { return m_ItemType; }
        }

        public IntDate FixedDate
        {
            get
            {
                return m_FixedDate;
            }
            set
            {
                m_FixedDate = value;
                // Set on every assignment, even when the new value equals the current one, so any
                // assignment counts as a handler override.
                this.m_Dirty = true;
            }
        }

        internal bool IsDirty
        {
            get { return m_Dirty; }
        }

    }
}
