-- Rows every area shares: the data dictionary of the authorization stores, and one user (employees 0xxxxxxx).
INSERT INTO dbo.SDATATABLEFIELD (TableName, FieldName, KeyField, ValueField, DisplayValue)
VALUES ('PCMEPCOMPID', 'CompanyID', '1', '1', '0'),
       ('PCMEPCOMPID', 'CompanyDescription', '0', '0', '1'),
       ('PCUSTROLEID', 'RoleID', '1', '1', '0'),
       ('PCUSTROLEID', 'RoleDescription', '0', '0', '1'),
       ('PCUSTPROFILEID', 'ProfileID', '1', '1', '0'),
       ('PCUSTPROFILEID', 'ProfileDescription', '0', '0', '1')
GO
INSERT INTO dbo.PCMEPCOMPID (CompanyID, CompanyDescription) VALUES ('C0A', 'Granted company'), ('C0B', 'Other company')
GO
INSERT INTO dbo.PHRPA0002 (EmployeeID, StartDate, EndDate, CompanyID, Position)
VALUES ('00000001', '19000101', '99991231', 'C0A', 'P01'),
       ('00000002', '20000101', '20101231', 'C0B', ''),
       ('00000002', '20110101', '99991231', 'C0B', 'P02')
GO
INSERT INTO dbo.SUSERTOKEN (Token, UserName) VALUES ('t0', 'u0')
GO
INSERT INTO dbo.SUSERGENERALDATA (UserName, EmployeeID) VALUES ('u0', '00000001')
GO
INSERT INTO dbo.SUSERROLE (UserName, RoleId) VALUES ('u0', 'R0')
GO
INSERT INTO dbo.PCUSTROLE (Menu, RoleId, TableName, SubCode)
VALUES ('M0', 'R0', 'PCMEPCOMPID', 'C0A'), ('M0', 'R0X', 'PCMEPCOMPID', 'C0B'), ('M0X', 'R0', 'PCMEPCOMPID', 'C0B')
GO
