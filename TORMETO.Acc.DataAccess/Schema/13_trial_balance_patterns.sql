-- 合計残高試算表の初期パターン（データパターン 1）: 科目属性グループ、科目属性のグループ、試算表パターン「標準」とそのレイアウト、評価勘定の表示。
-- 値は列挙の値: 用紙区分 3 = BSType01 / 29 = PLType01、表示項目種 35 = Kmk / 7 = Calc、グループ区分 7 = KmkAttribute / 4 = Group / 1 = Calculation、
-- 貸借 1 = Dr / 2 = Cr、グループ種別 256 = TotalAssets / 512 = Liabilities / 1024 = NetAssets / 2048 = SalesAccount / 4096 = CostOfSales / 8192 = SalesExpense、
-- 出力順はヘッダーの中で用紙をまたいで一意（同じ出力順の計算行は先の行に合算される）。
-- 計算グループ 11 = AssetsLiabilities（負債・純資産合計）/ 34 = CurrentProfitLoss（当期純損益）（KmkAttributeGroupTool の計算区分と構成グループ）。
INSERT INTO "KmkAttributeGroup" ("GroupType", "Pattern") VALUES (256, 1), (512, 1), (1024, 1), (2048, 1), (4096, 1), (8192, 1), (11, 1), (34, 1);

-- 科目属性のグループは連動番号の範囲から: 11 資産、12 負債、13 純資産、21 売上高、22 売上原価、23 販売費及び一般管理費（199 諸口はどれにも入らない）。
UPDATE "KmkAttribute" SET "GroupType" = CASE "LinkNumber" / 1000000 WHEN 11 THEN 256 WHEN 12 THEN 512 WHEN 13 THEN 1024 WHEN 21 THEN 2048 WHEN 22 THEN 4096 WHEN 23 THEN 8192 END
WHERE "Pattern" = 1 AND "GroupType" IS NULL AND "LinkNumber" / 1000000 IN (11, 12, 13, 21, 22, 23);

INSERT INTO "TrialBalanceHeader" ("Id", "Name", "Pattern", "Version", "UpdateTime") VALUES (1, '標準', 1, 1, now());

-- 出力順 210・220 は経営分析の集計項目 T01 売上高・T02 売上原価（IBCBusinessAnalysisExpression.Find_Total が読む表示項目種 16 = Display の行）。
-- 用紙 2 = BSAndPL なので試算表の用紙には出ない。同じ出力順の計算行がその行に科目属性グループを渡す。
INSERT INTO "TrialBalanceLayout" ("Id", "TrialBalanceHeaderId", "Pattern", "PaperType", "OrderNumber", "ParentId", "DisplayItemType", "GroupCategory", "GroupType",
    "DrCrMode", "ItemCode", "ItemName", "AccountFormOutType", "AccountFormVerticalHeading", "ComponentRatioDivId", "Version", "UpdateTime") VALUES
    (1, 1, 1, 3, 10, 0, 35, 7, 256, 1, '', '資産', 0, '', 2, 1, now()),
    (2, 1, 1, 3, 20, 0, 7, 4, 256, 1, '', '資産合計', 0, '', 2, 1, now()),
    (3, 1, 1, 3, 30, 0, 35, 7, 512, 2, '', '負債', 1, '', 5, 1, now()),
    (4, 1, 1, 3, 40, 0, 35, 7, 1024, 2, '', '純資産', 1, '', 5, 1, now()),
    (5, 1, 1, 3, 50, 0, 7, 1, 11, 2, '', '負債・純資産合計', 1, '', 5, 1, now()),
    (6, 1, 1, 29, 110, 0, 35, 7, 2048, 2, '', '売上高', 0, '', 0, 1, now()),
    (7, 1, 1, 29, 120, 0, 35, 7, 4096, 1, '', '売上原価', 0, '', 0, 1, now()),
    (8, 1, 1, 29, 130, 0, 35, 7, 8192, 1, '', '販売費及び一般管理費', 0, '', 0, 1, now()),
    (9, 1, 1, 29, 140, 0, 7, 1, 34, 2, '', '当期純損益', 0, '', 0, 1, now()),
    (10, 1, 1, 2, 210, 0, 16, 7, 2048, 2, 'T01', '売上高', 0, '', 0, 1, now()),
    (11, 1, 1, 2, 210, 0, 7, 7, 2048, 2, '', '売上高', 0, '', 0, 1, now()),
    (12, 1, 1, 2, 220, 0, 16, 7, 4096, 1, 'T02', '売上原価', 0, '', 0, 1, now()),
    (13, 1, 1, 2, 220, 0, 7, 7, 4096, 1, '', '売上原価', 0, '', 0, 1, now());

-- 評価勘定の表示（通常の帳簿）: 0 = Add（科目行のまま表示）
INSERT INTO "ValuationOut" ("Id", "BookType", "Kasidaore", "Genka", "Genson", "MGenka", "MGenson", "UpdateTime") VALUES (1, 30, 0, 0, 0, 0, 0, now());

-- 採番（最後に払い出した ID）: パターンの複写はレイアウトの ID を採番の続きから払い出す
INSERT INTO "IdGenerator" ("TableName", "CurrentId") VALUES ('TrialBalanceHeader', 1), ('TrialBalanceLayout', 13), ('ValuationOut', 1)
ON CONFLICT ("TableName") DO UPDATE SET "CurrentId" = GREATEST("IdGenerator"."CurrentId", EXCLUDED."CurrentId");
