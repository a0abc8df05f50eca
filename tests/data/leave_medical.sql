-- Leave, attendance and medical rows (employees 1xxxxxxx).
INSERT INTO dbo.PHRTMABSTYP (AbsenceType, AbsenceTypeDesc, AbsenceQuotaType, LeaveQuota, QuotaDeduction, PaidType, StartDate, EndDate)
VALUES ('AL', 'Annual leave', 'QA', 12, 'Y', 'P', '19000101', '99991231'),
       ('SL', 'Sick leave', '', 0, 'N', 'P', '19000101', '99991231'),
       ('ML', 'Marriage leave', 'QM', 3, 'Y', 'P', '19000101', '99991231'),
       ('CL', 'Carried-over leave', 'QA', 0, 'Y', 'P', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTMQUOTYP (AbsenceQuotaType) VALUES ('QA'), ('QM')
GO
INSERT INTO dbo.PHRPA0017 (EmployeeID, AbsenceQuotaType, StartDate, EndDate, StartDeduction, EndDeduction)
VALUES ('10000001', 'QA', '19000101', '99991231', '19000101', '99991231'),
       ('10000002', 'QA', '19000101', '99991231', '20000101', '20001231'),
       ('10000002', 'QM', '19000101', '99991231', '19000101', '99991231')
GO
INSERT INTO dbo.PHRPA0018 (EmployeeID, StartDate, EndDate, AbsenceType, TotalAbsenceTaken)
VALUES ('10000001', '20260105', '20260106', 'AL', 2),
       ('10000002', '20000110', '20000111', 'AL', 2),
       ('10000002', '20000301', '20000301', 'CL', 1),
       ('10000002', '20000501', '20000507', 'ML', 7),
       ('10000002', '19991220', '19991224', 'AL', 5),
       ('10000002', '20010105', '20010108', 'AL', 4)
GO
INSERT INTO dbo.PHRPA0125 (EmployeeID, StartDate) VALUES ('10000001', '20261214')
GO
INSERT INTO dbo.PHRPA0025 (EmployeeID, StartDate, WorkScheduleType) VALUES ('10000001', '20261215', 'WSL1')
GO
INSERT INTO dbo.PHRTMWSCAL (WorkScheduleType, DateSpecified)
VALUES ('WSL1', '20261215'), ('WSL1', '20261216'), ('WSL2', '20261215')
GO
INSERT INTO dbo.PHRPA0001 (EmployeeID, StartDate, EndDate, FullName, Gender, BirthDate)
VALUES ('10000001', '19000101', '99991231', 'Rina Lestari', 'F', '19900315'),
       ('10000002', '19000101', '99991231', 'Budi Santoso', 'M', '19850720')
GO
INSERT INTO dbo.PHRPA0002 (EmployeeID, StartDate, EndDate, CompanyID, EmployeeStatus)
VALUES ('10000001', '19000101', '99991231', 'C1A', '01'),
       ('10000002', '19000101', '99991231', 'C1A', '01'),
       ('10000003', '20260101', '99991231', 'C1A', '01')
GO
INSERT INTO dbo.PHRPA0003 (EmployeeID, StartDate, PayrollType, PayrollArea, PayrollClass, PayrollGrade)
VALUES ('10000001', '19000101', 'MT1', 'MA1', 'MC1', 'MG1'),
       ('10000002', '19000101', 'MT1', 'MA1', 'MC1', 'MG2'),
       ('10000003', '20260101', 'MT1', 'MA1', 'MC1', 'MG1')
GO
INSERT INTO dbo.phrpa0052 (EmployeeID, StartDate, EndDate, TaskType, TaskStatus, DateOfTask, GroupID, PIC1)
VALUES ('10000001', '19000101', '99991231', 'LT1', 'LS1', '20261220', 'LG1', 'u1rina'),
       ('10000002', '19000101', '99991231', 'LT1', 'LS1', '20261221', 'LG1', 'u1other')
GO
INSERT INTO dbo.PHRPATASKTYP (TaskType, TaskTypeDescription) VALUES ('LT1', 'Contract ends')
GO
INSERT INTO dbo.PHRPATASKSTAT (TaskStatus, TaskStatusDescription) VALUES ('LS1', 'Open')
GO
INSERT INTO dbo.SUSERTOKEN (Token, UserName) VALUES ('t1rina', 'u1rina')
GO
INSERT INTO dbo.PHRPA0007 (EmployeeID, Sequence, StartDate, EndDate, MedicalFamilyCode, Name, MedicalFlag)
VALUES ('10000001', 1, '19000101', '99991231', 'F02', 'Andi Lestari', 'y'),
       ('10000001', 2, '19000101', '99991231', 'F03', 'Sari Lestari', 'n')
GO
INSERT INTO dbo.PHRBNMEDTREATTYP (TreatmentType, TreatmentTypeDesc, ClaimType, StartDate, EndDate)
VALUES ('TOP', 'Outpatient', 'MCO', '19000101', '99991231'),
       ('TIN', 'Inpatient', 'MCI', '19000101', '99991231'),
       ('TBR', 'Childbirth', 'MCI', '19000101', '99991231')
GO
INSERT INTO dbo.PHRBNMEDFAMCAT (MedicalFamily, MedicalFamilyDescription, StartDate, EndDate)
VALUES ('F01', 'Employee', '19000101', '99991231'),
       ('F02', 'Spouse', '19000101', '99991231'),
       ('F03', 'Child', '19000101', '99991231')
GO
INSERT INTO dbo.PHRBNMEDCOSTYP (CostType, StartDate, EndDate)
VALUES ('K01', '19000101', '99991231'), ('K02', '19000101', '99991231'), ('K03', '19000101', '99991231')
GO
INSERT INTO dbo.PHRBNMEDTREATPLAF (CompanyID, PayType, PayArea, PayClass, PayGrade, TreatmentType, MedicalFamily, StartDate, EndDate)
VALUES ('*', '*', '*', '*', '*', 'TOP', 'F01', '19000101', '99991231'),
       ('C1A', 'MT1', 'MA1', 'MC1', 'MG1', 'TIN', 'F02', '19000101', '99991231'),
       ('C1A', '*', '*', '*', 'MG2', 'TBR', 'F03', '19000101', '99991231')
GO
INSERT INTO dbo.PHRBNMEDTREATCOVER (CompanyID, PayType, PayArea, PayClass, PayGrade, TreatmentType, MedicalFamily, CostType)
VALUES ('*', '*', '*', '*', '*', 'TIN', 'F01', 'K01'),
       ('C1A', 'MT1', 'MA1', 'MC1', 'MG1', 'TIN', 'F02', 'K02'),
       ('C1A', '*', '*', '*', 'MG2', 'TIN', 'F03', 'K03'),
       ('*', '*', '*', '*', '*', 'TBR', 'F01', 'K01'),
       ('*', '*', '*', '*', '*', 'TOP', 'F01', 'K01')
GO
INSERT INTO dbo.PCMEPAPPCONFIG (ConfigName, Value, Active) VALUES ('MEDCEKGENDER', 'True', '1')
GO
INSERT INTO dbo.PCMEPGENPARAM (Parameter, Value1, StartDate, EndDate)
VALUES ('BNTREATMELAHIRKAN', 'TBR', '20000101', '99991231'),
       ('BNGENDERMELAHIRKAN', 'F', '20000101', '99991231')
GO
INSERT INTO dbo.PHRPA0042 (EmployeeID, StartDate, EndDate, HeaderSequence, Sequence, ClaimType, ClaimStatus, TreatmentType, MedicalFamily, TotalAmount)
VALUES ('10000001', '20260110', '20260110', 1, 1, 'MCO', 'MS2', 'TOP', 'F01', 150000),
       ('10000001', '20260210', '20260212', 2, 1, 'MCI', 'MS1', 'TIN', 'F02', 900000),
       ('10000002', '20260115', '20260115', 1, 1, 'MCO', 'MS2', 'TOP', 'F01', 80000),
       ('10000003', '20260101', '20260131', 1, 1, 'MCI', 'MS2', 'TIN', 'F01', 500000)
GO
INSERT INTO dbo.PHRBNMEDCLAIMSTAT (MedicalClaimStatus, MedicalClaimStatusDesc) VALUES ('MS1', 'Submitted'), ('MS2', 'Approved')
GO
INSERT INTO dbo.PHRBNMEDCLAIMTYP (ClaimType, ClaimTypeDescription) VALUES ('MCO', 'Outpatient claim'), ('MCI', 'Inpatient claim')
GO
