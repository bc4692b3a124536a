/*
 * Carries two inputs for one statement form: the BEZanCalc balances and the BEKmkAttributeGroup
 * list that goes with them. Both lists start empty with the parameterless constructor, and the
 * other constructor replaces both.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingNetAssets です。</summary>
    [Serializable]
    public class BEHospitalAccountingNetAssets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingNetAssets()
        {
        }

        public BEHospitalAccountingNetAssets(List<BEZanCalc> zanCalcList, List<BEKmkAttributeGroup> kmkAttributeGroupList)
        {
            // Both lists are stored by reference, not copied, and each is set on its own. Passing
            // null for one leaves that property null while the other still holds the list it was
            // given.
            this.ZanCalcList = zanCalcList;
            this.KmkAttributeGroupList = kmkAttributeGroupList;
        }

        #endregion

        #region プロパティ

        /// <summary>様式の元になる残高</summary>
        public List<BEZanCalc> ZanCalcList { get; set; } = new List<BEZanCalc>();
        /// <summary>科目属性グループ</summary>
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; } = new List<BEKmkAttributeGroup>();

        #endregion
    }
}
