/*
 * Saves the Auto masters by plugging two cores into XTransferDetailBase, one for the BEAuto header
 * rows and one for their AutoEntry lines. ReadTargetDataForDatabase loads the existing rows with a
 * single Find call. UpdateCore passes the target list, the Kmk, Hojo and Bu area lists and the tax
 * class data held in methodContext to the annual internal update. It then stores the updated Auto
 * list back on methodContext.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 自動仕訳詳細－保存処理　クラスです
    /// </summary>
    internal class TransferDetailAuto : XTransferDetailBase<BEAuto>
    {
        #region プロパティ
        /// <summary>
		/// マスターデータ(自動仕訳)を登録中
		/// </summary>
		public override string ProgressDetails
		{
			get
			{
                return "マスターデータ(自動仕訳)を登録中...";
			}
		}

        /// <summary>
        /// XMLの出力文字列(<***/>*** の部分を指す)
        /// </summary>
        public override String TargetTableName
        {
            get
            {
                return "Auto";
            }
        } 
        #endregion

        #region メソッド

        /// <summary>
        /// 基本クラスへの登録時に、登録に利用するBusinessComponentを宣言する
        /// </summary>
        protected override void InitializeCoreList()
        {
            // Both cores work on the same BEAuto list: the header core appends parsed BEAuto
            // objects to it, and the entry core reads and reassigns each object's AutoEntryList.
            this.CoreList.Add(new TransferDetailCoreAuto());
            this.CoreList.Add(new TransferDetailCoreAutoEntry());
        }

         /// <summary>
        /// 新エンティティを追加する前に、基本情報を抽出する処理を行います
        /// （既存データの抽出位置が変化するので、抽出が複数回呼ばれることを回避するため）
        /// </summary>
        protected override TORMETO.BaseFramework.BusinessEntityResult<List<TORMETO.Acc.BusinessEntity.BEAuto>> ReadTargetDataForDatabase()
        {
            return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCAuto().Find(null);
        }

        /// <summary>
        /// 更新メソッドの呼び出し
        /// </summary>
        protected override BusinessResult UpdateCore(List<BEAuto> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The second argument is true unless NewDataArea is true, so a new data area passes
            // false.
            BusinessEntityResult<List<BEAuto>> result = 
                TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCAutoInternal().
                    UpdateAnnual_Internal(
                    targetEntityList, methodContext.NewDataArea == true ? false : true,
                    methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList,
                    methodContext.UpdateAreaBuList, methodContext.GetUpdateMasterTaxClass(),
                    methodContext.UpdateTaxClassDictionary);
            // Written back onto the shared context so code that reads methodContext after this
            // call sees the updated Auto list, whatever Target the result carries.
            methodContext.UpdateAreaAutoList = result.Target;
            return result;
        }

        #endregion
    }
}
