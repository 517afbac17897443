INSERT INTO `containers` (`PK`, `Type`, `PathPKs`, `DN`, `Name`, `Types`) VALUES
(1, 'Root', '1', '', 'My Company', '32'),
(2, 'OrganizationalUnit', '2,1', 'Not In Domain', 'Not In Domain', '16,32'),
(3, 'OrganizationalUnit', '3,1', 'Mobile Devices', 'Mobile Devices', '16,32')
