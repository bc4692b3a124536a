/*
 * Moves a financial-statement pattern between the database and text files as one unit made of four
 * record sets: headers, notes, layouts and settings. ReadTargetDataForDatabase loads the four sets
 * through business components and packs them into one aggregate entity, which it returns as a
 * one-element list. Four nested handlers, registered in InitializeCoreList, each map one set to
 * and from text columns. For export, ComvertList picks a handler's set out of the aggregate; on
 * import, MergeXEntity puts rows back into it, with the header handler creating the aggregate and
 * the others filling it. UpdateCore then writes headers, layouts and notes in one call and the
 * settings in a second call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書設定（決算届パターン）のデータ移行クラスです。
    /// </summary>
    class TransferDetailMcaFinancialDeliverablesPattern : XTransferDetailBase
    {

        public override string ProgressDetails
        {
            get
            {
                return "決算書設定(決算届パターン)を登録中...";
            }
        }

        /// <summary>
        /// This name covers the whole pattern; each nested handler reports its own table name for
        /// its rows.
        /// </summary>
        public override string TargetTableName
        {
            get { return "McaFinancialDeliverables"; }
        }


        /// <summary>
        /// Registration order matters on import. The header handler's MergeXEntity appends the
        /// aggregate at index 0, and the other three handlers write into that element. If any of
        /// them merged first into an empty list, reading element 0 would fail.
        /// </summary>
        protected override void InitializeCoreList()
        {
            this.CoreList.Add(new TransferDetailMcaFinancialDeliverablesHeader());
            this.CoreList.Add(new TransferDetailMcaFinancialDeliverablesNotes());
            this.CoreList.Add(new TransferDetailMcaFinancialDeliverablesLayout());
            this.CoreList.Add(new TransferDetailMcaFinancialDeliverablesSettings());
        }

        /// <summary>
        /// データベースから移行対象の取得を行います。
        /// </summary>
        protected override IList ReadTargetDataForDatabase(out BaseFramework.BusinessResult businessResult)
        {
            // One result object carries either the error of whichever read fails first or, on
            // success, the single aggregate.
            BusinessEntityResult<List<BEXMcaFinancialDeliverables>> result = new BusinessEntityResult<List<BEXMcaFinancialDeliverables>>();

            // The aggregate is filled step by step; its four lists are the only data this method
            // returns.
            BEXMcaFinancialDeliverables mcaFinancialDeliverables = new BEXMcaFinancialDeliverables();


            //ヘッダー
            var headerResult = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().Find();
            // Any status other than Error continues. On Error the component's code and message are
            // copied into the result, the out parameter is set and null is returned, so the later
            // reads are skipped and no partial aggregate is returned.
            if (headerResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(headerResult.ErrorCode, headerResult.ErrorMessage);
                businessResult = result;
                return null;
            }
            mcaFinancialDeliverables.HeaderList = headerResult.Target;


            //備考
            var notesResult = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().FindNotes_Internal();
            // Same early exit as for the header; the header list already loaded is dropped with
            // the aggregate.
            if (notesResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(notesResult.ErrorCode, notesResult.ErrorMessage);
                businessResult = result;
                return null;
            }
            mcaFinancialDeliverables.NotesList = notesResult.Target;


            //レイアウト
            var layoutResult = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().FindLayout_Internal();
            // Same early exit; headers and notes loaded so far are discarded.
            if (layoutResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(layoutResult.ErrorCode, layoutResult.ErrorMessage);
                businessResult = result;
                return null;
            }
            mcaFinancialDeliverables.LayoutList = layoutResult.Target;

            //レイアウト設定
            var settingResult = BCFactory.Instance.CreateBCMcaFinancialDeliverablesSetting().Get(McaFinancialDeliverablesSettingFlags.All, false);
            if (settingResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(settingResult.ErrorCode, settingResult.ErrorMessage);
                businessResult = result;
                return null;
            }

            mcaFinancialDeliverables.SettingList = settingResult.Target.GetAllList();


            // The result is a one-element list because UpdateCore and every ComvertList read only
            // index 0, so any second element would be ignored.
            result.Target = new List<BEXMcaFinancialDeliverables>() 
            { 
                mcaFinancialDeliverables
            };

            // businessResult is assigned on this success path as well as on each error path, as an
            // out parameter requires before any return.
            businessResult = result;
            return result.Target;
        }


        /// <summary>
        /// Writes the aggregate produced either by ReadTargetDataForDatabase or by the handlers'
        /// MergeXEntity calls.
        /// </summary>
        protected override BusinessResult UpdateCore(IList targetEntityList, BCTransferMethodContextBase methodContext)
        {

            // Only the first element is used. An empty list makes this index fail, and an element
            // of another type makes the cast throw InvalidCastException.
            var mcaFinancialDeliverables = (BEXMcaFinancialDeliverables)targetEntityList[0];

            // OfType copies each untyped list into a typed one and drops nulls and items of other
            // types without an error. A list left null makes OfType throw ArgumentNullException.
            var headerList = new List<BEMcaFinancialDeliverablesHeader>(mcaFinancialDeliverables.HeaderList.OfType<BEMcaFinancialDeliverablesHeader>());
            var notesList = new List<BEMcaFinancialDeliverablesNotes>(mcaFinancialDeliverables.NotesList.OfType<BEMcaFinancialDeliverablesNotes>());
            var layoutList = new List<BEMcaFinancialDeliverablesLayout>(mcaFinancialDeliverables.LayoutList.OfType<BEMcaFinancialDeliverablesLayout>());
            var settingList = new List<BEMcaFinancialDeliverablesSetting>(mcaFinancialDeliverables.SettingList.OfType<BEMcaFinancialDeliverablesSetting>());

            // The business method takes the lists in the order header, layout, notes, which is not
            // the order they are declared in. Swapping notesList and layoutList here would pass each list
            // to the wrong parameter.
            var result = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().UpdateAnnual_Internal(headerList, layoutList, notesList);
            // On Error the settings are not written, and the pattern result is returned unchanged.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // This is reached only when the pattern update did not report Error, and its result
            // becomes the method's result.
            return BCFactory.Instance.CreateBCMcaFinancialDeliverablesSettingInternal().UpdateAnnual_Internal(settingList);
        }


        /// <summary>
        /// Handles header rows. It is the only handler whose MergeXEntity creates the aggregate, so
        /// on import it has to merge before the other three.
        /// </summary>
        class TransferDetailMcaFinancialDeliverablesHeader : XTransferDetailCoreBase
        {
            protected override string TargetTableName
            {
                get { return "McaFinancialDeliverablesHeader"; }
            }

            protected override IList ComvertList(IList beXEntityList)
            {

                // Export reads the header list from the aggregate at index 0, which is the only
                // element ReadTargetDataForDatabase produces.
                return ((BEXMcaFinancialDeliverables)beXEntityList[0]).HeaderList;
            }

            /// <summary>
            /// Returns a blank header entity. SetValueToEntity below casts its target to this same
            /// type, so the two must stay matched.
            /// </summary>
            protected override BusinessEntityBase CreateEntity()
            {
                return new BEMcaFinancialDeliverablesHeader();
            }

            /// <summary>
            /// Returns the value exported for a column, chosen by the schema's item name. A name
            /// with no case here yields null.
            /// </summary>
            protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
            {
                BEMcaFinancialDeliverablesHeader detail = (BEMcaFinancialDeliverablesHeader)targetData;

                switch (schema.ItemName)
                {
                    case "Id":
                        return detail.Id;

                    case "Name":
                        return detail.Name;

                    case "PaperPattern":
                        return detail.PaperPattern;

                    case "Version":
                        return detail.Version;
                    case "KmkAttributePattern":
                        return detail.KmkAttributePattern;

                    default:
                        return null;
                }
            }

            protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
            {
                // Appends a new aggregate holding only the imported headers; its notes, layout and
                // setting lists stay null until the other handlers fill element 0. A second call
                // would append another aggregate, and UpdateCore would ignore it.
                var list = new BEXMcaFinancialDeliverables() { HeaderList = targetEntityList };
                beXEntityList.Add(list);
            }

            protected override void SetTextFileSchema()
            {
                // Each item name added here needs a matching case in GetTargetItemValue and
                // SetValueToEntity. Without one, the column exports null and is ignored on import.
                this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name" });
                this.SchemaList.Add(new TextItemSchema("PaperPattern", TextItemType.Integer) { Symbol = "PaperPattern" });
                this.SchemaList.Add(new TextItemSchema("KmkAttributePattern", TextItemType.Integer) { Symbol = "KmkAttributePattern" });
                this.SchemaList.Add(new TextItemSchema("Version", TextItemType.Integer) { Symbol = "Version" });
            }

            protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
            {
                var detail = (BEMcaFinancialDeliverablesHeader)targetEntity;
                // TrimEnd with an empty array removes trailing whitespace, so a value such as "12
                // " parses as 12. Leading spaces are not removed here.
                string text = textItem.Text.TrimEnd(Array.Empty<char>());
                string itemName = textItem.Schema.ItemName;
                // These nested checks dispatch on the item name, and an unknown name returns
                // without changing the entity. int.Parse throws FormatException for non-numeric
                // text such as "abc".
                if (itemName != "Id")
                {
                    if (itemName != "Name")
                    {
                        if (itemName != "PaperPattern")
                        {
                            if (itemName != "KmkAttributePattern")
                            {
                                if (itemName != "Version")
                                {
                                    return;
                                }
                                detail.Version = int.Parse(text);
                            }
                            else
                            {
                                detail.KmkAttributePattern = int.Parse(text);
                            }
                            return;
                        }
                        detail.PaperPattern = int.Parse(text);
                        return;
                    }
                    detail.Name = text;
                    return;
                }
                detail.Id = int.Parse(text);
            }
        }

        /// <summary>
        /// Handles note rows. Its MergeXEntity relies on the header handler having already appended
        /// the aggregate.
        /// </summary>
        class TransferDetailMcaFinancialDeliverablesNotes : XTransferDetailCoreBase
        {
            protected override string TargetTableName
            {
                get { return "McaFinancialDeliverablesNotes"; }
            }

            protected override IList ComvertList(IList beXEntityList)
            {

                // Export takes the notes list from the single aggregate.
                return ((BEXMcaFinancialDeliverables)beXEntityList[0]).NotesList;
            }

            protected override BusinessEntityBase CreateEntity()
            {
                return new BEMcaFinancialDeliverablesNotes();
            }

            protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
            {
                // The cast requires every exported item to be a notes entity; any other type
                // throws InvalidCastException.
                BEMcaFinancialDeliverablesNotes detail = (BEMcaFinancialDeliverablesNotes)targetData;

                switch (schema.ItemName)
                {
                    case "Id":
                        return detail.Id;

                    case "HeaderId":
                        return detail.HeaderId;

                    case "OrderNumber":
                        return detail.OrderNumber;

                    case "DisplayMode":
                        // The bool is exported as 1 or 0. SetValueToEntity reads 0 as false and
                        // any other number as true, so 1 is read back as true.
                        return detail.DisplayMode ? 1 : 0;

                    case "ItemName":
                        return detail.ItemName;

                    case "Text":
                        return detail.Text;

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Replaces the notes list on the aggregate at index 0. It adds no element, so with an
            /// empty entity list the index fails.
            /// </summary>
            protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
            {
                ((BEXMcaFinancialDeliverables)beXEntityList[0]).NotesList = targetEntityList;
            }

            protected override void SetTextFileSchema()
            {
                this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                this.SchemaList.Add(new TextItemSchema("HeaderId", TextItemType.Integer) { Symbol = "HeaderId" });
                this.SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Integer) { Symbol = "OrderNumber" });
                this.SchemaList.Add(new TextItemSchema("DisplayMode", TextItemType.Integer) { Symbol = "DisplayMode" });
                // The two text columns set TrimStartSpace to false, unlike the numeric ones. The
                // code here removes only trailing whitespace from them on import.
                this.SchemaList.Add(new TextItemSchema("ItemName", TextItemType.String) { Symbol = "ItemName", TrimStartSpace = false });
                this.SchemaList.Add(new TextItemSchema("Text", TextItemType.String) { Symbol = "Text", TrimStartSpace = false });
            }

            protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
            {
                var detail = (BEMcaFinancialDeliverablesNotes)targetEntity;
                // Only trailing whitespace is removed, so text items keep any leading spaces the
                // text item still holds.
                string text = textItem.Text.TrimEnd(Array.Empty<char>());
                string itemName = textItem.Schema.ItemName;
                if (itemName != "Id")
                {
                    if (itemName != "HeaderId")
                    {
                        if (itemName != "OrderNumber")
                        {
                            if (itemName != "DisplayMode")
                            {
                                if (itemName != "ItemName")
                                {
                                    if (itemName != "Text")
                                    {
                                        return;
                                    }
                                    detail.Text = text;
                                }
                                else
                                {
                                    detail.ItemName = text;
                                }
                                return;
                            }
                            // "0" gives false, while "1", "2" and "-1" all give true.
                            detail.DisplayMode = ((int.Parse(text) == 0) ? false : true);
                            return;
                        }
                        detail.OrderNumber = int.Parse(text);
                        return;
                    }
                    detail.HeaderId = int.Parse(text);
                    return;
                }
                detail.Id = int.Parse(text);
            }
        }

        /// <summary>
        /// Handles layout rows. Most of their columns are enums, exported as their integer values.
        /// </summary>
        class TransferDetailMcaFinancialDeliverablesLayout : XTransferDetailCoreBase
        {
            protected override string TargetTableName
            {
                get { return "McaFinancialDeliverablesLayout"; }
            }

            protected override IList ComvertList(IList beXEntityList)
            {

                // Export takes the layout list from the single aggregate.
                return ((BEXMcaFinancialDeliverables)beXEntityList[0]).LayoutList;
            }

            protected override BusinessEntityBase CreateEntity()
            {
                return new BEMcaFinancialDeliverablesLayout();
            }

            protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
            {
                BEMcaFinancialDeliverablesLayout detail = (BEMcaFinancialDeliverablesLayout)targetData;

                switch (schema.ItemName)
                {
                    case "Id":
                        return detail.Id;

                    case "HeaderId":
                        return detail.HeaderId;

                    case "OrderNumber":
                        return detail.OrderNumber;

                    case "PaperType":
                        // Each enum is exported as its int value, and SetValueToEntity casts the
                        // parsed int back to the same enum type, so the pair must change together.
                        return (int)detail.PaperType;

                    case "DisplayItemType":
                        return (int)detail.DisplayItemType;

                    case "DisplayMode":
                        return (int)detail.DisplayMode;

                    case "Indent":
                        return (int)detail.Indent;

                    case "MoneyDisplayMode":
                        return (int)detail.MoneyDisplayMode;

                    case "Layer":
                        return detail.Layer;

                    case "CustomLayout":
                        return (int)detail.CustomLayout;

                    case "GroupCategory":
                        return (int)detail.GroupCategory;
                    case "GroupType":
                        // GroupType is a long and is written as text. Its schema column is
                        // String rather than Integer, and on import it is read back with
                        // long.Parse.
                        return detail.GroupType.ToString();
                    case "Operation":
                        return (int)detail.Operation;
                    case "DrCrMode":
                        return (int)detail.DrCrMode;
                    case "ItemName":
                        return detail.ItemName;
                    case "ItemName2":
                        return detail.ItemName2;
                    case "GridNode":
                        return (int)detail.GridNode;
                    case "Pattern":
                        return detail.Pattern;

                    case "Version":
                        return detail.Version;

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Replaces the layout list on the aggregate at index 0, the same way the notes handler
            /// does.
            /// </summary>
            protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
            {
                ((BEXMcaFinancialDeliverables)beXEntityList[0]).LayoutList = targetEntityList;
            }

            protected override void SetTextFileSchema()
            {
                this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                this.SchemaList.Add(new TextItemSchema("HeaderId", TextItemType.Integer) { Symbol = "HeaderId" });
                this.SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Integer) { Symbol = "OrderNumber" });
                this.SchemaList.Add(new TextItemSchema("PaperType", TextItemType.Integer) { Symbol = "PaperType" });
                this.SchemaList.Add(new TextItemSchema("DisplayItemType", TextItemType.Integer) { Symbol = "DisplayItemType" });
                this.SchemaList.Add(new TextItemSchema("DisplayMode", TextItemType.Integer) { Symbol = "DisplayMode" });
                this.SchemaList.Add(new TextItemSchema("Indent", TextItemType.Integer) { Symbol = "Indent" });
                this.SchemaList.Add(new TextItemSchema("MoneyDisplayMode", TextItemType.Integer) { Symbol = "MoneyDisplayMode" });
                this.SchemaList.Add(new TextItemSchema("Layer", TextItemType.Integer) { Symbol = "Layer" });
                this.SchemaList.Add(new TextItemSchema("CustomLayout", TextItemType.Integer) { Symbol = "CustomLayout" });
                this.SchemaList.Add(new TextItemSchema("GroupCategory", TextItemType.Integer) { Symbol = "GroupCategory" });
                // The String type here matches the text that GetTargetItemValue exports for this
                // long value.
                this.SchemaList.Add(new TextItemSchema("GroupType", TextItemType.String) { Symbol = "GroupType" });
                this.SchemaList.Add(new TextItemSchema("Operation", TextItemType.Integer) { Symbol = "Operation" });
                this.SchemaList.Add(new TextItemSchema("DrCrMode", TextItemType.Integer) { Symbol = "DrCrMode" });
                this.SchemaList.Add(new TextItemSchema("ItemName", TextItemType.String) { Symbol = "ItemName", TrimStartSpace = false });
                this.SchemaList.Add(new TextItemSchema("ItemName2", TextItemType.String) { Symbol = "ItemName2", TrimStartSpace = false });
                this.SchemaList.Add(new TextItemSchema("GridNode", TextItemType.Integer) { Symbol = "GridNode" });
                this.SchemaList.Add(new TextItemSchema("Pattern", TextItemType.Integer) { Symbol = "Pattern" });
                this.SchemaList.Add(new TextItemSchema("Version", TextItemType.Integer) { Symbol = "Version" });
            }

            protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
            {
                var detail = (BEMcaFinancialDeliverablesLayout)targetEntity;
                // Same trimming as in the other handlers: only trailing whitespace is removed
                // before parsing.
                string text = textItem.Text.TrimEnd(Array.Empty<char>());
                string itemName = textItem.Schema.ItemName;
                // The order of the cases has no effect. Names without a case leave the entity
                // unchanged.
                switch (itemName)
                {
                    case "Operation":
                        // Casting an int to an enum does not check for a defined member, so text
                        // such as "99" is stored as (OperationScopeFlags)99.
                        detail.Operation = (OperationScopeFlags)int.Parse(text);
                        break;
                    case "GridNode":
                        detail.GridNode = (GridNode)int.Parse(text);
                        break;
                    case "Id":
                        detail.Id = int.Parse(text);
                        break;
                    case "DisplayItemType":
                        detail.DisplayItemType = (McaFinancialDeliverablesDisplayItemType)int.Parse(text);
                        break;
                    case "DisplayMode":
                        detail.DisplayMode = (DisplayMode)int.Parse(text);
                        break;
                    case "Version":
                        detail.Version = int.Parse(text);
                        break;
                    case "Indent":
                        detail.Indent = (IndentCount)int.Parse(text);
                        break;
                    case "GroupType":
                        // long.Parse accepts values beyond the int range, such as 3000000000,
                        // which int.Parse would reject with OverflowException.
                        detail.GroupType = long.Parse(text);
                        break;
                    case "PaperType":
                        detail.PaperType = (PaperType)int.Parse(text);
                        break;
                    case "OrderNumber":
                        detail.OrderNumber = int.Parse(text);
                        break;
                    case "GroupCategory":
                        detail.GroupCategory = (GroupCategory)int.Parse(text);
                        break;
                    case "Layer":
                        detail.Layer = int.Parse(text);
                        break;
                    case "HeaderId":
                        detail.HeaderId = int.Parse(text);
                        break;
                    case "ItemName2":
                        // ItemName2 is stored with only its trailing whitespace removed, the same
                        // as ItemName.
                        detail.ItemName2 = text;
                        break;
                    case "DrCrMode":
                        detail.DrCrMode = (DrCrMode)int.Parse(text);
                        break;
                    case "MoneyDisplayMode":
                        detail.MoneyDisplayMode = (MoneyDisplayMode)int.Parse(text);
                        break;
                    case "CustomLayout":
                        detail.CustomLayout = (McaFinancialDeliverablesLayoutCustomFlags)int.Parse(text);
                        break;
                    case "Pattern":
                        detail.Pattern = int.Parse(text);
                        break;
                    case "ItemName":
                        detail.ItemName = text;
                        break;
                }
            }


        }

        /// <summary>
        /// Handles setting rows. They are read through the separate settings component but travel
        /// in the same aggregate as the pattern lists.
        /// </summary>
        class TransferDetailMcaFinancialDeliverablesSettings : XTransferDetailCoreBase
        {
            protected override string TargetTableName
            {
                get { return "McaFinancialDeliverablesSetting"; }
            }

            protected override IList ComvertList(IList beXEntityList)
            {

                // Export takes the settings list that ReadTargetDataForDatabase built with
                // GetAllList.
                return ((BEXMcaFinancialDeliverables)beXEntityList[0]).SettingList;
            }

            protected override BusinessEntityBase CreateEntity()
            {
                return new BEMcaFinancialDeliverablesSetting();
            }

            protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
            {
                BEMcaFinancialDeliverablesSetting detail = (BEMcaFinancialDeliverablesSetting)targetData;

                switch (schema.ItemName)
                {
                    case "Id":
                        return detail.Id;

                    case "Type":
                        return (int)detail.Type;

                    case "BooleanValue":
                        // Exported as 1 or 0, and read back with any nonzero number as true.
                        return detail.BooleanValue ? 1 : 0;

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Replaces the settings list on the aggregate at index 0; it adds no element of its
            /// own.
            /// </summary>
            protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
            {
                ((BEXMcaFinancialDeliverables)beXEntityList[0]).SettingList = targetEntityList;
            }

            protected override void SetTextFileSchema()
            {
                this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                this.SchemaList.Add(new TextItemSchema("Type", TextItemType.Integer) { Symbol = "Type" });
                this.SchemaList.Add(new TextItemSchema("BooleanValue", TextItemType.Integer) { Symbol = "BooleanValue" });
            }

            protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
            {
                var detail = (BEMcaFinancialDeliverablesSetting)targetEntity;
                // Trailing whitespace is removed before parsing, as in the other handlers.
                string text = textItem.Text.TrimEnd(Array.Empty<char>());
                string itemName = textItem.Schema.ItemName;
                if (itemName != "Id")
                {
                    if (itemName != "Type")
                    {
                        if (itemName != "BooleanValue")
                        {
                            return;
                        }
                        // "0" gives false; "5" gives true.
                        detail.BooleanValue = ((int.Parse(text) == 0) ? false : true);
                    }
                    else
                    {
                        // The enum cast does not check that the number names a defined setting
                        // type.
                        detail.Type = (McaFinancialDeliverablesSettingType)int.Parse(text);
                    }
                    return;
                }
                detail.Id = int.Parse(text);
            }
        }


        /// <summary>
        /// Carries the four record sets of one pattern through the transfer as a single entity. The
        /// lists are untyped and are narrowed with OfType in UpdateCore.
        /// </summary>
        class BEXMcaFinancialDeliverables : BusinessEntityBase
        {
            /// <summary>
            /// Set by ReadTargetDataForDatabase from the header component, or by the header
            /// handler's MergeXEntity on import.
            /// </summary>
            public IList HeaderList { get; set; }
            public IList NotesList { get; set; }
            public IList LayoutList { get; set; }
            /// <summary>
            /// Holds the flat list from GetAllList on export, or the rows imported by the settings
            /// handler.
            /// </summary>
            public IList SettingList { get; set; }
        }
    }
}
