/*
 * Shared base for MoneyLook bank contexts that work on a list of BEMLBank entries rather than one.
 * It adds the Targets list and forwards the method code to BPMLBankMethodContextBase.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関複数呼び出しメソッドコンテキスト
    /// </summary>
    internal abstract class BPMLBankCollectionMethodContextBase<T> : BPMLBankMethodContextBase<T>,
        BaseFramework.BusinessComponent.ICollectionMethodContext<BEMLBank> where T : BusinessResult, new()
    {
        /// <summary>処理対象</summary>
        public List<BEMLBank> Targets { get; set; }
        public BPMLBankCollectionMethodContextBase()
        {
        }
        public BPMLBankCollectionMethodContextBase(string methodCode)
            : base(methodCode)
        {
        }
    }
}
