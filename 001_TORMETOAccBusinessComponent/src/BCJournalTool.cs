/*
 * Resolves a tax account id for a tax code from a method context. When either KaribaraiZei or
 * KariukeZei is null, it first asks the context to load them. It returns -1 when there is no
 * context or when that load fails.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 業務機能で用いる仕訳関連のツールクラスです。
    /// </summary>
    internal static class BCJournalTool
    {
        public static int GetTaxKmkId(ITaxKmkMethodContext iTaxKmkMethodContext, string taxCode)
        {
            if (iTaxKmkMethodContext == null)
            {
                // ITaxKmkMethodContextを継承していない場合は、抜ける
                return -1;
            }

            // A single null is enough to trigger RetrieveTaxKmk. The lookup below then receives
            // whatever both properties hold after the load.
            if (iTaxKmkMethodContext.KaribaraiZei == null || iTaxKmkMethodContext.KariukeZei == null)
            {
                if (!iTaxKmkMethodContext.RetrieveTaxKmk())
                {
                    return -1;
                }
            }

            return BEJournalTool.GetTaxKmkId(iTaxKmkMethodContext.KaribaraiZei, iTaxKmkMethodContext.KariukeZei, taxCode);
        }
    }
}
