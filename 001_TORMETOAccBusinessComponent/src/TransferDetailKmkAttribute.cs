/*
 * Builds the list of SQL scripts for the account attribute master-data step. The initial-data
 * script always comes first, then Mod02 when the application type is TormetoAcc, then Mod01 when
 * the context reports the Other tax-class update setting.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 勘定科目属性の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailKmkAttribute : ExecuteScriptsTransferDetailBase
	{
		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public override string ProgressDetails => "マスターデータ(勘定科目属性)を登録中...";

		/// <summary>
		///SQLファイルをもとに、実行するスクリプトファイルのパスを作成します。
		/// </summary>
		/// <param name="methodContext">メソッド間で引き渡しているコンテキスト。</param>
		/// <returns>実行するスクリプトファイルのパスを取得します。</returns>
		protected override List<string> CreateScriptFilePathList(BCTransferMethodContextBase methodContext)
		{
			var scriptFilePathList = new List<string>();
			scriptFilePathList.Add(PathCreator.CreateScriptFilePath("KmkAttribute.InitialData.sql"));

			// 科目情報更新区分がＰＣＡ会計の場合には税属性の更新を行います。
			if (ApplicationInfo.Type == ApplicationType.TormetoAcc)
			{
				scriptFilePathList.Add(PathCreator.CreateScriptFilePath("KmkAttribute.Mod02.sql"));
			}

			// 科目情報更新区分が他社会計かつ、属性の更新対象が全件または新規のみの場合に行う更新のファイル
			if (methodContext.GetUpdateKmkAttributeTaxClass() == UpdateTaxClass.Other)
			{
				scriptFilePathList.Add(PathCreator.CreateScriptFilePath("KmkAttribute.Mod01.sql"));
			}
			// Both optional scripts can be present together, and they stay in the order they were
			// added.
			return scriptFilePathList;
		}
	}
}
