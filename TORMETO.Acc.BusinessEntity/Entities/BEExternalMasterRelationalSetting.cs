/*
 * Settings for one external master, stored as a list of elements. Each element is keyed by an
 * information type and a detail type and holds a string value. GetValue finds the first element
 * that matches both keys, and GetIntValue parses that element's value. AddElement appends a new
 * element stamped with the current Id.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExternalMasterRelationalSetting です。</summary>
    [Serializable]
    public class BEExternalMasterRelationalSetting : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEExternalMasterRelationalSetting()
        {
        }

        #endregion

        #region プロパティ

        public List<BEExternalMasterRelationalSettingElement> Elements { get; set; } = new List<BEExternalMasterRelationalSettingElement>();
        /// <summary>外部マスターの種類</summary>
        public ExternalMasterType ExternalMasterType { get; set; }
        public int Id { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 情報区分と詳細区分の要素の値を返します。要素がなければ null を返します。
        /// </summary>
        public string GetValue(int informationType, int detailType)
        {
            // Find returns the first match in list order, so when the same keys have been added
            // twice, the earlier value wins.
            BEExternalMasterRelationalSettingElement element = Elements.Find(target => target.InformationType == informationType && target.DetailType == detailType);
            return element == null ? null : element.Value;
        }

        /// <summary>
        /// 情報区分と詳細区分の要素の値を数値で返します。要素がなければ 0 を返します。
        /// </summary>
        public int GetIntValue(int informationType, int detailType)
        {
            int value;
            // Non-numeric or null text also gives 0, so a stored 0 cannot be told apart from a
            // missing or bad value; for example "15" gives 15 and "abc" gives 0.
            return int.TryParse(GetValue(informationType, detailType), out value) ? value : 0;
        }

        /// <summary>
        /// 情報区分と詳細区分の要素を値とともに足します。
        /// </summary>
        public void AddElement(int informationType, int detailType, string value)
        {
            // Copies Id at the time of the call, so if Id is assigned later, elements added before
            // keep the old value. Nothing here stops duplicate keys.
            Elements.Add(new BEExternalMasterRelationalSettingElement { ExternalMasterRelationalSettingId = Id, InformationType = informationType, DetailType = detailType, Value = value });
        }

        #endregion
    }
}
