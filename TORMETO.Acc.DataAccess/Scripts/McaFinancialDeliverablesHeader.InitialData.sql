Id	PaperPattern	Name	Version	KmkAttributePattern	DeductsKmk
1	3	�ݎؑΏƕ\	1	1	false
