/*
 * Moves allocation pattern master data between entity lists and text rows through three nested
 * levels: patterns, their allocation sources, and each source's destinations.
 * TransferDetailAllocationPattern reads every pattern through the pattern business component,
 * registers one core handler per level, and passes the rebuilt list to UpdateAnnual_Internal
 * together with the update-area lists from the method context. Each core handler declares its text
 * items, maps one entity field to or from a text item, flattens the pattern list to its own level,
 * and merges parsed rows back. The merges rebuild the tree by id, and the source merge must run
 * before the destination merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	///
	/// マスターデータ(配賦パターン)転送
	///
	/// </summary>
	internal class TransferDetailAllocationPattern : XTransferDetailBase<BEAllocationPattern>
	{
		public override string ProgressDetails
		{
			get { return "マスターデータ(配賦パターン)を登録中..."; }
		}

		public override string TargetTableName
		{
			get { return "AllocationPattern"; }
		}

		/// <summary>
		/// The order matters for the merges below. The source merge fills AllocationSourceList on
		/// the patterns, and the destination merge walks those lists, so patterns, then sources,
		/// then destinations.
		/// </summary>
		protected override void InitializeCoreList()
		{
			CoreList.Add(new TransferDetailCoreAllocationPattern());
			CoreList.Add(new TransferDetailCoreAllocationSource());
			CoreList.Add(new TransferDetailCoreAllocationDestination());
		}

		/// <summary>
		/// Returns the business component's result unchanged, so any failure it reports reaches the
		/// caller as it is.
		/// </summary>
		protected override BusinessEntityResult<List<BEAllocationPattern>> ReadTargetDataForDatabase()
		{
			IBCAllocationPattern bcComponent = BCFactory.Instance.CreateBCAllocationPattern();

			BusinessEntityResult<List<BEAllocationPattern>> bizEntityResult = bcComponent.Find(null);
			return bizEntityResult;
		}

		/// <summary>
		/// The second argument is the negation of NewDataArea. The remaining arguments come
		/// straight from the method context in the order the internal component takes them.
		/// </summary>
		protected override BusinessResult UpdateCore(List<BEAllocationPattern> targetEntityList, BCTransferMethodContextBase methodContext)
		{
			IBCAllocationPatternInternal bcInternal = BCFactory.Instance.CreateBCAllocationPatternInternal();

			BusinessResult businessResult = bcInternal.UpdateAnnual_Internal(
					targetEntityList,
					!methodContext.NewDataArea,
					methodContext.UpdateAreaKmkList,
					methodContext.UpdateAreaHojoList,
					methodContext.UpdateAreaBuList,
					methodContext.UpdateAreaAllocationCalculatedItemList,
					methodContext.UpdateAllocationBasisList);

			return businessResult;
		}
	}

	/// <summary>
	///
	/// マスターデータ(配賦パターン)転送(配賦パターン)用内部クラス
	///
	/// </summary>
	internal class TransferDetailCoreAllocationPattern : XTransferDetailCoreBase<BEAllocationPattern>
	{
		protected override string TargetTableName
		{
			get { return "AllocationPattern"; }
		}

		protected override void SetTextFileSchema()
		{
			SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });

			SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });

			SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });

			SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });

			SchemaList.Add(new TextItemSchema("AllocationMode", TextItemType.Integer) { Symbol = "AllocationMode" });

			SchemaList.Add(new TextItemSchema("AllocationBasis", TextItemType.Integer) { Symbol = "AllocationBasis" });

			SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

			SchemaList.Add(new TextItemSchema("PaperType", TextItemType.Integer) { Symbol = "PaperType" });

			SchemaList.Add(new TextItemSchema("GroupType", TextItemType.String) { Symbol = "GroupType" });

			SchemaList.Add(new TextItemSchema("AllocationCalculatedItemId", TextItemType.Integer) { Symbol = "AllocationCalculatedItemId" });

			SchemaList.Add(new TextItemSchema("AllocationBasisId", TextItemType.Integer) { Symbol = "AllocationBasisId" });
		}

		/// <summary>
		/// Turns one entity field into the value written for a schema item. The three enum
		/// properties are written as their int values and GroupType as its string form. An item
		/// name with no case returns null.
		/// </summary>
		protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationPattern targetData)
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
				case "AllocationMode":
					return (int)targetData.AllocationMode;
				case "AllocationBasis":
					return (int)targetData.AllocationBasis;
				case "KmkId":
					return targetData.KmkId;
				case "PaperType":
					return (int)targetData.PaperType;
				case "GroupType":
					return targetData.GroupType.ToString();
				case "AllocationCalculatedItemId":
					return targetData.AllocationCalculatedItemId;
				case "AllocationBasisId":
					return targetData.AllocationBasisId;
			}

			return null;
		}

		/// <summary>
		/// Returns the same list instance, so merges and updates on it affect the caller's list. A
		/// collection that is not a List&lt;BEAllocationPattern&gt; gives null.
		/// </summary>
		protected override List<BEAllocationPattern> ComvertList(IList collection)
		{
			return collection as List<BEAllocationPattern>;
		}

		/// <summary>
		/// Only trailing whitespace is removed here. Leading spaces are kept for Code, Name and
		/// Kana. Empty or non-numeric text in an integer item makes int.Parse throw
		/// FormatException.
		/// </summary>
		protected override void SetValueToEntity(TextItem textItem, BEAllocationPattern targetEntity)
		{
			string val = textItem.Text.TrimEnd();

			switch (textItem.Schema.ItemName)
			{
				case "Id":
					targetEntity.Id = int.Parse(val);
					break;
				case "Code":
					targetEntity.Code = val;
					break;
				case "Name":
					targetEntity.Name = val;
					break;
				case "Kana":
					targetEntity.Kana = val;
					break;
				case "AllocationMode":
					// The cast does not check the value against the enum, so an undefined number
					// such as 99 is stored as it is.
					targetEntity.AllocationMode = (AllocationMode)(int.Parse(val));
					break;
				case "AllocationBasis":
					targetEntity.AllocationBasis = (AllocationBasis)(int.Parse(val));
					break;
				case "KmkId":
					targetEntity.KmkId = int.Parse(val);
					break;
				case "PaperType":
					targetEntity.PaperType = (PaperType)(int.Parse(val));
					break;
				case "GroupType":
					// GroupType is a long, so it is written with ToString and read back with
					// long.Parse. For example, "123" becomes 123L.
					targetEntity.GroupType = long.Parse(val);
					break;
				case "AllocationCalculatedItemId":
					targetEntity.AllocationCalculatedItemId = int.Parse(val);
					break;
				case "AllocationBasisId":
					targetEntity.AllocationBasisId = int.Parse(val);
					break;
			}
		}

		/// <summary>
		/// Appends the parsed patterns to the shared pattern list that the source and destination
		/// merges then complete.
		/// </summary>
		protected override void MergeXEntity(List<BEAllocationPattern> targetEntityList, IList beXEntityList)
		{
			(beXEntityList as List<BEAllocationPattern>).AddRange(targetEntityList);
		}
	}

	/// <summary>
	///
	/// マスターデータ(配賦パターン)転送(配賦元部門)用内部クラス
	///
	/// </summary>
	internal class TransferDetailCoreAllocationSource : XTransferDetailCoreBase<BEAllocationSource>
	{
		protected override string TargetTableName
		{
			get { return "AllocationSource"; }
		}

		protected override void SetTextFileSchema()
		{
			SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });

			SchemaList.Add(new TextItemSchema("AllocationPatternId", TextItemType.Integer) { Symbol = "AllocationPatternId" });

			SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });

			SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

			SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
		}

		protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationSource targetData)
		{
			switch (schema.ItemName)
			{
				case "Id":
					return targetData.Id;
				case "AllocationPatternId":
					return targetData.AllocationPatternId;
				case "BuId":
					return targetData.BuId;
				case "KmkId":
					return targetData.KmkId;
				case "HojoId":
					return targetData.HojoId;
			}

			return null;
		}

		/// <summary>
		/// Flattens the sources of every pattern into one list. Two patterns with 3 and 1 sources
		/// give 4 rows. The collection must be a List&lt;BEAllocationPattern&gt;, or ForEach runs
		/// on null.
		/// </summary>
		protected override List<BEAllocationSource> ComvertList(IList collection)
		{
			List<BEAllocationPattern> bePatternList = collection as List<BEAllocationPattern>;

			var sourceList = new List<BEAllocationSource>();

			bePatternList.ForEach(target => sourceList.AddRange(target.AllocationSourceList));

			return sourceList;
		}

		protected override void SetValueToEntity(TextItem textItem, BEAllocationSource targetEntity)
		{
			string val = textItem.Text.TrimEnd();

			switch (textItem.Schema.ItemName)
			{
				case "Id":
					targetEntity.Id = int.Parse(val);
					break;
				case "AllocationPatternId":
					targetEntity.AllocationPatternId = int.Parse(val);
					break;
				case "BuId":
					targetEntity.BuId = int.Parse(val);
					break;
				case "KmkId":
					targetEntity.KmkId = int.Parse(val);
					break;
				case "HojoId":
					targetEntity.HojoId = int.Parse(val);
					break;
			}
		}

		/// <summary>
		/// Gives each pattern the parsed sources whose AllocationPatternId equals the pattern's Id.
		/// </summary>
		protected override void MergeXEntity(List<BEAllocationSource> targetEntityList, IList beXEntityList)
		{
			(beXEntityList as List<BEAllocationPattern>).ForEach(
				beAllocationPattern => {
					// Assignment replaces any existing source list. A pattern with no matching
					// rows gets an empty list.
					beAllocationPattern.AllocationSourceList = targetEntityList.FindAll(
						target => target.AllocationPatternId == beAllocationPattern.Id);
				});
		}
	}

	/// <summary>
	///
	/// マスターデータ(配賦パターン)転送(配賦先部門)用内部クラス
	///
	/// </summary>
	internal class TransferDetailCoreAllocationDestination : XTransferDetailCoreBase<BEAllocationDestination>
	{
		protected override string TargetTableName
		{
			get { return "AllocationDestination"; }
		}

		/// <summary>
		/// There is no Id item for destinations. A destination is tied to its source only through
		/// AllocationSourceId.
		/// </summary>
		protected override void SetTextFileSchema()
		{
			SchemaList.Add(new TextItemSchema("AllocationPatternId", TextItemType.Integer) { Symbol = "AllocationPatternId" });

			SchemaList.Add(new TextItemSchema("AllocationSourceId", TextItemType.Integer) { Symbol = "AllocationSourceId" });

			SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });

			SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });

			SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

			SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });

			SchemaList.Add(new TextItemSchema("Ratio", TextItemType.Decimal) { Symbol = "Ratio" });
		}

		protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationDestination targetData)
		{
			switch (schema.ItemName)
			{
				case "AllocationPatternId":
					return targetData.AllocationPatternId;
				case "AllocationSourceId":
					return targetData.AllocationSourceId;
				case "LineNumber":
					return targetData.LineNumber;
				case "BuId":
					return targetData.BuId;
				case "KmkId":
					return targetData.KmkId;
				case "HojoId":
					return targetData.HojoId;
				case "Ratio":
					return targetData.Ratio;
			}

			return null;
		}

		/// <summary>
		/// Flattens two levels: every destination of every source of every pattern. Each pattern's
		/// AllocationSourceList must be non-null.
		/// </summary>
		protected override List<BEAllocationDestination> ComvertList(IList collection)
		{
			List<BEAllocationPattern> bePatternList = collection as List<BEAllocationPattern>;

			var destinationList = new List<BEAllocationDestination>();

			bePatternList.ForEach(target =>
			{
				target.AllocationSourceList.ForEach(targetSource =>
				{
					destinationList.AddRange(targetSource.AllocationDestinationList);
				});
			});

			return destinationList;
		}

		protected override void SetValueToEntity(TextItem textItem, BEAllocationDestination targetEntity)
		{
			string val = textItem.Text.TrimEnd();

			switch (textItem.Schema.ItemName)
			{
				case "AllocationPatternId":
					targetEntity.AllocationPatternId = int.Parse(val);
					break;
				case "AllocationSourceId":
					targetEntity.AllocationSourceId = int.Parse(val);
					break;
				case "LineNumber":
					targetEntity.LineNumber = int.Parse(val);
					break;
				case "BuId":
					targetEntity.BuId = int.Parse(val);
					break;
				case "KmkId":
					targetEntity.KmkId = int.Parse(val);
					break;
				case "HojoId":
					targetEntity.HojoId = int.Parse(val);
					break;
				case "Ratio":
					// decimal.Parse(string) reads the text with the current culture's number
					// format.
					targetEntity.Ratio = decimal.Parse(val);
					break;
			}
		}

		/// <summary>
		/// Matches destinations to sources by AllocationSourceId only, not by AllocationPatternId.
		/// For example, source Id 7 receives every row with AllocationSourceId 7. It relies on
		/// AllocationSourceList having been set by the source merge.
		/// </summary>
		protected override void MergeXEntity(List<BEAllocationDestination> targetEntityList, IList beXEntityList)
		{
			(beXEntityList as List<BEAllocationPattern>).ForEach(
				beAllocationPattern =>
				{
					beAllocationPattern.AllocationSourceList.ForEach(
						beAllocationSource => {
							beAllocationSource.AllocationDestinationList = targetEntityList.FindAll(
								target => target.AllocationSourceId == beAllocationSource.Id);
						});
				});
		}
	}
}
