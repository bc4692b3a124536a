/*
 * Holds per-call state for EB bank setting master operations: the master name used in messages,
 * the lock name, and a Retrieve that loads one record by id.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 入出金口座設定マスタを操作する際に、マスタレベルで共通の処理情報を管理します。
    /// </summary>
    internal class BCEBBankSettingMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// 規定のコンストラクタです。
        /// </summary>
        public BCEBBankSettingMethodContext()
        { }

        /// <summary>
        /// メソッド呼び出しに伴うBusinessResultが相互に参照できる
        /// コンストラクタです。
        /// </summary>
        /// <param name="result"></param>
        public BCEBBankSettingMethodContext(BusinessResult result)
            : base(result)
        { }


        /// <summary>
        /// 機能名称
        /// </summary>
        public override string MasterName
        {
            get { return "入出金口座設定"; }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get { return "EBBankSetting"; }
        }

        /// <summary>
        /// Selects by id with the forUpdate flag through DAEBBankSetting. On a match it puts the
        /// first row into Source, which Erase later reads for its log summary, and returns true.
        /// With no match it returns false and leaves Source unset.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // ロックはこの前処理の前で獲得済みと思われます。
            DAEBBankSetting daEBBankSetting = DAFactory.Instance.CreateDAEBBankSetting();
            BEEBBankSettingCondition beCondition = new BEEBBankSettingCondition();
            beCondition.Id = id;
            List<BEEBBankSetting> ebBankSettingList = daEBBankSetting.Select(beCondition, forUpdate);

            if (0 < ebBankSettingList.Count)
            {
                this.Source = ebBankSettingList[0];
                return true;
            }
            return false;
        }

    }
}
