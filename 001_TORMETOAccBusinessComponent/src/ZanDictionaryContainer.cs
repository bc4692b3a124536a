/*
 * Holds balance results as two dictionaries keyed by an interval's start IntDate: one for
 * occurrence amounts and one for cumulative amounts, each holding a list of BEZanCalc rows per
 * date. The normal constructor replaces null dictionaries with empty ones and, when there is any
 * data, runs JoinKmk over them with the account list. The container can then regroup department
 * rows into department-group rows, report whether a date has non-zero amounts (choosing the
 * dictionary by CalcType), and look up single rows by account id. The failure constructor stores
 * only a BusinessResult and leaves both dictionaries null.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 残高計算結果
    /// </summary>
    internal class ZanDictionaryContainer
    {
        /// <summary>
        /// Decides which dictionary ExistsOccurZan checks, and is passed to TrialBalanceTool by
        /// GetZanClacAccordingToCalcType.
        /// </summary>
        private readonly CalcType m_CalcType;

        /// <summary>
        /// 発生金額
        /// </summary>
        private Dictionary<IntDate, List<BEZanCalc>> m_OccurZanDictionary;
        /// <summary>
        /// Gives a read-only view of the current field. After AdjustKmkBuGroupZanCalcDictionary
        /// swaps the field, this property returns the new dictionary, and the row lists inside stay
        /// mutable.
        /// </summary>
        public IReadOnlyDictionary<IntDate, List<BEZanCalc>> OccurZanDictionary => m_OccurZanDictionary;

        /// <summary>
        /// 累計金額
        /// </summary>
        private Dictionary<IntDate, List<BEZanCalc>> m_TotalZanDictionary;
        public IReadOnlyDictionary<IntDate, List<BEZanCalc>> TotalZanDictionary => m_TotalZanDictionary;

        public BusinessResult BusinessResult { get; private set; }

        /// <summary>
        /// 発生金額が存在するか
        /// </summary>
        public bool HasOccurZanDictionary => ( ( m_OccurZanDictionary != null ) && ( m_OccurZanDictionary.Count > 0 ) );

        /// <summary>
        /// 累計金額が存在するか
        /// </summary>
        public bool HasTotalZanDictionary => ( ( TotalZanDictionary != null ) && ( TotalZanDictionary.Count > 0 ) );

        /// <summary>
        /// コンストラクタ　正常系・推移表
        /// </summary>
        /// <param name="calcType">集計金額</param>
        /// <param name="occurZanDict">科目発生額辞書</param>
        /// <param name="totalZanDict">科目累計額辞書</param>
        /// <param name="intervalList">推移間隔リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        public ZanDictionaryContainer( CalcType calcType, Dictionary<IntDate, List<BEZanCalc>> occurZanDict, Dictionary<IntDate, List<BEZanCalc>> totalZanDict, List<PeriodDate> intervalList, IList<BEKmk> kmkList )
        {
            // A successful container always gets a fresh BusinessResult.
            BusinessResult = new BusinessResult();

            m_CalcType = calcType;

            // 辞書が空の場合は生成する
            if ( occurZanDict == null ) {
                // Replacing null with an empty dictionary lets later lookups skip null checks on
                // results built by this constructor.
                m_OccurZanDictionary = new Dictionary<IntDate, List<BEZanCalc>>();
            }
            else {
                m_OccurZanDictionary = occurZanDict;
            }

            if ( totalZanDict == null ) {
                m_TotalZanDictionary = new Dictionary<IntDate, List<BEZanCalc>>();
            }
            else {
                m_TotalZanDictionary = totalZanDict;
            }

            // 勘定科目情報を結合
            if ( ( m_OccurZanDictionary.Count > 0 ) || ( m_TotalZanDictionary.Count > 0 ) ) {
                // Both lists are required only when there is data; with two empty dictionaries
                // they may be null.
                if ( ( intervalList == null ) || ( kmkList == null ) ) {
                    throw AccExceptionFactory.CreateArgumentNullException( "推移間隔リストまたは勘定科目リスト" );
                }
                // JoinKmk works on the row lists held by the dictionaries, which may be the
                // caller's own lists passed in.
                this.JoinKmk( intervalList, kmkList );
            }
        }

        /// <summary>
        /// コンストラクタ　業務失敗用
        /// </summary>
        /// <param name="businessResult">業務結果</param>
        public ZanDictionaryContainer( BusinessResult businessResult )
        {
            // Both dictionaries stay null here, so the Has properties return false; the other
            // lookups need the normal constructor.
            BusinessResult = businessResult;
        }

        /// <summary>
        /// 行内容を部門グループへ変換
        /// </summary>
        /// <param name="buGroupList">部門グループリスト</param>
        public void AdjustKmkBuGroupZanCalcDictionary( IEnumerable<BEBuGroup> buGroupList )
        {
            // Both dictionaries are rebuilt from department rows into group rows. Any date whose
            // group list ends up empty is dropped.
            m_OccurZanDictionary = this.CreateKmkBuGroupZanCalcDictionary( buGroupList, OccurZanDictionary );
            m_TotalZanDictionary = this.CreateKmkBuGroupZanCalcDictionary( buGroupList, TotalZanDictionary );
        }

        /// <summary>
        /// 科目部門グループ残辞書を作る
        /// </summary>
        /// <param name="buGroupList">部門グループリスト</param>
        /// <param name="kmkBuZanCalcDict">科目部門残辞書</param>
        /// <returns></returns>
        private Dictionary<IntDate, List<BEZanCalc>> CreateKmkBuGroupZanCalcDictionary( IEnumerable<BEBuGroup> buGroupList, IReadOnlyDictionary<IntDate, List<BEZanCalc>> kmkBuZanCalcDict )
        {
            var returnDictionary = new Dictionary<IntDate, List<BEZanCalc>>();

            foreach ( var kmkBuZanCalcPair in kmkBuZanCalcDict ) {
                var kmkBuGroupZanCalcList = this.GetKmkBuGroupZanCalcList( kmkBuZanCalcPair.Value, buGroupList );
                // Skipping empty lists means a date with no rows for any group has no key
                // afterwards, so lookups for it return false or null.
                if ( kmkBuGroupZanCalcList.Count > 0 ) {
                    returnDictionary.Add( kmkBuZanCalcPair.Key, kmkBuGroupZanCalcList );
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// 科目部門グループ残高リストを作る
        /// </summary>
        /// <param name="kmkBuZanCalcCollection">科目部門残高の集合</param>
        /// <param name="buGroupList">部門グループリスト</param>
        /// <returns></returns>
        private List<BEZanCalc> GetKmkBuGroupZanCalcList( IEnumerable<BEZanCalc> kmkBuZanCalcCollection, IEnumerable<BEBuGroup> buGroupList )
        {
            var kmkBuGroupZanCalcList = new List<BEZanCalc>();

            // Rows are grouped by KmkId, and every group is checked against every account. For
            // example, group 10 with members {1, 2} and account 5 rows (Bu 1: Dr 100, Bu 2: Dr 50,
            // Bu 3: Dr 70) gives one row with KmkId 5, BuId 10 and Dr 150. A department that
            // belongs to two groups adds to both.
            var kmkIdClacLookup = kmkBuZanCalcCollection.ToLookup( kmkBuZanCalc => kmkBuZanCalc.KmkId );
            foreach ( var buGroup in buGroupList ) {
                // The HashSet gives quick membership checks, and a repeated id in ExpandIdList
                // still counts its department once.
                var expandIdHashSet = new HashSet<int>( buGroup.ExpandIdList );
                foreach ( var groupByKmkIdcalcList in kmkIdClacLookup ) {
                    var kmkBuGroupZanCalc = this.CreateKmkBuGroupZanCalc( groupByKmkIdcalcList, expandIdHashSet, buGroup.Id );
                    if ( kmkBuGroupZanCalc != null ) {
                        kmkBuGroupZanCalcList.Add( kmkBuGroupZanCalc );
                    }
                }
            }

            return kmkBuGroupZanCalcList;
        }


        /// <summary>
        /// 科目部門グループ残高を作る
        /// </summary>
        /// <param name="zanCalcList">科目部門残高リスト</param>
        /// <param name="expandIdHashSet">展開部門IDリスト</param>
        /// <param name="buGroupId">部門グループId</param>
        /// <returns></returns>
        private BEZanCalc CreateKmkBuGroupZanCalc( IEnumerable<BEZanCalc> zanCalcList, HashSet<int> expandIdHashSet, int buGroupId )
        {
            // The filter is lazy and runs again for Count, First and each Sum.
            var targetKmkBuZanCalcList = zanCalcList.Where( kmkZanCalc => ( expandIdHashSet.Contains( kmkZanCalc.BuId ) ) );
            if ( ( targetKmkBuZanCalcList == null ) || ( targetKmkBuZanCalcList.Count() == 0 ) ) {
                return null;
            }

            // Kmk and KmkId come from the first matching row, and the three money fields are
            // summed. Other BEZanCalc members keep their defaults.
            return ( new BEZanCalc()
            {
                Kmk = targetKmkBuZanCalcList.First().Kmk,
                KmkId = targetKmkBuZanCalcList.First().KmkId,
                BuId = buGroupId,
                DrMoney = targetKmkBuZanCalcList.Sum( zanCalc => zanCalc.DrMoney ),
                CrMoney = targetKmkBuZanCalcList.Sum( zanCalc => zanCalc.CrMoney ),
                ZenZanMoney = targetKmkBuZanCalcList.Sum( zanCalc => zanCalc.ZenZanMoney ),
            } );
        }

        /// <summary>
        /// 残高計算結果へ勘定科目情報を結合する
        /// </summary>
        /// <param name="intervalList">推移間隔リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        public void JoinKmk( List<PeriodDate> intervalList, IList<BEKmk> kmkList )
        {
            // 各推移間隔での、科目Idに対する科目マスタ情報を結合
            intervalList.ForEach(
                interval =>
                {
                    // 発生
                    List<BEZanCalc> occurZanCalcList = null;
                    // Only lists keyed by an interval's DateFrom are passed to Join; entries under
                    // other keys are left as they are.
                    this.OccurZanDictionary.TryGetValue( interval.DateFrom, out occurZanCalcList );
                    if ( occurZanCalcList != null ) {
                        occurZanCalcList.Join( kmkList );
                    }

                    // 累計
                    List<BEZanCalc> totalZanCalcList = null;
                    this.TotalZanDictionary.TryGetValue( interval.DateFrom, out totalZanCalcList );
                    if ( totalZanCalcList != null ) {
                        totalZanCalcList.Join( kmkList );
                    }
                }
            );
        }

        /// <summary>
        /// 累計科目発生額が存在するかどうか
        /// </summary>
        public bool ExistsOccurZan( IntDate keyDate, bool isOnlyPLKmkComfirm, bool requiresComfirmZenZanMoney )
        {
            // The dictionary comes from CalcType. The result is false when it is empty or has no
            // row list for the date, and true when any row passes the optional PL filter and has
            // money.
            var occurZanDirctionary = this.GetComfirmExistsOccurZanDictionary();
            if ( occurZanDirctionary.Count == 0 ) {
                return false;
            }

            List<BEZanCalc> occurZanList;
            if ( !occurZanDirctionary.TryGetValue( keyDate, out occurZanList ) ) {
                return false;
            }

            // zanCalc.Kmk is read only when isOnlyPLKmkComfirm is true.
            return occurZanList.Exists(
                zanCalc => ( !isOnlyPLKmkComfirm || zanCalc.Kmk.IsGroupType( KmkAttributeGroupType.PLGroup ) )
                            ? this.ExistsMoney( zanCalc, requiresComfirmZenZanMoney )
                            : false
            );
        }

        private IReadOnlyDictionary<IntDate, List<BEZanCalc>> GetComfirmExistsOccurZanDictionary()
        {
            // Occur checks occurrence amounts; Balance and TotalOnlyBalanceSheet check cumulative
            // amounts. Any other type throws.
            switch ( m_CalcType ) {
                case CalcType.Occur:
                    return this.OccurZanDictionary;
                case CalcType.Balance:
                case CalcType.TotalOnlyBalanceSheet:
                    return this.TotalZanDictionary;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException( "集計金額" );
            }
        }

        /// <summary>
        /// 残高が存在するかどうか
        /// </summary>
        private bool ExistsMoney( BEZanCalc zanCalc, bool requiresComfirmZenZanMoney )
        {
            // Debit or credit counts on its own; ZenZanMoney counts only when asked for, which the
            // context does just for the first column of cumulative amounts.
            if ( ( zanCalc.DrMoney != decimal.Zero )
                || ( zanCalc.CrMoney != decimal.Zero )
                || ( requiresComfirmZenZanMoney && ( zanCalc.ZenZanMoney != decimal.Zero ) ) ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定された科目Idと対応する残高計算結果を返します
        /// </summary>
        public BEZanCalc GetOccurZanClac( IntDate keyDate, BEKmk kmk )
        {
            List<BEZanCalc> Target;

            if ( !this.OccurZanDictionary.TryGetValue( keyDate, out Target ) ) {
                return null;
            }

            // Returns null when the date is missing or no row has this KmkId, and otherwise the
            // first match.
            return Target.Find( target => ( target.KmkId == kmk.Id ) );
        }

        /// <summary>
        /// 指定された科目Idと対応する残高計算結果を返します
        /// </summary>
        public BEZanCalc GetOccurConnectionKmkZanClac( IntDate keyDate, BEKmk kmk )
        {
            List<BEZanCalc> Target;

            if ( !this.OccurZanDictionary.TryGetValue( keyDate, out Target ) ) {
                return null;
            }

            // Matches on the account's ConnectionKmkId instead of its Id, and searches only
            // occurrence amounts.
            return Target.Find( target => ( target.KmkId == kmk.ConnectionKmkId ) );
        }

        /// <summary>
        /// 指定された科目Idと対応する残高計算結果を返します
        /// </summary>
        public BEZanCalc GetTotalZanClac( IntDate keyDate, BEKmk kmk )
        {
            List<BEZanCalc> Target;

            if ( !this.TotalZanDictionary.TryGetValue( keyDate, out Target ) ) {
                return null;
            }

            return Target.Find( target => ( target.KmkId == kmk.Id ) );
        }

        /// <summary>
        /// 次期繰越金対象計算タイプに応じた対象科目残高をそれぞれ取得してくる
        /// </summary>
        /// <param name="keyDate">キー日</param>
        /// <param name="kmk">科目情報</param>
        /// <returns>科目残高</returns>
        public BEZanCalc GetZanClacAccordingToCalcType( IntDate keyDate, BEKmk kmk )
        {
            // The container's type is refined per account by TrialBalanceTool. Occur reads
            // occurrence rows and Balance reads cumulative rows, while any other returned value
            // raises the invalid-enum exception.
            switch ( TrialBalanceTool.GetCalcType( this.m_CalcType, kmk ) ) {
                case CalcType.Occur:
                    return this.GetOccurZanClac( keyDate, kmk );

                case CalcType.Balance:
                    return this.GetTotalZanClac( keyDate, kmk );

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException( "集計金額" );
            }
        }
    }
}
