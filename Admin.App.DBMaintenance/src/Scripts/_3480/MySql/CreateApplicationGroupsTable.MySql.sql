CREATE TABLE `applicationgroups` (`GroupId` BIGINT NOT NULL, `Type` INT NOT NULL, `Id` BIGINT NOT NULL)
