/*
 * Deletes a list of external master relational settings as one batch. The constructor stores the
 * list as Targets. ValidateConstraints collects four constraints and runs them through
 * CheckConstraints. Execute hands Targets to the data access layer's BatchDelete and does no
 * checking of its own.
 */
using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCExternalMasterRelationalSettingBatchEraseMethodContext : BCExternalMasterRelationalSettingCollectionMethodContextBase<BusinessResult>
    {

        public BCExternalMasterRelationalSettingBatchEraseMethodContext()
        {
        }

        public BCExternalMasterRelationalSettingBatchEraseMethodContext(string methodCode, List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
            : base(methodCode)
        {
            // Execute deletes exactly this list; the parameterless constructor leaves Targets
            // unset.
            this.Targets = beExternalMasterRelationalSettingList;
        }

        public override BusinessResult ValidateConstraints()
        {
            // The four constraints are added in this order and passed together to
            // CheckConstraints, whose result is returned unchanged.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEExternalMasterRelationalSetting>());
            constraints.Add(new ExceptionConstraintCollectionSpec<BEExternalMasterRelationalSetting>());
            constraints.Add(new TORMETO.Acc.BusinessComponent.MoneyLook.ConstraintCollection存在チェック1<BEExternalMasterRelationalSetting>(true));
            constraints.Add(new BCExternalMasterRelationalSettingCollectionMethodContextBase<BusinessResult>.ConstraintCollection未変更1外部マスター関連設定());
            return this.CheckConstraints(constraints);
        }

        public override BusinessResult Execute()
        {
            // All targets go to a single BatchDelete call; the value returned is the context's own
            // BusinessResult, not something produced by the delete.
            DAFactory.Instance.CreateDAExternalMasterRelationalSetting().BatchDelete(this.Targets);
            return this.BusinessResult;
        }
    }
}
