/*
 * Journal aggregate of a header, entry rows, per-line remarks, foreign-currency info and an
 * allocation, all initialised non-null. Approve and UnApprove both go through SetApproval, which
 * writes one rank's approver and time and then recomputes the header's ApprovalRank from all four
 * slots. ConvertToInputSlipTyobo builds an input slip through BEInputSlip's constructor and
 * filters it to lines touching one account. InputLabelInfo and InputStampInfo push label and stamp
 * values into remarks and rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournal です。</summary>
    [Serializable]
    public class BEJournal : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournal()
        {
        }

        #endregion

        #region プロパティ

        public bool ChangeJournalNumber { get; set; }
        public List<BEJournalDataFCInfo> FcInfos { get; set; } = new List<BEJournalDataFCInfo>();
        public int Id { get; set; }
        public BEJournalAllocation JournalAllocation { get; set; } = new BEJournalAllocation();
        public List<BEJournalData> JournalDataList { get; set; } = new List<BEJournalData>();
        public BEJournalHeader JournalHeader { get; set; } = new BEJournalHeader();
        public List<BEJournalRem> JournalRemList { get; set; } = new List<BEJournalRem>();

        #endregion

        #region メソッド

        /// <summary>
        /// 指定の承認ランクで承認します。そのランクの承認者と承認日時を記録し、ヘッダーの承認ランクを最も下位の承認済みランクにします。
        /// </summary>
        /// <returns>承認日時</returns>
        public DateTime Approve(BEComp comp, ApprovalRank approvalRank, int approvalAreaUserId)
        {
            // One timestamp is taken, stored and returned, so the caller sees exactly the value
            // written to the header.
            DateTime now = DateTime.Now;
            SetApproval(approvalRank, approvalAreaUserId, now);
            return now;
        }

        public BEJournal Clone()
        {
            // Casts CloneBySerializer's result back to BEJournal.
            return (BEJournal)CloneBySerializer();
        }

        /// <summary>
        /// 帳簿用に伝票へ変換します。借方か貸方に指定の科目（補助・部門は 0 以外のときだけ比べます）がある行だけを持つ伝票を返します。
        /// </summary>
        public IEnumerable<BEInputSlip> ConvertToInputSlipTyobo(int kmkId, int hojoId, int buId)
        {
            // As an iterator, this builds the slip only when the result is enumerated, from the
            // journal's state at that moment, and yields at most one slip.
            var slip = new BEInputSlip(this);
            // A line is kept when either side matches; with kmkId 10, hojoId 0 and buId 5, a line
            // debiting account 10 in department 5 stays even if its credit side is another
            // account.
            slip.InputSlipDataList.RemoveAll(data => !IsTyoboTarget(data.DrKmkId, data.DrHojoId, data.DrBuId, kmkId, hojoId, buId)
                                                  && !IsTyoboTarget(data.CrKmkId, data.CrHojoId, data.CrBuId, kmkId, hojoId, buId));
            // An empty sequence, not an empty slip, comes back when no line matches.
            if (slip.InputSlipDataList.Count > 0)
            {
                yield return slip;
            }
        }

        private static bool IsTyoboTarget(int dataKmkId, int dataHojoId, int dataBuId, int kmkId, int hojoId, int buId)
        {
            // The account id is always compared, even when 0; sub-account and department are
            // ignored when the requested value is 0.
            return dataKmkId == kmkId && (hojoId == 0 || dataHojoId == hojoId) && (buId == 0 || dataBuId == buId);
        }

        /// <summary>
        /// フセンの情報を仕訳に入れます。フセンの ID（摘要の ID）の摘要にフセンを付けます（LabelId が 0 なら外します）。
        /// </summary>
        public void InputLabelInfo(BEJournalLabel journalLabel)
        {
            // Every remark whose Id equals the label's Id gets the label, so duplicates are all
            // updated; with no match the journal is unchanged.
            foreach (BEJournalRem rem in JournalRemList.FindAll(rem => rem.Id == journalLabel.Id))
            {
                rem.LabelId = journalLabel.LabelId;
            }
        }

        /// <summary>
        /// スタンプの情報を仕訳に入れます。仕訳のすべての仕訳データにスタンプを押します（Stamp が 0 なら外します）。
        /// </summary>
        public void InputStampInfo(BEJournalStamp journalStamp)
        {
            // Every row gets the same stamp value; a journal with no rows is left as is.
            foreach (BEJournalData data in JournalDataList)
            {
                data.Stamp = journalStamp.Stamp;
            }
        }

        /// <summary>
        /// 指定の承認ランクの承認を取り消します。承認者と承認日時を消し、ヘッダーの承認ランクを計算し直します。
        /// </summary>
        /// <returns>取消日時</returns>
        public DateTime UnApprove(BEComp comp, ApprovalRank approvalRank)
        {
            // Clears the slot with user id 0 and DateTime.MinValue, then returns a separate
            // DateTime.Now rather than the value written.
            SetApproval(approvalRank, 0, DateTime.MinValue);
            return DateTime.Now;
        }

        /// <summary>
        /// Throws for any rank other than the four handled, such as None, before changing anything.
        /// </summary>
        private void SetApproval(ApprovalRank approvalRank, int areaUserId, DateTime dateTime)
        {
            var header = JournalHeader;
            switch (approvalRank)
            {
                case ApprovalRank.Section:
                    header.ApprovalAreaUserId1 = areaUserId;
                    header.ApprovalDateTime1 = dateTime;
                    break;
                case ApprovalRank.Manager:
                    header.ApprovalAreaUserId2 = areaUserId;
                    header.ApprovalDateTime2 = dateTime;
                    break;
                case ApprovalRank.Buchou:
                    header.ApprovalAreaUserId3 = areaUserId;
                    header.ApprovalDateTime3 = dateTime;
                    break;
                case ApprovalRank.Kaikei:
                    header.ApprovalAreaUserId4 = areaUserId;
                    header.ApprovalDateTime4 = dateTime;
                    break;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException(approvalRank.ToString());
            }
            // The first filled slot wins in the order Section, Manager, Buchou, Kaikei; with only
            // Manager and Kaikei approved the result is Manager, and clearing all four yields
            // None.
            header.ApprovalRank = header.ApprovalAreaUserId1 != 0 ? ApprovalRank.Section
                : header.ApprovalAreaUserId2 != 0 ? ApprovalRank.Manager
                : header.ApprovalAreaUserId3 != 0 ? ApprovalRank.Buchou
                : header.ApprovalAreaUserId4 != 0 ? ApprovalRank.Kaikei
                : ApprovalRank.None;
        }

        #endregion
    }
}
