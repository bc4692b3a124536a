Id	Pattern	LinkNumber	Name	FormalName	GroupType	DrTaxClassId	CrTaxClassId	DrCfDirectId	CrCfDirectId	DrCfIndirectId	CrCfIndirectId	PlCfIndirectId	DrFinancingId	CrFinancingId
1	1	11110010	現金・預金	現金及び預金	256	1	1	1	1					
2	1	11120100	売上債権	売上債権	256	1	1			3	3			1
3	1	11150100	仮払消費税	仮払消費税	256	1	1			6	6			
4	1	12110100	仕入債務	仕入債務	512	1	1			4	4		2	
5	1	12120420	仮受消費税	仮受消費税	512	1	1			6	6			
6	1	13100010	資本金	資本金	1024	1	1			5	5			4
7	1	19900010	諸口	諸口		1	1							
8	1	21000010	売上高	売上高	2048	2	2					2		
9	1	22000010	仕入高	仕入高	4096	4	4					2		
10	1	23000010	販売費及び一般管理費	販売費及び一般管理費	8192	4	4					2	3	
11	1	13300010	繰越利益剰余金	繰越利益剰余金	17408	1	1							
