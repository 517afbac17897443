CREATE TABLE `policyassociations` (`PolicyId` BIGINT NOT NULL, `EntityId` INT NOT NULL, `EntityType` INT NOT NULL, `EntityName` VARCHAR(255))
