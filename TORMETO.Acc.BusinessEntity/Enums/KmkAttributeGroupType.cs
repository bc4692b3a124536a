/*
 * Wraps a long in a small immutable value type that names group codes as static readonly fields
 * and converts both ways with long through implicit operators. Most fields hold plain numbers
 * between 1 and 152, while seven are written as shifts from 1L << 8 to 1L << 14,
 * CarryforwardKmkFacilityPhraseAttribute being 1L << 14 = 16384, each above every plain number.
 * Values travel as longs: bit tests and comparisons run on the long the implicit conversion
 * yields, and any long, named or not, converts back. Equality and hashing use only the wrapped
 * number, so a field and a long with the same number are interchangeable.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>
    /// 科目属性グループの種別です。科目・レイアウトの GroupType (long) と相互に変換できます。
    /// 勘定科目属性が属するグループ（資産・負債・純資産・売上高・売上原価・販売費及び一般管理費・繰越欄の科目）は、ほかのどの値とも重ならない
    /// 1 ビットずつです。決算書の計算は (グループ &amp; 科目のグループ種別) == グループ で照合するので、連番どうしではビットの重なる別のグループの科目も拾います。
    /// 科目属性はそのビットをいくつか持てます（繰越利益剰余金は純資産と繰越欄の科目の 2 ビット）。
    /// </summary>
    [Serializable]
    public struct KmkAttributeGroupType : IEquatable<KmkAttributeGroupType>
    {
        /// <summary>
        /// The whole state. A zero-filled instance, such as default(KmkAttributeGroupType), a new
        /// array element or an unset field, holds 0 and so equals No; being readonly, it changes
        /// only by building a new value.
        /// </summary>
        private readonly long m_Value;

        /// <summary>
        /// Private, so outside code gets values either from the static fields or through the
        /// implicit conversion from long, which passes any long here, including negatives and
        /// numbers no field names.
        /// </summary>
        private KmkAttributeGroupType(long value)
        {
            m_Value = value;
        }

        #region 値

        /// <summary>
        /// No holds 0, and because 0 &amp; x is 0 for every x, a test of the form (group &amp;
        /// value) == group always passes when group is No. The fields are static readonly
        /// instances, not constants, so they cannot be switch case labels and must be compared with
        /// Equals.
        /// </summary>
        public static readonly KmkAttributeGroupType No = new KmkAttributeGroupType(0);
        /// <summary>No の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        public static readonly KmkAttributeGroupType None = No;
        /// <summary>
        /// Plain numbers share bits: AccountBalanceMaintenance is 1, so every odd value, such as 3,
        /// 9, 11 or 13, satisfies (value &amp; 1) == 1.
        /// </summary>
        public static readonly KmkAttributeGroupType AccountBalanceMaintenance = new KmkAttributeGroupType(1);
        public static readonly KmkAttributeGroupType AdamCustomer = new KmkAttributeGroupType(2);
        public static readonly KmkAttributeGroupType AdamSalesCostGeneral = new KmkAttributeGroupType(3);
        public static readonly KmkAttributeGroupType AdamSalesCostWoven = new KmkAttributeGroupType(4);
        public static readonly KmkAttributeGroupType AdamSalesForFiscalYear = new KmkAttributeGroupType(5);
        public static readonly KmkAttributeGroupType AddSub = new KmkAttributeGroupType(6);
        public static readonly KmkAttributeGroupType AdministrativeExpensesMiddleItem = new KmkAttributeGroupType(7);
        public static readonly KmkAttributeGroupType AllowanceTransferToCreditOrRefund = new KmkAttributeGroupType(8);
        /// <summary>
        /// Asset (9, binary 1001) is not a single bit: AssetsLiabilities (11) gives 11 &amp; 9 = 9,
        /// and BSGroup (13) gives 13 &amp; 9 = 9, so a (group &amp; value) == group test for Asset
        /// also passes for those values.
        /// </summary>
        public static readonly KmkAttributeGroupType Asset = new KmkAttributeGroupType(9);
        /// <summary>
        /// Assets (10) and Asset (9) are separate values, and 11 &amp; 10 = 10, so
        /// AssetsLiabilities also passes a test for Assets.
        /// </summary>
        public static readonly KmkAttributeGroupType Assets = new KmkAttributeGroupType(10);
        public static readonly KmkAttributeGroupType AssetsLiabilities = new KmkAttributeGroupType(11);
        /// <summary>貸借対照表の科目</summary>
        public static readonly KmkAttributeGroupType BSGroup = new KmkAttributeGroupType(13);
        /// <summary>
        /// BalanceSheet (14) and BSGroup (13) above are separate values; 14 &amp; 13 = 12, so
        /// neither passes a test for the other.
        /// </summary>
        public static readonly KmkAttributeGroupType BalanceSheet = new KmkAttributeGroupType(14);
        /// <summary>
        /// BranchShopMask is 16, a single bit, yet BsKmkTotal (17), Bu (18), BuDep (19) and
        /// BuGroupType (20) all contain it, so a test for 16 passes for each of them.
        /// </summary>
        public static readonly KmkAttributeGroupType BranchShopMask = new KmkAttributeGroupType(16);
        public static readonly KmkAttributeGroupType BsKmkTotal = new KmkAttributeGroupType(17);
        public static readonly KmkAttributeGroupType Bu = new KmkAttributeGroupType(18);
        public static readonly KmkAttributeGroupType BuDep = new KmkAttributeGroupType(19);
        public static readonly KmkAttributeGroupType BuGroupType = new KmkAttributeGroupType(20);
        /// <summary>損益の繰越科目 (繰越利益剰余金)</summary>
        public static readonly KmkAttributeGroupType CarryforwardKmkFacilityPhraseAttribute = new KmkAttributeGroupType(1L << 14);
        public static readonly KmkAttributeGroupType Cash = new KmkAttributeGroupType(22);
        public static readonly KmkAttributeGroupType CommonTaxPayment = new KmkAttributeGroupType(23);
        public static readonly KmkAttributeGroupType CompareKamoku = new KmkAttributeGroupType(24);
        public static readonly KmkAttributeGroupType ConsumptionTax = new KmkAttributeGroupType(25);
        public static readonly KmkAttributeGroupType CopyproductionCost = new KmkAttributeGroupType(26);
        public static readonly KmkAttributeGroupType Cost = new KmkAttributeGroupType(27);
        public static readonly KmkAttributeGroupType CostLoss = new KmkAttributeGroupType(28);
        /// <summary>
        /// 1L &lt;&lt; 12 is 4096. Every plain number up to 152 ANDed with 4096 gives 0, so no
        /// plainly numbered field passes a (group &amp; value) == group test for CostOfSales, and
        /// 売上原価 (144) is a different value.
        /// </summary>
        public static readonly KmkAttributeGroupType CostOfSales = new KmkAttributeGroupType(1L << 12);
        public static readonly KmkAttributeGroupType CostProductionNo90 = new KmkAttributeGroupType(30);
        public static readonly KmkAttributeGroupType CrCr = new KmkAttributeGroupType(31);
        public static readonly KmkAttributeGroupType CreditAllowance = new KmkAttributeGroupType(32);
        public static readonly KmkAttributeGroupType CsvUserDef1 = new KmkAttributeGroupType(33);
        public static readonly KmkAttributeGroupType CurrentProfitLoss = new KmkAttributeGroupType(34);
        public static readonly KmkAttributeGroupType DL = new KmkAttributeGroupType(35);
        public static readonly KmkAttributeGroupType DSDST = new KmkAttributeGroupType(36);
        public static readonly KmkAttributeGroupType Debit = new KmkAttributeGroupType(37);
        public static readonly KmkAttributeGroupType DepositAccount = new KmkAttributeGroupType(38);
        public static readonly KmkAttributeGroupType EarnedSurplusCarriedForward = new KmkAttributeGroupType(40);
        public static readonly KmkAttributeGroupType Equity = new KmkAttributeGroupType(41);
        public static readonly KmkAttributeGroupType Evaluation = new KmkAttributeGroupType(42);
        public static readonly KmkAttributeGroupType EvaluationDifferenceTypeAmount = new KmkAttributeGroupType(43);
        public static readonly KmkAttributeGroupType EvaluationFsKmk = new KmkAttributeGroupType(44);
        public static readonly KmkAttributeGroupType ExpenseAccount = new KmkAttributeGroupType(45);
        public static readonly KmkAttributeGroupType ExpenseTransfer01 = new KmkAttributeGroupType(46);
        public static readonly KmkAttributeGroupType ExpenseTransfer02 = new KmkAttributeGroupType(47);
        public static readonly KmkAttributeGroupType FcManage = new KmkAttributeGroupType(48);
        public static readonly KmkAttributeGroupType FeedbackFsKmk1 = new KmkAttributeGroupType(49);
        public static readonly KmkAttributeGroupType FeedbackFsKmk2 = new KmkAttributeGroupType(50);
        public static readonly KmkAttributeGroupType FeedbackFsKmk3 = new KmkAttributeGroupType(51);
        public static readonly KmkAttributeGroupType FeedbackFsKmk4 = new KmkAttributeGroupType(52);
        public static readonly KmkAttributeGroupType FixedLiabilities = new KmkAttributeGroupType(53);
        public static readonly KmkAttributeGroupType GO_TaKansanSagakutou = new KmkAttributeGroupType(54);
        public static readonly KmkAttributeGroupType GenYokin = new KmkAttributeGroupType(55);
        public static readonly KmkAttributeGroupType General = new KmkAttributeGroupType(56);
        public static readonly KmkAttributeGroupType GeneralExpensesMask = new KmkAttributeGroupType(57);
        public static readonly KmkAttributeGroupType Genka = new KmkAttributeGroupType(58);
        public static readonly KmkAttributeGroupType GenkinTeiki = new KmkAttributeGroupType(59);
        public static readonly KmkAttributeGroupType Genson = new KmkAttributeGroupType(60);
        public static readonly KmkAttributeGroupType GoodsCost = new KmkAttributeGroupType(61);
        public static readonly KmkAttributeGroupType HandlingItems = new KmkAttributeGroupType(62);
        public static readonly KmkAttributeGroupType ImpossibilityEditTaxClass = new KmkAttributeGroupType(63);
        public static readonly KmkAttributeGroupType ImpossibilityEditTaxClass2 = new KmkAttributeGroupType(64);
        public static readonly KmkAttributeGroupType IncomeAccount = new KmkAttributeGroupType(65);
        public static readonly KmkAttributeGroupType IncomeLast = new KmkAttributeGroupType(66);
        public static readonly KmkAttributeGroupType IncomeMiddleItem = new KmkAttributeGroupType(67);
        public static readonly KmkAttributeGroupType Ippan = new KmkAttributeGroupType(68);
        public static readonly KmkAttributeGroupType IsBreakEvenPointKmk = new KmkAttributeGroupType(69);
        public static readonly KmkAttributeGroupType IsCashedKmk = new KmkAttributeGroupType(70);
        public static readonly KmkAttributeGroupType IsCashedKmkMain = new KmkAttributeGroupType(71);
        public static readonly KmkAttributeGroupType IsCashedKmkSub = new KmkAttributeGroupType(72);
        public static readonly KmkAttributeGroupType IsPLKmk = new KmkAttributeGroupType(73);
        public static readonly KmkAttributeGroupType IsSubKmk = new KmkAttributeGroupType(74);
        public static readonly KmkAttributeGroupType Kanjyo = new KmkAttributeGroupType(75);
        public static readonly KmkAttributeGroupType KasidaoreKotei = new KmkAttributeGroupType(76);
        public static readonly KmkAttributeGroupType KasidaoreRyudou = new KmkAttributeGroupType(77);
        public static readonly KmkAttributeGroupType KasidaoreToushi = new KmkAttributeGroupType(78);
        public static readonly KmkAttributeGroupType KmkGroupAggregateAndBsPL = new KmkAttributeGroupType(79);
        /// <summary>
        /// 1L &lt;&lt; 9 is 512; Liability on the next line is 82, an unrelated value that shares
        /// no bit with 512.
        /// </summary>
        public static readonly KmkAttributeGroupType Liabilities = new KmkAttributeGroupType(1L << 9);
        public static readonly KmkAttributeGroupType Liability = new KmkAttributeGroupType(82);
        public static readonly KmkAttributeGroupType LimitedPartnership = new KmkAttributeGroupType(83);
        public static readonly KmkAttributeGroupType LimitedPartnershipInvestor = new KmkAttributeGroupType(84);
        public static readonly KmkAttributeGroupType LinkKanjoKamoku6 = new KmkAttributeGroupType(85);
        public static readonly KmkAttributeGroupType LongTermDebt = new KmkAttributeGroupType(86);
        public static readonly KmkAttributeGroupType Lpc = new KmkAttributeGroupType(87);
        public static readonly KmkAttributeGroupType MGenka = new KmkAttributeGroupType(88);
        public static readonly KmkAttributeGroupType MGenson = new KmkAttributeGroupType(89);
        public static readonly KmkAttributeGroupType MaintenanceKmkAP = new KmkAttributeGroupType(90);
        public static readonly KmkAttributeGroupType MaintenanceKmkAR = new KmkAttributeGroupType(91);
        public static readonly KmkAttributeGroupType MaintenanceKmkFA = new KmkAttributeGroupType(92);
        public static readonly KmkAttributeGroupType MaterialCostOfSavings = new KmkAttributeGroupType(93);
        public static readonly KmkAttributeGroupType Naiyou = new KmkAttributeGroupType(94);
        /// <summary>
        /// 1L &lt;&lt; 10 is 1024. A value that carries this bit and the 16384 bit of
        /// CarryforwardKmkFacilityPhraseAttribute is 1024 + 16384 = 17408, and since 17408 &amp;
        /// 1024 = 1024 and 17408 &amp; 16384 = 16384, it passes a test for either group, although
        /// no field is named 17408.
        /// </summary>
        public static readonly KmkAttributeGroupType NetAssets = new KmkAttributeGroupType(1L << 10);
        public static readonly KmkAttributeGroupType NonOperatingExpanse = new KmkAttributeGroupType(96);
        /// <summary>
        /// NonOperatingExpense (97) and NonOperatingExpanse (96) on the line above are two distinct
        /// values.
        /// </summary>
        public static readonly KmkAttributeGroupType NonOperatingExpense = new KmkAttributeGroupType(97);
        public static readonly KmkAttributeGroupType NonOperatingIncome = new KmkAttributeGroupType(98);
        public static readonly KmkAttributeGroupType OperatingIncomeMask = new KmkAttributeGroupType(99);
        public static readonly KmkAttributeGroupType OutputsCapital = new KmkAttributeGroupType(100);
        /// <summary>損益計算書の科目</summary>
        public static readonly KmkAttributeGroupType PLGroup = new KmkAttributeGroupType(102);
        /// <summary>
        /// PLGroup above is 102 (binary 1100110) and this field is 103, so 103 &amp; 102 = 102, and
        /// a test for PLGroup passes for 103 as well.
        /// </summary>
        public static readonly KmkAttributeGroupType PLKmkIndependence_AllGroup = new KmkAttributeGroupType(103);
        public static readonly KmkAttributeGroupType PLorBSTosoku = new KmkAttributeGroupType(105);
        public static readonly KmkAttributeGroupType PeriodPurchase = new KmkAttributeGroupType(106);
        public static readonly KmkAttributeGroupType Pl = new KmkAttributeGroupType(107);
        public static readonly KmkAttributeGroupType ProductionCost = new KmkAttributeGroupType(108);
        public static readonly KmkAttributeGroupType ProductionCosts = new KmkAttributeGroupType(109);
        public static readonly KmkAttributeGroupType Profit = new KmkAttributeGroupType(110);
        public static readonly KmkAttributeGroupType ProfitAndLoss = new KmkAttributeGroupType(111);
        public static readonly KmkAttributeGroupType PropertyGuaranteeFlag = new KmkAttributeGroupType(112);
        public static readonly KmkAttributeGroupType PurchaseCompanyTack = new KmkAttributeGroupType(113);
        public static readonly KmkAttributeGroupType Rd = new KmkAttributeGroupType(114);
        public static readonly KmkAttributeGroupType ReserveShortTermBorrowing = new KmkAttributeGroupType(115);
        public static readonly KmkAttributeGroupType RevenueMask = new KmkAttributeGroupType(116);
        public static readonly KmkAttributeGroupType SECapitalOwn = new KmkAttributeGroupType(117);
        public static readonly KmkAttributeGroupType SEEvaluation = new KmkAttributeGroupType(118);
        public static readonly KmkAttributeGroupType SELib = new KmkAttributeGroupType(119);
        public static readonly KmkAttributeGroupType SEWarrant = new KmkAttributeGroupType(120);
        /// <summary>
        /// 1L &lt;&lt; 11 is 2048, a bit no other field holds, so ANDing it with any other named
        /// field gives 0.
        /// </summary>
        public static readonly KmkAttributeGroupType SalesAccount = new KmkAttributeGroupType(1L << 11);
        public static readonly KmkAttributeGroupType SalesCompanyTack = new KmkAttributeGroupType(122);
        /// <summary>
        /// 1L &lt;&lt; 13 is 8192; it sits between 122 and 124 in the listing, but 123 itself is
        /// held by no field.
        /// </summary>
        public static readonly KmkAttributeGroupType SalesExpense = new KmkAttributeGroupType(1L << 13);
        public static readonly KmkAttributeGroupType SalesMiddleItem = new KmkAttributeGroupType(124);
        public static readonly KmkAttributeGroupType ShortTermFinancialStuffOrTradingSecurities = new KmkAttributeGroupType(125);
        public static readonly KmkAttributeGroupType SoleOwnershipEquity = new KmkAttributeGroupType(126);
        public static readonly KmkAttributeGroupType SubKmk_Ukinin_Kinyu = new KmkAttributeGroupType(127);
        public static readonly KmkAttributeGroupType SundryAccountMask = new KmkAttributeGroupType(128);
        public static readonly KmkAttributeGroupType TinSonEki = new KmkAttributeGroupType(129);
        /// <summary>
        /// 1L &lt;&lt; 8 is 256, the lowest shifted value and the first power of two above the
        /// largest plain number, 152, so it shares no bit with any plain number.
        /// </summary>
        public static readonly KmkAttributeGroupType TotalAssets = new KmkAttributeGroupType(1L << 8);
        public static readonly KmkAttributeGroupType TotalofE = new KmkAttributeGroupType(131);
        public static readonly KmkAttributeGroupType TotalofJ = new KmkAttributeGroupType(132);
        public static readonly KmkAttributeGroupType TransferEntry = new KmkAttributeGroupType(133);
        public static readonly KmkAttributeGroupType TreatProfitAndLoss = new KmkAttributeGroupType(134);
        public static readonly KmkAttributeGroupType UnknownIncome = new KmkAttributeGroupType(135);
        public static readonly KmkAttributeGroupType UseMode = new KmkAttributeGroupType(136);
        public static readonly KmkAttributeGroupType UsedMaterialLoss = new KmkAttributeGroupType(137);
        public static readonly KmkAttributeGroupType Warrant = new KmkAttributeGroupType(138);
        public static readonly KmkAttributeGroupType WarrantFsKmk = new KmkAttributeGroupType(139);

        /// <summary>
        /// The Japanese-named fields continue the plain count from 140 to 152 after WarrantFsKmk
        /// (139), so 152 is the largest plain number.
        /// </summary>
        public static readonly KmkAttributeGroupType 中間合計 = new KmkAttributeGroupType(140);
        public static readonly KmkAttributeGroupType 仕入高 = new KmkAttributeGroupType(141);
        public static readonly KmkAttributeGroupType 仮払消費税等 = new KmkAttributeGroupType(142);
        public static readonly KmkAttributeGroupType 取扱開始区分 = new KmkAttributeGroupType(143);
        public static readonly KmkAttributeGroupType 売上原価 = new KmkAttributeGroupType(144);
        public static readonly KmkAttributeGroupType 売掛金 = new KmkAttributeGroupType(145);
        public static readonly KmkAttributeGroupType 当期仕入高 = new KmkAttributeGroupType(146);
        public static readonly KmkAttributeGroupType 当期仕掛品経費 = new KmkAttributeGroupType(147);
        public static readonly KmkAttributeGroupType 当期製品経費 = new KmkAttributeGroupType(148);
        public static readonly KmkAttributeGroupType 損益 = new KmkAttributeGroupType(149);
        public static readonly KmkAttributeGroupType 損益科目 = new KmkAttributeGroupType(150);
        public static readonly KmkAttributeGroupType 期首商品棚卸高 = new KmkAttributeGroupType(151);
        public static readonly KmkAttributeGroupType 買掛金 = new KmkAttributeGroupType(152);

        #endregion

        #region 変換

        /// <summary>
        /// Lets a value stand wherever a long is expected, including the operands of &amp; and |.
        /// Because the struct defines no operators of its own, NetAssets &amp; 17408 is long
        /// arithmetic and gives the long 1024.
        /// </summary>
        public static implicit operator long(KmkAttributeGroupType value) { return value.m_Value; }

        /// <summary>
        /// Accepts any long without checking it against the named fields, so assigning 12 or 17408
        /// gives a valid value with no name. Together with the conversion above, a value
        /// round-trips through long unchanged.
        /// </summary>
        public static implicit operator KmkAttributeGroupType(long value) { return new KmkAttributeGroupType(value); }

        /// <summary>
        /// Compares only the wrapped longs, so a value converted from 1024 equals NetAssets, and
        /// None equals No.
        /// </summary>
        public bool Equals(KmkAttributeGroupType other) { return m_Value == other.m_Value; }

        /// <summary>
        /// Returns true only for a boxed KmkAttributeGroupType with the same number; null, or a
        /// boxed long such as (object)1024L, gives false even though NetAssets converts to 1024.
        /// </summary>
        public override bool Equals(object obj) { return obj is KmkAttributeGroupType && Equals((KmkAttributeGroupType)obj); }

        /// <summary>
        /// Uses the long's own hash, so values that Equals treats as equal hash alike and work as
        /// Dictionary or HashSet keys.
        /// </summary>
        public override int GetHashCode() { return m_Value.GetHashCode(); }

        /// <summary>
        /// Prints the number, not a field name: NetAssets gives "1024", and No and None both give
        /// "0".
        /// </summary>
        public override string ToString() { return m_Value.ToString(); }

        #endregion
    }
}
