/*
 * Serves as the abstract base for external master relational setting method contexts, typed by the
 * result class T. The method-code constructor creates a new T for the base, and BusinessResult
 * casts it back. It supplies the master and lock names and loads one setting by id into Source. It
 * also defines a constraint that requires elements and holds the database constraint names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 外部マスター関連設定メソッドのコンテキスト基底クラス。
	/// <remarks>
	/// メソッド間で受け渡すデータを定義し、外部マスター関連設定エンティティの取得処理などの共通処理を定義しています。
	/// </remarks>
	/// </summary>
	internal abstract class BCExternalMasterRelationalSettingMethodContextBase<T> : BCMasterMethodContext where T : BusinessResult, new()
	{
		/// <summary>
		/// プロパティの指定を解析して返却します
		/// </summary>
		/// <returns>処理可能な制約しているか否かの結果</returns>
		public abstract T ValidateConstraints();

		/// <summary>
		/// APIが外部から呼び出された時に実行する内容を定義します
		/// </summary>
		/// <returns>処理結果</returns>
		public abstract T Execute();

		protected T BusinessResult
		{
			get
			{
				return (T)base.BusinessResult;
			}
		}

		/// <summary>
		/// コンストラクタです。
		/// 外部マスター関連設定Methodが使用するコンテキストを初期化したインスタンスを生成します。
		/// </summary>
		public BCExternalMasterRelationalSettingMethodContextBase() : base() { }


		/// <summary>
		/// コンストラクタです。
		/// 外部マスター関連設定Methodが使用するコンテキストを初期化したインスタンスを生成します。
		/// </summary>
		/// <param name="methodCode">メソッドコード</param>
		public BCExternalMasterRelationalSettingMethodContextBase(string methodCode)
			: base(new T())
		{
			this.MethodCode = methodCode;
		}

		/// <summary>
		/// マスター名
		/// </summary>
		public override string MasterName
		{
			get
			{
				return BCExternalMasterRelationalSetting.Info;
			}
		}

		/// <summary>
		/// ロック名を返します。
		/// </summary>
		public override string LockName
		{
			get
			{
				return "XMRelationalSetting";
			}
		}

		/// <summary>
		/// Selects by Id through the data access object, passing forUpdate along. The first row
		/// becomes Source and true is returned. When no row is found it returns false and leaves
		/// Source unchanged.
		/// </summary>
		public override bool Retrieve(int id, bool forUpdate)
		{
			DAExternalMasterRelationalSetting DAXMRelationalSetting = DAFactory.Instance.CreateDAExternalMasterRelationalSetting();

			BEExternalMasterRelationalSettingCondition condition = new BEExternalMasterRelationalSettingCondition();
			condition.Id = id;

			List<BEExternalMasterRelationalSetting> result = DAXMRelationalSetting.Select(condition, forUpdate);
			if (0 < result.Count)
			{
				this.Source = result[0];
				return true;
			}

			return false;
		}

		#region ■内部制約

		protected class ExceptionConstraint要素が存在しない : IBusinessConstraint
		{
			public void Check(BCMethodContext methodContext)
			{
				// Target must be a BEExternalMasterRelationalSetting, or a
				// TormetoArgumentException is thrown. A null or empty Elements list throws a
				// TormetoBCException logged as a warning.
				var target = methodContext.Target as BEExternalMasterRelationalSetting;
				if (target == null)
				{
					throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。BEExternalMasterRelationalSetting を設定してください。");
				}

				if (target.Elements == null || target.Elements.Count == 0)
				{
					throw new TormetoBCException("外部マスター関連設定に要素を指定してください。", EventLogEntryType.Warning);
				}
			}
		}

		#endregion

		#region ■DB側の制約名

		/// <summary>
		/// Holds the names of the database's primary, unique and foreign key constraints on the
		/// setting and element tables.
		/// </summary>
		protected static class DbConstraints
		{
			public const string PK_ExternalMasterRelationalSetting = "PK_ExternalMasterRelationalSetting";
			public const string UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType = "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType";
			public const string FK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId = "FK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId";
		}

		#endregion
	}
}
