-- Personnel, organisation, recruitment, users and payroll rows (employees 3xxxxxxx, companies C3x).
INSERT INTO dbo.PHRPA0001 (EmployeeID, StartDate, EndDate, FullName, BirthDate, IDCard, ExternalID)
VALUES ('30000001', '19000101', '99991231', 'Ana Tiga', '19900101', '3IDC1', 'X31'),
       ('30000002', '19000101', '99991231', 'Budi Tiga', '19900202', '3IDC2', 'X32'),
       ('30000003', '19000101', '99991231', 'Citra Tiga', '19900303', '3IDC3', 'X33'),
       ('30000004', '19000101', '99991231', 'Dedi Tiga', '19900404', '3IDC4', 'X34'),
       ('30000011', '19000101', '99991231', 'Eka Tiga', '19910101', '3IDC11', 'X311'),
       ('30000012', '19000101', '99991231', 'Fajar Tiga', '19910202', '3IDC12', 'X312'),
       ('30000013', '19000101', '99991231', 'Gita Tiga', '19910303', '3IDC13', 'X313'),
       ('30000021', '19000101', '99991231', 'Hadi Tiga', '19920101', '3IDC21', 'X321'),
       ('30000031', '19000101', '99991231', 'Indah Tiga', '19930101', '3IDC31', 'X331'),
       ('30000032', '19000101', '99991231', 'Joko Tiga', '19930202', '3IDC32', 'X332'),
       ('30000035', '20261110', '99991231', 'Kiki Tiga', '19940101', '3IDC35', 'X335'),
       ('30000036', '20200101', '20260930', 'Lina Tiga', '19940202', '3IDC36', 'X336')
GO
INSERT INTO dbo.PHRPA0002 (EmployeeID, StartDate, EndDate, CompanyID, EmployeeArea, EmployeeOffice, EmployeeStatus, PayrollGroup, Organization, Position, MovementReason)
VALUES ('30000001', '19000101', '99991231', 'C31', '3AR', '3OF', '3A', '3PG', '3ORG1', '3POS1', '3MR1'),
       ('30000002', '19000101', '99991231', 'C31', '3AR', '3OF', '3A', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000003', '19000101', '99991231', 'C31', '3AR', '3OF', '3A', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000004', '19000101', '99991231', 'C31', '3AR', '3OF', '3A', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000011', '19000101', '99991231', 'C31', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000012', '19000101', '99991231', 'C31', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000013', '19000101', '99991231', 'C32', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000031', '19000101', '99991231', 'C31', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000032', '19000101', '99991231', 'C32', '3AS', '3OG', '3B', '3PH', '3ORG1', '3POS2', '3MR1'),
       ('30000035', '20261110', '99991231', 'C33', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000036', '20200101', '20260630', 'C33', '3AR', '3OF', '01', '3PG', '3ORG1', '3POS2', '3MR1'),
       ('30000036', '20260701', '20260930', 'C33', '3AR', '3OF', '3B', '3PG', '3ORG1', '3POS2', '3MR1')
GO
INSERT INTO dbo.PHRPA0015 (EmployeeID, PaymentUpTo, RetroDate, CorrectStatus)
VALUES ('30000001', '', '', '0'), ('30000011', '', '', '0'), ('30000012', '', '', '0'), ('30000013', '', '', '0'),
       ('30000021', '', '', '0'), ('00000004', '201712', '', '0')
GO
INSERT INTO dbo.PCMEPCOMPID (CompanyID, CompanyDescription) VALUES ('C31', 'Company Tiga'), ('C32', 'Company Tiga Dua')
GO
INSERT INTO dbo.PCMEPEMPSTAT (EmployeeStatus, EmployeeStatusDescription) VALUES ('3A', 'Active Three')
GO
INSERT INTO dbo.PCMEPMOVR (MovementType, MovementReason, MovementReasonDesc, StartDate, EndDate)
VALUES ('3MT', '3MR1', 'Promotion Three', '19000101', '99991231'), ('3MT', '3MR2', 'Old reason', '19000101', '20001231')
GO
INSERT INTO dbo.PCMEPOMRECAP (EmployeeID, FullName, isHead, DirectSupervisor1)
VALUES ('30000002', 'Budi Tiga', '1', '30000001'), ('30000003', 'Citra Tiga', '1', '30000002'), ('30000004', 'Dedi Tiga', '0', '30000003')
GO
INSERT INTO dbo.PHROM0001 (ObjectClass, ObjectID, ObjectDescription, PositionHead, StartDate, EndDate)
VALUES ('P', '3POS1', 'Head of Three', '1', '19000101', '99991231'), ('P', '3POS2', 'Staff of Three', '0', '19000101', '99991231'),
       ('J', '3JOB1', 'Unit Lead', '0', '19000101', '99991231'), ('Q', '3Q1', 'Bachelor degree', '0', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0002 (ObjectClass, ObjectID, RelationshipClass, RelationshipObject, StartDate, EndDate)
VALUES ('O', '3ORG1', 'P', '3POS1', '19000101', '99991231'), ('O', '3ORG1', 'P', '3POS2', '19000101', '99991231'),
       ('E', '30000021', 'P', '3PRS1', '19000101', '99991231'), ('P', '3PRS1', 'E', '30000021', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0004 (ObjectID, OrganizationLevel) VALUES ('3ORG1', '31')
GO
INSERT INTO dbo.PHROMORGLVL (OrganizationLevel, OrganizationLevelDesc) VALUES ('31', 'Directorate Three'), ('32', 'Division Three')
GO
INSERT INTO dbo.PHROMCHARTCOLOR (Template, OrganizationLevel, Color) VALUES ('3TPL', '32', 'Blue'), ('3TPL', '31', 'Red')
GO
INSERT INTO dbo.PHROM0006 (ObjectID, Job, VacancyStatus, RecPublish, StartDate, EndDate) VALUES ('3POS1', '3JOB1', 'V', '1', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0008 (ObjectClass, ObjectID, Sequence, QualType, Qualification, StartDate, EndDate) VALUES ('J', '3JOB1', 1, '0001', '3Q1', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0018 (ObjectID, JobLevel, JobFunction, StartDate, EndDate) VALUES ('3JOB1', '3JL', '3JF', '19000101', '99991231')
GO
INSERT INTO dbo.PHROMJOBLVL (JobLevel, JobLevelDescription, StartDate, EndDate) VALUES ('3JL', 'Senior', '19000101', '99991231')
GO
INSERT INTO dbo.PHROMJOBFUNCT (JobFunction, JobFunctionDesc, StartDate, EndDate) VALUES ('3JF', 'Leads the unit', '19000101', '99991231')
GO
INSERT INTO dbo.PCMEPMDLIST (TableName, LabelName, language, moduletype)
VALUES ('PHRPA0001', 'Personal Data', 'EN', 'PA'), ('PHRPA0015', 'Payroll Status', 'EN', 'PA')
GO
INSERT INTO dbo.SDATATABLE (TableName, TableType, StoreTable) VALUES ('3TBL', 'S', '3SRC')
GO
INSERT INTO dbo.SDATASOURCE (DataSourceName, TableName) VALUES ('3SRC', 'PCMEPCOMPID')
GO
INSERT INTO dbo.PCMEPEMPAREA (CompanyID, EmployeeArea, EmployeeAreaDescription, StartDate, EndDate) VALUES ('C31', '3AR', 'Area Three', '19000101', '99991231')
GO
INSERT INTO dbo.PCMEPEMPOFF (EmployeeArea, EmployeeOffice, EmployeeOfficeDesc, StartDate, EndDate) VALUES ('3AR', '3OF', 'Office Three', '19000101', '99991231')
GO
INSERT INTO dbo.PHRPYPGRAD (PayrollClass, PayrollGrade, PayrollGradeDescription, StartDate, EndDate) VALUES ('3PC', '3G1', 'Grade Three', '19000101', '99991231')
GO
INSERT INTO dbo.PCMEPMOVTYP (MovementType, MovementTypeDescription, StartDate, EndDate)
VALUES ('3M1', 'Hire Three', '19000101', '99991231'), ('3M2', 'Transfer Three', '19000101', '99991231'), ('3M3', 'Exit Three', '19000101', '99991231')
GO
INSERT INTO dbo.PCMEPGENPARAM (Parameter, Value1, Value2)
VALUES ('3MOVTYPES', '3M1,3M2', ''), ('PCMEPUSERGENERATE_ROLEID', '3UT', '3RG'), ('PCMEPUSERGENERATE_PROFILEID', '3UT', '3PF')
GO
INSERT INTO dbo.PCMEPMDCON (TableName, Payroll) VALUES ('PHRPA0002', '1')
GO
INSERT INTO dbo.PHRRC0001 (EmployeeID, BirthDate, IDCard) VALUES ('30000091', '19900101', '3IDC1')
GO
INSERT INTO dbo.PHRRC0002 (EmployeeID, StartDate, EndDate, CompanyID, Position, Job, ApplicantStatus, ApplicantAction)
VALUES ('30000091', '20260101', '99991231', 'C31', '3POS1', '3JOB1', '3AS', '3AA')
GO
INSERT INTO dbo.PHRRCAPPSTAT (ApplicantStatus, ApplicantStatusDescription, StartDate, EndDate) VALUES ('3AS', 'Screening', '19000101', '99991231')
GO
INSERT INTO dbo.PHRRCAPPACT (ApplicantAction, ApplicantActionDescription, StartDate, EndDate) VALUES ('3AA', 'Invite', '19000101', '99991231')
GO
INSERT INTO dbo.PHRRC0027 (EmployeeID, StartDate, EndDate, ActivityType, ActivityStatus, Score)
VALUES ('30000091', '20261201', '20261201', '3AT', '3ST', 85)
GO
INSERT INTO dbo.PHRRCACTIVTYP (ActivityType, ActivityTypeDesc) VALUES ('3AT', 'Interview')
GO
INSERT INTO dbo.PHRRCACTIVSTAT (ActivityStatus, ActivityStatusDescription) VALUES ('3ST', 'Scheduled')
GO
INSERT INTO dbo.PHRERECUSER (EmployeeID, Email) VALUES ('30000091', 'applicant3@example.com')
GO
INSERT INTO dbo.SMESSAGE (MessageID, Language, MessageText) VALUES ('ERECUSTT', 'EN', 'Your application status has changed')
GO
INSERT INTO dbo.PCMEPAPPCONFIG (ConfigName, Value, Active)
VALUES ('MAILSMTPHOST', '127.0.0.1', '1'), ('MAILSMTPPORT', '0', '1'), ('MAILFROM', 'hr3@example.com', '1')
GO
INSERT INTO dbo.SUSERTOKEN (Token, UserName) VALUES ('t3a', 'u3admin')
GO
INSERT INTO dbo.SUSERROLE (UserName, RoleId) VALUES ('u3admin', '3R')
GO
INSERT INTO dbo.PCUSTROLE (Menu, RoleId, TableName, SubCode)
VALUES ('3MENU', '3R', 'PCMEPCOMPID', 'C31'), ('3MENU', '3R', 'PCMEPCOMPID', 'C32'),
       ('3MENU', '3R', 'PCUSTROLEID', '3RG'), ('3MENU', '3R', 'PCUSTPROFILEID', '3PF')
GO
INSERT INTO dbo.PCUSTROLEID (RoleID, RoleDescription) VALUES ('3RG', 'Employee self service')
GO
INSERT INTO dbo.PCUSTPROFILEID (ProfileID, ProfileDescription) VALUES ('3PF', 'Employee profile')
GO
INSERT INTO dbo.SUSER (UserName, UserType, EmployeeID) VALUES ('u3fajar', '3UT', '30000012')
GO
INSERT INTO dbo.SUSERGENERALDATA (UserName, EmployeeID) VALUES ('u3fajar', '30000012')
GO
INSERT INTO dbo.PCMEPPASSPATT (PasswordPattern, QueryString) VALUES ('3PP', 'SELECT ''pw'' + @EmployeeID AS Password')
GO
INSERT INTO dbo.PHRPYTR0300 (EmployeeID, Period, TaxOffice, NPWP, TaxCode, GrossIncome, TaxAmount)
VALUES ('30000031', '202610', '3TO', '3NPWP31', '21-100-01', 1000, 50), ('30000031', '202611', '3TO', '3NPWP31', '21-100-01', 1200, 60),
       ('30000032', '202611', '3TP', '3NPWP32', '21-100-01', 2000, 100), ('30000035', '202611', '3TO', '3NPWP35', '21-100-01', 5000, 0),
       ('30000036', '202606', '3TO', '3NPWP36', '21-100-01', 700, 20), ('30000036', '202609', '3TO', '3NPWP36', '21-100-01', 700, 15)
GO
INSERT INTO dbo.PHRCMTRFIXEDCAL (scenario, EmployeeID, PayrollDate)
VALUES ('3SC', '30000031', '20261125'), ('3SC', '30000032', '20261125'), ('3SC', '30000033', '20261125'), ('3SC', '30000031', '20261025')
GO
INSERT INTO dbo.PHRCMTRVARIABLECAL (scenario, EmployeeID, PayrollDate)
VALUES ('3SC', '30000031', '20261125'), ('3SC', '30000033', '20261125'), ('3SC', '30000031', '20261025')
GO
