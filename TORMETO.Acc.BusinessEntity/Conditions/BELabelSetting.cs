/*
 * Label filter used by several conditions in this namespace, made of an ID list, a no-label flag
 * and text. IsEmpty derives its answer from all three on each read. Clone returns a second
 * instance from the base class's serializer-based helper.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELabelSetting です。</summary>
    [Serializable]
    public class BELabelSetting : BusinessEntityBase
    {
        #region コンストラクタ

        public BELabelSetting()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>付箋 ID の一覧</summary>
        public List<int> IdList { get; set; } = new List<int>();
        /// <summary>付箋なしを含める</summary>
        public bool IncludeNoLabel { get; set; }
        /// <summary>付箋の文字列</summary>
        public string Text { get; set; }

        /// <summary>付箋の条件が何も指定されていない</summary>
        public bool IsEmpty
        {
            // An empty or null Text counts as unset, but a single space does not. Any ID in IdList
            // or IncludeNoLabel set to true makes the result false.
            get { return this.IdList.Count == 0 && !this.IncludeNoLabel && string.IsNullOrEmpty(this.Text); }
        }

        #endregion

        #region メソッド

        public BELabelSetting Clone()
        {
            // This is a direct cast, so a result of any other type would throw
            // InvalidCastException.
            return (BELabelSetting)CloneBySerializer();
        }

        #endregion
    }
}
