CREATE TABLE `clusternodes` (`ServerID` INT AUTO_INCREMENT PRIMARY KEY, `ServerName` VARCHAR(255), `Timestamp` DATETIME, `BroadcastSequence` BIGINT NOT NULL DEFAULT 0, `Info` TEXT)
