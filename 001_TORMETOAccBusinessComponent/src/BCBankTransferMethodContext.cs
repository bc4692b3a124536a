/*
 * Handles bank transfer destination (振込先) records, each tied to a linked classification record
 * (Hojo) by HojoUnionId, on top of a master-lock context base class. Retrieve, Create and Modify
 * use the first entry of HojoList to set HojoCode, and they copy name and kana from it when the
 * record's OverWriteMode is 自動反映する. RetrieveHojo fills HojoList once per instance and then reuses
 * it. Create reads HojoList[0] without loading it, so HojoList must be filled before Create is
 * called. Find adds a code and a merged lock state to each row from the grouped Hojo records, then
 * sorts the rows by that code using the database collation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.ApplicationIntegration;
using TORMETO.BusinessComponent.Config;
using TORMETO.BusinessComponent.Global;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 振込先マスターのContextクラスです。
	/// </summary>
	class BCBankTransferMethodContext : BCMasterLockMasterMethodContextBase
	{
		#region プロパティ

		/// <summary>
		/// 振込先マスターを取得、設定します。
		/// </summary>
		public BEBankTransfer Target
		{
			// The getter casts whatever the base holds, so a base value of another type throws
			// InvalidCastException here.
			get { return ( BEBankTransfer ) base.Target; }
			set { base.Target = value; }
		}

		/// <summary>
		/// 振込先マスターを取得、設定します。
		/// </summary>
		public BEBankTransfer Source
		{
			get { return ( BEBankTransfer ) base.Source; }
			set { base.Source = value; }
		}

		/// <summary>
		/// 条件を取得、設定します。
		/// </summary>
		public BEBankTransferCondition Condition
		{
			get { return ( BEBankTransferCondition ) base.Condition; }
			set { base.Condition = value; }
		}

		#endregion

		/// <summary>
		/// Summary for one HojoUnionId, used only by Find: the code of the first Hojo record in the
		/// group and the lock type merged from the group.
		/// </summary>
		private class HojoGroup
		{
			public string Code
			{
				set;
				get;
			}

			public MasterLockType KmkLockType
			{
				set;
				get;
			}
		}

		/// <summary>
		/// DALObjectです。
		/// </summary>
		DABankTransfer m_DataAccess = DAFactory.Instance.CreateDABankTransfer( );

		#region Constructor

		/// <summary>
		/// BCBankTransferMethodContextクラスのインスタンスを初期化します。
		/// </summary>
		public BCBankTransferMethodContext( )
			: base( )
		{
		}

		/// <summary>
		/// BCBankTransferMethodContextクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="result">振込先マスターの処理結果を格納するBusinessResult</param>
		public BCBankTransferMethodContext( BusinessResult result )
			: base( result )
		{
		}

		#endregion

		#region マスター参照

		/// <summary>
		/// マスター名称を指定します
		/// </summary>
		public override string MasterName
		{
			get { return "振込先"; }
		}

		/// <summary>
		/// ひも付けマスターのマスターロック名称
		/// </summary>
		public override string LockName
		{
			get { return "HojoUnion"; }
		}

		#endregion

		#region 取得(Retrieve)


		/// <summary>
		/// 該当する1件のデータの取得。
		/// </summary>
		/// <param name="mustExistTarget">対象が必ずあるべきで、更新のロックを行うならばtrue</param>
		/// <returns></returns>
		public bool RetrieveHelperMethod( bool mustExistTarget )
		{
			return RetrieveHelper( mustExistTarget );

		}

		/// <summary>
		/// 該当する1件のデータを取得。
		/// </summary>
		/// <param name="id">振込先ひも付けID</param>
		/// <param name="forUpdate">更新のロックを行うならばtrue</param>
		/// <returns></returns>
		public override bool Retrieve( int id, bool forUpdate )
		{
			// The query filters on HojoUnionId only. If several rows match, only the first one
			// becomes Source.
			BEBankTransferCondition cond = new BEBankTransferCondition( );
			cond.HojoUnionId = id;
			List<BEBankTransfer> list = m_DataAccess.Select( cond, forUpdate );
			if( 0 < list.Count )
			{
				// Source is assigned before the linked check, so when RetrieveHojo fails the
				// method returns false with Source still set. If HojoList was already cached,
				// HojoCode comes from that cached list.
				Source = list[ 0 ];
				// ひも付け情報をチェックする
				if( RetrieveHojo( Source.HojoUnionId ) == false )
				{
					// ひも付け情報が参照できなければ、取得処理はエラー終了
					return false;
				}

				// ひも付け区分コードを設定する
				Source.HojoCode = HojoList[ 0 ].Code;

				return true;
			}

			// No matching row leaves Source unchanged.
			return false;
		}

		#endregion

		#region 登録(Create)

		/// <summary>
		/// 新規作成します。
		/// </summary>
		/// <returns>作成対象のオブジェクト（成功しなかった場合はnullを返します）</returns>
		public BEBankTransfer Create( )
		{
			// HojoList must already hold at least one entry; a null or empty list throws before
			// anything is inserted.
			if( Target.OverWriteMode == OverWriteMode.自動反映する )
			{
				Target.Name = HojoList[ 0 ].FormalName;
				Target.Kana = HojoList[ 0 ].FormalKana;
			}

			// ひも付け区分コードを設定する
			Target.HojoCode = HojoList[ 0 ].Code;

			// Per the method's contract, the result is the inserted object, or null on failure.
			return m_DataAccess.Insert( Target );
		}

		#endregion

		#region 更新(Modify)

		/// <summary>
		/// 更新します。
		/// </summary>
		/// <returns>更新対象のオブジェクト（成功しなかった場合はnullを返します）</returns>
		public BEBankTransfer Modify( )
		{
			// Linked data is loaded only for auto-reflect records. HojoCode is not refreshed here.
			if( Target.OverWriteMode == OverWriteMode.自動反映する )
			{
				// ひも付け情報をチェックする
				if( RetrieveHojo( Target.HojoUnionId ) == false )
				{
					// ひも付け情報が参照できなければ、更新処理はエラー終了
					return null;
				}

				Target.Name = HojoList[ 0 ].FormalName;
				Target.Kana = HojoList[ 0 ].FormalKana;
			}

			int count = 0;
			// The row count is discarded. Target becomes whatever Update returns, which may be
			// null.
			Target = m_DataAccess.Update( Target, out count );

			return Target;
		}

		#endregion

		#region 削除(Erase)

		/// <summary>
		/// 削除を行います。
		/// </summary>
		public void Erase( )
		{
			// Deletes the current Target. Erase_Internal sets Target before calling this.
			m_DataAccess.Delete( Target );
		}

		#endregion

		#region 検索(Find)

		/// <summary>
		/// 検索条件（Condition）に該当するデータを取得します。
		/// </summary>
		/// <returns>見つかった結果（該当しなかった場合は0行のArrayListを返します）</returns>
		public List<BEBankTransfer> Find( )
		{
			AccLog.Lap( "BCBankTransferMethodContext.Find() 開始" );
			// 条件付きで検索、Listで戻ってButFalse代入状態
			List<BEBankTransfer> list = m_DataAccess.Select( Condition, false );

			// A non-null Condition with any other ordering returns the rows in data-access order,
			// without HojoCode or KmkLockType filled in. A null Condition continues to the code
			// ordering below.
			if( Condition != null &&
				( int ) Condition.OrderBy != ( int ) BEBankTransferCondition.OrderByType.区分コード順 )
			{
				return list;
			}

			// The collation is fetched so that the in-memory code sort compares strings the same
			// way the database does.
			DatabaseCollationType collationType = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager( ).GetDatabaseCollation( string.Empty ).BusinessValue;

			AccLog.Lap( "BCBankTransferMethodContext.Find() 取得開始" );
			// ひも付け区分マスタを取得し、(マスタロック)状態をBankTransferに設定する
			IBCHojo ctx = BCFactory.Instance.CreateBCHojo( );
			BEHojoCondition hojoCond = new BEHojoCondition( );
			// Without a Condition, the Hojo search runs with a default condition.
			if( Condition != null )
			{
				// キャッシュ使用有りor無し
				hojoCond.ByCache = Condition.ByCache;
			}
			List<BEHojo> hojoList = ctx.Find( hojoCond ).Target;
			AccLog.Lap( "BCBankTransferMethodContext.Find() 取得済み" );

			Dictionary<int, HojoGroup> hojoDic = new Dictionary<int, HojoGroup>( );
			// One entry per HojoUnionId. Its Code is taken from the first record in the group.
			foreach( IGrouping<int, BEHojo> g in hojoList.GroupBy( h => h.HojoUnionId ) )
			{
				var g2 = new HojoGroup( ) { Code = g.First( ).Code };
				hojoDic.Add( g.Key, g2 );

				// Only records in Create mode affect the lock state.
				var items = g.Where( h => h.BankTransferMode == BankTransferMode.Create ).ToList( );

				// Any None gives None; every other case, including a group with no Create-mode
				// records, gives Locked. For example, Create records [Locked, None] give None, and
				// no Create records give Locked.
				if( items.Any( hojo => hojo.KmkLockType == MasterLockType.None ) )
				{
					g2.KmkLockType = MasterLockType.None;
				}
				else if( items.Any( hojo => hojo.KmkLockType == MasterLockType.Locked ) )
				{
					g2.KmkLockType = MasterLockType.Locked;
				}
				else
				{
					g2.KmkLockType = MasterLockType.Locked;
				}
			}

			AccLog.Lap( "BCBankTransferMethodContext.Find() 1" );
			// Rows with no matching group keep the HojoCode and KmkLockType they were loaded with.
			list.ForEach( transfer =>
			{
				if( hojoDic.ContainsKey( transfer.HojoUnionId ) )
				{
					var g = hojoDic[ transfer.HojoUnionId ];
					transfer.HojoCode = g.Code;
					transfer.KmkLockType = g.KmkLockType;
				}
			} );

			AccLog.Lap( "BCBankTransferMethodContext.Find() 2" );
			// OrderByDirection false sorts in descending order by negating the comparison. A null
			// Condition or true sorts in ascending order. List.Sort is not stable, so rows with
			// equal codes may change their relative order.
			if( Condition != null && Condition.OrderByDirection == false )
			{
				list.Sort(
					delegate ( BEBankTransfer item1, BEBankTransfer item2 )
					{
						return -1 * StringTool.Compare( item1.HojoCode, item2.HojoCode, collationType );
					}
				);

			}
			else
			{
				list.Sort(
					delegate ( BEBankTransfer item1, BEBankTransfer item2 )
					{
						return ( StringTool.Compare( item1.HojoCode, item2.HojoCode, collationType ) );
					}
				);
			}

			AccLog.Lap( "BCBankTransferMethodContext.Find() 終了" );
			return list;
		}

		#endregion

		#region 件数取得(GetCount)

		/// <summary>
		/// 検索条件（Condition）に該当する件数を返します。
		/// </summary>
		/// <returns>検索結果の件数</returns>
		public int GetCount( )
		{
			// 条件付きで検索
			return m_DataAccess.SelectCount( Condition );
		}
		#endregion

		#region Modify_Internal

		/// <summary>
		/// 内部呼出し用更新処理を行います。
		/// </summary>
		/// <param name="hojoUnionId">補助科目UID</param>
		/// <param name="name">振込先名</param>
		/// <param name="kana">振込先カナ名</param>
		/// <returns>更新対象のオブジェクト（成功しなかった場合はnullを返します）</returns>
		public BEBankTransfer Modify_Internal( int hojoUnionId, string name, string kana )
		{
			// 条件付きで検索、Listで戻ってButFalse代入状態
			BEBankTransferCondition cond = new BEBankTransferCondition( );
			cond.HojoUnionId = hojoUnionId;
			// Exact-match search, locked for update by passing true below.
			cond.HojoUnionIdOperator = WhereQueryOperator.Equal;

			List<BEBankTransfer> list = m_DataAccess.Select( cond, true );

			// Zero or several matches skip the update and return the current Target unchanged,
			// which may be null or a record from an earlier call.
			if( list.Count != 1 )
			{
				// 1件のみを許容
				return this.Target;
			}

			this.Target = list[ 0 ];

			// Records that are not auto-reflect are still written back, with their stored name and
			// kana.
			if( this.Target.OverWriteMode == OverWriteMode.自動反映する )
			{
				this.Target.Name = name;
				this.Target.Kana = kana;
			}

			int count = 0;
			this.Target = m_DataAccess.Update( this.Target, out count );

			return this.Target;
		}

		#endregion

		#region Erase_Internal

		/// <summary>
		/// 内部呼出し用削除処理を行います。
		/// </summary>
		/// <param name="hojoUnionId">補助科目UID</param>
		public void Erase_Internal( int hojoUnionId )
		{
			// 条件付きで検索、Listで戻ってButFalse代入状態
			BEBankTransferCondition cond = new BEBankTransferCondition( );
			cond.HojoUnionId = hojoUnionId;
			cond.HojoUnionIdOperator = WhereQueryOperator.Equal;

			List<BEBankTransfer> list = m_DataAccess.Select( cond, true );

			// Zero or several matches delete nothing and report no error.
			if( list.Count == 1 )
			{
				this.Target = list[ 0 ];
				Erase( );			// 1件のみを許容
			}
		}
		#endregion

		#region マスターロック

		/// <summary>
		/// マスターロック情報取得時の科目分類指定
		/// </summary>
		protected override MasterLockItemType GetMasterLockSelectType
		{
			// Master locks are requested for all item types.
			get { return MasterLockItemType.All; }
		}

		/// <summary>
		/// エンティティに、科目のロック状態を設定します。
		/// </summary>
		/// <param name="entity">科目ロック設定対象</param>
		protected override void CheckMasterLockCore( IKmkMasterLock entity )
		{
			// Master locks are loaded lazily, once. If loading fails, the entity's lock type is
			// left unchanged.
			if( MasterLocks == null )
			{
				if( this.RetrieveMasterLocks( ) == false )
				{
					return;
				}
			}

			// 科目のロック情報を設定
			BEBankTransfer entity_BEBankTransfer = entity as BEBankTransfer;
			// If linked data cannot be loaded, the entity is marked Locked. Because HojoList is
			// cached, it may hold records for another id; the lookup below then finds nothing and
			// leaves the lock type unchanged.
			if( RetrieveHojo( entity_BEBankTransfer.HojoUnionId ) == false || HojoList == null )
			{
				entity_BEBankTransfer.KmkLockType = MasterLockType.Locked;
				return;
			}

			// The lock type of the first Hojo record with the same HojoUnionId is copied to the
			// entity.
			BEHojo findData = HojoList.FirstOrDefault( h => h.HojoUnionId == entity_BEBankTransfer.HojoUnionId );
			if( findData != null )
			{
				// ひも付け区分のロック状態を設定
				entity_BEBankTransfer.KmkLockType = findData.KmkLockType;
				return;
			}
		}

		/// <summary>
		/// エンティティに、部門のロック状態を設定します。
		/// </summary>
		/// <param name="entity">部門ロック設定対象</param>
		protected override void CheckMasterLockCore( IBuMasterLock entity )
		{
		}

		#endregion

		#region ひも付け区分

		/// <summary>
		/// ひも付け区分リスト
		/// </summary>
		public List<BEHojo> HojoList { get; set; }

		/// <summary>
		/// ひも付け区分データを取得し、HojoListプロパティに設定する
		/// </summary>
		public bool RetrieveHojo( int hojoUnionId )
		{
			// Once HojoList is set, every later call returns true without reloading, whatever id
			// is passed. Clearing HojoList to null forces a new load.
			if( HojoList != null )
			{
				// リトライ防止
				return true;
			}

			// 補助科目名称の取得
			var result = BCFactory.Instance.CreateBCHojo( ).GetBankTransferList( hojoUnionId );
			// An error status or an empty result both return false and leave HojoList null.
			if( result.Status == BusinessStatus.Error )
			{
				return false;
			}

			if( result.Target.Count == 0 )
			{
				return false;
			}

			HojoList = result.Target;
			return true;
		}

		/// <summary>
		/// ひも付け区分簡単リスト
		/// </summary>
		public List<BEHojoSimple> GetHojoList( )
		{
			// 補助科目名称の取得
			var result = BCFactory.Instance.CreateBCHojo( ).FindSimple( null );
			// The null argument requests the simple list without a condition. An error status
			// gives null instead of an empty list.
			if( result.Status == BusinessStatus.Error )
			{
				return null;
			}
			return result.Target;
		}

		#endregion
	}
}
