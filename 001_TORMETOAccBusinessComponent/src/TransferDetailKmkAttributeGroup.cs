/*
 * Supplies the account attribute group master-data step with a one-item list holding the path of
 * KmkAttributeGroup.InitialData.sql, without reading the context; ProgressDetails gives the status
 * text.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 勘定科目属性グループの転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailKmkAttributeGroup : ExecuteScriptsTransferDetailBase
	{
		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public override string ProgressDetails => "マスターデータ(勘定科目属性グループ)を登録中...";

		/// <summary>
		///SQLファイルをもとに、実行するスクリプトファイルのパスを作成します。
		/// </summary>
		/// <param name="methodContext">メソッド間で引き渡しているコンテキスト。</param>
		/// <returns>実行するスクリプトファイルのパスを取得します。</returns>
		protected override List<string> CreateScriptFilePathList(BCTransferMethodContextBase methodContext)
		{
			var scriptName = "KmkAttributeGroup.InitialData.sql";
			// The same single path is returned on every call.
			return new List<string>() { PathCreator.CreateScriptFilePath(scriptName) };
		}
	}
}
