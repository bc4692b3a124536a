/*
 * Transfers combination account patterns, each holding a Bu id and a list of entries. For the text
 * layout they are flattened into rows of Bu id, subsidiary code and Kmk id, and on input they are
 * rebuilt from those rows. A single core handler defines the three fields, converts to and from
 * the row form, and groups parsed rows back into patterns. UpdateCore saves the rebuilt list with
 * the Bu and Kmk id-reuse lists from the method context and stores the result in that context.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 組合せ勘定パターンの転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailCombinationKmkPattern : XTransferDetailBase<BECombinationKmkPattern> 
	{
		/// <summary>
		/// These constants are shared by the schema, the value getter and the setter so that the
		/// item names used in each switch stay identical.
		/// </summary>
		private const string SchemaBuId = "BuId";
		private const string SchemaSubsidiaryKmkCode = "SubsidiaryKmkCode";
		private const string SchemaKmkId = "KmkId";

		/// <summary>
		/// XMLファイルに設定するテーブル名を提供します。
		/// </summary>
		public override string TargetTableName => "CombinationKmkPattern";

		/// <summary>
		/// 転送処理で利用する転送用クラスを初期化します。
		/// </summary>
		protected override void InitializeCoreList()
		{
			CoreList.Add(new TransferDetailCoreCombinationKmkPatternForDB());
		}

		/// <summary>
		/// データベースから転送対象のデータを取得して、結果を返します。
		/// </summary>
		/// <returns>データベースから読み込んだ転送対象データ。</returns>
		protected override BusinessEntityResult<List<BECombinationKmkPattern>> ReadTargetDataForDatabase()
		{
			var businessComponent = BCFactory.Instance.CreateBCCombinationKmkPattern();
			return businessComponent.Find();
		}

		/// <summary>
		/// データベースに情報をコミットします。
		/// </summary>
		/// <param name="targetEntityList">転送情報一覧。</param>
		/// <param name="methodContext">メソッド間で共有する情報。</param>
		/// <returns>処理結果を示すオブジェクト。</returns>
		protected override BusinessResult UpdateCore(List<BECombinationKmkPattern> targetEntityList, BCTransferMethodContextBase methodContext)
		{

			var businessComponent = BCFactory.Instance.CreateBCCombinationKmkPatternInternal();
			// Only the Bu and Kmk id-reuse lists are passed; the context's new-data-area flag is
			// not used here.
			var result = businessComponent.UpdateAnnual_Internal(
				targetEntityList: targetEntityList, 
				useIdWithoutCreatingNewIdBu: methodContext.UpdateAreaBuList,
				useIdWithoutCreatingNewIdKmk: methodContext.UpdateAreaKmkList);
			methodContext.UpdateCombinationKmkPatternList = result.Target;
			return result;
		}
		private class TransferDetailCoreCombinationKmkPatternForDB : XTransferDetailCoreBase<BECombinationKmkPatternForDB>
		{
			protected override string TargetTableName => "CombinationKmkPattern";

			protected override void SetTextFileSchema()
			{
				SchemaList.Add(new TextItemSchema(SchemaBuId, TextItemType.Integer) { Symbol = SchemaBuId });
				SchemaList.Add(new TextItemSchema(SchemaSubsidiaryKmkCode, TextItemType.FixedString) { Symbol = SchemaSubsidiaryKmkCode, TrimEndSpace=false });
				SchemaList.Add(new TextItemSchema(SchemaKmkId, TextItemType.Integer) { Symbol = SchemaKmkId });
			}
			protected override object GetTargetItemValue(TextItemSchema schema, BECombinationKmkPatternForDB targetData)
			{
				switch (schema.ItemName)
				{
					case SchemaBuId:
						return targetData.BuId;
					case SchemaSubsidiaryKmkCode:
						return targetData.SubsidiaryKmkCode;
					case SchemaKmkId:
						return targetData.KmkId;
				}
				return null;
			}
			protected override List<BECombinationKmkPatternForDB> ComvertList(System.Collections.IList collection)
			{
				// The collection must be a List of BECombinationKmkPattern; ConvertEntityToDB
				// turns it into the flat row form that is written out.
				return BECombinationKmkPatternForDB.ConvertEntityToDB((List<BECombinationKmkPattern>)collection);
			}
			protected override void SetValueToEntity(TextItem textItem, BECombinationKmkPatternForDB targetEntity)
			{
				// Only trailing padding is removed before the value is set or parsed.
				string targetText = textItem.Text.TrimEnd();
				switch (textItem.Schema.ItemName)
				{
					case SchemaBuId:
						targetEntity.BuId = int.Parse(targetText);
						break;
					case SchemaSubsidiaryKmkCode:
						targetEntity.SubsidiaryKmkCode = targetText;
						break;
					case SchemaKmkId:
						targetEntity.KmkId = int.Parse(targetText);
						break;
				}
			}

			protected override void MergeXEntity(List<BECombinationKmkPatternForDB> targetEntityList, System.Collections.IList beXEntityList)
			{
				// Rows are grouped by BuId, and ToLookup keeps the order in which each BuId and
				// row first appear. For example, rows (1, A, 10), (1, B, 11) and (2, A, 12) become
				// a Bu 1 pattern with two entries and a Bu 2 pattern with one.
				var entryLookup = targetEntityList.ToLookup(target => target.BuId);
				var resultList = new List<BECombinationKmkPattern>();
				foreach (var items in entryLookup)
				{
					var entryList = new List<BECombinationKmkPatternEntry>();
					foreach (var item in entryLookup[items.Key])
					{
						entryList.Add(new BECombinationKmkPatternEntry(item.SubsidiaryKmkCode, item.KmkId));
					}
					// Each group becomes one pattern built from its Bu id, with its entries in the
					// order the rows were read.
					var beCombinationKmkPattern = new BECombinationKmkPattern(items.Key);
					beCombinationKmkPattern.EntryList.AddRange(entryList);
					resultList.Add(beCombinationKmkPattern);
				}
				((List<BECombinationKmkPattern>)beXEntityList).AddRange(resultList);
			}
		}
	}
}
