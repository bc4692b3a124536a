using static TaxCalcTool.Operator;

namespace TaxCalcTool {
    internal partial class SimpleCalculator_R1 : CalculatorBase {

        #region 418
        //3種・4種計算
        // CASE 501(明細) ワークセル 517
        protected virtual decimal? Calc_Case_516() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[503], Table[506], Table[509], Table[519], Table[522]),
                    SafeAdd(Table[510], Table[511], Table[512], Table[523], Table[524]),
                    isSimpleTransAvailable: true
                    );

        // CASE 502(明細) ワークセル 528
        protected virtual decimal? Calc_Case_527() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[503], Table[506], Table[509]),
                    SafeAdd(Table[510], Table[511], Table[512]),
                    isSimpleTransAvailable: false
                    );

        // CASE 601(主表③欄基礎) ワークセル 618
        protected virtual decimal? Calc_Case_601() => Calc_税込金額_3_103("B1", 業種区分.第２業種);
        // CASE 602(主表③欄基礎) ワークセル 619
        protected virtual decimal? Calc_Case_602() => Get_積上消費税額("B1", 業種区分.第２業種);
        // CASE 603(主表③欄基礎) ワークセル 620
        protected virtual decimal? Calc_Case_603() => PileCalc.GetValue(Table[601], Table[602]);

        // CASE 604(主表⑤欄基礎) ワークセル 621
        protected virtual decimal? Calc_Case_604() => Calc_税込金額_4_105("B3", 業種区分.第２業種);
        // CASE 605(主表⑤欄基礎) ワークセル 622
        protected virtual decimal? Calc_Case_605() => Calc_積上消費税額_4_5("B3", 業種区分.第２業種);
        // CASE 606(主表⑤欄基礎) ワークセル 623
        protected virtual decimal? Calc_Case_606() => PileCalc.GetValue(Table[604], Table[605]);

        // CASE 607(主表⑦欄基礎) ワークセル 624
        protected virtual decimal? Calc_Case_607() => Calc_税込金額_63_1080("B4", 業種区分.第２業種);
        // CASE 608(主表⑦欄基礎) ワークセル 625
        protected virtual decimal? Calc_Case_608() => Calc_積上消費税額_63_80("B4", 業種区分.第２業種);
        // CASE 609(主表⑦欄基礎) ワークセル 626
        protected virtual decimal? Calc_Case_609() => PileCalc.GetValue(Table[607], Table[608]);

        // CASE 617(主表⑰欄基礎) ワークセル 627
        protected virtual decimal? Calc_Case_617() => Calc_税込金額_624_10800("B6", 業種区分.第２業種);
        // CASE 618(主表⑰欄基礎) ワークセル 628
        protected virtual decimal? Calc_Case_618() => Calc_積上消費税額_624_800("B6", 業種区分.第２業種);
        // CASE 619(主表⑰欄基礎) ワークセル 629
        protected virtual decimal? Calc_Case_619() => PileCalc.GetValue(Table[617],Table[618]);

        // CASE 620(主表⑨欄基礎) ワークセル 630
        protected virtual decimal? Calc_Case_620() => Calc_税込金額_78_1100("B5", 業種区分.第２業種);
        // CASE 621(主表⑨欄基礎) ワークセル 631
        protected virtual decimal? Calc_Case_621() => Calc_積上消費税額_78_100("B5", 業種区分.第２業種);
        // CASE 622(主表⑨欄基礎) ワークセル 632
        protected virtual decimal? Calc_Case_622() => PileCalc.GetValue(Table[620], Table[621]);
        #endregion
        #region 419
        // CASE 610(主表④欄基礎) ワークセル 644
        protected virtual decimal? Calc_Case_610() => Calc_税込金額_3_103("C1", 業種区分.第２業種);
        // CASE 611(主表⑥欄基礎) ワークセル 645
        protected virtual decimal? Calc_Case_611() => Calc_税込金額_4_105("C3", 業種区分.第２業種);
        // CASE 612(主表⑧欄基礎) ワークセル 646
        protected virtual decimal? Calc_Case_612() => Calc_税込金額_63_1080("C4", 業種区分.第２業種);
        // CASE 623(主表⑱欄基礎) ワークセル 647
        protected virtual decimal? Calc_Case_623() => Calc_税込金額_624_10800("C6", 業種区分.第２業種);
        // CASE 624(主表⑩欄基礎) ワークセル 648
        protected virtual decimal? Calc_Case_624() => Calc_税込金額_78_1100("C5", 業種区分.第２業種);
        // CASE 613(主表⑭欄基礎) ワークセル 649
        protected virtual decimal? Calc_Case_613() =>
            SafeSub_MinusIsZero(603,610);
        // CASE 614(主表⑯欄基礎) ワークセル 650
        protected virtual decimal? Calc_Case_614() =>
            SafeSub_MinusIsZero(606, 611);
        // CASE 615(主表⑧欄基礎) ワークセル 651
        protected virtual decimal? Calc_Case_615() =>
            SafeSub_MinusIsZero(609, 612);
        // CASE 625(主表⑳欄基礎) ワークセル 652
        protected virtual decimal? Calc_Case_625() =>
            SafeSub_MinusIsZero(619, 623);
        // CASE 626(主表⑩欄基礎) ワークセル 653
        protected virtual decimal? Calc_Case_626() =>
            SafeSub_MinusIsZero(622, 624);
        #endregion
        // CASE 616(主表⑬欄簡易・一括基礎) ワークセル 657
        protected virtual decimal? Calc_Case_616() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[603], Table[606], Table[609], Table[619], Table[622]),
                    SafeAdd(Table[610], Table[611], Table[612], Table[623], Table[624]),
                    isSimpleTransAvailable: true
                    );

        // CASE 627(主表⑬欄簡易基礎) ワークセル 660
        protected virtual decimal? Calc_Case_627() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[603], Table[606], Table[609]),
                    SafeAdd(Table[610], Table[611], Table[612]),
                    isSimpleTransAvailable: true
                    );

        #region 420
        // CASE 701(主表③欄基礎) ワークセル 717
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_701() => Calc_税込金額_100_103("B1", 業種区分.第３業種);
        // CASE 702(主表③欄基礎) ワークセル 718
        protected virtual decimal? Calc_Case_702() => Get_税抜金額("B1", 業種区分.第３業種);
        // CASE 703(主表③欄基礎) ワークセル 719
        protected virtual decimal? Calc_Case_703() => PileCalc.GetValue(Table[701], Table[702]);
        // CASE 704(主表⑤欄基礎) ワークセル 720
        protected virtual decimal? Calc_Case_704() => Calc_税込金額_100_105("B3", 業種区分.第３業種);
        // CASE 705(主表⑤欄基礎) ワークセル 721
        protected virtual decimal? Calc_Case_705() => Get_税抜金額("B3", 業種区分.第３業種);
        // CASE 706(主表⑤欄基礎) ワークセル 722
        protected virtual decimal? Calc_Case_706() => PileCalc.GetValue(Table[704], Table[705]);
        // CASE 707(主表⑦欄基礎) ワークセル 723
        protected virtual decimal? Calc_Case_707() => Calc_税込金額_100_108("B4", 業種区分.第３業種);
        // CASE 708(主表⑦欄基礎) ワークセル 724
        protected virtual decimal? Calc_Case_708() => Get_税抜金額("B4", 業種区分.第３業種);
        // CASE 709(主表⑦欄基礎) ワークセル 725
        protected virtual decimal? Calc_Case_709() => PileCalc.GetValue(Table[707], Table[708]);
        // CASE 717(主表⑰欄基礎) ワークセル 726
        protected virtual decimal? Calc_Case_717() => Calc_税込金額_100_108("B6", 業種区分.第３業種);
        // CASE 718(主表⑰欄基礎) ワークセル 727
        protected virtual decimal? Calc_Case_718() => Get_税抜金額("B6", 業種区分.第３業種);
        // CASE 719(主表⑰欄基礎) ワークセル 728
        protected virtual decimal? Calc_Case_719() => PileCalc.GetValue(Table[717],Table[718]);
        // CASE 720(主表⑨欄基礎) ワークセル 729
        protected virtual decimal? Calc_Case_720() => Calc_税込金額_100_110("B5", 業種区分.第３業種);
        // CASE 721(主表⑨欄基礎) ワークセル 730
        protected virtual decimal? Calc_Case_721() => Get_税抜金額("B5", 業種区分.第３業種);
        // CASE 722(主表⑨欄基礎) ワークセル 731
        protected virtual decimal? Calc_Case_722() => PileCalc.GetValue(Table[720],Table[721]);
        #endregion
        #region 421
        // CASE 710(主表④欄基礎) ワークセル 732
        protected virtual decimal? Calc_Case_710() => Calc_税込金額_100_103("C1", 業種区分.第３業種);
        // CASE 711(主表⑥欄基礎) ワークセル 733
        protected virtual decimal? Calc_Case_711() => Calc_税込金額_100_105("C3", 業種区分.第３業種);
        // CASE 712(主表⑧欄基礎) ワークセル 734
        protected virtual decimal? Calc_Case_712() => Calc_税込金額_100_108("C4", 業種区分.第３業種);
        // CASE 723(主表⑱欄基礎) ワークセル 735
        protected virtual decimal? Calc_Case_723() => Calc_税込金額_100_108("C6", 業種区分.第３業種);
        // CASE 724(主表⑩欄基礎) ワークセル 736
        protected virtual decimal? Calc_Case_724() => Calc_税込金額_100_110("C5", 業種区分.第３業種);
        // CASE 713(主表⑭欄基礎) ワークセル 737
        protected virtual decimal? Calc_Case_713() => SafeSub(
                    Table[703],
                    Table[710]
                    );
        // CASE 714(主表⑯欄基礎) ワークセル 738
        protected virtual decimal? Calc_Case_714() => SafeSub(
                    Table[706],
                    Table[711]
                    );
        // CASE 715(主表⑱欄基礎) ワークセル 739
        protected virtual decimal? Calc_Case_715() => SafeSub(
                    Table[709],
                    Table[712]
                    );
        // CASE 725(主表⑳欄基礎) ワークセル 740
        protected virtual decimal? Calc_Case_725() => SafeSub(
                    Table[719],
                    Table[723]
                    );
        // CASE 726(主表⑩欄基礎) ワークセル 741
        protected virtual decimal? Calc_Case_726() => SafeSub(
                    Table[722],
                    Table[724]
                    );
        #endregion
        // CASE 716(主表⑬欄簡易・一括基礎) ワークセル 745
        protected virtual decimal? Calc_Case_716() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[703], Table[706], Table[709], Table[719], Table[722]),
                    SafeAdd(Table[710], Table[711], Table[712], Table[723], Table[724]),
                    isSimpleTransAvailable:true
                    );

        // CASE 727(主表⑬欄簡易基礎) ワークセル 748
        protected virtual decimal? Calc_Case_727() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[703], Table[706], Table[709]),
                    SafeAdd(Table[710], Table[711], Table[712]),
                    isSimpleTransAvailable:false
                    );

        #region 422
        // CASE 801(主表③欄基礎) ワークセル 765
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_801() => Calc_税込金額_3_103("B1", 業種区分.第３業種);
        // CASE 802(主表③欄基礎) ワークセル 766
        protected virtual decimal? Calc_Case_802() => Get_積上消費税額("B1", 業種区分.第３業種);
        // CASE 803(主表③欄基礎) ワークセル 767
        protected virtual decimal? Calc_Case_803() => PileCalc.GetValue(Table[801], Table[802]);

        // CASE 804(主表⑤欄基礎) ワークセル 768
        protected virtual decimal? Calc_Case_804() => Calc_税込金額_4_105("B3", 業種区分.第３業種);
        // CASE 805(主表⑤欄基礎) ワークセル 769
        protected virtual decimal? Calc_Case_805() => Calc_積上消費税額_4_5("B3", 業種区分.第３業種);
        // CASE 806(主表⑤欄基礎) ワークセル 770
        protected virtual decimal? Calc_Case_806() => PileCalc.GetValue(Table[804], Table[805]);

        // CASE 807(主表⑦欄基礎) ワークセル 771
        protected virtual decimal? Calc_Case_807() => Calc_税込金額_63_1080("B4", 業種区分.第３業種);
        // CASE 808(主表⑦欄基礎) ワークセル 772
        protected virtual decimal? Calc_Case_808() => Calc_積上消費税額_63_80("B4", 業種区分.第３業種);
        // CASE 809(主表⑦欄基礎) ワークセル 773
        protected virtual decimal? Calc_Case_809() => PileCalc.GetValue(Table[807], Table[808]);

        // CASE 817(主表⑰欄基礎) ワークセル 774
        protected virtual decimal? Calc_Case_817() => Calc_税込金額_624_10800("B6", 業種区分.第３業種);
        // CASE 818(主表⑰欄基礎) ワークセル 775
        protected virtual decimal? Calc_Case_818() => Calc_積上消費税額_624_800("B6", 業種区分.第３業種);
        // CASE 819(主表⑰欄基礎) ワークセル 776
        protected virtual decimal? Calc_Case_819() => PileCalc.GetValue(Table[817],Table[818]);

        // CASE 820(主表⑨欄基礎) ワークセル 777
        protected virtual decimal? Calc_Case_820() => Calc_税込金額_78_1100("B5", 業種区分.第３業種);
        // CASE 821(主表⑨欄基礎) ワークセル 778
        protected virtual decimal? Calc_Case_821() => Calc_積上消費税額_78_100("B5", 業種区分.第３業種);
        // CASE 822(主表⑨欄基礎) ワークセル 779
        protected virtual decimal? Calc_Case_822() => PileCalc.GetValue(Table[820],Table[821]);
        #endregion
        #region 423
        // CASE 810(主表④欄基礎) ワークセル 791
        protected virtual decimal? Calc_Case_810() => Calc_税込金額_3_103("C1", 業種区分.第３業種);
        // CASE 811(主表⑥欄基礎) ワークセル 792
        protected virtual decimal? Calc_Case_811() => Calc_税込金額_4_105("C3", 業種区分.第３業種);
        // CASE 812(主表⑧欄基礎) ワークセル 793
        protected virtual decimal? Calc_Case_812() => Calc_税込金額_63_1080("C4", 業種区分.第３業種);
        // CASE 823(主表⑱欄基礎) ワークセル 794
        protected virtual decimal? Calc_Case_823() => Calc_税込金額_624_10800("C6", 業種区分.第３業種);
        // CASE 824(主表⑩欄基礎) ワークセル 795
        protected virtual decimal? Calc_Case_824() => Calc_税込金額_78_1100("C5", 業種区分.第３業種);
        // CASE 813(主表⑭欄基礎) ワークセル 796
        protected virtual decimal? Calc_Case_813() =>
            SafeSub_MinusIsZero(803, 810);
        // CASE 814(主表⑯欄基礎) ワークセル 797
        protected virtual decimal? Calc_Case_814() =>
            SafeSub_MinusIsZero(806, 811);
        // CASE 815(主表⑧欄基礎) ワークセル 798
        protected virtual decimal? Calc_Case_815() =>
            SafeSub_MinusIsZero(809, 812);
        // CASE 825(主表⑳欄基礎) ワークセル 799
        protected virtual decimal? Calc_Case_825() =>
            SafeSub_MinusIsZero(819, 823);
        // CASE 826(主表⑩欄基礎) ワークセル 800
        protected virtual decimal? Calc_Case_826() =>
            SafeSub_MinusIsZero(822, 824);
        #endregion
        // CASE 816(主表⑬欄簡易・一括基礎) ワークセル 804
        protected virtual decimal? Calc_Case_816() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[803], Table[806], Table[809], Table[819], Table[822]),
                    SafeAdd(Table[810], Table[811], Table[812], Table[823], Table[824]),
                    true
                    );

        // CASE 827(主表⑬欄簡易基礎) ワークセル 807
        protected virtual decimal? Calc_Case_827() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[803], Table[806], Table[809]),
                    SafeAdd(Table[810], Table[811], Table[812]),
                    true
                    );

        #region 424
        // CASE 901(主表③欄基礎) ワークセル 824
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_901() => Calc_税込金額_100_103("B1", 業種区分.第４業種);
        // CASE 902(主表③欄基礎) ワークセル 825
        protected virtual decimal? Calc_Case_902() => Get_税抜金額("B1", 業種区分.第４業種);
        // CASE 903(主表③欄基礎) ワークセル 826
        protected virtual decimal? Calc_Case_903() => PileCalc.GetValue(Table[901], Table[902]);
        // CASE 904(主表⑤欄基礎) ワークセル 827
        protected virtual decimal? Calc_Case_904() => Calc_税込金額_100_105("B3", 業種区分.第４業種);
        // CASE 905(主表⑤欄基礎) ワークセル 828
        protected virtual decimal? Calc_Case_905() => Get_税抜金額("B3", 業種区分.第４業種);
        // CASE 906(主表⑤欄基礎) ワークセル 829
        protected virtual decimal? Calc_Case_906() => PileCalc.GetValue(Table[904], Table[905]);
        // CASE 907(主表⑦欄基礎) ワークセル 830
        protected virtual decimal? Calc_Case_907() => Calc_税込金額_100_108("B4", 業種区分.第４業種);
        // CASE 908(主表⑦欄基礎) ワークセル 831
        protected virtual decimal? Calc_Case_908() => Get_税抜金額("B4", 業種区分.第４業種);
        // CASE 909(主表⑦欄基礎) ワークセル 832
        protected virtual decimal? Calc_Case_909() => PileCalc.GetValue(Table[907], Table[908]);
        // CASE 917(主表⑰欄基礎) ワークセル 833
        protected virtual decimal? Calc_Case_917() => Calc_税込金額_100_108("B6", 業種区分.第４業種);
        // CASE 918(主表⑰欄基礎) ワークセル 834
        protected virtual decimal? Calc_Case_918() => Get_税抜金額("B6", 業種区分.第４業種);
        // CASE 919(主表⑰欄基礎) ワークセル 835
        protected virtual decimal? Calc_Case_919() => PileCalc.GetValue(Table[917],Table[918]);
        // CASE 920(主表⑨欄基礎) ワークセル 836
        protected virtual decimal? Calc_Case_920() => Calc_税込金額_100_110("B5", 業種区分.第４業種);
        // CASE 921(主表⑨欄基礎) ワークセル 837
        protected virtual decimal? Calc_Case_921() => Get_税抜金額("B5", 業種区分.第４業種);
        // CASE 922(主表⑨欄基礎) ワークセル 838
        protected virtual decimal? Calc_Case_922() => PileCalc.GetValue(Table[920],Table[921]);
        #endregion
        #region 425
        // CASE 910(主表④欄基礎) ワークセル 850
        protected virtual decimal? Calc_Case_910() => Calc_税込金額_100_103("C1", 業種区分.第４業種);
        // CASE 911(主表⑥欄基礎) ワークセル 851
        protected virtual decimal? Calc_Case_911() => Calc_税込金額_100_105("C3", 業種区分.第４業種);
        // CASE 912(主表⑧欄基礎) ワークセル 852
        protected virtual decimal? Calc_Case_912() => Calc_税込金額_100_108("C4", 業種区分.第４業種);
        // CASE 923(主表⑱欄基礎) ワークセル 853
        protected virtual decimal? Calc_Case_923() => Calc_税込金額_100_108("C6", 業種区分.第４業種);
        // CASE 924(主表⑩欄基礎) ワークセル 854
        protected virtual decimal? Calc_Case_924() => Calc_税込金額_100_110("C5", 業種区分.第４業種);
        // CASE 913(主表⑭欄基礎) ワークセル 855
        protected virtual decimal? Calc_Case_913() => SafeSub(
                    Table[903],
                    Table[910]
                    );
        // CASE 914(主表⑯欄基礎) ワークセル 856
        protected virtual decimal? Calc_Case_914() => SafeSub(
                    Table[906],
                    Table[911]
                    );
        // CASE 915(主表⑱欄基礎) ワークセル 857
        protected virtual decimal? Calc_Case_915() => SafeSub(
                    Table[909],
                    Table[912]
                    );
        // CASE 925(主表⑳欄基礎) ワークセル 858
        protected virtual decimal? Calc_Case_925() => SafeSub(
                    Table[919],
                    Table[923]
                    );
        // CASE 926(主表⑩欄基礎) ワークセル 859
        protected virtual decimal? Calc_Case_926() => SafeSub(
                    Table[922],
                    Table[924]
                    );
        #endregion
        // CASE 916(主表⑬欄簡易・一括基礎) ワークセル 863
        protected virtual decimal? Calc_Case_916() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[903], Table[906], Table[909], Table[919], Table[922]),
                    SafeAdd(Table[910], Table[911], Table[912], Table[923], Table[924]),
                    isSimpleTransAvailable:true
                    );

        // CASE 927(主表⑬欄簡易基礎) ワークセル 866
        protected virtual decimal? Calc_Case_927() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[903], Table[906], Table[909]),
                    SafeAdd(Table[910], Table[911], Table[912]),
                    isSimpleTransAvailable:false
                    );

        #region 426
        // CASE 1001(主表③欄基礎) ワークセル 883
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_1001() => Calc_税込金額_3_103("B1", 業種区分.第４業種);
        // CASE 1002(主表③欄基礎) ワークセル 884
        protected virtual decimal? Calc_Case_1002() => Get_積上消費税額("B1", 業種区分.第４業種);
        // CASE 1003(主表③欄基礎) ワークセル 885
        protected virtual decimal? Calc_Case_1003() => PileCalc.GetValue(Table[1001], Table[1002]);

        // CASE 1004(主表⑤欄基礎) ワークセル 886
        protected virtual decimal? Calc_Case_1004() => Calc_税込金額_4_105("B3", 業種区分.第４業種);
        // CASE 1005(主表⑤欄基礎) ワークセル 887
        protected virtual decimal? Calc_Case_1005() => Calc_積上消費税額_4_5("B3", 業種区分.第４業種);
        // CASE 1006(主表⑤欄基礎) ワークセル 888
        protected virtual decimal? Calc_Case_1006() => PileCalc.GetValue(Table[1004], Table[1005]);

        // CASE 1007(主表⑦欄基礎) ワークセル 889
        protected virtual decimal? Calc_Case_1007() => Calc_税込金額_63_1080("B4", 業種区分.第４業種);
        // CASE 1008(主表⑦欄基礎) ワークセル 890
        protected virtual decimal? Calc_Case_1008() => Calc_積上消費税額_63_80("B4", 業種区分.第４業種);
        // CASE 1009(主表⑦欄基礎) ワークセル 891
        protected virtual decimal? Calc_Case_1009() => PileCalc.GetValue(Table[1007], Table[1008]);

        // CASE 1017(主表⑰欄基礎) ワークセル 892
        protected virtual decimal? Calc_Case_1017() => Calc_税込金額_624_10800("B6", 業種区分.第４業種);
        // CASE 1018(主表⑰欄基礎) ワークセル 893
        protected virtual decimal? Calc_Case_1018() => Calc_積上消費税額_624_800("B6", 業種区分.第４業種);
        // CASE 1019(主表⑰欄基礎) ワークセル 894
        protected virtual decimal? Calc_Case_1019() => PileCalc.GetValue(Table[1017],Table[1018]);

        // CASE 1020(主表⑨欄基礎) ワークセル 895
        protected virtual decimal? Calc_Case_1020() => Calc_税込金額_78_1100("B5", 業種区分.第４業種);
        // CASE 1021(主表⑨欄基礎) ワークセル 896
        protected virtual decimal? Calc_Case_1021() => Calc_積上消費税額_78_100("B5", 業種区分.第４業種);
        // CASE 1022(主表⑨欄基礎) ワークセル 897
        protected virtual decimal? Calc_Case_1022() => PileCalc.GetValue(Table[1020],Table[1021]);
        #endregion
        #region 427
        // CASE 1010(主表④欄基礎) ワークセル 909
        protected virtual decimal? Calc_Case_1010() => Calc_税込金額_3_103("C1", 業種区分.第４業種);
        // CASE 1011(主表⑥欄基礎) ワークセル 910
        protected virtual decimal? Calc_Case_1011() => Calc_税込金額_4_105("C3", 業種区分.第４業種);
        // CASE 1012(主表⑧欄基礎) ワークセル 911
        protected virtual decimal? Calc_Case_1012() => Calc_税込金額_63_1080("C4", 業種区分.第４業種);
        // CASE 1023(主表⑱欄基礎) ワークセル 912
        protected virtual decimal? Calc_Case_1023() => Calc_税込金額_624_10800("C6", 業種区分.第４業種);
        // CASE 1024(主表⑩欄基礎) ワークセル 913
        protected virtual decimal? Calc_Case_1024() => Calc_税込金額_78_1100("C5", 業種区分.第４業種);
        // CASE 1013(主表⑭欄基礎) ワークセル 914
        protected virtual decimal? Calc_Case_1013() =>
            SafeSub_MinusIsZero(1003, 1010);
        // CASE 1014(主表⑯欄基礎) ワークセル 915
        protected virtual decimal? Calc_Case_1014() =>
            SafeSub_MinusIsZero(1006, 1011);
        // CASE 1015(主表⑧欄基礎) ワークセル 916
        protected virtual decimal? Calc_Case_1015() =>
            SafeSub_MinusIsZero(1009, 1012);
        // CASE 1025(主表⑳欄基礎) ワークセル 917
        protected virtual decimal? Calc_Case_1025() =>
            SafeSub_MinusIsZero(1019, 1023);
        // CASE 1026(主表⑩欄基礎) ワークセル 918
        protected virtual decimal? Calc_Case_1026() =>
            SafeSub_MinusIsZero(1022, 1024);
        #endregion
        // CASE 1016(主表⑬欄簡易・一括基礎) ワークセル 921
        protected virtual decimal? Calc_Case_1016() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[1003], Table[1006], Table[1009], Table[1019], Table[1022]),
                    SafeAdd(Table[1010], Table[1011], Table[1012], Table[1023], Table[1024]),
                    true
                    );

        // CASE 1027(主表⑬欄簡易基礎) ワークセル 924
        protected virtual decimal? Calc_Case_1027() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[1003], Table[1006], Table[1009]),
                    SafeAdd(Table[1010], Table[1011], Table[1012]),
                    true
                    );

        #region 428
        // CASE 1101(主表③欄基礎) ワークセル 942
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_1101() => Calc_税込金額_100_103("B1", 業種区分.第５業種);
        // CASE 1102(主表③欄基礎) ワークセル 943
        protected virtual decimal? Calc_Case_1102() => Get_税抜金額("B1", 業種区分.第５業種);
        // CASE 1103(主表③欄基礎) ワークセル 944
        protected virtual decimal? Calc_Case_1103() => PileCalc.GetValue(Table[1101], Table[1102]);
        // CASE 1104(主表⑤欄基礎) ワークセル 945
        protected virtual decimal? Calc_Case_1104() => Calc_税込金額_100_105("B3", 業種区分.第５業種);
        // CASE 1105(主表⑤欄基礎) ワークセル 946
        protected virtual decimal? Calc_Case_1105() => Get_税抜金額("B3", 業種区分.第５業種);
        // CASE 1106(主表⑤欄基礎) ワークセル 947
        protected virtual decimal? Calc_Case_1106() => PileCalc.GetValue(Table[1104], Table[1105]);
        // CASE 1107(主表⑦欄基礎) ワークセル 948
        protected virtual decimal? Calc_Case_1107() => Calc_税込金額_100_108("B4", 業種区分.第５業種);
        // CASE 1108(主表⑦欄基礎) ワークセル 949
        protected virtual decimal? Calc_Case_1108() => Get_税抜金額("B4", 業種区分.第５業種);
        // CASE 1109(主表⑦欄基礎) ワークセル 950
        protected virtual decimal? Calc_Case_1109() => PileCalc.GetValue(Table[1107], Table[1108]);
        // CASE 1117(主表⑰欄基礎) ワークセル 951
        protected virtual decimal? Calc_Case_1117() => Calc_税込金額_100_108("B6", 業種区分.第５業種);
        // CASE 1118(主表⑰欄基礎) ワークセル 952
        protected virtual decimal? Calc_Case_1118() => Get_税抜金額("B6", 業種区分.第５業種);
        // CASE 1119(主表⑰欄基礎) ワークセル 953
        protected virtual decimal? Calc_Case_1119() => PileCalc.GetValue(Table[1117],Table[1118]);
        // CASE 1120(主表⑨欄基礎) ワークセル 954
        protected virtual decimal? Calc_Case_1120() => Calc_税込金額_100_110("B5", 業種区分.第５業種);
        // CASE 1121(主表⑨欄基礎) ワークセル 955
        protected virtual decimal? Calc_Case_1121() => Get_税抜金額("B5", 業種区分.第５業種);
        // CASE 1122(主表⑨欄基礎) ワークセル 956
        protected virtual decimal? Calc_Case_1122() => PileCalc.GetValue(Table[1120],Table[1121]);
        #endregion
        #region 429
        // CASE 1110(主表④欄基礎) ワークセル 968
        protected virtual decimal? Calc_Case_1110() => Calc_税込金額_100_103("C1", 業種区分.第５業種);
        // CASE 1111(主表⑥欄基礎) ワークセル 969
        protected virtual decimal? Calc_Case_1111() => Calc_税込金額_100_105("C3", 業種区分.第５業種);
        // CASE 1112(主表⑧欄基礎) ワークセル 970
        protected virtual decimal? Calc_Case_1112() => Calc_税込金額_100_108("C4", 業種区分.第５業種);
        // CASE 1123(主表⑱欄基礎) ワークセル 971
        protected virtual decimal? Calc_Case_1123() => Calc_税込金額_100_108("C6", 業種区分.第５業種);
        // CASE 1124(主表⑩欄基礎) ワークセル 972
        protected virtual decimal? Calc_Case_1124() => Calc_税込金額_100_110("C5", 業種区分.第５業種);
        // CASE 1113(主表⑭欄基礎) ワークセル 973
        protected virtual decimal? Calc_Case_1113() => SafeSub(
                            Table[1103],
                            Table[1110]
                            );
        // CASE 1114(主表⑯欄基礎) ワークセル 974
        protected virtual decimal? Calc_Case_1114() => SafeSub(
                    Table[1106],
                    Table[1111]
                    );
        // CASE 1115(主表⑱欄基礎) ワークセル 975
        protected virtual decimal? Calc_Case_1115() => SafeSub(
                    Table[1109],
                    Table[1112]
                    );
        // CASE 1125(主表⑳欄基礎) ワークセル 976
        protected virtual decimal? Calc_Case_1125() => SafeSub(
                    Table[1119],
                    Table[1123]
                    );
        // CASE 1126(主表⑩欄基礎) ワークセル 977
        protected virtual decimal? Calc_Case_1126() => SafeSub(
                    Table[1122],
                    Table[1124]
                    );
        #endregion
        // CASE 1116(主表⑬欄簡易・一括基礎) ワークセル 980
        protected virtual decimal? Calc_Case_1116() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[1103], Table[1106], Table[1109], Table[1119], Table[1122]),
                    SafeAdd(Table[1110], Table[1111], Table[1112], Table[1123], Table[1124]),
                    true
                    );

        // CASE 1127(主表⑬欄簡易基礎) ワークセル 983
        protected virtual decimal? Calc_Case_1127() => Calc_変換控除後の課税売上高の合計(
                    SafeAdd(Table[1103], Table[1106], Table[1109]),
                    SafeAdd(Table[1110], Table[1111], Table[1112]),
                    false
                    );

        #region 430
        // CASE 1201(主表③欄基礎) ワークセル 1001
        //消費税額を算定した場合
        protected virtual decimal? Calc_Case_1201() => Calc_税込金額_3_103("B1", 業種区分.第５業種);
        // CASE 1202(主表③欄基礎) ワークセル 1002
        protected virtual decimal? Calc_Case_1202() => Get_積上消費税額("B1", 業種区分.第５業種);
        // CASE 1203(主表③欄基礎) ワークセル 1003
        protected virtual decimal? Calc_Case_1203() => PileCalc.GetValue(Table[1201], Table[1202]);

        // CASE 1204(主表⑤欄基礎) ワークセル 1004
        protected virtual decimal? Calc_Case_1204() => Calc_税込金額_4_105("B3", 業種区分.第５業種);
        // CASE 1205(主表⑤欄基礎) ワークセル 1005
        protected virtual decimal? Calc_Case_1205() => Calc_積上消費税額_4_5("B3", 業種区分.第５業種);
        // CASE 1206(主表⑤欄基礎) ワークセル 1006
        protected virtual decimal? Calc_Case_1206() => PileCalc.GetValue(Table[1204], Table[1205]);

        // CASE 1207(主表⑦欄基礎) ワークセル 1007
        protected virtual decimal? Calc_Case_1207() => Calc_税込金額_63_1080("B4", 業種区分.第５業種);
        // CASE 1208(主表⑦欄基礎) ワークセル 1008
        protected virtual decimal? Calc_Case_1208() => Calc_積上消費税額_63_80("B4", 業種区分.第５業種);
        // CASE 1209(主表⑦欄基礎) ワークセル 1009
        protected virtual decimal? Calc_Case_1209() => PileCalc.GetValue(Table[1207], Table[1208]);
        
        // CASE 1217(主表⑰欄基礎) ワークセル 1010
        protected virtual decimal? Calc_Case_1217() => Calc_税込金額_624_10800("B6", 業種区分.第５業種);
        // CASE 1218(主表⑰欄基礎) ワークセル 1011
        protected virtual decimal? Calc_Case_1218() => Calc_積上消費税額_624_800("B6", 業種区分.第５業種);
        // CASE 1219(主表⑰欄基礎) ワークセル 1012
        protected virtual decimal? Calc_Case_1219() => PileCalc.GetValue(Table[1217],Table[1218]);

        // CASE 1220(主表⑨欄基礎) ワークセル 1013
        protected virtual decimal? Calc_Case_1220() => Calc_税込金額_78_1100("B5", 業種区分.第５業種);
        // CASE 1221(主表⑨欄基礎) ワークセル 1014
        protected virtual decimal? Calc_Case_1221() => Calc_積上消費税額_78_100("B5", 業種区分.第５業種);
        // CASE 1222(主表⑨欄基礎) ワークセル 1015
        protected virtual decimal? Calc_Case_1222() => PileCalc.GetValue(Table[1220],Table[1221]);
        #endregion
    }
}
