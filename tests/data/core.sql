-- Rows every area shares: the data dictionary of the authorization stores, and one user (employees 0xxxxxxx).
INSERT INTO dbo.SDATATABLEFIELD (TableName, FieldName, KeyField, ValueField, DisplayValue)
VALUES ('PCMEPCOMPID', 'CompanyID', '1', '1', '0'),
       ('PCMEPCOMPID', 'CompanyDescription', '0', '0', '1'),
       ('PCUSTROLEID', 'RoleID', '1', '1', '0'),
       ('PCUSTROLEID', 'RoleDescription', '0', '0', '1'),
       ('PCUSTPROFILEID', 'ProfileID', '1', '1', '0'),
       ('PCUSTPROFILEID', 'ProfileDescription', '0', '0', '1')
GO
