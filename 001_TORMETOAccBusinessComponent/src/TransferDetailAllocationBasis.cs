/*
 * Transfers allocation basis records, together with their entry rows, between the database and a
 * per-table text layout. ReadTargetDataForDatabase loads the records through Find. Two core
 * handlers each define one table's field schema and map fields to and from entities. The header
 * core handles the records themselves. The entry core flattens each record's entry list on output
 * and, on input, reattaches parsed entries to headers by id. UpdateCore saves the list with
 * id-reuse settings taken from the shared method context and stores the saved list back in that
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 案分基準の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailAllocationBasis : XTransferDetailBase<BEAllocationBasis>
	{
		/// <summary>
		/// XMLファイルに設定するテーブル名を提供します。
		/// </summary>
		public override string TargetTableName => "AllocationBasis";

		/// <summary>
		/// 転送処理で利用する転送用クラスを初期化します。
		/// </summary>
		protected override void InitializeCoreList()
		{
			// The header core comes first because the entry core's merge only fills headers
			// already present in the shared list, so it depends on the header rows having been
			// merged before it.
			CoreList.Add(new TransferDetailCoreAllocationBasis());
			CoreList.Add(new TransferDetailCoreAllocationBasisEntry());
		}

		/// <summary>
		/// データベースから転送対象のデータを取得して、結果を返します。
		/// </summary>
		/// <returns>データベースから読み込んだ転送対象データ。</returns>
		protected override BusinessEntityResult<List<BEAllocationBasis>> ReadTargetDataForDatabase()
		{
			var businessComponent = BCFactory.Instance.CreateBCAllocationBasis();
			return businessComponent.Find();
		}

		/// <summary>
		/// データベースに情報をコミットします。
		/// </summary>
		/// <param name="targetEntityList">転送情報一覧。</param>
		/// <param name="methodContext">メソッド間で共有する情報。</param>
		/// <returns>処理結果を示すオブジェクト。</returns>
		protected override BusinessResult UpdateCore(List<BEAllocationBasis> targetEntityList, BCTransferMethodContextBase methodContext)
		{
			// Existing ids are kept unless the context marks a new data area. The Kmk, allocation
			// calculated item and Bu lists from the context are passed alongside as the id-reuse
			// settings for those related tables.
			var businessComponent = BCFactory.Instance.CreateBCAllocationBasisInternal();
			var result = businessComponent.UpdateAnnual_Internal(
				targetEntityList: targetEntityList,
				useIdWithoutCreatingNewId: !methodContext.NewDataArea,
				useIdWithoutCreatingNewIdKmk: methodContext.UpdateAreaKmkList,
				useIdWithoutCreatingNewIdAllocationCalculatedItem: methodContext.UpdateAreaAllocationCalculatedItemList,
				useIdWithoutCreatingNewIdBu: methodContext.UpdateAreaBuList);
			// The saved list is put on the context so that other steps sharing the same context
			// can read the stored allocation bases.
			methodContext.UpdateAllocationBasisList = result.Target;
			return result;
		}

		/// <summary>
		/// 案分基準テーブルについての転送用クラスを表します。
		/// </summary>
		private class TransferDetailCoreAllocationBasis : XTransferDetailCoreBase<BEAllocationBasis>
		{
			protected override string TargetTableName => "AllocationBasis";

			protected override void SetTextFileSchema()
			{
				SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
				SchemaList.Add(new TextItemSchema("Code", TextItemType.FixedString) { Symbol = "Code" });
				// Name and Kana keep leading spaces, and SetValueToEntity trims only trailing
				// ones, so a value such as " A" comes back with its leading space.
				SchemaList.Add(new TextItemSchema("Name", TextItemType.FixedString) { Symbol = "Name", TrimStartSpace = false });
				SchemaList.Add(new TextItemSchema("Kana", TextItemType.FixedString) { Symbol = "Kana", TrimStartSpace = false });
				SchemaList.Add(new TextItemSchema("AllocationBasis", TextItemType.Integer) { Symbol = "AllocationBasis" });
				SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
				SchemaList.Add(new TextItemSchema("PaperType", TextItemType.Integer) { Symbol = "PaperType" });
				SchemaList.Add(new TextItemSchema("GroupType", TextItemType.FixedString) { Symbol = "GroupType" });
				SchemaList.Add(new TextItemSchema("AllocationCalculatedItemId", TextItemType.Integer) { Symbol = "AllocationCalculatedItemId" });
				SchemaList.Add(new TextItemSchema("OrgId", TextItemType.Integer) { Symbol = "OrgId" });
			}

			protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationBasis targetData)
			{
				switch (schema.ItemName)
				{
					case "Id":
						return targetData.Id;
					case "Code":
						return targetData.Code;
					case "Name":
						return targetData.Name;
					case "Kana":
						return targetData.Kana;
					case "AllocationBasis":
						// Enums are written as their integer values and cast back from int.Parse
						// on input.
						return (int)targetData.AllocationBasis;
					case "KmkId":
						return targetData.KmkId;
					case "PaperType":
						return (int)targetData.PaperType;
					case "GroupType":
						// GroupType is a long written as text in a fixed-string field, and
						// SetValueToEntity reads it back with long.Parse. For example, 12 goes out
						// as "12" and returns as 12.
						return targetData.GroupType.ToString();
					case "AllocationCalculatedItemId":
						return targetData.AllocationCalculatedItemId;
					case "OrgId":
						return targetData.OrgId;
				}
				// Item names with no matching case return null.
				return null;
			}

			protected override List<BEAllocationBasis> ComvertList(System.Collections.IList collection)
			{
				// The collection must already be a List of BEAllocationBasis; any other list type
				// throws InvalidCastException here.
				return (List<BEAllocationBasis>)collection;
			}

			protected override void SetValueToEntity(TextItem textItem, BEAllocationBasis targetEntity)
			{
				// Trailing padding is removed before parsing, and a blank numeric field makes
				// int.Parse throw FormatException.
				string targetText = textItem.Text.TrimEnd();
				switch (textItem.Schema.ItemName)
				{
					case "Id":
						targetEntity.Id = int.Parse(targetText);
						break;
					case "Code":
						targetEntity.Code = targetText;
						break;
					case "Name":
						targetEntity.Name = targetText;
						break;
					case "Kana":
						targetEntity.Kana = targetText;
						break;
					case "AllocationBasis":
						targetEntity.AllocationBasis = (AllocationBasis)int.Parse(targetText);
						break;
					case "KmkId":
						targetEntity.KmkId = int.Parse(targetText);
						break;
					case "PaperType":
						targetEntity.PaperType = (PaperType)int.Parse(targetText);
						break;
					case "GroupType":
						targetEntity.GroupType = long.Parse(targetText);
						break;
					case "AllocationCalculatedItemId":
						targetEntity.AllocationCalculatedItemId = int.Parse(targetText);
						break;
					case "OrgId":
						targetEntity.OrgId = int.Parse(targetText);
						break;
				}
			}

			/// <summary>
			/// Parsed header rows are appended to the shared list that the entry core later fills.
			/// </summary>
			protected override void MergeXEntity(List<BEAllocationBasis> targetEntityList, System.Collections.IList beXEntityList)
			{
				((List<BEAllocationBasis>)beXEntityList).AddRange(targetEntityList);
			}
		}

		/// <summary>
		/// 案分基準明細テーブルについての転送用クラスを表します。
		/// </summary>
		private class TransferDetailCoreAllocationBasisEntry : XTransferDetailCoreBase<BEAllocationBasisEntry>
		{
			protected override string TargetTableName => "AllocationBasisEntry";

			protected override void SetTextFileSchema()
			{
				SchemaList.Add(new TextItemSchema("AllocationBasisId", TextItemType.Integer) { Symbol = "AllocationBasisId" });
				SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });
				SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });
				SchemaList.Add(new TextItemSchema("Ratio", TextItemType.Decimal) { Symbol = "Ratio" });
			}

			protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationBasisEntry targetData)
			{
				switch (schema.ItemName)
				{
					case "AllocationBasisId":
						return targetData.AllocationBasisId;
					case "LineNumber":
						return targetData.LineNumber;
					case "BuId":
						return targetData.BuId;
					case "Ratio":
						return targetData.Ratio;
				}
				return null;
			}

			protected override List<BEAllocationBasisEntry> ComvertList(System.Collections.IList collection)
			{
				// Each header's entry list is flattened into one list for output, in header order;
				// for example, headers holding 3 and 2 entries yield 5 rows.
				return ((List<BEAllocationBasis>)collection).SelectMany(target => target.AllocationBasisEntryList).ToList();
			}

			protected override void SetValueToEntity(TextItem textItem, BEAllocationBasisEntry targetEntity)
			{
				string targetText = textItem.Text.TrimEnd();
				switch (textItem.Schema.ItemName)
				{
					case "AllocationBasisId":
						targetEntity.AllocationBasisId = int.Parse(targetText);
						break;
					case "LineNumber":
						targetEntity.LineNumber = int.Parse(targetText);
						break;
					case "BuId":
						targetEntity.BuId = int.Parse(targetText);
						break;
					case "Ratio":
						targetEntity.Ratio = decimal.Parse(targetText);
						break;
				}
			}

			protected override void MergeXEntity(List<BEAllocationBasisEntry> targetEntityList, System.Collections.IList beXEntityList)
			{
				// Entries are grouped by AllocationBasisId, and each header takes the group
				// matching its Id. A header with no group receives an empty sequence, and entries
				// whose id matches no header are left out.
				var entryLookup = targetEntityList.ToLookup(target => target.AllocationBasisId);
				((List<BEAllocationBasis>)beXEntityList).ForEach(target => target.AllocationBasisEntryList.AddRange(entryLookup[target.Id]));
			}
		}
	}
}
