/*
 * Saves the Rem masters through XTransferDetailBase by registering a core for BERem rows and one
 * for their RemEntry lines. It loads the existing rows with a single Find call and passes the
 * target list to the annual internal update.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 摘要文詳細－保存処理　クラスです
    /// </summary>
    internal class TransferDetailRem : XTransferDetailBase<BERem>
    {
        #region プロパティ
        /// <summary>
		/// マスターデータ(摘要文)を登録中
		/// </summary>
		public override string ProgressDetails
		{
			get
			{
                return "マスターデータ(摘要文)を登録中...";
			}
		}

        /// <summary>
        /// XMLの出力文字列(<***/>*** の部分を指す)
        /// </summary>
        public override String TargetTableName
        {
            get
            {
                return "Rem";
            }
        } 
        #endregion

        #region メソッド

        /// <summary>
        /// 基本クラスへの登録時に、登録に利用するBusinessComponentを宣言する
        /// </summary>
        protected override void InitializeCoreList()
        {
            // The RemEntry core reads and appends to RemEntryList on the BERem objects in the
            // shared list, so both cores operate on the same parent list.
            this.CoreList.Add(new TransferDetailCoreRem());
            this.CoreList.Add(new TransferDetailCoreRemEntry());
        }

        /// <summary>
        /// 新エンティティを追加する前に、基本情報を抽出する処理を行います
        /// （既存データの抽出位置が変化するので、抽出が複数回呼ばれることを回避するため）
        /// </summary>
        protected override TORMETO.BaseFramework.BusinessEntityResult<List<TORMETO.Acc.BusinessEntity.BERem>> ReadTargetDataForDatabase()
        {
            return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCRem().Find(null);
        }

        /// <summary>
        /// 更新メソッドの呼び出し
        /// </summary>
        protected override BusinessResult UpdateCore(List<BERem> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // Unlike the Auto update, the Kmk area list comes before the entity list, and the
            // result is returned without writing anything back to methodContext. The last argument
            // is true unless NewDataArea is true.
            return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCRemInternal().UpdateAnnual_Internal(methodContext.UpdateAreaKmkList, targetEntityList, methodContext.NewDataArea == true ? false : true);
        }

        #endregion
    }
}
