CREATE VIEW `COMPUTERMODEL` AS SELECT `PK`, `AccessibleName` AS `Name` FROM `computers`
