CREATE TABLE `scheduledtasksstate` (`name` VARCHAR(255) NOT NULL PRIMARY KEY, `type` VARCHAR(255), `value` LONGTEXT)
