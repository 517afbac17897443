CREATE TABLE `dbmaintenancetasks` (`Id` BIGINT AUTO_INCREMENT PRIMARY KEY, `TaskId` INT, `RunBy` VARCHAR(255), `RunByRole` INT, `TimeStamp` DATETIME, `Details` TEXT)
