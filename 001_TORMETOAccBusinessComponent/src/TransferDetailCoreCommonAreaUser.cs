/*
 * Converts area-user entities to and from fixed-schema text items for the Common_App_AreaUser
 * table by filling the hooks of XTransferDetailCoreBase<BEAreaUser>. SetTextFileSchema registers
 * eight items. Their names are the strings that GetTargetItemValue and SetValueToEntity switch on,
 * so all three must agree. When writing, each item's value is returned with enum fields widened to
 * Int32. When reading, trailing whitespace is trimmed and the text is parsed back into the entity,
 * while ComvertList and MergeXEntity cast and append lists.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreCommonAreaUser
        : XTransferDetailCoreBase<BEAreaUser>
    {

        /// <summary>
        /// 転送対象のテーブル名を取得。
        /// </summary>
        protected override string TargetTableName
        {
            get { return "Common_App_AreaUser"; }

        }

        /// <summary>
        /// テキストファイルのスキーマを設定する。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // The string items set TrimStartSpace to false, and Id and the numeric items leave it
            // unset. Combined with the TrimEnd in SetValueToEntity, a string read back keeps its
            // leading spaces but loses its trailing ones.
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            this.SchemaList.Add(new TextItemSchema("UserId", TextItemType.String) { Symbol = "UserId", TrimStartSpace=false});
            this.SchemaList.Add(new TextItemSchema("NameCache", TextItemType.String) { Symbol = "NameCache", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("ShortNameCache", TextItemType.String) { Symbol = "ShortNameCache", TrimStartSpace = false});
            this.SchemaList.Add(new TextItemSchema("AppCertifyCache", TextItemType.Integer) { Symbol = "AppCertifyCache" });
            this.SchemaList.Add(new TextItemSchema("AppUserLevelCache", TextItemType.Integer) { Symbol = "AppUserLevelCache" });
            this.SchemaList.Add(new TextItemSchema("ProgramLevel", TextItemType.Integer) { Symbol = "ProgramLevel" });
            this.SchemaList.Add(new TextItemSchema("Status", TextItemType.Integer) { Symbol = "Status" });
        }

        /// <summary>
        /// テキストファイル書き込みのための文字列を取得する。
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="targetData"></param>
        /// <returns></returns>
        protected override Object GetTargetItemValue(TextItemSchema schema, BEAreaUser targetData)
        {
            // targetDataはnullではないことが保証されているためチェックは行わない。
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;
                case "UserId":
                    return targetData.UserId;
                case "NameCache":
                    return targetData.NameCache;
                case "ShortNameCache":
                    return targetData.ShortNameCache;
                case "AppCertifyCache":
                    // Enum fields are cast to Int32, so the value handed back is a plain number
                    // that matches the Integer schema type. SetValueToEntity casts the parsed
                    // number back, so 3 becomes (SystemUserLevel)3 whether or not 3 is a defined
                    // member.
                    return (Int32)targetData.AppCertifyCache;
                case "AppUserLevelCache":
                    return (Int32)targetData.AppUserLevelCache;
                case "ProgramLevel":
                    return (Int32)targetData.ProgramLevel;
                case "Status":
                    return (Int32)targetData.Status;
            }

            // A name without a case above yields null, and every name added in SetTextFileSchema
            // has a case here.
            return null;
        }

        /// <summary>
        /// 指定したリストを変換する
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override List<BEAreaUser> ComvertList(IList collection)
        {
            // This is a direct cast, not a copy: the caller's list comes back as it is, and any
            // IList that is not a List<BEAreaUser> throws InvalidCastException.
            return (List<BEAreaUser>)collection;
        }


        /// <summary>
        /// 読み込んだ文字列を適切な型に変換して、エンティティに格納する。
        /// </summary>
        /// <param name="textItem"></param>
        /// <param name="targetEntity"></param>
        protected override void SetValueToEntity(TextItem textItem, BEAreaUser targetEntity)
        {
            // Only trailing whitespace is removed, so "  A01   " becomes "  A01". Int32.Parse
            // accepts leading spaces by default, so numeric items still parse, but empty text
            // throws FormatException and out-of-range text throws OverflowException.
            string value = textItem.Text.TrimEnd();

            // targetEntityはnullではないことが保証されているためチェックは行わない。

            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = Int32.Parse(value);
                    break;
                case "UserId":
                    targetEntity.UserId = value;
                    break;
                case "NameCache":
                    targetEntity.NameCache = value;
                    break;
                case "ShortNameCache":
                    targetEntity.ShortNameCache = value;
                    break;
                case "AppCertifyCache":
                    targetEntity.AppCertifyCache = (ApplicationCertifyType)Int32.Parse(value);
                    break;
                case "AppUserLevelCache":
                    targetEntity.AppUserLevelCache = (SystemUserLevel)Int32.Parse(value);
                    break;
                case "ProgramLevel":
                    // ProgramLevel is parsed as Int16, so text outside -32768 to 32767 throws
                    // OverflowException even though the writer hands it out as an Int32.
                    targetEntity.ProgramLevel = Int16.Parse(value);
                    break;
                case "Status":
                    targetEntity.Status = (AreaUserStatus)Int32.Parse(value);
                    break;
            }
        }

        /// <summary>
        /// 指定したリストに添加える。
        /// </summary>
        /// <param name="targetEntityList"></param>
        /// <param name="beXEntityList"></param>
        protected override void MergeXEntity(List<BEAreaUser> targetEntityList, IList beXEntityList)
        {
            ((List<BEAreaUser>)beXEntityList).AddRange(targetEntityList);
        }
    }
}
