Id	FinancialStatementsHeaderId	ReportType	PaperType	DisplayItemType	ItemName	ItemName2	GroupCategory	GroupCategory2	GroupType	GroupType2	ReflectId	GridNode	DrCrMode	DisplayMode	Indent	MoneyDisplayMode	OrderNumber	Layer	CustomCalc	Pattern	Version
1	1	12	3	116	Œ»‹à‹y‚Ñ—a‹à		6	6	11110010	0	0	0	1	0	0	3	1	700	0	1	1
2	1	12	3	116	”„ãÂŒ 		6	6	11120100	0	0	0	1	0	0	3	2	700	0	1	1
3	1	12	3	116	‰¼•¥Á”ïÅ		6	6	11150100	0	0	0	1	0	0	3	3	700	0	1	1
4	1	12	3	116	d“üÂ–±		6	6	12110100	0	0	0	2	0	0	3	4	700	0	1	1
5	1	12	3	116	‰¼óÁ”ïÅ		6	6	12120420	0	0	0	2	0	0	3	5	700	0	1	1
6	1	12	3	116	‘–{‹à		6	6	13100010	0	0	0	2	0	0	3	6	700	0	1	1
7	1	12	29	116	”„ã‚		6	6	21000010	0	0	0	2	0	0	3	1	700	0	1	1
8	1	12	29	116	d“ü‚		6	6	22000010	0	0	0	1	0	0	3	2	700	0	1	1
9	1	12	29	116	”Ì”„”ï‹y‚Ñˆê”ÊŠÇ—”ï		6	6	23000010	0	0	0	1	0	0	3	3	700	0	1	1
10	1	12	3	116	“–Šúƒ‘¹‰v		1	6	34	0	0	0	2	0	0	3	7	700	0	1	1
11	1	12	3	80	“–Šúƒ‘¹‰v		1	6	34	0	0	0	2	0	0	3	7	700	0	1	1
12	1	12	3	116	ŒJ‰z—˜‰vè—]‹à		6	6	13300010	0	0	0	2	0	0	3	8	700	0	1	1
