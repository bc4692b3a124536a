/*
 * Supplies the transaction-sync master-data step with a one-item list holding the path of
 * Common_Unit_SyncLock.InitialData.sql, without reading the context; ProgressDetails gives the
 * status text.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// トランザクション同期の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailSyncLock: ExecuteScriptsTransferDetailBase
	{
		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public override string ProgressDetails => "マスターデータ(トランザクション同期)を登録中...";

		/// <summary>
		///SQLファイルをもとに、実行するスクリプトファイルのパスを作成します。
		/// </summary>
		/// <param name="methodContext">メソッド間で引き渡しているコンテキスト。</param>
		/// <returns>実行するスクリプトファイルのパスを取得します。</returns>
		protected override List<string> CreateScriptFilePathList(BCTransferMethodContextBase methodContext)
		{
			var scriptName = "Common_Unit_SyncLock.InitialData.sql";
			// Every call returns a new list with the same single path.
			return new List<string>() { PathCreator.CreateScriptFilePath(scriptName) };
		}
	}
}
