/*
 * Serves as the abstract journal context for input slips. It turns an input mode into its display
 * name and gathers the account, sub-account and tax-class IDs on slip detail lines that are not
 * yet in the inherited master dictionaries, so the base class can load only those. It fills the
 * common department into lines and the allocation that have an account but no department. It also
 * decides a slip's inquiry state through ordered checks, one of which is the approval check.
 * GetSlipState needs XComp and AreaUserList to be set first, because both it and CheckApproval
 * read them.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
  /// <summary>
  /// 伝票別のジャーナル用メソッドコンテキスト基本クラス
  /// </summary>
  internal abstract class BCJournalMethodContextInputSlipBase : BCJournalMethodContextBase<BEInputSlip>
  {

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BCJournalMethodContextInputSlipBase() : base()
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="result">BError、ErrorEntityが設定されているBusinessResult</param>
    public BCJournalMethodContextInputSlipBase(BusinessResult result) : base(result)
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="result">BError、ErrorEntityが設定されているBusinessResult</param>
    /// <param name="masterContainer">マスターデータのディクショナリを保持するコンテナ</param>
    public BCJournalMethodContextInputSlipBase(BusinessResult result, JournalMasterContainer masterContainer)
      : base(result, masterContainer)
    {
    }

    /// <summary>
    /// 入力方法の名称を取得
    /// </summary>
    /// <param name="inputMode">入力方法</param>
    /// <returns>入力方法の名称</returns>
    internal string GetInputModeName(JournalInputMode inputMode)
    {
      // Any input mode without a case here keeps this empty string as the returned name.
      string result = string.Empty;
      switch (inputMode)
      {
        case JournalInputMode.DataLinkOption:
          result = "データ連携オプション";
          break;
        case JournalInputMode.Normal:
          result = "通常";
          break;
        case JournalInputMode.PublicapiAcceptance:
          result = "公開API受入";
          break;
        case JournalInputMode.YmbDataAcceptance:
          result = "汎用受入";
          break;
      }

      return result;
    }

    #region ジャーナル関連情報取得

    /// <summary>
    /// 取得対象の勘定科目IDを抽出します
    /// </summary>
    /// <param name="entities">取得したエンティティ</param>
    /// <returns>取得対象の勘定科目IDのコレクション</returns>
    protected override IEnumerable<int> CreateRetrieveTargetKmkIds(IEnumerable<BEInputSlip> entities)
    {
      // Flattens every detail line into its debit, debit-tax, credit and credit-tax account IDs,
      // removes duplicates, then drops 0 (no account) and IDs already in KmkDictionary. Example:
      // lines (Dr 10, Cr 20) and (Dr 10, Cr 30), with 20 already cached, yield 10 and 30. Null
      // slips are skipped, but a null InputSlipDataList would throw. The query is lazy, so the
      // dictionary is checked when the result is enumerated.
      return entities.Where(target => target != null)
                     .SelectMany(target => target.InputSlipDataList
                                                 .SelectMany(data => new int[]{ data.DrKmkId
                                                                               , data.DrTaxKmkId
                                                                               , data.CrKmkId
                                                                               , data.CrTaxKmkId}))
                     .Distinct()
                     .Where(target => target != 0 && !KmkDictionary.ContainsKey(target));
    }

    /// <summary>
    /// 取得対象の補助科目IDを抽出します
    /// </summary>
    /// <param name="entities">取得したエンティティ</param>
    /// <returns>取得対象の補助科目IDのコレクション</returns>
    protected override IEnumerable<int> CreateRetrieveTargetHojoIds(IEnumerable<BEInputSlip> entities)
    {
      // Same pattern for the debit and credit sub-account IDs, filtered against HojoDictionary.
      // For example, lines with sub-accounts (5, 0) and (5, 7) give 5 and 7 when neither is
      // cached.
      return entities.Where(target => target != null)
                     .SelectMany(target => target.InputSlipDataList
                                                 .SelectMany(data => new int[]{ data.DrHojoId
                                                                               , data.CrHojoId}))
                     .Distinct()
                     .Where(target => target != 0 && !HojoDictionary.ContainsKey(target));
    }

    /// <summary>
    /// 取得対象の消費税計算区分IDを抽出します
    /// </summary>
    /// <param name="entities">取得したエンティティ</param>
    /// <returns>取得対象の消費税計算区分IDのコレクション</returns>
    protected override IEnumerable<int> CreateRetrieveTargetTaxClassIds(IEnumerable<BEInputSlip> entities)
    {
      // Same pattern for the debit and credit tax-class IDs, filtered against TaxClassDictionary,
      // so a zero or already-loaded tax class is never requested again.
      return entities.Where(target => target != null)
                     .SelectMany(target => target.InputSlipDataList
                                                 .SelectMany(data => new int[]{ data.DrTaxClassId
                                                                               , data.CrTaxClassId}))
                     .Distinct()
                     .Where(target => target != 0 && !TaxClassDictionary.ContainsKey(target));
    }
    #endregion

    /// <summary>
    /// ジャーナルの部門ID調整を行う
    /// </summary>
    /// <param name="inputSlip">対象ジャーナル</param>
    public void AdjustBuId(BEInputSlip inputSlip)
    {
      // A side gets the common department only when it has an account, the company uses department
      // PL or NotManage mode, and no department is set yet. A department that is already set is
      // never overwritten.
      inputSlip.InputSlipDataList.ForEach(
        delegate (BEInputSlipData data)
        {
          if (data.DrKmkId != 0)
          {
            // Example: in PL mode, a line with DrKmkId 5 and DrBuId 0 gets CommonBu.Id. The same
            // line with CrKmkId 0 keeps CrBuId at 0, because a side with no account is left alone.
            if (this.XComp.Comp.BuManageMode == BuManageMode.PL || this.XComp.Comp.BuManageMode == BuManageMode.NotManage)
            {
              if (data.DrBuId == 0)
              {
                data.DrBuId = this.CommonBu.Id;
              }
            }
          }
          if (data.CrKmkId != 0)
          {
            if (this.XComp.Comp.BuManageMode == BuManageMode.PL || this.XComp.Comp.BuManageMode == BuManageMode.NotManage)
            {
              if (data.CrBuId == 0)
              {
                data.CrBuId = this.CommonBu.Id;
              }
            }
          }
        }
      );

      // The slip's allocation row follows the same three conditions, checked on its own after all
      // detail lines, so it is filled even when no detail line was changed.
      if (inputSlip.InputSlipAllocation.KmkId != 0)
      {
        if (this.XComp.Comp.BuManageMode == BuManageMode.PL || this.XComp.Comp.BuManageMode == BuManageMode.NotManage)
        {
          if (inputSlip.InputSlipAllocation.BuId == 0)
          {
            inputSlip.InputSlipAllocation.BuId = this.CommonBu.Id;
          }
        }
      }
    }

    /// <summary>
    /// 伝票照会状態取得
    /// </summary>
    /// <param name="beInputSlip">BEInputSlipエンティティ</param>
    /// <param name="beJournalHeader">BEJournalHeaderエンティティ</param>
    /// <param name="currentUser">担当者</param>
    /// <param name="locked">データロック有無</param>
    /// <returns>伝票照会状態</returns>
    internal SlipState GetSlipState(BEInputSlip beInputSlip, BEJournalHeader beJournalHeader, 
      BEAreaUser currentUser, bool locked)
    {
      // Stays None only when none of the eight checks below matches. Each check returns at once,
      // so the order sets priority.
      SlipState currentState = SlipState.None;

      // This guard runs before any slip data is read. A missing XComp or AreaUserList is reported
      // even for a slip that would be locked, and CheckApproval relies on AreaUserList.
      if (XComp == null || AreaUserList == null)
      {
        // コンポーネントプロパティ のXCompはnullです。
        // ジャーナル入力者一覧情報取得 を実行していません。
        throw AccExceptionFactory.CreateInvalidOperationException("6023052");
      }

      // 1.ロック区分が帳簿締切ロック(管理者チェックあり) の場合
      if (beInputSlip.InputSlipHeader.LockType == MasterLockType.BookClosingLockWithAdmCheck)
      {
        // Being checked first, this lock wins over every later state. A slip that is both under
        // this lock and erased reports Lock, not Erased.
        return SlipState.Lock;
      }

      // 2.データロック有無
      if (locked)
      {
        // Another user's data lock is checked before journal state, rights and dates.
        return SlipState.OtherUserEdit;
      }

      // 3.ジャーナル状態
      if (beJournalHeader.State == JournalState.AutomaticReversalSource
        || beJournalHeader.State == JournalState.ReversalSource)
      {
        // A journal that is the source of a reversal or an automatic reversal gets this state
        // whatever the user's rights are.
        return SlipState.DisableByProcessingClass;
      }

      // 4.担当者別更改権限
      if (currentUser.AlterRight == AlterRight.NotAllowedChange
        || (currentUser.AlterRight == AlterRight.AllowedChangeOnlyMine
          && beJournalHeader.InputAreaUserId != currentUser.Id))
      {
        // Example: a user with AllowedChangeOnlyMine and Id 7, viewing a journal whose
        // InputAreaUserId is 8, gets UserProhibited. NotAllowedChange blocks every journal.
        return SlipState.UserProhibited;
      }

      // 5.承認者
      if (!CheckApproval(beJournalHeader, currentUser))
      {
        // Only reached when the user may change the journal, so an approval problem is reported
        // after rights problems.
        return SlipState.Approval;
      }

      // 6. 締日
      if (XComp.Comp.JournalLockDate != IntDate.Empty)
      {
        // The lock date and its journal class are turned into a date class that can be compared
        // with the header's. A journal whose date class is at or before that point is locked. No
        // date lock applies when the lock date is IntDate.Empty.
        if (BEJournalTool.GetDateClass(XComp.Comp.JournalLockDate,
                            XComp.Comp.JournalLockJournalClass) >= beJournalHeader.DateClass)
        {
          return SlipState.JournalLock;
        }
      }

      // 7.見出伝票抹消
      if (beInputSlip.InputSlipHeader.VanishState)
      {
        // Erasure is checked after the date lock, so an erased journal inside the locked period
        // reports JournalLock.
        return SlipState.Erased;
      }

      // 8.ロック区分
      if (beInputSlip.InputSlipHeader.LockType == MasterLockType.AccessLock)
      {
        return SlipState.AccessLock;
      }
      // Every check passed, so None is returned.
      return currentState;
    }

    #region チェック処理

    /// <summary>
    /// 承認者判定処理
    /// </summary>
    /// <param name="beJournalHeader">BEJournalHeaderクラス</param>
    /// <param name="beAreaUser">BEAreaUserクラス</param>
    /// <returns>判定結果(true：承認不要、false：承認必要)</returns>
    internal bool CheckApproval(BEJournalHeader beJournalHeader, BEAreaUser beAreaUser)
    {
      // Holds the approver found for the slot being checked. It is reused across all four slots.
      BEAreaUser approvalUser = null;

      // 承認不要
      if (beAreaUser.ProgramLevel == 0)
      {
        return true;
      }

      // 承認者ID1入力チェック
      if (beJournalHeader.ApprovalAreaUserId1 != 0
        && beJournalHeader.ApprovalAreaUserId1 != beAreaUser.Id)
      {
        // 入力者と承認者が異なる場合
        approvalUser = this.AreaUserList.Find(delegate (BEAreaUser user){ return user.Id == beJournalHeader.ApprovalAreaUserId1; });
        if (approvalUser == null)
        {
          return false;
        }

        // 同じ承認権限であったら承認メッセージを出す
        if (((int)beAreaUser.ApprovalRight - (int)approvalUser.ApprovalRight) <= 0)
        {
          return false;
        }
      }

      // 承認者ID2入力チェック
      if (beJournalHeader.ApprovalAreaUserId2 != 0
        && beJournalHeader.ApprovalAreaUserId2 != beAreaUser.Id)
      {
        // 入力者と承認者が異なる場合
        approvalUser = this.AreaUserList.Find(delegate (BEAreaUser user){ return user.Id == beJournalHeader.ApprovalAreaUserId2; });
        if (approvalUser == null)
        {
          return false;
        }

        // 同じ承認権限であったら承認メッセージを出す
        if (((int)beAreaUser.ApprovalRight - (int)approvalUser.ApprovalRight) <= 0)
        {
          return false;
        }
      }

      // 承認者ID3入力チェック
      if (beJournalHeader.ApprovalAreaUserId3 != 0
        && beJournalHeader.ApprovalAreaUserId3 != beAreaUser.Id)
      {
        // 入力者と承認者が異なる場合
        approvalUser = this.AreaUserList.Find(delegate (BEAreaUser user){ return user.Id == beJournalHeader.ApprovalAreaUserId3; });
        if (approvalUser == null)
        {
          return false;
        }

        // 同じ承認権限であったら承認メッセージを出す
        if (((int)beAreaUser.ApprovalRight - (int)approvalUser.ApprovalRight) <= 0)
        {
          return false;
        }
      }

      // 承認者ID4入力チェック
      if (beJournalHeader.ApprovalAreaUserId4 != 0
        && beJournalHeader.ApprovalAreaUserId4 != beAreaUser.Id)
      {
        // 入力者と承認者が異なる場合
        approvalUser = this.AreaUserList.Find(delegate (BEAreaUser user){ return user.Id == beJournalHeader.ApprovalAreaUserId4; });
        if (approvalUser == null)
        {
          return false;
        }

        // 同じ承認権限であったら承認メッセージを出す
        if (((int)beAreaUser.ApprovalRight - (int)approvalUser.ApprovalRight) <= 0)
        {
          return false;
        }
      }

      // Reached when each filled slot is either the current user or a listed approver with a lower
      // ApprovalRight value, or when all four slots are empty.
      return true;
    }

    #endregion
  }
}
