/*
 * Supplies the framework's method-context hooks for the account-attribute-group master: the entity
 * name used to locate constraint, logic and data-access classes, the lock name, and a Retrieve
 * that loads a row into Source. Retrieve builds an empty BEKmkAttributeGroupCondition and passes
 * it and the forUpdate flag to the data-access Select. It stores the first row returned as Source
 * and returns true, or returns false when Select returns no rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 勘定科目属性グループの業務用メソッドコンテキストクラスです。
	/// </summary>
	class BCKmkAttributeGroupMethodContext : BCMethodContext
	{
		#region コンストラクタ

		public BCKmkAttributeGroupMethodContext() : base() { }

		/// <summary>
		/// 業務用メソッドコンテキストクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="result">処理結果クラス（BusinessEntityResult()等）。</param>
		public BCKmkAttributeGroupMethodContext(BusinessResult result) : base(result) { }

		#endregion

		#region オーバーライドメソッド

		/// <summary>
		/// エンティティの機能名を取得します。
		/// 制約クラス、ビジネスロジッククラス、データアクセスクラスに使用します。
		/// </summary>
		/// <returns>勘定科目属性グループ</returns>
		public override string EntityName
		{
			get
			{
				return "勘定科目属性グループ";
			}
		}

		/// <summary>
		/// 排他マスタの機能名を取得します。
		/// </summary>
		/// <returns>KmkAttributeGroup</returns>
		public override string LockName
		{
			get
			{
				// The lock name is an English identifier, unlike EntityName, which is the display
				// name.
				return "KmkAttributeGroup";
			}
		}

		/// <summary>
		/// 指定したIDで識別されるデータを取得して、クラスの状態にセットします。
		/// </summary>
		/// <param name="id">勘定科目属性グループのID</param>
		/// <param name="forUpdate">排他ロック指定の有無。</param>
		/// <returns>存在すればtrue。</returns>
		public override bool Retrieve(int id, bool forUpdate)
		{
			DAKmkAttributeGroup daKmkAttributeGroup = DAFactory.Instance.CreateDAKmkAttributeGroup();

			BEKmkAttributeGroupCondition condition = new BEKmkAttributeGroupCondition();
			// The id parameter is not placed in the condition, so the row chosen depends only on
			// the order in which Select returns results.
			List<BEKmkAttributeGroup> daKmkAttributeGroupList = daKmkAttributeGroup.Select( condition, forUpdate );
			if (0 < daKmkAttributeGroupList.Count)
			{
				this.Source = daKmkAttributeGroupList[0];
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

	}
}
