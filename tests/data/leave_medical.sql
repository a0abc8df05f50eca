-- Leave, attendance and medical rows (employees 1xxxxxxx).
INSERT INTO dbo.PHRTMABSTYP (AbsenceType, AbsenceTypeDesc, AbsenceQuotaType, LeaveQuota, QuotaDeduction, PaidType, StartDate, EndDate)
VALUES ('AL', 'Annual leave', 'QA', 12, 'Y', 'P', '19000101', '99991231'),
       ('SL', 'Sick leave', '', 0, 'N', 'P', '19000101', '99991231'),
       ('ML', 'Marriage leave', 'QM', 3, 'Y', 'P', '19000101', '99991231')
GO
INSERT INTO dbo.PHRPA0017 (EmployeeID, AbsenceQuotaType, StartDate, EndDate, StartDeduction, EndDeduction)
VALUES ('10000001', 'QA', '19000101', '99991231', '19000101', '99991231')
GO
