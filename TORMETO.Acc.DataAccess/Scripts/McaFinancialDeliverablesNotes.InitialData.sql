HeaderId	Id	OrderNumber	DisplayMode	ItemName	Text
