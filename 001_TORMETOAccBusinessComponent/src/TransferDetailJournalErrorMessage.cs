/*
 * Moves journal error message master data between entity lists and text rows at two levels:
 * messages and their entry lines. The outer class reads all messages through the business
 * component, registers a core handler for each level, and hands the rebuilt list to
 * UpdateAnnual_Internal. The message core appends parsed messages to the shared list. The entry
 * core then attaches each entry to the message whose Id matches its JournalErrorMessageId, so it
 * depends on the messages already being in that list.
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
	/// マスターデータ(伝票エラーメッセージ)転送
	///
	/// </summary>
	internal class TransferDetailJournalErrorMessage : XTransferDetailBase<BEJournalErrorMessage>
	{
		public override string ProgressDetails
		{
			get { return "マスターデータ(伝票エラーメッセージ)を登録中..."; }
		}

		public override string TargetTableName
		{
			get { return "JournalErrorMessage"; }
		}

		/// <summary>
		/// Messages must come first, because the entry merge looks up messages in the shared list.
		/// </summary>
		protected override void InitializeCoreList()
		{
			CoreList.Add(new TransferDetailCoreJournalErrorMessage());
			CoreList.Add(new TransferDetailCoreJournalErrorMessageEntry());
		}

		protected override BusinessEntityResult<List<BEJournalErrorMessage>> ReadTargetDataForDatabase()
		{
			IBCJournalErrorMessage bcComponent = BCFactory.Instance.CreateBCJournalErrorMessage();
			BusinessEntityResult<List<BEJournalErrorMessage>> bizEntityResult = bcComponent.Find(null);

			return bizEntityResult;
		}

		/// <summary>
		/// This internal call takes the Kmk update-area list first, then the entities, then the
		/// negation of NewDataArea.
		/// </summary>
		protected override BusinessResult UpdateCore(List<BEJournalErrorMessage> targetEntityList, BCTransferMethodContextBase methodContext)
		{
			IBCJournalErrorMessageInternal bcInternal = BCFactory.Instance.CreateBCJournalErrorMessageInternal();

			BusinessResult businessResult = bcInternal.UpdateAnnual_Internal(
					methodContext.UpdateAreaKmkList,
					targetEntityList,
					!methodContext.NewDataArea);

			return businessResult;
		}

		/// <summary>
		///
		/// マスターデータ(伝票エラーメッセージ)転送(伝票エラーメッセージ)用内部クラス
		///
		/// </summary>
		internal class TransferDetailCoreJournalErrorMessage : XTransferDetailCoreBase<BEJournalErrorMessage>
		{
			protected override string TargetTableName
			{
				get { return "JournalErrorMessage"; }
			}

			protected override void SetTextFileSchema()
			{
				SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });

				SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });

				SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });

				SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });

				SchemaList.Add(new TextItemSchema("UseMode", TextItemType.Integer) { Symbol = "UseMode" });

				SchemaList.Add(new TextItemSchema("Message", TextItemType.String) { Symbol = "Message" });
			}

			protected override object GetTargetItemValue(TextItemSchema schema, BEJournalErrorMessage targetData)
			{
				switch (schema.ItemName)
				{
					case "Id":
						return targetData.Id;
					case "Code":
						return targetData.Code;
					case "Kana":
						return targetData.Kana;
					case "Name":
						return targetData.Name;
					case "UseMode":
						// The boolean is written as an integer: true gives 1 and false gives 0.
						return targetData.UseMode ? 1 : 0;
					case "Message":
						return targetData.Message;
				}

				return null;
			}

			protected override List<BEJournalErrorMessage> ComvertList(IList collection)
			{
				return collection as List<BEJournalErrorMessage>;
			}

			protected override void SetValueToEntity(TextItem textItem, BEJournalErrorMessage targetEntity)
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
					case "Kana":
						targetEntity.Kana = val;
						break;
					case "Name":
						targetEntity.Name = val;
						break;
					case "UseMode":
						// Only "0" gives false. Any other integer, such as "1" or "5", gives true.
						// Non-numeric text throws FormatException.
						targetEntity.UseMode = int.Parse(val) == 0 ? false : true;
						break;
					case "Message":
						targetEntity.Message = val;
						break;
				}
			}

			/// <summary>
			/// Appends the parsed messages to the shared list that the entry merge then reads.
			/// </summary>
			protected override void MergeXEntity(List<BEJournalErrorMessage> targetEntityList, IList beXEntityList)
			{
				(beXEntityList as List<BEJournalErrorMessage>).AddRange(targetEntityList);
			}
		}

		/// <summary>
		///
		/// マスターデータ(伝票エラーメッセージ)転送(伝票エラーメッセージ明細)用内部クラス
		///
		/// </summary>
		internal class TransferDetailCoreJournalErrorMessageEntry : XTransferDetailCoreBase<BEJournalErrorMessageEntry>
		{
			protected override string TargetTableName
			{
				get { return "JournalErrorMessageEntry"; }
			}

			protected override void SetTextFileSchema()
			{
				SchemaList.Add(new TextItemSchema("JournalErrorMessageId", TextItemType.Integer) { Symbol = "JournalErrorMessageId" });

				SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });

				SchemaList.Add(new TextItemSchema("EntryDrKmkId", TextItemType.Integer) { Symbol = "EntryDrKmkId" });

				SchemaList.Add(new TextItemSchema("EntryCrKmkId", TextItemType.Integer) { Symbol = "EntryCrKmkId" });
			}

			protected override object GetTargetItemValue(TextItemSchema schema, BEJournalErrorMessageEntry targetData)
			{
				switch (schema.ItemName)
				{
					case "JournalErrorMessageId":
						return targetData.JournalErrorMessageId;
					case "LineNumber":
						return targetData.LineNumber;
					case "EntryDrKmkId":
						return targetData.EntryDrKmkId;
					case "EntryCrKmkId":
						return targetData.EntryCrKmkId;
				}

				return null;
			}

			/// <summary>
			/// Flattens the entries of all messages into one list. Each
			/// JournalErrorMessageEntryList must be non-null.
			/// </summary>
			protected override List<BEJournalErrorMessageEntry> ComvertList(IList collection)
			{
				List<BEJournalErrorMessage> targetList = collection as List<BEJournalErrorMessage>;

				var entryList = new List<BEJournalErrorMessageEntry>();

				targetList.ForEach(target => entryList.AddRange(target.JournalErrorMessageEntryList));

				return entryList;
			}

			protected override void SetValueToEntity(TextItem textItem, BEJournalErrorMessageEntry targetEntity)
			{
				string val = textItem.Text.TrimEnd();

				switch (textItem.Schema.ItemName)
				{
					case "JournalErrorMessageId":
						targetEntity.JournalErrorMessageId = int.Parse(val);
						break;
					case "LineNumber":
						targetEntity.LineNumber = int.Parse(val);
						break;
					case "EntryDrKmkId":
						targetEntity.EntryDrKmkId = int.Parse(val);
						break;
					case "EntryCrKmkId":
						targetEntity.EntryCrKmkId = int.Parse(val);
						break;
				}
			}

			/// <summary>
			/// Matches entries to messages by JournalErrorMessageId == Id. For example, message Id
			/// 4 receives every row with JournalErrorMessageId 4.
			/// </summary>
			protected override void MergeXEntity(List<BEJournalErrorMessageEntry> targetEntityList, IList beXEntityList)
			{
				(beXEntityList as List<BEJournalErrorMessage>).ForEach(
				target =>
				{
					// Unlike the allocation merges, this appends to the existing entry list
					// instead of replacing it. Entries already on the message stay, and the list
					// must exist beforehand.
					target.JournalErrorMessageEntryList.AddRange(
						targetEntityList.FindAll(targetEntry => targetEntry.JournalErrorMessageId == target.Id));
				});
			}
		}
	}
}
