HeaderId	Id	OrderNumber	PaperType	DisplayItemType	DisplayMode	Indent	MoneyDisplayMode	Layer	CustomLayout	GroupCategory	GroupType	Operation	DrCrMode	ItemName	ItemName2	GridNode	Pattern	Version
1	1	1	3	0	0	0	3	700	0	6	11110010	0	1	Œ»‹à‹y‚Ñ—a‹à		0	1	1
1	2	2	3	0	0	0	3	700	0	6	11120100	0	1	”„ãÂŒ 		0	1	1
1	3	3	3	0	0	0	3	700	0	6	11150100	0	1	‰¼•¥Á”ïÅ		0	1	1
1	4	4	3	0	0	0	3	700	0	6	12110100	0	2	d“üÂ–±		0	1	1
1	5	5	3	0	0	0	3	700	0	6	12120420	0	2	‰¼óÁ”ïÅ		0	1	1
1	6	6	3	0	0	0	3	700	0	6	13100010	0	2	‘–{‹à		0	1	1
