/*
 * Renumbers the debit/credit match numbers of journal data rows. FindJournalData fetches candidate
 * rows. CreateUpdateTarget rewrites their DrCrMatchNumber in place and returns the rows of each
 * header that had at least one unnumbered row.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	/// <summary>
	/// 仕訳データの借方貸方対応番号を修正するメソッドのコンテキスト
	/// </summary>
	internal class BCJournalMethodContextUpdateDrCrMatchNumber : BCJournalMethodContextBase
	{
		public BCJournalMethodContextUpdateDrCrMatchNumber()
		{
		}

		public BCJournalMethodContextUpdateDrCrMatchNumber( AccBusinessResult result )
			: base( result )
		{
		}

		public BCJournalMethodContextUpdateDrCrMatchNumber( AccBusinessResult result, JournalMasterContainer masterContainer )
			: base( result, masterContainer )
		{
		}

		//制約チェック
		public AccBusinessResult SatisfiesConstraints()
		{
			return this.CheckConstraint< AccBusinessResult >( new ConstraintBeginAllLocks() );
		}

		//更新対象の仕訳データの検索
		public List<BEJournalData> FindJournalData()
		{
			var daJournal = DAFactory.Instance.CreateDAJournal();
			return daJournal.SelectDataForUpdateDrCrMatchNumber();
		}

		//更新対象の作成
		public List<BEJournalData> CreateUpdateTarget( IEnumerable< BEJournalData > sourceJournalData )
		{
			var updateTarget = new List<BEJournalData>();
			// Rows are grouped by header and then by line number, each lookup keeping the order in
			// which keys first appear. Numbering restarts at 1 for every header.
			foreach ( var journalHeaderGrouping in sourceJournalData.ToLookup( target => target.JournalHeaderId ) )
			{
				decimal drMoney = 0;
				decimal crMoney = 0;
				int matchNumber = 1;
				bool isNotNumbered = false;

				foreach ( var lineNumberGrouping in journalHeaderGrouping.ToLookup( target => target.LineNumber ) )
				{
					foreach ( var journalData in lineNumberGrouping )
					{
						//未採番データが存在するか
						if ( journalData.DrCrMatchNumber == 0 )
						{
							isNotNumbered = true;
						}

						//対応番号更新
						journalData.DrCrMatchNumber = matchNumber;

						//合計値を算出する
						switch ( journalData.DrCrMode )
						{
							case DrCrMode.Dr:
								drMoney += journalData.Money + journalData.TaxMoney;
								break;
							case DrCrMode.Cr:
								crMoney += journalData.Money + journalData.TaxMoney;
								break;
							default:
								//貸借以外はありえない
								break;
						}

						//借方と貸方が同額になったら、対応番号を進める
						if ( drMoney == crMoney )
						{
							matchNumber += 1;
							drMoney = 0;
							crMoney = 0;
						}
					}
				}

				// Headers whose rows were all numbered already are left out, although their
				// numbers were still rewritten in memory.
				if ( isNotNumbered==true )
				{
					//更新対象に追加する
					updateTarget.AddRange( journalHeaderGrouping );
				}
			}

			return updateTarget;
		}
	}
}
