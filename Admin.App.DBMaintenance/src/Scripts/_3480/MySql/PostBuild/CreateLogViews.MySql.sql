CREATE VIEW `servereventsview` AS SELECT * FROM `serverevents`;
CREATE VIEW `admineventsview` AS SELECT * FROM `adminevents`;
CREATE VIEW `deviceeventsview` AS SELECT *, `User` AS `UserName`, `ClientHost` AS `MachineName`, `ClientHost` AS `ClientName`, `ClientHost` AS `ComputerName`, `EventTimeGMT` AS `LogTime`, `EventTimeGMT` AS `Time`, `EventTimeGMT` AS `ReceivedTime`, `Scope` AS `EventScope`, `Scope` AS `ScanType`, `BuiltinGroup` AS `EventPerType`, `Port` AS `EventWireless` FROM `deviceevents`;
CREATE VIEW `dataeventsview` AS SELECT *, `Id` AS `FileEventId`, `User` AS `UserName`, `User` AS `UserDir`, `ClientHost` AS `MachineName`, `ClientHost` AS `ClientName`, `EventTimeGMT` AS `LogTime`, `EventTimeGMT` AS `TimeStamp` FROM `dataevents`;
CREATE VIEW `hdeeventsview` AS SELECT * FROM `hdeevents`;
CREATE VIEW `userclassificationeventsview` AS SELECT *, `ClientHost` AS `MachineName`, `EventTimeGMT` AS `LogTime` FROM `userclassificationevents`;
CREATE VIEW `fileeventsview` AS SELECT * FROM `fileevents`;
CREATE VIEW `shadowdataview` AS SELECT * FROM `shadowdata`
