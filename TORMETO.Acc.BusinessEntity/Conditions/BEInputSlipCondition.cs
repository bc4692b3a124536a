/*
 * Search condition for input slips. It holds single and list values for journal headers, input
 * program classes, dates, manage classes and states, with a WhereQueryOperator beside several of
 * them. Range correction is not done here: AdjastFromTo hands the whole instance to
 * FromToAdjuster.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipCondition です。</summary>
    [Serializable]
    public class BEInputSlipCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// DateNumber is the only ordering and has value 0, so it is also the OrderBy of every
            /// new instance.
            /// </summary>
            DateNumber = 0,
        }

        #endregion

        #region コンストラクタ

        public BEInputSlipCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public List<IntDate> DateCollection { get; set; } = new List<IntDate>();
        public int HojoId { get; set; }
        public WhereQueryOperator InputModuleNameOperator { get; set; }
        public InputProgramClass InputProgramClass { get; set; }
        public List<InputProgramClass> InputProgramClassCollection { get; set; } = new List<InputProgramClass>();
        public WhereQueryOperator InputProgramClassOperator { get; set; }
        public int JournalHeaderId { get; set; }
        public List<int> JournalHeaderIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator JournalHeaderIdOperator { get; set; }
        public int KmkId { get; set; }
        public List<ManageClass> ManageClassCollection { get; set; } = new List<ManageClass>();
        public BEInputSlipCondition.OrderByType OrderBy { get; set; }
        /// <summary>
        /// OrderByDirection is an int here, unlike the bool of the same name in BEHojoCondition and
        /// BEKmkCondition.
        /// </summary>
        public int OrderByDirection { get; set; }
        public List<JournalState> StateCollection { get; set; } = new List<JournalState>();
        public WhereQueryOperator StateOperator { get; set; }

        #endregion

        #region メソッド

        /// <summary>範囲の開始と終了が逆に指定されたものを入れ替えます。</summary>
        public void AdjastFromTo()
        {
            // Passes this instance itself. The call returns nothing, so any change shows only
            // through this object's properties.
            FromToAdjuster.Adjust(this);
        }

        #endregion
    }
}
