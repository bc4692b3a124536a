/*
 * Carries the state for the business method that registers a new journal slip, either temporarily
 * or finally. RetrieveMaster loads the masters the later steps read. SatisfiesConstraints
 * validates the header and lines, then runs a set of constraints chosen by ProgramId.
 * AdjustAutoSettingProperty stamps derived fields and the slip number onto the header and lines,
 * and AdjustApprovalSetting records one approval step. LogOnAreaUser, XComp and TaxClassDictionary
 * are shared state that RetrieveMaster fills, so it has to succeed before the adjust methods run.
 * OutputCreateLog writes the operation log summary and details, and NeedsRegistDateZan tells
 * whether the slip's state calls for balance-by-date registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess.Data;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票データを新規一時登録／登録する業務メソッドのコンテキスト情報
    /// </summary>
    internal class BCJournalMethodContextJournalCreate : BCJournalMethodContextJournalWithRegistDateZan
    {
        /// <summary>
        /// 伝票データ（フレームワーク用）を新規一時登録／登録する業務メソッドコンテキスト作成する
        /// </summary>
        public BCJournalMethodContextJournalCreate()
            : base()
        {
        }

        /// <summary>
        /// 業務実行結果から伝票データを登録する業務メソッドのコンテキスト情報を作成する
        /// </summary>
        /// <param name="result">業務実行結果</param>
        public BCJournalMethodContextJournalCreate(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// 業務実行結果から伝票データを登録する業務メソッドのコンテキスト情報を作成する
        /// </summary>
        /// <param name="result">業務実行結果</param>
        /// <param name="masterContainer">伝票マスタコンテナ</param>
        public BCJournalMethodContextJournalCreate(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region 特性

        /// <summary>
        /// 振替伝票の登録か
        /// </summary>
        public bool IsInsertAllocation
        {
            // Throws instead of returning false when Target is not a BEJournal, so Target must be
            // set before this is read. It is true only when the header's InputProgramClass is
            // A811, which adds the four allocation constraints in SatisfiesConstraints.
            get 
            {
                BEJournal target = Target as BEJournal;
                if (target == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("Target");
                }
                return target.JournalHeader.InputProgramClass == InputProgramClass.A811;
            }
        }

        /// <summary>
        /// 全制約チェックを実施するか
        /// </summary>
        public bool NeedsAllConstraintCheck
        {
            get
            {
                // False only for program ids AFB0, AFF0 and AutoReg. For those programs
                // SatisfiesConstraints checks only slip number uniqueness, and RetrieveMaster
                // skips the hojo lookup.
                return ProgramId != "AFB0" && ProgramId != "AFF0" && ProgramId != "AutoReg";
            }
        }

        /// <summary>
        /// とりあえず補助を引くか
        /// </summary>
        public bool NeedsRetrieveHojo
        {
            get
            {
                // Tied directly to NeedsAllConstraintCheck, so the programs that skip the full
                // check also skip loading hojo data.
                return NeedsAllConstraintCheck;
            }
        }

        #endregion

        #region 基本メソッドのオーバーライド


        /// <summary>
        /// コンテキストを初期化する
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            // Target is not null-checked here; it goes straight to the retrieve helpers.
            BEJournal target = Target as BEJournal;
            // The company context is loaded only while it is still null, and a failed load ends
            // initialisation with false.
            if (XComp == null && !RetrieveXComp())
            {
                return false;
            }

            // Short-circuit order matters: the first retrieve that fails ends the chain and the
            // method returns false. Kmk, tax class and tax kmk are reloaded on every call, while
            // the fund trade lists and the logon user are loaded only when still null.
            if (!RetrieveKmk(target)
                || !RetrieveTaxClass(target)
                || !RetrieveTaxKmk() 
                || CFFundTradeKmkList == null && !RetrieveCFFundTradeKmk()
                || FNFundTradeKmkList == null && !RetrieveFNFundTradeKmk()
                || LogOnAreaUser == null && !RetrieveLogOnAreaUser(true))
            {
                return false;
            }
            // Hojo data is fetched last, and only when the full constraint check will need it.
            if (NeedsRetrieveHojo && !RetrieveHojo(target))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 制約を満たしているかチェック
        /// </summary>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            BEJournal target = Target as BEJournal;
            if (target == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("Target");
            }

            // Entity-level validation runs before any business constraint. The first invalid
            // header or line throws TormetoBEException with its own message, so no constraint list
            // is built for a malformed slip.
            if(!target.JournalHeader.ValidateForAs())
            {
                throw new TormetoBEException(target.JournalHeader.GetInvalidMessage());
            }

            target.JournalDataList.ForEach(data =>
            {
                if (!data.ValidateForAs())
                {
                    throw new TormetoBEException(data.GetInvalidMessage());
                }
            });


            List<IBusinessConstraint> businessConstraintList = new List<IBusinessConstraint>();

            // Programs other than AFB0, AFF0 and AutoReg get the full set, covering company term,
            // lock and date limits, numbering, master ids, tax amounts, hojo and the debit/credit
            // balance.
            if (NeedsAllConstraintCheck)
            {
                businessConstraintList.Add(new ExceptionConstraintOutOfCompTerm());
                businessConstraintList.Add(new ConstraintNonVanishMoney());
                businessConstraintList.Add(new ConstraintBeforeJournalLockDate("010"));
                businessConstraintList.Add(new ConstraintJournalDateRestriction("010"));
                businessConstraintList.Add(new ConstraintJournalNumberUnique());
                businessConstraintList.Add(new ExceptionConstraintExistDeleteAreaUserId());
                businessConstraintList.Add(new ExceptionConstraintExistApproveAreaUserId());
                businessConstraintList.Add(new ExceptionConstraintNotSetKmkId());
                businessConstraintList.Add(new ExceptionConstraintNotSetBuId());
                businessConstraintList.Add(new ExceptionConstraintNotSetTaxClassId());
                businessConstraintList.Add(new ExceptionConstraintTorihikiUnique());
                businessConstraintList.Add(new ExceptionConstraintNotSameBu());
                businessConstraintList.Add(new ExceptionConstraintTorihikiTaxCalcMode());
                businessConstraintList.Add(new ExceptionConstraintDrCrTaxMoney());

                businessConstraintList.Add(new ExceptionConstraintTaxCalcMode());
                businessConstraintList.Add(new ExceptionConstraintTaxMoney());

                businessConstraintList.Add(new ConstraintJournalInputLockEntity(ConstraintCheckType.Register));
                businessConstraintList.Add(new ConstraintNecessaryToSpecifyHojo());
                businessConstraintList.Add(new ConstraintExistHojoCombination());
                businessConstraintList.Add(new ConstraintKmkUseMode());


                // 貸借の差異
                businessConstraintList.Add(new ExceptionConstraintDrCrDiscrepancy());

                businessConstraintList.Add(new ExceptionConstraintExistTaxMoneyNoRate());

                // The allocation checks are appended after the general checks, and only for A811
                // slips.
                if (IsInsertAllocation)
                {
                    businessConstraintList.Add(new ExceptionConstraintAllocationTerm());            // （振替）会計期間外
                    businessConstraintList.Add(new ExceptionConstraintAllocationTermIsOutOfCompTerm());     // （振替）最終会期が本日会計期間外
                    businessConstraintList.Add(new ExceptionConstraintAllocationNotSetKmkId());     // （振替）借方／貸方、双方勘定科目未設定エラー
                    businessConstraintList.Add(new ExceptionConstraintAllocationNotSetBuId()); // （振替）借方／貸方、双方部門未設定エラー
                }



            }
            else
            {
                // For AFB0, AFF0 and AutoReg this is the only constraint applied.
                businessConstraintList.Add(new ConstraintJournalNumberUnique());//伝票番号が重複していないかどうかのチェック
            }

            // The whole list is handed over at once, and CheckConstraints decides how the outcomes
            // become TResult.
            return CheckConstraints<TResult>(businessConstraintList);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 伝票ログを出力
        /// </summary>
        /// <param name="beJournal"></param>
        /// <param name="journalCreateCondition"></param>
        public void OutputCreateLog(BEJournal beJournal, JournalCreateCondition journalCreateCondition)
        {

            //ログ情報
            if (journalCreateCondition.IsOutputLog)
            {
                //新規一時登録で立て替え処理
                if (journalCreateCondition.IsNewRecord && beJournal.JournalHeader.AuxiliaryInputMode == AuxiliaryInputMode.Reserve)
                {
                    //サマリー
                    this.BPContext.SetOpLogSummary("@Date", beJournal.JournalHeader.Date.ToAccSeirekiString());
                    this.BPContext.SetOpLogSummary("@Number", beJournal.JournalHeader.Number);
                    // When the reserve branch applies, the reserve name is added to the summary,
                    // with an occurrence number when a total count is known.
                    string reserveText = string.Empty;
                    // With a positive TotalCount the occurrence is TotalCount minus RemainCount.
                    // For example, total 5 and remain 1 gives "(name 4回目)"; otherwise only the
                    // name is shown in parentheses.
                    if (journalCreateCondition.JournalLogInfo.Reserve.TotalCount > 0)
                    {
                        //(出張 4回目)
                        reserveText = string.Format("({0} {1}回目)",
                            journalCreateCondition.JournalLogInfo.Reserve.Name,
                            (journalCreateCondition.JournalLogInfo.Reserve.TotalCount - journalCreateCondition.JournalLogInfo.Reserve.RemainCount).ToString());
                    }
                    else
                    {
                        //(出張)
                        reserveText = string.Format("({0})", journalCreateCondition.JournalLogInfo.Reserve.Name);
                    }
                    this.BPContext.SetOpLogSummary("@Reserve", reserveText);
                }
                else
                {
                    //サマリー
                    this.BPContext.SetOpLogSummary("@Date", beJournal.JournalHeader.Date.ToAccSeirekiString());
                    this.BPContext.SetOpLogSummary("@Number", beJournal.JournalHeader.Number);
                    // @Reserve is still set here, to an empty string, so the summary placeholder
                    // is filled whichever branch runs.
                    this.BPContext.SetOpLogSummary("@Reserve", string.Empty);
                }

                //詳細
                if (journalCreateCondition.JournalLogInfo != null && journalCreateCondition.JournalLogInfo.InputSlipOpLogDetailList != null)
                {
                    // Detail rows are written in RowNumber order, and null or empty old and new
                    // values are normalised to empty strings before AddDetailValue.
                    IEnumerable<BEInputSlipOpLogDetail> list = journalCreateCondition.JournalLogInfo.InputSlipOpLogDetailList.OrderBy(target => target.RowNumber);
                    foreach (BEInputSlipOpLogDetail detail in list)
                    {
                        string oldValue = string.IsNullOrEmpty(detail.OldValue) ? string.Empty : detail.OldValue;
                        string newValue = string.IsNullOrEmpty(detail.NewValue) ? string.Empty : detail.NewValue;

                        BPContext.CurrentOpLog.AddDetailValue(detail.ItemName, oldValue, newValue);
                    }
                }

            }
        }

        /// <summary>
        /// BEJournal内の自動設定プロパティを再設定し、エラーの場合はそのメッセージを返す。
        /// また、伝票番号を取得する。
        /// </summary>
        /// <param name="beJournal">対象BEJournal</param>
        /// <param name="isNewRecord">新規か</param>
        /// <returns>エラーメッセージ用BusinessResult</returns>
        public BusinessResult AdjustAutoSettingProperty(BEJournal beJournal, bool isNewRecord)
        {
            // 日付区分
            beJournal.JournalHeader.DateClass = BEJournalTool.GetDateClass(beJournal.JournalHeader.Date, beJournal.JournalHeader.JournalClass);

            // 状態（※伝票承認モードにより状態が変わる）
            switch (XComp.Comp.JournalApprovalMode)
            {
                // Approval mode No registers the slip at once as Rgt, while mode Yes leaves it
                // Unrgt until AdjustApprovalSetting reaches the required rank. Any other mode
                // leaves State unchanged.
                case JournalApprovalMode.No:
                    beJournal.JournalHeader.State = JournalState.Rgt;
                    break;

                case JournalApprovalMode.Yes:
                    beJournal.JournalHeader.State = JournalState.Unrgt;
                    break;
            }

            // 会計処理日付
            if (isNewRecord)
            {
                // AccProcessDate is set only for new records, so an update keeps its earlier
                // processing date.
                beJournal.JournalHeader.AccProcessDate = IntDate.Today;
            }

            // システム日付／システム利用者情報
            beJournal.JournalHeader.InputDateTime = DateTime.Now;
            // The input user and their bu are stamped here, before GetNumber, which uses
            // InputUserBuId to choose the numbering sequence. LogOnAreaUser must already have been
            // loaded by RetrieveMaster.
            beJournal.JournalHeader.InputAreaUserId = this.LogOnAreaUser.Id;
            beJournal.JournalHeader.InputUserBuId = this.LogOnAreaUser.BuId;

            // 補助科目群Id、承認者Id群
            beJournal.JournalHeader.HsId = 0;

            // All four approver ids are cleared, so approvals have to be recorded again through
            // AdjustApprovalSetting after this call.
            beJournal.JournalHeader.ApprovalAreaUserId1 = 0;
            beJournal.JournalHeader.ApprovalAreaUserId2 = 0;
            beJournal.JournalHeader.ApprovalAreaUserId3 = 0;
            beJournal.JournalHeader.ApprovalAreaUserId4 = 0;

            // 伝票番号
            BusinessIntResult result = this.GetNumber(beJournal);
            // On a numbering error the error is copied into the shared BusinessResult and returned
            // before any line is touched, leaving the header already adjusted.
            if (result.Status == BusinessStatus.Error)
            {
                base.BusinessResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return base.BusinessResult;
            }
            beJournal.JournalHeader.Number = result.BusinessValue;

            // 子データ
            beJournal.JournalDataList.ForEach(data =>
            {
                // Each line copies the header's date class, state, number and manage class, so the
                // header and lines stay in step.
                data.DateClass = beJournal.JournalHeader.DateClass;
                data.State = beJournal.JournalHeader.State;
                data.Number = beJournal.JournalHeader.Number;
                data.ManageClass = beJournal.JournalHeader.ManageClass;

                // A tax class id that is missing from TaxClassDictionary yields an empty code.
                string taxClassCode
                    = this.TaxClassDictionary.ContainsKey(data.TaxClassId) ? this.TaxClassDictionary[data.TaxClassId].Code : string.Empty;
                string matchTaxClassCode
                    = this.TaxClassDictionary.ContainsKey(data.MatchTaxClassId) ? this.TaxClassDictionary[data.MatchTaxClassId].Code : string.Empty;

                // Tax kmk ids are looked up only for nonzero amounts; a zero tax money or match
                // tax money gives id 0.
                data.TaxKmkId = (data.TaxMoney == decimal.Zero) ? 0 : BCJournalTool.GetTaxKmkId(this, taxClassCode);
                data.MatchTaxKmkId = (data.MatchTaxMoney == decimal.Zero) ? 0 : BCJournalTool.GetTaxKmkId(this, matchTaxClassCode);

                // The bank transfer state is reset to No on every line.
                data.BankTransferState = BankTransferState.No;

            });

            // On success the shared BusinessResult is returned, with no error set by this method.
            return (BusinessEntityResult<BEJournal>)base.BusinessResult;
        }

        /// <summary>
        /// 承認関連のプロパティ設定を行う
        /// </summary>
        /// <param name="beJournal"></param>
        /// <param name="approvalRank"></param>
        public void AdjustApprovalSetting(BEJournal beJournal, ApprovalRank approvalRank)
        {
            // Each rank writes the logon user and the current time into its own approver slot:
            // Section to 1, Manager to 2, Buchou to 3 and Kaikei to 4. The other slots keep their
            // values.
            switch (approvalRank)
            {
                case ApprovalRank.None:
                    // Rank None returns here, leaving ApprovalRank and State unchanged.
                    return;
                case ApprovalRank.Section:
                    beJournal.JournalHeader.ApprovalAreaUserId1 = this.LogOnAreaUser.Id;
                    beJournal.JournalHeader.ApprovalDateTime1 = DateTime.Now;
                    break;
                case ApprovalRank.Manager:
                    beJournal.JournalHeader.ApprovalAreaUserId2 = this.LogOnAreaUser.Id;
                    beJournal.JournalHeader.ApprovalDateTime2 = DateTime.Now;
                    break;
                case ApprovalRank.Buchou:
                    beJournal.JournalHeader.ApprovalAreaUserId3 = this.LogOnAreaUser.Id;
                    beJournal.JournalHeader.ApprovalDateTime3 = DateTime.Now;
                    break;
                case ApprovalRank.Kaikei:
                    beJournal.JournalHeader.ApprovalAreaUserId4 = this.LogOnAreaUser.Id;
                    beJournal.JournalHeader.ApprovalDateTime4 = DateTime.Now;
                    break;
                default:
                    // Any rank beyond Kaikei is rejected rather than silently ignored.
                    throw AccExceptionFactory.CreateInvalidEnumException("承認階層");
            }

            // 承認階層
            beJournal.JournalHeader.ApprovalRank = approvalRank;

            // 伝票承認モードが「承認必須」で、伝票の承認階層が規程の承認階層数に達したら
            // 伝票を「計上」状態にする
            if (XComp.Comp.JournalApprovalMode == JournalApprovalMode.Yes
                && XComp.Comp.JournalApprovalRank <= (int)approvalRank)
            {
                // In mode Yes the slip is complete once the company's JournalApprovalRank is at or
                // below the integer value of the rank just recorded. For example, a setting of 2
                // is met by any rank whose value is 2 or more. The header and every line then
                // become Rgt; in mode No the state is not changed here.
                beJournal.JournalHeader.State = JournalState.Rgt;
                beJournal.JournalDataList.ForEach(data =>
                {
                    data.State = JournalState.Rgt;
                });
            }
        }

        /// <summary>
        /// 伝票番号を取得
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        private BusinessIntResult GetNumber(BEJournal beJournal)
        {
            // Returns a result whose BusinessValue is the slip number. A numbering failure comes
            // back through Status, which the caller checks.
            BusinessIntResult result = null;

            // Number 0 means the slip has no number yet. A new one is drawn for the input user's
            // bu and the month range containing the slip date, under the company's numbering mode.
            if (beJournal.JournalHeader.Number == 0)
            {
                result =
                    BCFactory.Instance.CreateBCJournalNumber().ModifyNumber(
                        new BEJournalNumberModifyCondition()
                        {
                            BuId = beJournal.JournalHeader.InputUserBuId,
                            Month = MonthRangeTool.GetContainMonth(XComp.MonthRanges, beJournal.JournalHeader.Date)
                        },
                        XComp.Comp.JournalNumberMode);
            }
            else
            {
                //仕訳日記帳からはこの処理を通らない
                if (ProgramId != "A260" && ProgramId != "AFB0" && ProgramId != "AutoReg")
                {
                    // A preset number is registered through ModifyNumber only when several
                    // conditions hold. The program is not A260, AFB0 or AutoReg; the mode is
                    // Unique or the program is A270; the slip is self-input with OldId 0; and the
                    // context is stand-alone or ChangeJournalNumber is set.
                    if ((this.XComp.Comp.JournalNumberMode == JournalNumberMode.Unique || this.ProgramId == "A270") &&
                        beJournal.JournalHeader.OldId == 0 &&
                        beJournal.JournalHeader.InputMode == JournalInputMode.SelfInput)
                    {
                        if (IsStandAlone || beJournal.ChangeJournalNumber)
                        {
                            //連番番号をそのまま入れる（最終採番番号は更新しない）
                            result = BCFactory.Instance.CreateBCJournalNumber().ModifyNumber(
                                new BEJournalNumberModifyCondition()
                                {
                                    BuId = beJournal.JournalHeader.InputUserBuId,
                                    Month = MonthRangeTool.GetContainMonth(this.XComp.MonthRanges, beJournal.JournalHeader.Date),
                                    Number = beJournal.JournalHeader.Number
                                },
                                this.XComp.Comp.JournalNumberMode);
                        }
                    }
                }
                // In every other case the preset number is kept as it is and wrapped in a new
                // result with no error.
                if (result == null)
                {
                    result = new BusinessIntResult() { BusinessValue = beJournal.JournalHeader.Number };
                }
            }
            return result;
        }

        /// <summary>
        /// 日付別残高の登録が必要か
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        public bool NeedsRegistDateZan(BEJournal beJournal)
        {
            // True only for Rgt slips, for instance those registered at once in approval mode No
            // or completed by AdjustApprovalSetting. Unrgt slips skip balance-by-date
            // registration.
            return (beJournal.JournalHeader.State == JournalState.Rgt);
        }

        #endregion
    }
}
