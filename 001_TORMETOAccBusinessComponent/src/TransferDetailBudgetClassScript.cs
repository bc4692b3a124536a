/*
 * Supplies the budget class master-data step with a one-item list holding the path of
 * BudgetClass.InitialData.sql built by PathCreator; ProgressDetails gives the status text.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 予算区分の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailBudgetClassScript : ExecuteScriptsTransferDetailBase
	{
		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public override string ProgressDetails => "マスターデータ(予算区分)を登録中...";

		/// <summary>
		///SQLファイルをもとに、実行するスクリプトファイルのパスを作成します。
		/// </summary>
		/// <param name="methodContext">メソッド間で引き渡しているコンテキスト。</param>
		/// <returns>実行するスクリプトファイルのパスを取得します。</returns>
		protected override List<string> CreateScriptFilePathList(BCTransferMethodContextBase methodContext)
		{
			var scriptName = "BudgetClass.InitialData.sql";
			// The context is not read, so every call returns the same single path.
			return new List<string>() { PathCreator.CreateScriptFilePath(scriptName) };
		}
	}
}
