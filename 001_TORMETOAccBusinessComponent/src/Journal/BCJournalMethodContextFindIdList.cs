/*
 * Turns an input slip search condition into a balance-calculation condition.
 * CreateZanCalcCondition copies the account, the optional sub-account, the department and the date
 * range, and fixes the calculation types and tax setting. The listed manage classes are merged
 * into one flag value through ConvertToManageClassTypeFlags, which rejects any class it has no
 * mapping for.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// SearchForInputSlipIdListメソッド固有のメソッドコンテキストを扱います。
    /// </summary>
    internal class BCJournalMethodContextFindIdList : BCJournalMethodContextBase
    {
        #region コンストラクタ
        public BCJournalMethodContextFindIdList()
            : base() { }

        public BCJournalMethodContextFindIdList(BusinessResult result)
            : base(result) { }

        public BCJournalMethodContextFindIdList(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer) { }
        #endregion

        public BEZanCalcCondition CreateZanCalcCondition(BEInputSlipCondition beCondition)
        {
            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition();
            // Exactly one account is requested, taken from the slip condition.
            zanCalcCondition.KmkIdList.Add(beCondition.KmkId);
            // A HojoId of 0 means no sub-account, so the balance is calculated per account. Any
            // other value adds that sub-account and switches the calculation to per sub-account.
            if (beCondition.HojoId != 0)
            {
                zanCalcCondition.HojoIdList.Add(beCondition.HojoId);
                zanCalcCondition.CalcWay = CalcWayForZanCalc.Hojo;
            }
            else
            {
                zanCalcCondition.CalcWay = CalcWayForZanCalc.Kmk;
            }
            zanCalcCondition.BuCondition.BuId = beCondition.BuId;
            zanCalcCondition.BuCondition.IsGroup = false;
            // DateCollection must hold at least two entries: index 0 becomes the start of the
            // range and index 1 the end. With fewer entries the indexing fails.
            zanCalcCondition.CalcDateFrom = beCondition.DateCollection[0];
            zanCalcCondition.CalcDateTo = beCondition.DateCollection[1];
            // Progress records and action records are both included, combined into one flag value.
            zanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.ProgressRecord | CalcTypeForZanCalcFlags.ActionRecord;
            zanCalcCondition.IsInTax = true;
            // The conversion can throw TormetoArgumentException, which escapes from this method,
            // when the slip condition carries a manage class with no mapping.
            zanCalcCondition.ManageClassTypes = this.ConvertToManageClassTypeFlags(beCondition.ManageClassCollection);

            return zanCalcCondition;
        }

        /// <summary>
        /// ManageClass配列をManageClassFlags型に変換する
        /// </summary>
        /// <param name="manageClassList"></param>
        /// <returns></returns>
        private ManageClassTypeFlags ConvertToManageClassTypeFlags(List<ManageClass> manageClassList)
        {
            // The flags start at 0 and each listed class ORs in its own flag. Duplicates do not
            // change the result, and an empty list gives 0. For example, Torihikisaki and
            // Bumon5 give Torihikisaki | Henpyouno.
            ManageClassTypeFlags manageClassTypes = 0;
            manageClassList.ForEach(
                delegate(ManageClass manageClass)
                {
                    switch (manageClass)
                    {
                        // NotManage contributes the Default flag rather than leaving the value
                        // unchanged.
                        case ManageClass.NotManage:
                            manageClassTypes |= ManageClassTypeFlags.Default;
                            break;
                        case ManageClass.Torihikisaki:
                            manageClassTypes |= ManageClassTypeFlags.Torihikisaki;
                            break;
                        case ManageClass.Bumon:
                            manageClassTypes |= ManageClassTypeFlags.Busyomei;
                            break;
                        case ManageClass.Project:
                            manageClassTypes |= ManageClassTypeFlags.Tantousya;
                            break;
                        case ManageClass.Dorito:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn1;
                            break;
                        case ManageClass.Sasimodoshi:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn2;
                            break;
                        case ManageClass.Bumon1:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn3;
                            break;
                        case ManageClass.Bumon2:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn4;
                            break;
                        case ManageClass.Bumon3:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn5;
                            break;
                        case ManageClass.Bumon4:
                            manageClassTypes |= ManageClassTypeFlags.Dataskbn6;
                            break;
                        case ManageClass.Bumon5:
                            manageClassTypes |= ManageClassTypeFlags.Henpyouno;
                            break;
                        default:
                            // An unmapped ManageClass value stops the whole conversion, and no
                            // partial flag value is returned.
                            throw new TormetoArgumentException("想定外の ManageClass が設定されています。");
                    }
                }
            );
            return manageClassTypes;
        }

    }
}
