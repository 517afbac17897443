CREATE TABLE `secrets` (`SecretPK` INT AUTO_INCREMENT PRIMARY KEY, `SecretIdentifier` VARCHAR(255), `SecretData` MEDIUMTEXT, `EntityId` INT NULL, `EntityType` INT)
