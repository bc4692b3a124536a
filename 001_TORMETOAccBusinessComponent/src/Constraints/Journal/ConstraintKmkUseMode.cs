/*
 * Rejects registration of a journal whose detail lines use a Kmk entry whose UseMode is false.
 * Check scans JournalDataList for the first line whose KmkId is in the context's KmkDictionary
 * with UseMode off. It then sets error 305, naming that entry's Code and Name.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
	/// <summary>
	/// 勘定科目の使用区分を確認するビジネス制約です。
	/// </summary>
	class ConstraintKmkUseMode : IBusinessConstraint {
		const String ErrorCode = "305";
		const String ErrorMessage = "勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、{2}を登録できません。";

		/// <summary>
		/// チェックを実行します。
		/// </summary>
		/// <param name="methodContext">メソッドオブジェクト</param>
		void IBusinessConstraint.Check( BCMethodContext methodContext ) {
			BEJournal beJournal = methodContext.Target as BEJournal;
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

			// 登録対象が仕訳
			if( beJournal == null ) return;

			// 仕訳明細データにて使用区分 == false の勘定科目を使用しているかチェック
			BEKmk beKmk = null;
			// Ids missing from KmkDictionary are skipped rather than reported. The lambda assigns
			// beKmk on each dictionary hit, and Find stops at the first true result, so afterwards
			// beKmk holds the entry for the matching line. Only the first disabled entry is named,
			// even if several lines use disabled entries.
			if( beJournal.JournalDataList.Find( data =>
				{
					if( context.KmkDictionary.ContainsKey( data.KmkId ) == true ) {
						beKmk = context.KmkDictionary[data.KmkId];
						return !beKmk.UseMode;
					}
					return false;
				} ) != null
			) {
                string message = string.Format( ErrorMessage, beKmk.Code, beKmk.Name, "仕訳" );
				methodContext.SetConstraintError( ErrorCode, message );
			}
		}
	}
}
