CREATE VIEW `servereventsview` AS SELECT * FROM `serverevents`;
CREATE VIEW `admineventsview` AS SELECT * FROM `adminevents`;
CREATE VIEW `deviceeventsview` AS SELECT * FROM `deviceevents`;
CREATE VIEW `dataeventsview` AS SELECT * FROM `dataevents`;
CREATE VIEW `hdeeventsview` AS SELECT * FROM `hdeevents`;
CREATE VIEW `userclassificationeventsview` AS SELECT * FROM `userclassificationevents`;
CREATE VIEW `fileeventsview` AS SELECT * FROM `fileevents`;
CREATE VIEW `shadowdataview` AS SELECT * FROM `shadowdata`
