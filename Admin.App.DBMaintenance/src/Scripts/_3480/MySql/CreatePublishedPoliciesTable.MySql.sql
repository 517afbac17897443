CREATE TABLE `publishedpolicies` (`Id` BIGINT NOT NULL, `Revision` INT NOT NULL, `Metadata` MEDIUMTEXT, `BuiltIn` TINYINT NOT NULL DEFAULT 0, `Body` MEDIUMTEXT, PRIMARY KEY (`Id`, `Revision`))
