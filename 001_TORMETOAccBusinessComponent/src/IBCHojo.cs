/*
 * Declares the BEHojo master contract in two layers. IBCHojo provides the public create, modify,
 * erase, find, get, code-change, common-setting and batch operations. IBCHojoInternal is visible
 * only inside this assembly and adds maintenance steps such as code-length adjustment, annual
 * update and tax class updates. Because IBCHojoInternal extends IBCHojo, any type that implements
 * it must also implement every IBCHojo member.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHojo
    {
        /// <summary>
        /// isOverWriteCommonHojoItem is a flag on create only; Modify takes just the entity.
        /// </summary>
        BusinessEntityResult<BEHojo> Create(BEHojo beHojo, bool isOverWriteCommonHojoItem);

        BusinessEntityResult<BEHojo> Modify(BEHojo beHojo);

        BusinessResult Erase(BEHojo beHojo);

        BusinessEntityResult<List<BEHojo>> Find(BEHojoCondition beCondition);

        BusinessEntityResult<List<BEHojoSimple>> FindSimple(BEHojoCondition beCondition);

        /// <summary>
        /// Needs both id and hojoUnionId to locate the record. forUpdate goes along with the read,
        /// and the result is the lock-carrying variant rather than a plain BusinessEntityResult.
        /// </summary>
        BusinessEntityWithLockResult<BEHojo> Get(int id, int hojoUnionId, bool forUpdate);

        BusinessEntityResult<BEHojoSimple> GetSimple(int id);

        BusinessIntResult GetCount(BEHojoCondition beCondition);

        BusinessEntityResult<BEHojo> ChangeCode(BEHojo beHojo);

        BusinessEntityResult<BEHojo> ChangeExtendedCode(BEHojo beHojo);

        BusinessEntityResult<BEHojo> ModifySection(BEHojo beHojo, BEHojoSimple beHojoOrg, bool commonSection);

        //// 共通設定
        BusinessEntityResult<List<BEHojo>> GetCommonHojoList(int hojoUnionId);

        /// <summary>
        /// This and GetCommonHojoSimpleListCache keep the same parameters and return types as their
        /// counterparts without the cache suffix. SyncCache, by contrast, returns an int result.
        /// </summary>
        BusinessEntityResult<List<BEHojo>> GetCommonHojoListCahe(int hojoUnionId);

        BusinessEntityResult<List<BEHojoSimple>> GetCommonHojoSimpleList(int hojoUnionId, int hojoCount);

        BusinessEntityResult<List<BEHojoSimple>> GetCommonHojoSimpleListCache(int hojoUnionId, int hojoCount);

        BusinessEntityResult<List<BEHojo>> GetBankTransferList(int hojoUnionId);

        BusinessIntResult GetCommonHojoCount();

        BusinessIntResult SyncCache();

        /// <summary>
        /// continueInError is the only option besides the list. The return is BEHojoResultList
        /// rather than the BusinessEntityResult used by BatchCreate_Internal.
        /// </summary>
        BEHojoResultList BatchCreate(List<BEHojo> beHojoList, bool continueInError);

        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// isExistCheck is the only option, and the result type BILockHojoResult differs from every
        /// other batch call here.
        /// </summary>
        BILockHojoResult BatchLockIntegration(List<BEHojo> beHojoList, bool isExistCheck);
    }

    internal interface IBCHojoInternal : IBCHojo
    {
        BusinessResult AdjustCodeLength_Internal(int codeLength);

        AccBusinessResult UpdateCF_Internal();

        BusinessEntityResult<List<BEHojo>> BatchCreate_Internal(BEComp beComp, List<BEHojo> beHojoList);

        BusinessEntityResult<List<BEHojo>> UpdateOrgID_Internal(List<BEHojo> beHojoList);

        /// <summary>
        /// Takes every related list (BEKmk, BECashFlowItem, origin-area BEKmk, BEHs) plus the
        /// BEComp, an UpdateTaxClass value and a BETaxClass dictionary keyed by int. The caller
        /// must therefore load all of these before calling.
        /// </summary>
        BusinessEntityResult<List<BEHojo>> UpdateAnnual_Internal(List<BEHojo> beHojoList, bool reUpdate, BEComp beComp, List<BEKmk> beKmkList, List<BECashFlowItem> beCashFlowItemList, List<BEKmk> originAreaKmkList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict, List<BEHs> beHsList);

        AccBusinessResult ClearHsID_Internal(int hsID);

        AccBusinessResult Update5PercentTaxClass_Internal();

        AccBusinessResult Update8PercentTaxClass_Internal();

        BusinessResult BatchModifyTaxClass_Internal(BEHojoBatchModifyTaxClassCondition condition);
    }
}
