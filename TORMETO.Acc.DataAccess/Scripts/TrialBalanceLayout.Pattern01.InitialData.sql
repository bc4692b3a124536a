Id	TrialBalanceHeaderId	Pattern	PaperType	OrderNumber	ParentId	DisplayItemType	GroupCategory	GroupType	DrCrMode	ItemCode	ItemName	AccountFormOutType	AccountFormVerticalHeading	ComponentRatioDivId	Version
1	1	1	3	10	0	35	7	256	1		‘Y	0		2	1
2	1	1	3	20	0	7	4	256	1		‘Y‡Œv	0		2	1
3	1	1	3	30	0	35	7	512	2		•‰Â	1		5	1
4	1	1	3	40	0	35	7	1024	2		ƒ‘Y	1		5	1
5	1	1	3	50	0	7	1	11	2		•‰ÂEƒ‘Y‡Œv	1		5	1
6	1	1	29	110	0	35	7	2048	2		”„ã‚	0		0	1
7	1	1	29	120	0	35	7	4096	1		”„ãŒ´‰¿	0		0	1
8	1	1	29	130	0	35	7	8192	1		”Ì”„”ï‹y‚Ñˆê”ÊŠÇ—”ï	0		0	1
9	1	1	29	140	0	7	1	34	2		“–Šúƒ‘¹‰v	0		0	1
10	1	1	2	210	0	16	7	2048	2	T01	”„ã‚	0		0	1
11	1	1	2	210	0	7	7	2048	2		”„ã‚	0		0	1
12	1	1	2	220	0	16	7	4096	1	T02	”„ãŒ´‰¿	0		0	1
13	1	1	2	220	0	7	7	4096	1		”„ãŒ´‰¿	0		0	1
