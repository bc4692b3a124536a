-- 新しいデータ領域の帳票が読む初期データです（評価勘定の表示、経営分析の指標式）。
-- 13_trial_balance_patterns.sql のあとに、データ領域のスキーマを search_path の先頭にして実行します。

-- 評価勘定の表示：帳簿区分（BookType の値 0～54）ごとに 1 行。帳票は自分の帳簿区分の行を読む（決算書は 12、試算表は 30 など）。
-- 0 = Add（科目行のまま表示）。通常の帳簿（30）の行は 13_trial_balance_patterns.sql にある。
INSERT INTO "ValuationOut" ("Id", "BookType", "Kasidaore", "Genka", "Genson", "MGenka", "MGenson", "UpdateTime")
    SELECT (SELECT MAX("Id") FROM "ValuationOut") + ROW_NUMBER() OVER (ORDER BY t), t, 0, 0, 0, 0, 0, now()
    FROM generate_series(0, 54) AS t WHERE NOT EXISTS (SELECT 1 FROM "ValuationOut" v WHERE v."BookType" = t);
INSERT INTO "IdGenerator" ("TableName", "CurrentId") SELECT 'ValuationOut', MAX("Id") FROM "ValuationOut"
ON CONFLICT ("TableName") DO UPDATE SET "CurrentId" = GREATEST("IdGenerator"."CurrentId", EXCLUDED."CurrentId");

-- 経営分析の指標式（経営分析表が計算する式。計算項目 C01～C41 は BusinessAnalysisItem.InitialData.sql から。
-- C01・C02 は試算表パターンの集計項目 T01 売上高・T02 売上原価（BusinessAnalysisItemEntry.InitialData.sql）、ほかの項目の科目は利用者が設定する）。
-- 指標区分 2 = 収益性、小数点以下 1 桁、整数 3 桁。指標式の修正（IBCBusinessAnalysisExpression.ModifyExpression）はこの行を書き換える。
INSERT INTO "BusinessAnalysisExpression" ("Id", "UseMode", "StandardValue", "Expression", "DecimalDigit", "IndexType", "IntegerDigit", "Name", "UpdateTime") VALUES
    (1, true, 100, 'C02/C01*100', 1, 2, 3, '計算項目C02の計算項目C01に対する比率', now());
