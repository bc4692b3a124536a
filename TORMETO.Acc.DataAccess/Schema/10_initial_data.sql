-- 新しいデータ領域の初期データです（データパターン 1：一般法人の基本の勘定科目と消費税区分）。
-- 01_acc.sql のあとに、データ領域のスキーマを search_path の先頭にして実行します。
-- 会社基本情報はデータ領域の作成のあと BCAccDataArea.Modify で会社のコード・名称・期間に書き換えます。

INSERT INTO "Comp" ("Id", "Code", "Name", "Kana", "StartDate", "EndDate", "KoyomiMode", "BuManageMode", "Number", "CustomState",
    "DefaultKmkAttributePattern", "DataVersion", "CombinationMode", "KmkCodeLength", "KmkCodeFillZero", "HojoCodeLength", "HojoCodeFillZero",
    "BuCodeLength", "BuGroupCodeLength", "ProductionCostKmkMode", "DomesticFCTransaction", "EBookSaveMode", "ApprovalUserMode", "UpdateTime")
VALUES (1, '000', '新しい会社', 'ｼﾝｷ', 20260401, 20270331, 0, 0, 1, 0, 1, '5.50', 0, 3, true, 3, true, 3, 3, false, false, false, false, now());

-- 伝票番号（部門に結び付かない系列）
INSERT INTO "JournalNumber" ("Id", "BuId", "UpdateTime") VALUES (1, NULL, now());

-- 共通部門（削除できない部門。領域ユーザーの所属部門の既定）
INSERT INTO "Bu" ("Id", "Code", "ExtendedCode", "Name", "Kana", "Deletable", "UpdateTime") VALUES (1, '000', '000', '共通部門', 'ｷﾖｳﾂｳﾌﾞﾓﾝ', false, now());
-- 共通部門の月別自動付番カウンタ（部門を作ると BCBu がその部門のカウンタを作るのと同じ）
INSERT INTO "JournalNumber" ("Id", "BuId", "UpdateTime") VALUES (2, 1, now());

-- 承認見出し（BCApprovalCaption が読み書きする 1 行）
INSERT INTO "ApprovalCaption" ("Id", "UpdateTime") VALUES (1, now());

-- フセン（摘要に付けるフセンのマスター。フセンは作成・削除せず、更新だけする）
INSERT INTO "Label" ("Id", "UpdateTime") VALUES (1, now()), (2, now()), (3, now()), (4, now()), (5, now());

-- 消費税区分。コードは業務コンポーネントの課税区分コード（BCTaxReport の消費税区分リスト）：00 は関連しない区分（マスターの既定・為替差損益の仕訳）、
-- 頭文字 B は課税売上（課税１）、Q は課税仕入（国内課税１）、末尾 5 は 10%、6 は 8%(軽減)。
INSERT INTO "TaxClass" ("Id", "Code", "Name", "Caption", "Rate", "StartDate", "EndDate", "DrCrMode", "ReducedTaxRateMode", "TaxCalcOrderNumber", "UpdateTime") VALUES
    (1, '00', '対象外', '対象外', 0, 10101, 99991231, 0, 0, 1, now()),
    (2, 'B5', '課税売上10%', '課売10%', 10, 20191001, 99991231, 2, 0, 2, now()),
    (3, 'B6', '課税売上8%(軽)', '課売8%軽', 8, 20191001, 99991231, 2, 1, 3, now()),
    (4, 'Q5', '課税仕入10%', '課仕10%', 10, 20191001, 99991231, 1, 0, 4, now()),
    (5, 'Q6', '課税仕入8%(軽)', '課仕8%軽', 8, 20191001, 99991231, 1, 1, 5, now());

-- 勘定科目属性（データパターン 1）。連動番号は 10000000～19999999 が貸借対照表（繰越のある科目）、20000000～39999999 が損益の科目。
-- 11150100 仮払消費税・12120420 仮受消費税・19900010 諸口は、業務コンポーネントが番号で探す科目。
INSERT INTO "KmkAttribute" ("Id", "Pattern", "LinkNumber", "Name", "FormalName", "GroupType", "DrTaxClassId", "CrTaxClassId", "UpdateTime") VALUES
    (1, 1, 11110010, '現金・預金', '現金及び預金', NULL, 1, 1, now()),
    (2, 1, 11120100, '売上債権', '売上債権', NULL, 1, 1, now()),
    (3, 1, 11150100, '仮払消費税', '仮払消費税', NULL, 1, 1, now()),
    (4, 1, 12110100, '仕入債務', '仕入債務', NULL, 1, 1, now()),
    (5, 1, 12120420, '仮受消費税', '仮受消費税', NULL, 1, 1, now()),
    (6, 1, 13100010, '資本金', '資本金', NULL, 1, 1, now()),
    (7, 1, 19900010, '諸口', '諸口', NULL, 1, 1, now()),
    (8, 1, 21000010, '売上高', '売上高', NULL, 2, 2, now()),
    (9, 1, 22000010, '仕入高', '仕入高', NULL, 4, 4, now()),
    (10, 1, 23000010, '販売費及び一般管理費', '販売費及び一般管理費', NULL, 4, 4, now());

-- 勘定科目（データパターン 1）。531 繰越利益剰余金は期末更新が損益を繰り越す科目（科目属性 13300010 は 11_report_patterns.sql）
INSERT INTO "Kmk" ("Id", "Code", "ExtendedCode", "Name", "FormalName", "Kana", "IncomeType", "DrCrMode", "KmkAttributeLinkNumber", "Pattern",
    "DrTaxClassId", "CrTaxClassId", "UseMode", "Deletable", "DisplayMode", "UpdateTime") VALUES
    (1, '111', '111', '現金', '現金', 'ｹﾞﾝｷﾝ', 0, 1, 11110010, 1, 1, 1, true, false, true, now()),
    (2, '131', '131', '普通預金', '普通預金', 'ﾌﾂｳﾖｷﾝ', 0, 1, 11110010, 1, 1, 1, true, true, true, now()),
    (3, '152', '152', '売掛金', '売掛金', 'ｳﾘｶｹｷﾝ', 0, 1, 11120100, 1, 1, 1, true, true, true, now()),
    (4, '312', '312', '買掛金', '買掛金', 'ｶｲｶｹｷﾝ', 0, 2, 12110100, 1, 1, 1, true, true, true, now()),
    (5, '511', '511', '資本金', '資本金', 'ｼﾎﾝｷﾝ', 0, 2, 13100010, 1, 1, 1, true, false, true, now()),
    (6, '611', '611', '売上高', '売上高', 'ｳﾘｱｹﾞﾀﾞｶ', 0, 2, 21000010, 1, 2, 2, true, true, true, now()),
    (7, '711', '711', '仕入高', '仕入高', 'ｼｲﾚﾀﾞｶ', 0, 1, 22000010, 1, 4, 4, true, true, true, now()),
    (8, '821', '821', '給料手当', '給料手当', 'ｷｭｳﾘｮｳﾃｱﾃ', 0, 1, 23000010, 1, 1, 1, true, true, true, now()),
    (9, '841', '841', '旅費交通費', '旅費交通費', 'ﾘｮﾋｺｳﾂｳﾋ', 0, 1, 23000010, 1, 4, 4, true, true, true, now()),
    (10, '191', '191', '仮払消費税', '仮払消費税', 'ｶﾘﾊﾞﾗｲｼｮｳﾋｾﾞｲ', 0, 1, 11150100, 1, 1, 1, true, false, true, now()),
    (11, '335', '335', '仮受消費税', '仮受消費税', 'ｶﾘｳｹｼｮｳﾋｾﾞｲ', 0, 2, 12120420, 1, 1, 1, true, false, true, now()),
    (12, '999', '999', '諸口', '諸口', 'ｼｮｸﾁ', 0, 1, 19900010, 1, 1, 1, true, false, true, now()),
    (13, '531', '531', '繰越利益剰余金', '繰越利益剰余金', 'ｸﾘｺｼﾘｴｷｼﾞｮｳﾖｷﾝ', 0, 2, 13300010, 1, 1, 1, true, false, true, now());

-- 消費税情報（消費税申告書の集計条件。項目名は消費税計算ツールの集計条件の名前。DataType 0 は数値）
INSERT INTO "TaxInfo" ("Id", "ItemName", "DataType", "Numeric", "Money", "Text", "Overwrite", "UpdateTime") VALUES
    (1, '仕入控除税額の計算方法', 0, 1, 0, NULL, false, now()),
    (2, '仕入控除税額の計算方法(95%ルールを適用するか)', 0, 0, 0, NULL, false, now()),
    (3, '申告区分', 0, 1, 0, NULL, false, now()),
    (4, '売上積み上げ方式', 0, 0, 0, NULL, false, now()),
    (5, '仕入積み上げ方式', 0, 0, 0, NULL, false, now()),
    (6, '課税貨物に係る消費税額に入力額を使用', 0, 0, 0, NULL, false, now()),
    (7, '積み上げ方式', 0, 0, 0, NULL, false, now()),
    (8, '業種指定方法', 0, 0, 0, NULL, false, now());
