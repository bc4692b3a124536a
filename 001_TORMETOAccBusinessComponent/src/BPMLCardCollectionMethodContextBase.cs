/*
 * Shared base for MoneyLook card contexts that work on a list of BEMLCard entries rather than one.
 * It adds the Targets list and forwards the method code to BPMLCardMethodContextBase.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカード複数呼び出しメソッドコンテキスト
    /// </summary>
    internal abstract class BPMLCardCollectionMethodContextBase<T> : BPMLCardMethodContextBase<T>,
        BaseFramework.BusinessComponent.ICollectionMethodContext<BEMLCard> where T : BusinessResult, new()
    {
        /// <summary>処理対象</summary>
        public List<BEMLCard> Targets { get; set; }
        public BPMLCardCollectionMethodContextBase()
        {
        }
        public BPMLCardCollectionMethodContextBase(string methodCode)
            : base(methodCode)
        {
        }
    }
}
