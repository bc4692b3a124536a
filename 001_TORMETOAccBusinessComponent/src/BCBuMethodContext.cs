/*
 * Holds the working state for department master maintenance. Retrieve loads one record into
 * Source. RetrieveSourceList loads the records matching the Ids in Targets into SourceList, and
 * RetrieveCommonBu loads the department that cannot be deleted into CommonBu. SourceList,
 * PreviousDataArea and PreviousAreaUser are loaded only while the property is still null, so later
 * calls reuse the first result. RetrievePreviousAreaUser reads Comp.PreviousAreaName without
 * loading Comp itself, so Comp must already be loaded, for example by RetrievePreviousDataArea.
 * CheckMasterLockCore copies lock state from the loaded master lock list onto a department entity.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// マスタメンテ（部門）用メソッドコンテキストクラスです。
	/// </summary>
	internal class BCBuMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEBu>,
		IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public BCBuMethodContext()
		{
		}

		/// <summary>
		/// BusinessResultのアイテムを含んだコンストラクタです。
		/// 内部でSuccessをセットします。
		/// </summary>
		/// <param name="result">BusinessResultのアイテムを含んだ引数。</param>
		public BCBuMethodContext(BusinessResult result)
			: base(result)
		{
		}
		#endregion

		#region プロパティ
		#region マスタメンテ名
		/// <summary>
		/// エンティティに対応するマスタメンテ名を取得します。
		/// </summary>
		public override string MasterName
		{
			get { return "部門"; }
		}
		#endregion

		#region 排他用エンティティ名
		/// <summary>
		/// 排他管理で使用する別名を取得します。
		/// </summary>
		public override string LockName
		{
			// The lock alias "Bu" is the same value the bulk-modify context returns as its
			// LockName.
			get { return "Bu"; }
		}
		#endregion
		#endregion

		#region 取得系メソッド
		#region 単一取得
		/// <summary>
		/// 単一の部門の取得を行います。
		/// </summary>
		/// <param name="id">部門ID。</param>
		/// <param name="forUpdate">更新するためのチェックを行うかどうかのフラグ。</param>
		/// <returns>処理が成功かどうか。</returns>
		public override bool Retrieve(int id, bool forUpdate)
		{
			// forUpdate goes straight to Select, which reads the master table's latest hash ID
			// when it is true.
			DABu daBu = DAFactory.Instance.CreateDABu();
			BEBuCondition beBuCondition = new BEBuCondition();
			beBuCondition.Id = id;

			//forUpdate：マスターから直接取得する場合は必ずマスター表の最新ハッシュIDを取得する
			List<BEBu> beList = daBu.Select(beBuCondition, forUpdate);
			// If several rows come back, only the first becomes Source. An empty result leaves
			// Source unchanged and returns false.
			if (0 < beList.Count)
			{
				//単一のため、配列の第一目に結果を格納
				this.Source = beList[0];

				//取得処理に成功
				return true;
			}

			//取得処理に失敗
			return false;
		}
		#endregion

		#region 複数取得
		/// <summary>
		/// 複数の部門取得メソッドです。
		/// </summary>
		public List<BEBu> SourceList { get; set; }

		/// <summary>
		/// 複数の部門の取得を行います。
		/// </summary>
		public void RetrieveSourceList()
		{
			// 既に取得されている場合は取得しない
			if (this.SourceList != null) return;

			// 取得条件
			var condition = new BEBuCondition { IdOperator = WhereQueryOperator.In };
			// Ids are collected in Targets order and duplicates are kept. A null Targets throws
			// here.
			var buIdList = new List<int>();
			this.Targets.ForEach(beBu => buIdList.Add(beBu.Id));

			int count = buIdList.Count;
			int splitCount = 0;
			var dividedBuIdList = new List<List<int>>();
			// The Ids are split into chunks of at most 2000. For 4500 Ids the loop runs with
			// splitCount 0, 1 and 2, giving startIndex 0, 2000 and 4000; the last chunk is
			// shortened to 500 and splitCount ends at 3. With no Ids the loop does not run.
			while (splitCount * 2000 < count)
			{
				var startIndex = splitCount * 2000;
				var length = 2000;

				// 最後の検索
				if (startIndex + length > count) length = count - startIndex;
				dividedBuIdList.Add(buIdList.GetRange(startIndex, length));
				splitCount++;
			}

			// SourceList is created even when there are no chunks, so an empty Targets still
			// yields a non-null empty list and no later reload.
			this.SourceList = new List<BEBu>();
			for(int i = 0; i < splitCount; i++)
			{
				// One condition object is reused for every chunk, so its Id list is cleared before
				// each query.
				condition.IdCollection.Clear();
				condition.IdCollection.AddRange(dividedBuIdList[i]);

				// Rows are appended in chunk order. An Id with no matching row is simply absent
				// from SourceList.
				var dividedSourceList = DAFactory.Instance.CreateDABu().Select(condition);
				this.SourceList.AddRange(dividedSourceList);
			}
		}
		#endregion

		#region 共通部門取得
		/// <summary>
		/// 共通部門。
		/// </summary>
		public BEBu CommonBu { get; private set; }

		/// <summary>
		/// 共通部門を取得します。
		/// </summary>
		/// <param name="byCache">キャッシュを優先して取得するかどうかのフラグ</param>
		/// <returns>取得結果</returns>
		public bool RetrieveCommonBu(bool byCache = true)
		{
			// byCache is passed through to the query. Only the first returned row is kept.
			List<BEBu> commonBuList = DAFactory.Instance.CreateDABu().SelectNotDeletableBu(byCache);
			if (0 < commonBuList.Count)
			{
				this.CommonBu = commonBuList[0];
				return true;
			}

			return false;
		}
		#endregion
		#endregion

		#region 非公開メソッド
		/// <summary>
		/// マスタロック情報一覧を整形処理で取得する
		/// </summary>
		protected override MasterLockItemType GetMasterLockSelectType
		{
			// Tells the base class which master lock item type this context loads.
			get { return MasterLockItemType.Bu; }
		}

		/// <summary>
		/// 部門特有の副作用を持たないロック情報チェック処理
		/// </summary>
		/// <param name="entity">ロック情報を持った部門</param>
		protected override void CheckMasterLockCore(IBuMasterLock entity)
		{
			////リストが未取得場合は取得する
			if (this.MasterLocks == null
				&& !RetrieveMasterLocks())
			{
				// If the lock list cannot be loaded, the entity's lock fields are left as they
				// were.
				return;
			}

			// The entity must be a BEBu; any other IBuMasterLock implementation makes this cast
			// throw InvalidCastException.
			var beBu = (BEBu)entity;

			//マスタロックリストから自レコードのID一致データを取得
			var selected = this.MasterLocks.Find(target => target.LockBuId == beBu.Id);

			//自レコードIDが登録されていた場合、ロックデータを上書きして取得
			if (selected != null)
			{
				// The first lock entry whose LockBuId equals the department Id decides the lock
				// type.
				beBu.BuLockType = selected.LockType;

				if (beBu.BuLockType == MasterLockType.LockDelete)
				{
					// 削除ロックレコードの場合、名称・カナ名を空にして取得
					beBu.Name = string.Empty;
					beBu.Kana = string.Empty;
				}
			}
			else
			{
				//指定レコードが無いのでロックなしで確定
				beBu.BuLockType = MasterLockType.None;
			}
		}

		/// <summary>
		/// 科目特有の副作用を持たないロック情報チェック処理
		/// </summary>
		/// <param name="entity">ロック情報を持っていない科目の場合はNULL</param>
		protected override void CheckMasterLockCore(IKmkMasterLock entity)
		{
			////科目が来た場合の処理は必要なし
		}
		#endregion
		#region 独自メソッド
		#region GetExclusiveRecordListメソッド
		/// <summary>
		/// 排他情報を登録するクラスです。
		/// </summary>
		public List<BEExclusiveRecord> ExcusiveRecordList { get; set; }
		#endregion

		#region 対象部門・共通部門設定
		/// <summary>
		/// 対象部門。
		/// </summary>
		public List<BEBu> Targets { get; set; }
		#endregion

		#region 前期データ参照権限チェック

		/// <summary>
		/// 参照に利用する会計データエリア
		/// </summary>
		public BECommonDataArea PreviousDataArea { get; set; }

		/// <summary>
		/// 参照に利用する会計データエリアを取得します。
		/// </summary>
		/// <returns>処理が成功かどうか</returns>
		public bool RetrievePreviousDataArea()
		{
			// 取得済の場合は取得しない
			if (this.PreviousDataArea != null) return true;

			// 会社共通設定の参照に失敗した場合は失敗とする
			if (!this.RetrieveComp()) return false;

			// 会社共通設定に前期エリアの設定が無い場合は失敗とする
			if (string.IsNullOrEmpty(this.Comp.PreviousAreaName)) return false;

			// 会計データエリアを参照する
			var previousDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea()
				.GetByName_Internal(this.Comp.PreviousAreaName, DataAreaStatus.Normal, false);

			// 会計データエリアが無い場合は失敗とする
			if (previousDataArea == null) return false;

			// 参照成功
			this.PreviousDataArea = previousDataArea;
			// The area is kept only after every check passes, so a failed attempt is retried on
			// the next call.
			return true;
		}
		#endregion

		#region 前期エリア利用者情報取得

		/// <summary>
		/// 参照に利用する前期エリア利用者情報
		/// </summary>
		public BECommonAreaUser PreviousAreaUser { get; set; }

		/// <summary>
		/// 会社データへの参照権限チェックを行います
		/// </summary>
		/// <returns>処理が成功かどうか</returns>
		public bool RetrievePreviousAreaUser()
		{
			if (this.PreviousAreaUser != null)
			{
				return true;
			}

			// 会社データへの参照権限チェックを行います
			var dataArea = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);
			// On an error result, the three characters starting at index 8 of the error code
			// become the constraint code. Substring throws if that code is shorter than 11
			// characters.
			if (dataArea.Status == BusinessStatus.Error)
			{
				this.SetConstraintError(dataArea.ErrorCode.Substring(8, 3), dataArea.ErrorMessage);
				return false;
			}

			// Caching the area user here makes later calls return true without another permission
			// check.
			this.PreviousAreaUser = dataArea.Target;
			return true;
		}

		#endregion

		#endregion
	}
}
