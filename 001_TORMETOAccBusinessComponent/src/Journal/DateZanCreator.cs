/*
 * Builds daily-balance rows from a journal. Each journal line yields a row for its own account
 * and, when its tax account is in kmkDict and the amounts are not all zero, a row for that tax
 * account. The foreign-currency variant pairs each line with the FC info that has the same
 * debit/credit side and line number, and it skips lines that have no such info. The reverse
 * variants build the normal list and then negate every amount. On tax rows, the tax amount goes
 * into Money and its negation into TaxMoney.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳伝票情報を元に日付残高レコードを作成する
    /// </summary>
    static class DateZanCreator
    {
        #region 公開メソッド
        /// <summary>
        /// 仕訳伝票情報から日付残高情報リストを作成する
        /// </summary>
        /// <param name="beJournal"></param>
        /// <param name="kmkDict"></param>
        /// <returns></returns>
        public static List<BEDateZan> CreateDateZanList(BEJournal beJournal, Dictionary<int, BEKmk> kmkDict)
        {
            // Rows follow the order of JournalDataList, with the account row placed before the tax
            // row for each line.
            List<BEDateZan> beDateZans = new List<BEDateZan>();

            beJournal.JournalDataList.ForEach(data =>
            {
                // A KmkId of zero or less yields no account row, but the line can still produce a
                // tax row.
                if (data.KmkId > 0)
                {
                    beDateZans.Add(CreateDateZanEntity(beJournal.JournalHeader, data));
                }

                // kmkDict serves only as a membership test for TaxKmkId here. For example, a line
                // whose TaxKmkId is absent from the dictionary produces no tax row even if it has
                // TaxMoney.
                if (data.TaxKmkId > 0 && kmkDict.ContainsKey(data.TaxKmkId))
                {
                    var dateZan = CreateTaxDateZanEntity(beJournal.JournalHeader, data);

                    // 税金科目で発生した日付残高情報レコードの金額が０の場合は作成対象外
                    if (dateZan.DrMoney != 0 || dateZan.CrMoney != 0)
                    {
                        beDateZans.Add(dateZan);
                    }
                }
            });

            return beDateZans;
        }

        /// <summary>
        /// 仕訳伝票情報を日付残高情報リストを作成する（取消仕訳用）
        /// </summary>
        /// <param name="beJournal">仕訳伝票情報</param>
        /// <param name="kmkDict">科目情報</param>
        /// <returns>取消仕訳版：日付残高情報</returns>
        public static List<BEDateZan> CreateReverseDateZanList(BEJournal beJournal, Dictionary<int, BEKmk> kmkDict)
        {
            //日付残高情報リストを作成する
            List<BEDateZan> dateZanList = DateZanCreator.CreateDateZanList(beJournal, kmkDict);

            //取消日付残高情報用に数値を反転させる
            dateZanList.ForEach(target => 
                {                   
                    // Only the newly built list is mutated, not the journal. For example, a row
                    // with DrMoney 1000 and DrTaxMoney 80 becomes -1000 and -80.
                    target.DrMoney = target.DrMoney * -1;
                    target.DrTaxMoney = target.DrTaxMoney * -1;
                    target.CrMoney = target.CrMoney * -1;
                    target.CrTaxMoney =target.CrTaxMoney * -1;
                });

            return dateZanList;
        }


        /// <summary>
        /// 仕訳伝票情報から外貨対応日付残高情報リストを作成する
        /// </summary>
        /// <param name="beJournal"></param>
        /// <param name="kmkDict"></param>
        /// <returns></returns>
        public static List<BEDateZanFCInfo> CreateDateZanFCInfoList(BEJournal beJournal, Dictionary<int, BEKmk> kmkDict)
        {
            var beDateZanFCInfos = new List<BEDateZanFCInfo>();

            // This is built once per journal, keyed by debit/credit side and then by line number.
            var drCrKeyDict = CreateDrCrKeyFCInfoDict(beJournal);

            beJournal.JournalDataList.ForEach(data =>
            {
                // The dictionary holds only the Dr and Cr keys, so a line with any other DrCrMode
                // makes this indexer throw KeyNotFoundException.
                var fcInfoDict = drCrKeyDict[data.DrCrMode];
                BEJournalDataFCInfo fcInfo;

                // A line that has no FC info on the same side with the same line number produces
                // no FC row.
                if(data.KmkId > 0 && fcInfoDict.TryGetValue(data.LineNumber, out fcInfo))
                {
                    beDateZanFCInfos.Add(CreateDateZanFCInfoEntity(beJournal.JournalHeader, data, fcInfo));
                }

                BEJournalDataFCInfo taxFCInfo;
                // The tax row uses the same FC entry as the account row, because the lookup key is
                // identical.
                if (data.TaxKmkId > 0 && kmkDict.ContainsKey(data.TaxKmkId) &&
                    fcInfoDict.TryGetValue(data.LineNumber, out taxFCInfo))
                {
                    var dateZanFC = CreateTaxDateZanFCInfoEntity(beJournal.JournalHeader, data, taxFCInfo);

                    // 税金科目で発生した日付残高情報レコードの金額が０の場合は作成対象外
                    if (dateZanFC.DrMoney != 0 || dateZanFC.CrMoney != 0 || dateZanFC.DrFCMoney != 0 || dateZanFC.CrFCMoney != 0)
                    {
                        beDateZanFCInfos.Add(dateZanFC);
                    }
                }
            });
            return beDateZanFCInfos;
        }

        /// <summary>
        /// 仕訳伝票情報から外貨対応日付残高情報リストを作成する（取消仕訳用）
        /// </summary>
        /// <param name="beJournal">仕訳伝票</param>
        /// <param name="kmkDict">科目情報</param>
        /// <returns>取消仕訳用：日付残高情報</returns>
        public static List<BEDateZanFCInfo> CreateReverseDateZanFCInfoList(BEJournal beJournal, Dictionary<int, BEKmk> kmkDict)
        {
            // 通常の日付残高情報リストを作成する
            var beDateZanFCInfos = DateZanCreator.CreateDateZanFCInfoList(beJournal, kmkDict);
            
            //取消日付残高情報用に数値を反転させる
            beDateZanFCInfos.ForEach(target => 
            {
                // All eight amounts are negated, covering both sides in both the base and the
                // foreign currency.
                target.DrMoney = target.DrMoney * -1;
                target.DrTaxMoney = target.DrTaxMoney * -1;
                target.DrFCMoney = target.DrFCMoney * -1;
                target.DrFCTaxMoney = target.DrFCTaxMoney * -1;
                target.CrMoney = target.CrMoney * -1;
                target.CrTaxMoney = target.CrTaxMoney * -1;
                target.CrFCMoney = target.CrFCMoney * -1;
                target.CrFCTaxMoney = target.CrFCTaxMoney * -1;
            });

            return beDateZanFCInfos;
        }
        #endregion

        #region 作成メソッド
        /// <summary>
        /// 仕訳伝票詳細外貨情報のDictionaryを作成する
        /// </summary>
        /// <param name="source">起票伝票情報</param>
        /// <returns>仕訳伝票詳細外貨情報のDictionary</returns>
        private static Dictionary<DrCrMode, Dictionary<int, BEJournalDataFCInfo>> CreateDrCrKeyFCInfoDict(BEJournal source)
        {
            // A side with no FC info gets an empty dictionary, because a lookup returns an empty
            // sequence for a missing key. ToDictionary throws ArgumentException if two entries on
            // the same side share a LineNumber.
            var lookup = source.FcInfos.ToLookup(target => target.DrCrMode);

            return new Dictionary<DrCrMode, Dictionary<int, BEJournalDataFCInfo>>
                {
                    { DrCrMode.Dr, lookup[DrCrMode.Dr].ToDictionary(target => target.LineNumber) },
                    { DrCrMode.Cr, lookup[DrCrMode.Cr].ToDictionary(target => target.LineNumber) },
                };        
        }

        /// <summary>
        /// 仕訳伝票情報から日付残高情報を作成する
        /// </summary>
        /// <param name="journalHeader"></param>
        /// <param name="journalData"></param>
        /// <returns></returns>
        private static BEDateZan CreateDateZanEntity(BEJournalHeader journalHeader, BEJournalData journalData)
        {
            // Header dates and classes are copied onto each row. Only the side that matches the
            // line's DrCrMode gets amounts, and the other side keeps its default.
            var result = new BEDateZan
            {
                Date = journalHeader.Date,
                DateClass = journalHeader.DateClass,
                JournalClass = journalHeader.JournalClass,
                ManageClass = journalHeader.ManageClass,
                BuId = journalData.BuId,
                KmkId = journalData.KmkId,
                HojoId = journalData.HojoId,
                TaxClassId = journalData.TaxClassId,
            };

            // A DrCrMode other than Dr or Cr leaves both sides at their defaults.
            if(journalData.DrCrMode == DrCrMode.Dr)
            {
                result.DrMoney = journalData.Money;
                result.DrTaxMoney = journalData.TaxMoney;
            }
            else if(journalData.DrCrMode == DrCrMode.Cr)
            {
                result.CrMoney = journalData.Money;
                result.CrTaxMoney = journalData.TaxMoney;
            }

            return result;
        }

        /// <summary>
        /// 仕訳伝票外貨対応情報情報から日付残高情報を作成する
        /// </summary>
        /// <param name="journalHeader"></param>
        /// <param name="journalData"></param>
        /// <param name="journalDataFCInfo"></param>
        /// <returns></returns>
        private static BEDateZanFCInfo CreateDateZanFCInfoEntity(BEJournalHeader journalHeader, BEJournalData journalData, BEJournalDataFCInfo journalDataFCInfo)
        {
            var result = new BEDateZanFCInfo()
            {
                Date = journalHeader.Date,
                DateClass = journalHeader.DateClass,
                JournalClass = journalHeader.JournalClass,
                ManageClass = journalHeader.ManageClass,
                BuId = journalData.BuId,
                KmkId = journalData.KmkId,
                HojoId = journalData.HojoId,
                TaxClassId = journalData.TaxClassId,
                ForeignCurrencyId = journalDataFCInfo.ForeignCurrencyId,
            };

            // The side comes from the FC entry's DrCrMode, which matches the line's mode because
            // the entry was found under that mode's key.
            if (journalDataFCInfo.DrCrMode == DrCrMode.Dr)
            {
                result.DrMoney = journalData.Money;
                result.DrTaxMoney = journalData.TaxMoney;
                result.DrFCMoney = journalDataFCInfo.Money;
                result.DrFCTaxMoney= journalDataFCInfo.TaxMoney;
            }
            else if(journalDataFCInfo.DrCrMode == DrCrMode.Cr)
            {
                result.CrMoney = journalData.Money;
                result.CrTaxMoney = journalData.TaxMoney;
                result.CrFCMoney = journalDataFCInfo.Money;
                result.CrFCTaxMoney = journalDataFCInfo.TaxMoney;
            }

            return result;
        }

        /// <summary>
        /// 仕訳伝票詳細情報の税金科目から日付残高情報を作成する
        /// </summary>
        /// <param name="journalHeader"></param>
        /// <param name="journalData"></param>
        /// <returns></returns>
        private static BEDateZan CreateTaxDateZanEntity(BEJournalHeader journalHeader, BEJournalData journalData)
        {
            // A tax row carries TaxKmkId as its KmkId and sets no HojoId.
            var result = new BEDateZan
            {
                Date = journalHeader.Date,
                DateClass = journalHeader.DateClass,
                JournalClass = journalHeader.JournalClass,
                ManageClass = journalHeader.ManageClass,
                BuId = journalData.BuId,
                KmkId = journalData.TaxKmkId,
                TaxClassId = journalData.TaxClassId,
            };

            // For example, a debit line with TaxMoney 80 gives DrMoney 80 and DrTaxMoney -80.
            if (journalData.DrCrMode == DrCrMode.Dr)
            {
                result.DrMoney = journalData.TaxMoney;
                result.DrTaxMoney = journalData.TaxMoney * -1;
            }
            else if (journalData.DrCrMode == DrCrMode.Cr)
            {
                result.CrMoney = journalData.TaxMoney;
                result.CrTaxMoney = journalData.TaxMoney * -1;
            }

            return result;
        }

        /// <summary>
        /// 仕訳伝票詳細外貨情報「消費税金科目」から日付残高情報を作成する
        /// </summary>
        /// <param name="journalHeader"></param>
        /// <param name="journalData"></param>
        /// <param name="journalDataFCInfo"></param>
        /// <returns></returns>
        private static BEDateZanFCInfo CreateTaxDateZanFCInfoEntity(BEJournalHeader journalHeader, BEJournalData journalData, BEJournalDataFCInfo journalDataFCInfo)
        {
            var result = new BEDateZanFCInfo()
            {
                Date = journalHeader.Date,
                DateClass = journalHeader.DateClass,
                JournalClass = journalHeader.JournalClass,
                ManageClass = journalHeader.ManageClass,
                BuId = journalData.BuId,
                KmkId = journalData.TaxKmkId,
                TaxClassId = journalData.TaxClassId,
                ForeignCurrencyId = journalDataFCInfo.ForeignCurrencyId
            };

            // For example, a credit line with TaxMoney 80 whose FC entry has TaxMoney 0.5 gives
            // CrMoney 80, CrTaxMoney -80, CrFCMoney 0.5 and CrFCTaxMoney -0.5.
            if (journalDataFCInfo.DrCrMode== DrCrMode.Dr)
            {
                result.DrMoney = journalData.TaxMoney;
                result.DrTaxMoney = journalData.TaxMoney * -1;
                result.DrFCMoney = journalDataFCInfo.TaxMoney;
                result.DrFCTaxMoney = journalDataFCInfo.TaxMoney * -1;
            }
            else if (journalData.DrCrMode == DrCrMode.Cr)
            {
                result.CrMoney = journalData.TaxMoney;
                result.CrTaxMoney = journalData.TaxMoney * -1;
                result.CrFCMoney = journalDataFCInfo.TaxMoney;
                result.CrFCTaxMoney = journalDataFCInfo.TaxMoney * -1;
            }

            return result;
        }

        #endregion
    }
}
