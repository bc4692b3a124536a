/*
 * Holds the state for operations on exchange patterns: master locks, the company record, cached
 * account and sub-account lookups, and the loaded source row. The two CheckMasterLockCore
 * overloads apply department and account locks to a pattern and blank its name and kana under a
 * reference lock. The RetrieveKmk and RetrieveHojo methods each fill a dictionary once, from a
 * cached lookup, limited to the ids the given patterns use. Retrieve loads one pattern by id into
 * Source.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
  internal class BCExchangePatternMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEExchangePattern>
  {
    public List<BEExchangePattern> Targets { get; set; }

    public BCExchangePatternMethodContext() { }

    public BCExchangePatternMethodContext(BusinessResult result) : base(result) { }


    public override string MasterName => "為替換算パターン";
    public override string LockName => "ExchangePattern";

    protected override MasterLockItemType GetMasterLockSelectType =>
      MasterLockItemType.BalanceKmkHojo;

    /// <summary>
    /// Blanks Name and Kana when either the account or the department lock is RefLock, so a
    /// reference-only pattern never exposes its name.
    /// </summary>
    private void CheckReferenceLock(BEExchangePattern beExchangePattern)
    {
      if (beExchangePattern.KmkLockType == MasterLockType.RefLock ||
          beExchangePattern.BuLockType == MasterLockType.RefLock)
      {
        beExchangePattern.Name = string.Empty;
        beExchangePattern.Kana = string.Empty;
      }
    }

    /// <summary>
    /// Applies the department lock. MasterLocks is loaded on first use and kept, so later calls
    /// reuse it. The first lock whose LockBuId equals the pattern's BuId sets BuLockType. If no
    /// lock matches, the pattern is left unchanged.
    /// </summary>
    protected override void CheckMasterLockCore(IBuMasterLock entity)
    {
      if (MasterLocks == null)
      {
        if (RetrieveMasterLocks() == false)
        {
          return;
        }
      }

      if (RetrieveComp() == false)
      {
        return;
      }

      var beExchangePattern = entity as BEExchangePattern;
      if (beExchangePattern == null)
      {
        return;
      }

      // Department locks are skipped when the company does not manage departments or the
      // pattern's BuOrderType is OrderBusiness.
      if (Comp.BuManageMode == BuManageMode.NotManage ||
          beExchangePattern.BuOrderType == BuOrderType.OrderBusiness)
      {
        return;
      }

      var act = MasterLocks.Find(target => target.LockBuId == beExchangePattern.BuId);
      if (act == null)
      {
        return;
      }

      beExchangePattern.BuLockType = act.LockType;
      CheckReferenceLock(beExchangePattern);
    }

    /// <summary>
    /// Applies the account lock. Across every account id the pattern uses, KmkLockType only ever
    /// moves up. If the current value compares lower than a matching lock's LockType, it is
    /// replaced, so the pattern ends with the highest lock found.
    /// </summary>
    protected override void CheckMasterLockCore(IKmkMasterLock entity)
    {
      if (MasterLocks == null)
      {
        if (RetrieveMasterLocks() == false)
        {
          return;
        }
      }

      var beExchangePattern = entity as BEExchangePattern;
      if (beExchangePattern == null)
      {
        return;
      }

      // Locks with LockKmkId 0 carry no account and are left out. Two locks that share a nonzero
      // LockKmkId make ToDictionary throw.
      var buMasterLocks =
        MasterLocks.Where(target => target.LockKmkId != 0)
          .ToDictionary(target => target.LockKmkId, target => target);

      var kmkIdHashSet = CreateKmkIdHashSet(new List<BEExchangePattern>(){beExchangePattern});
      foreach (var id in kmkIdHashSet)
      {
        BEMasterLock work;
        buMasterLocks.TryGetValue(id, out work);

        if (work == null)
        {
          continue;
        }

        if (beExchangePattern.KmkLockType.CompareTo(work.LockType) < 0)
        {
          beExchangePattern.KmkLockType = work.LockType;
        }
      }

      CheckReferenceLock(beExchangePattern);
    }


    public Dictionary<int, BEKmk> KmkDictionary { get; set; }

    /// <summary>
    /// A null pattern counts as success and loads nothing.
    /// </summary>
    public bool RetrieveKmk(BEExchangePattern beExchangePattern)
    {
      if (beExchangePattern == null)
      {
        return true;
      }

      return RetrieveKmk(new List<BEExchangePattern>() {beExchangePattern});
    }

    public bool RetrieveKmk(List<BEExchangePattern> beExchangePatternList)
    {
      // Once KmkDictionary is set, later calls return true without reloading, even for other
      // patterns. Set it back to null to force a reload.
      if (beExchangePatternList == null || KmkDictionary != null)
      {
        return true;
      }

      if (RetrieveComp() == false)
      {
        return false;
      }

      var idList = CreateKmkIdHashSet(beExchangePatternList);
      // With no nonzero ids, KmkDictionary stays null, so a later call tries again.
      if (idList.Count == 0)
      {
        return true;
      }

      var kmkEntity = BCFactory.Instance.CreateBCKmk();
      var condition = new BEKmkCondition()
                      {
                        Pattern = Comp.DefaultKmkAttributePattern,
                        ByCache = true
                      };
      var result = kmkEntity.Find(condition);

      // Only an Error status counts as failure. Any other status goes on to use result.Target.
      if (result.Status == BusinessStatus.Error)
      {
        SetConstraintError(result.ErrorCode, result.ErrorMessage);
        return false;
      }

      // Only accounts the patterns reference are kept. Ids that the lookup does not return are
      // simply absent from the dictionary.
      KmkDictionary =
        result.Target
          .Where(kmk => idList.Contains(kmk.Id))
          .ToDictionary(kmk => kmk.Id, kmk => kmk);

      return true;
    }


    /// <summary>
    /// Maps a sub-account id to the id of its account. It is set only by RetrieveHojo.
    /// </summary>
    public Dictionary<int, int> HojoDictionary { get; private set; }

    public bool RetrieveHojo(BEExchangePattern beExchangePattern)
    {
      if (beExchangePattern == null)
      {
        return true;
      }

      return RetrieveHojo(new List<BEExchangePattern>() {beExchangePattern});
    }

    public bool RetrieveHojo(List<BEExchangePattern> beExchangePatternList)
    {
      // Same caching rule as RetrieveKmk: once HojoDictionary is set, later calls return true
      // without reloading. Unlike RetrieveKmk, this method does not need the company record.
      if (beExchangePatternList == null || HojoDictionary != null)
      {
        return true;
      }

      var idList = CreateHojoIdHashSet(beExchangePatternList);
      if (idList.Count == 0)
      {
        return true;
      }

      var kmkEntity = BCFactory.Instance.CreateBCHojo();
      var condition = new BEHojoCondition()
                      {
                        ByCache = true
                      };

      var result = kmkEntity.FindSimple(condition);
      if (result.Status == BusinessStatus.Error)
      {
        SetConstraintError(result.ErrorCode, result.ErrorMessage);
        return false;
      }

      HojoDictionary =
        result.Target
          .Where(kmk => idList.Contains(kmk.Id))
          .ToDictionary(hojo => hojo.Id, hojo => hojo.KmkId);

      return true;
    }


    /// <summary>
    /// Collects the debit, credit and entry account ids with no duplicates. For example, Dr 5, Cr 0
    /// and entries 5 and 7 give {5, 7}.
    /// </summary>
    private HashSet<int> CreateKmkIdHashSet(List<BEExchangePattern> beExchangePatternList)
    {
      var kmkIdList = new HashSet<int>();
      beExchangePatternList.ForEach(beExchangePattern =>
      {
        kmkIdList.Add(beExchangePattern.DrKmkId);
        kmkIdList.Add(beExchangePattern.CrKmkId);

        var entryList = beExchangePattern.ExchangePatternEntryList;
        if (entryList != null && entryList.Count != 0)
        {
          entryList.ForEach(entry => { kmkIdList.Add(entry.KmkId); });
        }
      });

      // Zero means no account is set, so it is dropped and never looked up or matched.
      kmkIdList.Remove(0);
      return kmkIdList;
    }

    /// <summary>
    /// Does the same for sub-account ids, again dropping 0.
    /// </summary>
    private HashSet<int> CreateHojoIdHashSet(List<BEExchangePattern> beExchangePatternList)
    {
      var hojoIdList = new HashSet<int>();
      beExchangePatternList.ForEach(beExchangePattern =>
      {
        hojoIdList.Add(beExchangePattern.DrHojoId);
        hojoIdList.Add(beExchangePattern.CrHojoId);

        var entryList = beExchangePattern.ExchangePatternEntryList;
        if (entryList != null && entryList.Count != 0)
        {
          entryList.ForEach(entry => { hojoIdList.Add(entry.HojoId); });
        }
      });

      hojoIdList.Remove(0);
      return hojoIdList;
    }

    /// <summary>
    /// Only the first row returned is kept, in Source. If no row matches the id, the method returns
    /// false and Source is not changed.
    /// </summary>
    public override bool Retrieve(int id, bool forUpdate)
    {
      var dao = DataAccess.DAFactory.Instance.CreateDAExchangePattern();
      var condition = new BEExchangePatternCondition();
      condition.Id = id;
      var result = dao.SelectWrapper(condition, forUpdate);
      if (0 < result.Count)
      {
        Source = result[0];
        return true;
      }

      return false;
    }
  }
}
