BusinessAnalysisItemId	ItemId	KmkId	DataType	MarkType	CalculationCode	Numeric
1			2	1	T01	0
2			2	1	T02	0
