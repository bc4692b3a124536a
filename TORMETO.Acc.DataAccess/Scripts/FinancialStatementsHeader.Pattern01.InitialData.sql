Id	Name	Pattern	TitleSetId	Version
1	•W€	1	1	1
