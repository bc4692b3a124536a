-- 新しいデータ領域の初期の帳票パターンです（決算書・キャッシュ・フロー・資金繰実績の標準パターン、データパターン 1）。
-- 10_initial_data.sql のあとに、データ領域のスキーマを search_path の先頭にして実行します。
-- 決算書の行は勘定科目行（表示区分 集計（合計行） = 116、グループ区分 科目 = 6）で、科目属性番号（GroupType）の勘定科目の残高の合計を表示します。
-- 帳票区分 決算書 = 12、金額表示 金額1 = 3、位置（Layer）は科目 = 7。貸借区分 1 借方 / 2 貸方。

-- 帳票タイトルセット（決算書のヘッダーは 1、キャッシュ・フロー計算書のヘッダーは 2 を使う。期末更新はヘッダーのタイトルセットを新しい領域のものに付け替える）。
-- 帳簿区分 BookType: 決算書 = 0（BalanceSheet）、キャッシュ・フロー = 2（CashFlow）。
INSERT INTO "TitleSet" ("Id", "BookType", "Name", "BSTitle", "PLTitle", "CRTitle", "SGTitle", "SETitle", "NTTitle", "CFTitle", "CoverTitle", "UpdateTime") VALUES
    (1, 0, '標準', '貸借対照表', '損益計算書', '製造原価報告書', '販売費及び一般管理費内訳書', '株主資本等変動計算書', '個別注記表', NULL, '決算報告書', now()),
    (2, 2, '標準', NULL, NULL, NULL, NULL, NULL, NULL, 'キャッシュ・フロー計算書', NULL, now());

INSERT INTO "FinancialStatementsHeader" ("Id", "Name", "Pattern", "TitleSetId", "Version", "UpdateTime") VALUES (1, '標準', 1, 1, 1, now());

-- 用紙区分 BS = 3（貸借対照表）、PL = 29（損益計算書）。
-- 貸借対照表の当期純損益（出力順 7）は集計の行（グループ区分 計算 = 1、グループ種別 当期純損益 = 34）で、同じ出力順の計算式の行（表示区分 80）が
-- その行に当期純損益の構成グループ（売上高・売上原価・販売費及び一般管理費）を渡す。行の金額はそのグループの科目の残高の合計（貸方）。
INSERT INTO "FinancialStatementsLayout" ("Id", "FinancialStatementsHeaderId", "ReportType", "PaperType", "DisplayItemType", "ItemName", "ItemName2",
    "GroupCategory", "GroupCategory2", "GroupType", "GroupType2", "ReflectId", "GridNode", "DrCrMode", "DisplayMode", "Indent", "MoneyDisplayMode",
    "OrderNumber", "Layer", "CustomCalc", "Pattern", "Version", "UpdateTime") VALUES
    (1, 1, 12, 3, 116, '現金及び預金', '', 6, 6, 11110010, 0, 0, 0, 1, 0, 0, 3, 1, 700, 0, 1, 1, now()),
    (2, 1, 12, 3, 116, '売上債権', '', 6, 6, 11120100, 0, 0, 0, 1, 0, 0, 3, 2, 700, 0, 1, 1, now()),
    (3, 1, 12, 3, 116, '仮払消費税', '', 6, 6, 11150100, 0, 0, 0, 1, 0, 0, 3, 3, 700, 0, 1, 1, now()),
    (4, 1, 12, 3, 116, '仕入債務', '', 6, 6, 12110100, 0, 0, 0, 2, 0, 0, 3, 4, 700, 0, 1, 1, now()),
    (5, 1, 12, 3, 116, '仮受消費税', '', 6, 6, 12120420, 0, 0, 0, 2, 0, 0, 3, 5, 700, 0, 1, 1, now()),
    (6, 1, 12, 3, 116, '資本金', '', 6, 6, 13100010, 0, 0, 0, 2, 0, 0, 3, 6, 700, 0, 1, 1, now()),
    (7, 1, 12, 29, 116, '売上高', '', 6, 6, 21000010, 0, 0, 0, 2, 0, 0, 3, 1, 700, 0, 1, 1, now()),
    (8, 1, 12, 29, 116, '仕入高', '', 6, 6, 22000010, 0, 0, 0, 1, 0, 0, 3, 2, 700, 0, 1, 1, now()),
    (9, 1, 12, 29, 116, '販売費及び一般管理費', '', 6, 6, 23000010, 0, 0, 0, 1, 0, 0, 3, 3, 700, 0, 1, 1, now()),
    (10, 1, 12, 3, 116, '当期純損益', '', 1, 6, 34, 0, 0, 0, 2, 0, 0, 3, 7, 700, 0, 1, 1, now()),
    (11, 1, 12, 3, 80, '当期純損益', '', 1, 6, 34, 0, 0, 0, 2, 0, 0, 3, 7, 700, 0, 1, 1, now()),
    (12, 1, 12, 3, 116, '繰越利益剰余金', '', 6, 6, 13300010, 0, 0, 0, 2, 0, 0, 3, 8, 700, 0, 1, 1, now());

-- 前期比較の決算書（帳票区分 前期比較 PeriodPrevious = Normal = 30。前期と当期の 2 列なので金額表示は 金額1・金額2 = 4）は決算書と同じ行（Id は決算書の行の Id + 12）。
INSERT INTO "FinancialStatementsLayout" ("Id", "FinancialStatementsHeaderId", "ReportType", "PaperType", "DisplayItemType", "ItemName", "ItemName2",
    "GroupCategory", "GroupCategory2", "GroupType", "GroupType2", "ReflectId", "GridNode", "DrCrMode", "DisplayMode", "Indent", "MoneyDisplayMode",
    "OrderNumber", "Layer", "CustomCalc", "Pattern", "Version", "UpdateTime")
    SELECT "Id" + 12, "FinancialStatementsHeaderId", 30, "PaperType", "DisplayItemType", "ItemName", "ItemName2", "GroupCategory", "GroupCategory2", "GroupType", "GroupType2",
        "ReflectId", "GridNode", "DrCrMode", "DisplayMode", "Indent", 4, "OrderNumber", "Layer", "CustomCalc", "Pattern", "Version", now()
    FROM "FinancialStatementsLayout" WHERE "ReportType" = 12;

-- キャッシュ・フロー計算書（ヘッダー 1 を常に使う）
INSERT INTO "CashFlowHeader" ("Id", "Name", "Pattern", "TitleSetId", "Version", "UpdateTime") VALUES (1, '標準', 1, 2, 1, now());

-- 資金繰実績表（ヘッダー 1 を常に使う）
INSERT INTO "FinancingHeader" ("Id", "Name", "UpdateTime") VALUES (1, '標準', now());
-- 資金繰実績表のレイアウト（項目展開 = 5、合計 = 7）
INSERT INTO "FinancingLayout" ("Id", "FinancingHeaderId", "DisplayItemType", "UpdateTime") VALUES (1, 1, 5, now()), (2, 1, 7, now());

-- キャッシュ・フロー計算書のレイアウト（表示区分 資金 = 1、項目展開 = 5、見出し = 6、合計 = 7。属性 間接法 = 1）
INSERT INTO "CashFlowLayout" ("Id", "CashFlowHeaderId", "DisplayItemType", "AttributeType", "OrderNumber", "ItemName", "Indent", "Pattern", "Version", "UpdateTime") VALUES
    (1, 1, 1, 1, 1, '現金及び現金同等物の期首残高', 0, 1, 1, now()),
    (2, 1, 6, 1, 2, 'キャッシュ・フロー', 0, 1, 1, now()),
    (3, 1, 5, 1, 3, '', 1, 1, 1, now()),
    (4, 1, 7, 1, 4, '現金及び現金同等物の増減額', 0, 1, 1, now()),
    (5, 1, 1, 1, 5, '現金及び現金同等物の期末残高', 0, 1, 1, now());

-- キャッシュ・フロー項目（属性 直接法 = 0 / 間接法 = 1、固有項目 現金 = 2 / 固有でない = 4 / 損益 = 6）
INSERT INTO "CashFlowItem" ("Id", "Code", "Name", "OrgId", "AttributeType", "UniqueItemType", "Deletable", "UpdateTime") VALUES
    (1, '001', '現金及び現金同等物', 0, 0, 2, false, now()),
    (2, '101', '税引前当期純利益', 0, 1, 6, false, now()),
    (3, '102', '売上債権の増減額', 0, 1, 4, true, now()),
    (4, '103', '仕入債務の増減額', 0, 1, 4, true, now()),
    (5, '301', '株式の発行による収入', 0, 1, 4, true, now()),
    (6, '104', '消費税等の増減額', 0, 1, 4, true, now());

-- 繰越利益剰余金の勘定科目属性（科目属性グループ 繰越欄勘定科目用施設文言属性 = 16384。期末更新が損益を繰り越す科目、決算書の遡及の対象）。
-- グループ種別は純資産（1024）と繰越欄の 2 ビット 17408: 試算表・決算書の純資産にも入る。
INSERT INTO "KmkAttributeGroup" ("GroupType", "Pattern") VALUES (16384, 1), (17408, 1);
INSERT INTO "KmkAttribute" ("Id", "Pattern", "LinkNumber", "Name", "FormalName", "GroupType", "DrTaxClassId", "CrTaxClassId", "UpdateTime")
    SELECT COALESCE(MAX("Id"), 0) + 1, 1, 13300010, '繰越利益剰余金', '繰越利益剰余金', 17408, 1, 1, now() FROM "KmkAttribute";

-- 初期の勘定科目属性と勘定科目のキャッシュ・フロー項目（資金の科目は直接法の現金、損益の科目は税引前当期純利益、仮払消費税・仮受消費税は消費税等の増減額）
UPDATE "KmkAttribute" SET "DrCfDirectId" = 1, "CrCfDirectId" = 1 WHERE "LinkNumber" = 11110010;
UPDATE "KmkAttribute" SET "DrCfIndirectId" = 3, "CrCfIndirectId" = 3 WHERE "LinkNumber" = 11120100;
UPDATE "KmkAttribute" SET "DrCfIndirectId" = 4, "CrCfIndirectId" = 4 WHERE "LinkNumber" = 12110100;
UPDATE "KmkAttribute" SET "DrCfIndirectId" = 5, "CrCfIndirectId" = 5 WHERE "LinkNumber" = 13100010;
UPDATE "KmkAttribute" SET "DrCfIndirectId" = 6, "CrCfIndirectId" = 6 WHERE "LinkNumber" IN (11150100, 12120420);
UPDATE "KmkAttribute" SET "PlCfIndirectId" = 2 WHERE "LinkNumber" >= 20000000;

-- 資金繰項目（属性 資金繰 = 0 / 増資 = 1）と、初期の勘定科目属性の資金繰項目（売上債権の回収・仕入債務の支払・増資・販管費の支払）
INSERT INTO "FinancingItem" ("Id", "Code", "Name", "OrgId", "AttributeType", "UniqueItemType", "Deletable", "UpdateTime") VALUES
    (1, '101', '売上代金の回収', 0, 0, 0, true, now()),
    (2, '201', '仕入代金の支払', 0, 0, 0, true, now()),
    (3, '202', '経費の支払', 0, 0, 0, true, now()),
    (4, '301', '増資による収入', 0, 1, 0, true, now());
UPDATE "KmkAttribute" SET "CrFinancingId" = 1 WHERE "LinkNumber" = 11120100;
UPDATE "KmkAttribute" SET "DrFinancingId" = 2 WHERE "LinkNumber" = 12110100;
UPDATE "KmkAttribute" SET "DrFinancingId" = 3 WHERE "LinkNumber" = 23000010;
UPDATE "KmkAttribute" SET "CrFinancingId" = 4 WHERE "LinkNumber" = 13100010;

UPDATE "Kmk" k SET "DrCfDirectId" = a."DrCfDirectId", "CrCfDirectId" = a."CrCfDirectId", "DrCfIndirectId" = a."DrCfIndirectId", "CrCfIndirectId" = a."CrCfIndirectId",
    "PlCfIndirectId" = a."PlCfIndirectId", "DrFinancingId" = a."DrFinancingId", "CrFinancingId" = a."CrFinancingId"
    FROM "KmkAttribute" a WHERE a."LinkNumber" = k."KmkAttributeLinkNumber" AND a."Pattern" = k."Pattern";
