/*
 * Drives the received-journal pattern selector and the creation of slips from transaction details
 * against a separate data area, logged on as its own user. One test creates a pattern for a detail
 * key, reads it back through Get, checks that a second pattern with the same key is refused, and
 * erases the pattern. The other test turns one received detail with a fixed fee into a slip, then
 * reads both the slip and the selector's log. Dispose clears the call context after each test.
 */
using System;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.Journals
{
    /// <summary>
    /// 受入仕訳設定（BPJournalPatternSelector）を、業務プロセスを通して PostgreSQL のデータ領域で確かめます。
    /// </summary>
    public class ReceivedJournalTests : IDisposable
    {
        private const string DataArea = "j4_received_test";

        public ReceivedJournalTests()
        {
            // xUnit builds a new instance per test, so every test logs on anew to this area as
            // this user.
            JobDataArea.LogOn(DataArea, "j4recv");
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void ReceivedJournalPattern_CreatedForTransactionDetailKey_SelectedBack_SameKeyRefused_Erased()
        {
            IBPJournalPatternSelector selector = BCFactory.Instance.CreateBPJournalPatternSelector();
            // 入金明細「ﾌﾘｺﾐ ﾄｳｻﾞｲｼｮｳｼﾞ」は売掛金（相手科目）の回収として仕訳する
            JobDataArea.Ok(selector.CreateReceivedJournalPattern(CreatePattern("ﾌﾘｺﾐ ﾄｳｻﾞｲｼｮｳｼﾞ")));

            // Single requires exactly one Detail pattern in the area when this runs.
            BEReceivedJournalPattern found = JobDataArea.Ok(selector.Get(new BEJournalPatternSelectorCondition { SourceDetailType = SourceDetailType.Detail })).Target.Patterns.Single();
            Assert.Equal("ﾌﾘｺﾐ ﾄｳｻﾞｲｼｮｳｼﾞ", found.TransactionDetailKey.Key1);
            // The creator type comes from CreatePattern, which builds the key with EStarNXPattern.
            Assert.Equal(KeyCreatorType.EStarNXPattern, found.Key.TransactionDetailKey.CreatorType);
            // KmkId 3 and the summary text are the values CreatePattern put on the match elements
            // and the pattern.
            Assert.Equal(3, found.MatchElements.KmkId);
            Assert.Equal("売掛金回収", found.SummaryText);

            // 同じキーの設定は二つ作れない
            BusinessEntityResult<BEReceivedJournalPattern> duplicate = selector.CreateReceivedJournalPattern(CreatePattern("ﾌﾘｺﾐ ﾄｳｻﾞｲｼｮｳｼﾞ"));
            Assert.Equal(BusinessStatus.Error, duplicate.Status);
            // Only the suffix of the error code is checked, not the whole code or the message.
            Assert.EndsWith("010", duplicate.ErrorCode);

            // Erase receives the pattern as Get returned it, not the object CreatePattern built.
            JobDataArea.Ok(selector.EraseReceivedJournalPattern(found));
            Assert.Empty(JobDataArea.Ok(selector.Get(new BEJournalPatternSelectorCondition { SourceDetailType = SourceDetailType.Detail })).Target.Patterns);
        }

        [Fact]
        public void TransactionDetail_WithPatternApplied_BecomesSlipWithFeeLine_LogAndStatusKept()
        {
            // 普通預金への入金 9,560（売掛金 10,000 から先方が振込手数料 440 を差し引いた）に、受入仕訳設定の相手科目（売掛金）と手数料を当てはめる
            MLTransactionDetailId detailId = new MLTransactionDetailId(101, new MLAccountId(default(MLIndustryType), 1));
            // This key uses the BusinessProcess creator, unlike CreatePattern. The detail below is
            // given the same Key1.
            TransactionDetailKey key = new TransactionDetailKey(new TransactionDetailKeyKind(KeyCreatorType.BusinessProcess, default(AccountActivityType), SourceDetailType.Detail), "ﾌﾘｺﾐ ﾅﾝﾎﾞｸｼｮｳﾃﾝ", null, null);
            // One status object is shared by the detail and the received journal. Its NotEntryData
            // state is expected to become Data after CreateSlip.
            BEReceivedJournalStatus status = new BEReceivedJournalStatus { TransactionDetailId = detailId, Status = BEReceivedJournalStatus.ReceivedJournalStatusType.NotEntryData };
            BEReceivedJournal received = new BEReceivedJournal
            {
                Id = detailId, Detail = new BETransactionDetail(detailId, key.Key1, status), Status = status, TradingDate = new IntDate(2026, 5, 15), Deposits = 9560, IsJournalCreate = true,
                Key = new BETransactionDetailKey(key), TransactionDetailKey = key,
                MainElements = new BEJournalElements(BEJournalElements.JournalElementType.Main) { KmkId = 2, BuId = 1, TaxClassId = 1 },
                MatchElements = new BEJournalElements(BEJournalElements.JournalElementType.Match) { KmkId = 3, BuId = 1, TaxClassId = 1 },
                FeeElements = new BEJournalFeeElements { KmkId = 9, BuId = 1, TaxClassId = 1, FixedFeeValue = 440m },
                JournalSummary = new BEJournalSummary { SummaryText = "南北商店 売掛金回収" }, FeeJournalSummary = new BEJournalSummary { SummaryText = "振込手数料" },
            };

            ReceivedJournalCreateSlipResult result = JobDataArea.Ok(BCFactory.Instance.CreateBPTransactionDetails().CreateSlip(new[] { received }));
            Assert.Equal(BEReceivedJournalStatus.ReceivedJournalStatusType.Data, result.Target.Single().Status.Status);

            // The Find by KmkId 2 must match exactly one slip, the one created here.
            BEInputSlip slip = JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Find(new BEInputSlipCondition { KmkId = 2 })).Target.Single();
            Assert.Equal(new IntDate(2026, 5, 15), slip.InputSlipHeader.Date);
            // The slip has a 9,560 debit on KmkId 2 and a 440 debit on KmkId 9, and its KmkId 3
            // credits total 9,560 + 440 = 10,000. The deposit is grossed up by the fixed fee.
            Assert.Equal(9560m, slip.InputSlipDataList.Single(data => data.DrKmkId == 2).DrMoney);
            Assert.Equal(440m, slip.InputSlipDataList.Single(data => data.DrKmkId == 9).DrMoney);
            Assert.Equal(10000m, slip.InputSlipDataList.Where(data => data.CrKmkId == 3).Sum(data => data.CrMoney));

            // 明細のキーと当てはめた要素はログに残り、次の選択の候補になる
            BEReceivedJournalLog log = JobDataArea.Ok(BCFactory.Instance.CreateBPJournalPatternSelector().Get(new BEJournalPatternSelectorCondition { SourceDetailType = SourceDetailType.Detail })).Target.Logs.Single();
            // The log is keyed by the same transaction detail id that went into CreateSlip, and it
            // keeps the match element and the fee value that were applied.
            Assert.Equal(detailId, log.Id);
            Assert.Equal("ﾌﾘｺﾐ ﾅﾝﾎﾞｸｼｮｳﾃﾝ", log.Key.TransactionDetailKey.Key1);
            Assert.Equal(3, log.MatchElements.KmkId);
            Assert.Equal(440m, log.FeeElements.FixedFeeValue);
        }

        private static BEReceivedJournalPattern CreatePattern(string key1)
        {
            // Builds a pattern whose key is made by the EStarNXPattern creator for Detail rows,
            // with only Key1 set. Only the match elements name a Kmk (3), and the fee elements are
            // left at their defaults.
            TransactionDetailKey key = new TransactionDetailKey(new TransactionDetailKeyKind(KeyCreatorType.EStarNXPattern, default(AccountActivityType), SourceDetailType.Detail), key1, null, null);
            return new BEReceivedJournalPattern
            {
                Key = new BETransactionDetailKey(key), MainBuId = 1, SummaryText = "売掛金回収",
                MatchElements = new BEJournalElements(BEJournalElements.JournalElementType.Match) { KmkId = 3, BuId = 1, TaxClassId = 1 },
                FeeElements = new BEJournalFeeElements(),
            };
        }
    }
}
