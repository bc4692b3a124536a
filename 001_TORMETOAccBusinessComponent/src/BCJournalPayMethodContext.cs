/*
 * Holds the working state for one operation on the 給与仕訳 (payroll journal) definitions: the loaded
 * record, lists of entries, and lookup tables filled from the ids those entries reference.
 * Retrieve puts the first row from the data access layer into Source. RetrieveKmk and RetrieveHojo
 * each collect the nonzero debit and credit ids, run one IN query, and on error record a
 * constraint error and return false. The Kmk lock check raises each entry's KmkLockType to match
 * any lock on its debit or credit Kmk id, loading the lock list on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	//////////////////////////////////////////////////////////////////////////
	// 業務エンティティクラス ： 給与仕訳定義クラスの内部クラス
	//////////////////////////////////////////////////////////////////////////
	internal class BCJournalPayMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEJournalPay>
	{
		public BCJournalPayMethodContext()
		{
		}
		/// <summary>
		/// データリストを取得、設定を行います。
		/// </summary>
		public List<BEJournalPay> TargetList { get; set; }
		/// <summary>
		/// コンストラクタプロパティ設定を行います。
		/// </summary>
		/// <param name="result">結果</param>
		public BCJournalPayMethodContext(TORMETO.BaseFramework.BusinessResult result)
			: base(result)
		{
		}

		/// <summary>
		/// マスタ集計用の名前を取得します。
		/// </summary>
		public override string MasterName
		{
			get
			{
				return "給与仕訳";
			}
		}


		/// <summary>
		/// ロック名を取得します。
		/// </summary>
		public override string LockName
		{
			get
			{
				return "JournalPay";
			}
		}


		/// <summary>
		/// Keyed by BEKmk Id; filled by RetrieveKmk.
		/// </summary>
		public Dictionary<int, BEKmk> KmkDictionary { get; set; }
		/// <summary>
		/// Maps each BEHojo Id to that record's KmkId; filled by RetrieveHojo.
		/// </summary>
		public Dictionary<int, int> HojoDictionary { get; set; }


		/// <summary>
		/// The id argument is not used; an empty select returns false and leaves Source as it was.
		/// </summary>
		public override bool Retrieve(int id, bool forUpdate)
		{
			List<BEJournalPay> recordSet = DAFactory.Instance.CreateDAJournalPay().Select(forUpdate);
			if (0 < recordSet.Count)
			{
				Source = recordSet[0];
				return true;
			}
			return false;
		}



		public bool RetrieveKmk(List<BEJournalPay> beJournalPayList)
		{
			if (beJournalPayList == null)
			{
				return true;
			}
			// The dictionary is created once and then merged into, so results from repeated calls
			// accumulate.
			if (KmkDictionary == null)
			{
				KmkDictionary = new Dictionary<int, BEKmk>();
			}
			HashSet<int> kmkIdList = new HashSet<int>();
			beJournalPayList.ForEach(delegate(BEJournalPay data)
			{
				kmkIdList.Add(data.DrKmkId);
				kmkIdList.Add(data.CrKmkId);
			});
			// Zero is treated as unset here and in CheckMasterLockCore, so it is never queried;
			// e.g. DrKmkId 5 and CrKmkId 0 give the set {5}.
			kmkIdList.Remove(0);
			// When every id is zero, no query runs and the call still succeeds.
			if (kmkIdList.Count == 0)
			{
				return true;
			}
			BEKmkCondition condition = new BEKmkCondition();
			condition.IdCollection.AddRange(kmkIdList);
			condition.IdOperator = WhereQueryOperator.In;
			BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(condition);
			if (result.Status == BusinessStatus.Error)
			{
				SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}
			result.Target.ForEach(delegate(BEKmk kmk)
			{
				// Skipping ids already present keeps earlier entries and stops Add from throwing
				// on an id loaded by an earlier call.
				if (!KmkDictionary.ContainsKey(kmk.Id))
				{
					KmkDictionary.Add(kmk.Id, kmk);
				}
			});
			return true;
		}



		public bool RetrieveHojo(List<BEJournalPay> beJournalPayList)
		{
			// Unlike RetrieveKmk, a dictionary that already exists ends the call, so later lists
			// never extend it.
			if (beJournalPayList == null || HojoDictionary != null)
			{
				return true;
			}
			HashSet<int> hojoIdList = new HashSet<int>();
			beJournalPayList.ForEach(delegate(BEJournalPay entry)
			{
				hojoIdList.Add(entry.DrHojoId);
				hojoIdList.Add(entry.CrHojoId);
			});
			hojoIdList.Remove(0);
			if (hojoIdList.Count == 0)
			{
				return true;
			}
			BEHojoCondition condition = new BEHojoCondition();
			condition.IdCollection.AddRange(hojoIdList);
			condition.IdOperator = WhereQueryOperator.In;
			BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(condition);
			if (result.Status == BusinessStatus.Error)
			{
				SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}
			// Created only after a successful query, so after an error or an all-zero list it
			// stays null and the next call tries again.
			HojoDictionary = new Dictionary<int, int>();
			result.Target.ForEach(delegate(BEHojo hojo)
			{
				HojoDictionary.Add(hojo.Id, hojo.KmkId);
			});
			return true;
		}


		/// <summary>
		/// マスタロックの取得種別を取得します。
		/// </summary>
		protected override MasterLockItemType GetMasterLockSelectType
		{
			get
			{
				return MasterLockItemType.None;
			}
		}

		/// <summary>
		/// 勘定科目のマスタロック状態を確認します。
		/// </summary>
		protected override void CheckMasterLockCore(IKmkMasterLock entity)
		{
			if (MasterLocks == null)
			{
				// If the lock list cannot be loaded, the check returns and KmkLockType is left
				// unchanged.
				if (!RetrieveMasterLocks())
				{
					return;
				}
			}
			BEJournalPay beJournalPay = (BEJournalPay)entity;
			MasterLocks.ForEach(delegate(BEMasterLock masterLock)
			{
				if ((beJournalPay.DrKmkId != 0 && beJournalPay.DrKmkId == masterLock.LockKmkId)
				|| (beJournalPay.CrKmkId != 0 && beJournalPay.CrKmkId == masterLock.LockKmkId))
				{
					// The lock type is only raised, never lowered, so when several locks match,
					// the entry ends with the greatest of them.
					if (beJournalPay.KmkLockType.CompareTo(masterLock.LockType) == -1)
					{
						beJournalPay.KmkLockType = masterLock.LockType;
					}
				}
			});
		}


		/// <summary>
		/// 部門のマスタロック状態を確認します。
		/// </summary>
		protected override void CheckMasterLockCore(IBuMasterLock entity)
		{
		}

		public List<BEJournalPay> Targets { get; set; }
	}


}
