using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent {
	/// <summary>
	/// 資金繰実績パターンを扱うためのコンテキストクラスです。
	/// </summary>
	internal class BCFinancingPatternMethodContext : BCMasterLockMasterMethodContextBase {
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public BCFinancingPatternMethodContext() { }

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="result">エラー時に設定する結果</param>
		public BCFinancingPatternMethodContext(BusinessResult result) : base(result) { }

		#region MasterLockMasterMethodContextBase

		/// <summary>
		/// 対象の名前を取得します。
		/// </summary>
		public override string EntityName { get { return "資金繰実績パターン"; } }

		/// <summary>
		/// ロック名を取得します。
		/// </summary>
		public override string LockName { get { return "FinancingPattern"; } }

		/// <summary>
		/// データを取得します。(ロック取得時以外変更しないで下さい)
		/// </summary>
		/// <param name="id">識別子</param>
		/// <param name="forUpdate">ロックを取得する場合は true</param>
		/// <returns>取得処理に失敗した場合は false</returns>
		public override bool Retrieve(int id, bool forUpdate) {
			BEFinancingPatternCondition condition = new BEFinancingPatternCondition() { Id = id };
			DAFinancingPattern finder = DAFactory.Instance.CreateDAFinancingPattern();
			// When forUpdate is true the header rows are read with an update lock, as the
			// master-lock workflow expects.
			List<BEFinancingHeader> result = finder.SelectHeader(condition, forUpdate);

			// When several headers match the id, only the first is kept as the source; an empty
			// result leaves Source unchanged and returns false.
			if (0 < result.Count) {
				this.Source = result[0];
				return true;
			}

			return false;
		}

		#endregion

		#region Property

		/// <summary>
		/// 取得した全ての資金繰実績パターン一覧を取得します。
		/// </summary>
		public List<BEFinancingHeader> FinancingHeaderList { get; private set; }

		/// <summary>
		/// 資金繰実績パターン一覧を取得し、取得失敗時 false を返却します。
		/// </summary>
		/// <returns>取得失敗時 false</returns>
		public bool RetrieveHeaderList() {
			// A non-null list means it was already loaded, so the cached list is reused and no new
			// query is run; a failed load leaves it null, so the next call queries again.
			if (this.FinancingHeaderList != null) {
				return true;
			}

			BusinessEntityResult<List<BEFinancingHeader>> result = (new BCFinancingPattern()).Find(null);
			// SetConstraintError records the code and message on the context so the caller can
			// report why the lookup failed.
			if (result.Status == BusinessStatus.Error) {
				this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}

			// Only an Error status is treated as failure here; for any other status the returned
			// Target is cached as it stands.
			this.FinancingHeaderList = result.Target;

			return true;
		}

		/// <summary>
		/// 取得した全ての資金繰実績レイアウト一覧を取得します。
		/// </summary>
		public List<BEFinancingLayout> FinancingLayoutList { get; private set; }

		/// <summary>
		/// 資金繰実績レイアウト一覧を取得し、取得失敗時 false を返却します。
		/// </summary>
		/// <returns>取得失敗時 false</returns>
		public bool RetrieveLayoutList() {
			if (this.FinancingLayoutList != null) {
				return true;
			}

			BusinessEntityResult<List<BEFinancingLayout>> result = (new BCFinancingPattern()).FindLayout(null);
			if (result.Status == BusinessStatus.Error) {
				this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}

			this.FinancingLayoutList = result.Target;

			return true;
		}

		/// <summary>
		/// 取得した全ての資金繰実績編集一覧を取得します。
		/// </summary>
		public List<BEFinancingEdit> FinancingEditList { get; private set; }

		/// <summary>
		/// 資金繰実績編集一覧を取得し、取得失敗時 false を返却します。
		/// </summary>
		/// <returns>取得失敗時 false</returns>
		public bool RetrieveEditList() {
			if (this.FinancingEditList != null) {
				return true;
			}

			// The edit list is fetched through the factory's internal component rather than a new
			// BCFinancingPattern as the other two lists are.
			BusinessEntityResult<List<BEFinancingEdit>> result = BCFactory.Instance.CreateBCFinancingPatternInternal().FindEdit_Internal(null);
			if (result.Status == BusinessStatus.Error) {
				this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}

			this.FinancingEditList = result.Target;

			return true;
		}

		#endregion

		#region MasterLockMasterMethodContextBase

		/// <summary>
		/// 参照対象マスタロックの種類を取得します。
		/// </summary>
		protected override MasterLockItemType GetMasterLockSelectType {
			// This pattern is not tied to account or department master locks, so both
			// CheckMasterLockCore overrides below have nothing to check.
			get { return MasterLockItemType.None; }
		}

		/// <summary>
		/// 各科目マスタロックの個別チェック処理を行います。
		/// </summary>
		/// <param name="entity">チェック対象エンティティ</param>
		protected override void CheckMasterLockCore(IKmkMasterLock entity) { }

		/// <summary>
		/// 各部門マスタロックの個別チェック処理を行います。
		/// </summary>
		/// <param name="entity">チェック対象エンティティ</param>
		protected override void CheckMasterLockCore(IBuMasterLock entity) { }
		#endregion
	}
}
