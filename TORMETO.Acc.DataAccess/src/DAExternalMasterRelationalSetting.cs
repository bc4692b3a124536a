using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ExternalMasterRelationalSetting のデータアクセスです。
    /// </summary>
    public class DAExternalMasterRelationalSetting : DAAccBase
    {
        /// <summary>BatchDelete</summary>
        public void BatchDelete(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList) => throw NotFilled(nameof(BatchDelete));

        /// <summary>BatchInsert</summary>
        public List<BEExternalMasterRelationalSetting> BatchInsert(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchUpdate</summary>
        public List<BEExternalMasterRelationalSetting> BatchUpdate(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>Delete</summary>
        public void Delete(BEExternalMasterRelationalSetting externalMasterRelationalSetting) => throw NotFilled(nameof(Delete));

        /// <summary>Insert</summary>
        public BEExternalMasterRelationalSetting Insert(BEExternalMasterRelationalSetting externalMasterRelationalSetting) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BEExternalMasterRelationalSetting> Select(BEExternalMasterRelationalSettingCondition externalMasterRelationalSettingCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEExternalMasterRelationalSettingCondition externalMasterRelationalSettingCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>Update</summary>
        public BEExternalMasterRelationalSetting Update(BEExternalMasterRelationalSetting externalMasterRelationalSetting, out int affectedCount) => throw NotFilled(nameof(Update));
    }
}
