CREATE TABLE `executableforapplication` (`applicationid` BIGINT NOT NULL, `executableid` BIGINT NOT NULL)
