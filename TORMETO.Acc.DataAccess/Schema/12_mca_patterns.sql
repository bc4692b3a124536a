-- 新しいデータ領域の経営分析表（Mca）の初期パターンです。10_initial_data.sql の勘定科目属性の連動番号で集計します。
-- 集計項目：T01 売上高（貸方、連動番号 21000010）、T02 費用（借方、22000010 と 23000010）。
-- 計算項目：N01 月数・N02 日数（集計期間から）、C01 収益・C02 費用（集計項目から）、C03 利益（C01 - C02）。
-- 単位は McaBusinessAnalysisDigit（0 比率、1 汎用）、行の種類は McaBusinessAnalysisLayoutType（0 Index、1 Item）。

INSERT INTO "McaBusinessAnalysisTotalItem" ("Id", "Code", "DrCrMode", "PaperType", "GroupCategory", "GroupType", "CalculationType", "LinkNumber", "UpdateTime") VALUES
    (1, 'T01', 2, 0, 9, 0, 0, 21000010, now()),
    (2, 'T02', 1, 0, 9, 0, 0, 22000010, now()),
    (3, 'T02', 1, 0, 9, 0, 0, 23000010, now());

INSERT INTO "McaBusinessAnalysisCalculationItem" ("Id", "Code", "Name", "UpdateTime") VALUES
    (1, 'N01', '集計期間の月数', now()),
    (2, 'N02', '集計期間の日数', now()),
    (3, 'C01', '収益', now()),
    (4, 'C02', '費用', now()),
    (5, 'C03', '利益', now());

INSERT INTO "McaBusinessAnalysisCalculationItemEntry" ("BusinessAnalysisItemId", "LineNumber", "DataType", "MarkType", "ItemId", "KmkId", "CalculationCode", "Numeric") VALUES
    (3, 1, 3, 1, NULL, NULL, 'T01', 0),
    (4, 1, 3, 1, NULL, NULL, 'T02', 0),
    (5, 1, 0, 1, 3, NULL, NULL, 0),
    (5, 2, 0, 0, 4, NULL, NULL, 0);

INSERT INTO "McaBusinessAnalysisInputItem" ("Id", "Code", "Value", "Unit", "Name", "UpdateTime") VALUES
    (1, 'I01', 0, 1, '従業員数', now());

INSERT INTO "McaBusinessAnalysisLayout" ("Id", "Value", "Type", "Name", "Unit", "Expression", "UpdateTime") VALUES
    (1, 0, 0, '収益性', 1, NULL, now()),
    (2, 10, 1, '利益率', 0, 'C03/C01*100', now()),
    (3, 0, 1, '月平均の収益', 1, 'C01/N01', now()),
    (4, 0, 1, '一人当たりの収益', 1, 'C01/I01', now());
