/*
 * Base for journal operations that save registration-date balances. RegistDateZan loads the
 * account and tax-account masters, then builds balance rows and foreign-currency info rows from
 * the journal. Each kind is saved through its own internal business component. The header state
 * picks between normal and reversing rows: Rgt gives normal rows, any other state gives reversing
 * ones. A failure stops the sequence and is reported through BusinessResult, not thrown.
 */
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳の登録日付残高の登録
    /// </summary>
    internal abstract class BCJournalMethodContextJournalWithRegistDateZan : BCJournalMethodContextJournalBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextJournalWithRegistDateZan()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextJournalWithRegistDateZan(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        /// <param name="masterContainer">マスタコンテナー</param>
        public BCJournalMethodContextJournalWithRegistDateZan(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 発生日扱いで残高登録を行うかを調査します。
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        public bool IsOccuresDateZanRegist(BEJournal beJournal)
        {
            // Only a header in state Rgt posts balances as occurring; every other state falls
            // through to the reversing lists below.
            return JournalState.Rgt == beJournal.JournalHeader.State;
        }

        /// <summary>
        /// 登録日付扱い残高生成リストを生成します。
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        public List<BEDateZan> CreateDateZanList(BEJournal beJournal)
        {
            // Both list builders use this same test, so for one journal the two lists are built
            // the same way, normal or reversing.
            if (IsOccuresDateZanRegist(beJournal))
            {
                //残高の発生日
                return DateZanCreator.CreateDateZanList(beJournal, this.KmkDictionary);
                //残高発生取消をする場合
            }

            return DateZanCreator.CreateReverseDateZanList(beJournal, this.KmkDictionary);
        }

        /// <summary>
        /// Foreign-currency counterpart of CreateDateZanList, choosing between normal and reversing
        /// rows by the same header-state test and the same account dictionary.
        /// </summary>
        public List<BEDateZanFCInfo> CreateDateZanFCInfoList(BEJournal beJournal)
        {
            if (IsOccuresDateZanRegist(beJournal))
            {
                //残高の発生日
                return DateZanCreator.CreateDateZanFCInfoList(beJournal, this.KmkDictionary);
                //残高発生取消をする場合
            }

            return DateZanCreator.CreateReverseDateZanFCInfoList(beJournal, this.KmkDictionary);
        }
        /// <summary>
        /// 登録日付の残高を仕訳から作成し、登録を行います。
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        public TResult RegistDateZan<TResult>(BEJournal beJournal)
            where TResult : BusinessResult
        {
            // KmkDictionary is filled by these loads and read by both list builders, so they must
            // succeed first. The tax load is skipped when the account load fails, and the result
            // is then returned unchanged.
            if (!this.RetrieveKmk(beJournal)
                || !this.RetrieveTaxKmk())
            {
                // The cast requires BusinessResult to have been created as TResult; otherwise it
                // throws InvalidCastException.
                return (TResult)this.BusinessResult;
            }

            List<BEDateZan> dateZanList = this.CreateDateZanList(beJournal);            

            // An empty list skips the save, and control goes straight to the foreign-currency
            // step.
            if (dateZanList.Count > 0)
            {
                var result = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(dateZanList.SummarizeDateZan().ToList());
                if (result.Status == BusinessStatus.Error)
                {
                    // The constraint code is the three characters at index 8 to 10 of the error
                    // code; a code shorter than 11 characters throws ArgumentOutOfRangeException.
                    // The inner result is kept for the caller.
                    this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    this.BusinessResult.InnerResult = result;
                    return (TResult)this.BusinessResult;
                }
            }
           
            // Reached only when saving the balances succeeded or was skipped, so a balance error
            // leaves the foreign-currency rows unsaved.
            List<BEDateZanFCInfo> dateZanFCInfoList = this.CreateDateZanFCInfoList(beJournal);
            
            if (dateZanFCInfoList.Count > 0)
            {
                var fcinfoResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(dateZanFCInfoList.SummarizeDateZanFcInfo().ToList());
                if (fcinfoResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(fcinfoResult.ErrorCode.Substring(8, 3), fcinfoResult.ErrorMessage);
                    this.BusinessResult.InnerResult = fcinfoResult;
                    return (TResult)this.BusinessResult;
                }
            }

            return (TResult)this.BusinessResult;
        }
    }
}
