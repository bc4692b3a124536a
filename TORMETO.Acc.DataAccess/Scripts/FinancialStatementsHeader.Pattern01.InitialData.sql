Id	Name	Pattern	Version
1	•W€	1	1
