CREATE TABLE `translationcache` (`Type` INT NOT NULL, `ReportedName` VARCHAR(255) NOT NULL, `DirectoryName` VARCHAR(255), PRIMARY KEY (`Type`, `ReportedName`))
