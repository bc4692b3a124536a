-- 合計残高試算表の初期パターン（データパターン 1）: 科目属性グループ、科目属性のグループ、試算表パターン「標準」とそのレイアウト、評価勘定の表示。
-- 値は列挙の値: 用紙区分 3 = BSType01 / 29 = PLType01、表示項目種 35 = Kmk / 7 = Calc、グループ区分 7 = KmkAttribute / 4 = Group / 1 = Calculation、
-- 貸借 1 = Dr / 2 = Cr、グループ種別 130 = TotalAssets / 81 = Liabilities / 95 = NetAssets / 121 = SalesAccount / 29 = CostOfSales / 123 = SalesExpense、
-- 出力順はヘッダーの中で用紙をまたいで一意（同じ出力順の計算行は先の行に合算される）。
-- 計算グループ 11 = AssetsLiabilities（負債・純資産合計）/ 34 = CurrentProfitLoss（当期純損益）（KmkAttributeGroupTool の計算区分と構成グループ）。
INSERT INTO "KmkAttributeGroup" ("GroupType", "Pattern") VALUES (130, 1), (81, 1), (95, 1), (121, 1), (29, 1), (123, 1), (11, 1), (34, 1);

-- 科目属性のグループは連動番号の範囲から: 11 資産、12 負債、13 純資産、21 売上高、22 売上原価、23 販売費及び一般管理費（199 諸口はどれにも入らない）。
UPDATE "KmkAttribute" SET "GroupType" = CASE "LinkNumber" / 1000000 WHEN 11 THEN 130 WHEN 12 THEN 81 WHEN 13 THEN 95 WHEN 21 THEN 121 WHEN 22 THEN 29 WHEN 23 THEN 123 END
WHERE "Pattern" = 1 AND "GroupType" IS NULL AND "LinkNumber" / 1000000 IN (11, 12, 13, 21, 22, 23);

INSERT INTO "TrialBalanceHeader" ("Id", "Name", "Pattern", "Version", "UpdateTime") VALUES (1, '標準', 1, 1, now());

INSERT INTO "TrialBalanceLayout" ("Id", "TrialBalanceHeaderId", "Pattern", "PaperType", "OrderNumber", "ParentId", "DisplayItemType", "GroupCategory", "GroupType",
    "DrCrMode", "ItemCode", "ItemName", "AccountFormOutType", "AccountFormVerticalHeading", "ComponentRatioDivId", "Version", "UpdateTime") VALUES
    (1, 1, 1, 3, 10, 0, 35, 7, 130, 1, '', '資産', 0, '', 2, 1, now()),
    (2, 1, 1, 3, 20, 0, 7, 4, 130, 1, '', '資産合計', 0, '', 2, 1, now()),
    (3, 1, 1, 3, 30, 0, 35, 7, 81, 2, '', '負債', 1, '', 5, 1, now()),
    (4, 1, 1, 3, 40, 0, 35, 7, 95, 2, '', '純資産', 1, '', 5, 1, now()),
    (5, 1, 1, 3, 50, 0, 7, 1, 11, 2, '', '負債・純資産合計', 1, '', 5, 1, now()),
    (6, 1, 1, 29, 110, 0, 35, 7, 121, 2, '', '売上高', 0, '', 0, 1, now()),
    (7, 1, 1, 29, 120, 0, 35, 7, 29, 1, '', '売上原価', 0, '', 0, 1, now()),
    (8, 1, 1, 29, 130, 0, 35, 7, 123, 1, '', '販売費及び一般管理費', 0, '', 0, 1, now()),
    (9, 1, 1, 29, 140, 0, 7, 1, 34, 2, '', '当期純損益', 0, '', 0, 1, now());

-- 評価勘定の表示（通常の帳簿）: 0 = Add（科目行のまま表示）
INSERT INTO "ValuationOut" ("Id", "BookType", "Kasidaore", "Genka", "Genson", "MGenka", "MGenson", "UpdateTime") VALUES (1, 30, 0, 0, 0, 0, 0, now());

-- 採番（最後に払い出した ID）: パターンの複写はレイアウトの ID を採番の続きから払い出す
INSERT INTO "IdGenerator" ("TableName", "CurrentId") VALUES ('TrialBalanceHeader', 1), ('TrialBalanceLayout', 9), ('ValuationOut', 1)
ON CONFLICT ("TableName") DO UPDATE SET "CurrentId" = GREATEST("IdGenerator"."CurrentId", EXCLUDED."CurrentId");
