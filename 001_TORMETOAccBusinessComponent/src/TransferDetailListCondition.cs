/*
 * Drives the transfer of list output pattern conditions together with their entries.
 * InitializeCoreList registers the condition core and then the entry core.
 * ReadTargetDataForDatabase loads conditions through the business component and passes the list
 * through the PreOutputTempFileCore hook. UpdateCore batch-creates the rows in the target area.
 * TransferDetailListConditionCombinationArea overrides only the hook, to drop some condition
 * types.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.BCFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定(一覧表出力パターン)の引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailListCondition : XTransferDetailBase<BEListCondition> {

		#region Property & Field

		public override string ProgressDetails {
			get {
				return "集計設定(一覧表出力パターン)を登録中...";
			}
		}

		public override string TargetTableName {
			get {
				return BEListCondition.Schema.TableName;
			}
		}

		#endregion

		#region Private Methods
		protected override void InitializeCoreList() {
			// The entry core regroups its rows under the conditions loaded by this core, so this
			// core is added first.
			CoreList.Add( new TransferDetailCoreListCondition() );
			CoreList.Add( new TransferDetailCoreListConditionEntry() );

		}
		/// <summary>
		/// 指定されたエリアのデータベースから処理対象のデータを取得する。
		/// </summary>
		/// <returns>処理対象データのリスト<see cref="BEListCondition"/>を含む結果オブジェクト</returns>
		protected override BusinessEntityResult<List<BEListCondition>> ReadTargetDataForDatabase() {
			// The hook edits result.Target in place, so the returned result carries the list as
			// the hook left it.
			BusinessEntityResult<List<BEListCondition>> result = BCFactory.Instance.CreateBCListCondition().Find( null );
			PreOutputTempFileCore( result.Target );
			return result;
		}

		/// <summary>
		/// Empty here; a subclass can change the loaded list before it is returned.
		/// </summary>
		protected virtual void PreOutputTempFileCore( List<BEListCondition> targetEntityList ) {
		}

		/// <summary>
		/// 引き継ぎの最終更新処理を行う。各業務の引継ぎ処理で機能差分がある場合は適切な引継ぎ処理を実装する。
		/// 一覧表出力パターン/バッチ登録(一般開始エリア用)
		/// 出力会社と相手先会社の両方で行う。
		/// </summary>
		/// <param name="targetEntityList">処理対象のエンティティリスト</param>
		/// <param name="methodContext">引継ぎ処理の処理用データ</param>
		/// <returns>更新成功 - 更新処理成功結果クラス　更新失敗 - エラー発生結果クラス</returns>
		protected override BusinessResult UpdateCore( List<BEListCondition> targetEntityList, BCTransferMethodContextBase methodContext ) {
			// Creation runs with the area user info taken from the method context.
			return BCFactory.Instance.CreateBCListConditionInternal().BatchCreate_Internal( targetEntityList, methodContext.AreaUserInfo );
		}
		#endregion
	}

	/// <summary>
	/// 集計設定(一覧表出力パターン)の引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailListConditionCombinationArea : TransferDetailListCondition {

		/// <summary>
		/// RemoveAll works on the same list object held by the read result, so conditions of type
		/// SystemCommon or EmployeeOnly are missing from the data this transfer returns.
		/// </summary>
		protected override void PreOutputTempFileCore( List<BEListCondition> targetEntityList ) {
			// リストをしぼり込み、システム共通、従事者固有を除外する
			targetEntityList.RemoveAll( target => target.Type == ListConditionType.SystemCommon || target.Type == ListConditionType.EmployeeOnly );
		}

	}
}
