CREATE TABLE `clusterbroadcast` (`SequenceID` BIGINT AUTO_INCREMENT PRIMARY KEY, `ServerNode` VARCHAR(255), `Message` VARCHAR(255), `Argument` TEXT)
