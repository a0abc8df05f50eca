-- Travel, training and workflow rows (employees 2xxxxxxx).
INSERT INTO dbo.PHRPA0002 (EmployeeID, StartDate, EndDate, CompanyID, EmployeeStatus, Position)
VALUES ('20000001', '19000101', '99991231', 'C2A', '01', ''), ('20000002', '19000101', '99991231', 'C2B', '01', ''),
       ('20000021', '19000101', '99991231', 'C2A', '01', '2POSA'), ('20000003', '19000101', '99991231', 'C2A', '01', '')
GO
INSERT INTO dbo.PHRPA0003 (EmployeeID, StartDate, PayrollClass, PayrollGrade)
VALUES ('20000001', '19000101', '2PC', '2PG'), ('20000002', '19000101', '2PD', '2PH')
GO
INSERT INTO dbo.PHRPA0060 (EmployeeID, StartDate, EndDate, TravelClass, TravelGrade)
VALUES ('20000001', '19000101', '99991231', '2TC', '2TG'), ('20000002', '19000101', '99991231', '2TD', '2TH')
GO
INSERT INTO dbo.PHRTVTOEMP (CompanyID, PayrollClass, PayrollGrade, StartDate, EndDate)
VALUES ('C2A', '2PC', '2PG', '19000101', '99991231'), ('*', '*', '*', '19000101', '99991231'),
       ('C2A', '2PC', '2PG', '19000101', '19001231'), ('C2B', '2PC', '2PG', '19000101', '99991231')
GO
INSERT INTO dbo.phrtvtoroute (CompanyID, TravelType, TravelGrade, TravelClass, Currency, StartDate, EndDate)
VALUES ('C2A', '2TT1', '2TG', '2TC', '2CU', '19000101', '99991231'), ('*', '*', '*', '*', '2CU', '19000101', '99991231'),
       ('C2A', '2TT1', '2TG', '2TC', '2CX', '19000101', '99991231'), ('C2A', '2TT2', '2TG', '2TC', '2CU', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTVTOACCOM (CompanyID, TravelType, TravelGrade, TravelClass, Currency, StartDate, EndDate)
VALUES ('C2A', '2TT1', '2TG', '2TC', '2CU', '19000101', '99991231'), ('*', '*', '*', '*', '2CU', '19000101', '99991231'),
       ('C2A', '2TT1', '2TG', '2TD', '2CU', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTVTOCOST (CompanyID, TravelType, TravelGrade, TravelClass, Currency, CostType, StartDate, EndDate)
VALUES ('C2A', '2TT1', '2TG', '2TC', '2CU', '2CT1', '19000101', '99991231'), ('*', '*', '*', '*', '2CV', '2CT2', '19000101', '99991231'),
       ('C2A', '2TT2', '2TG', '2TC', '2CX', '2CT3', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTVCOSTYP (CostType, Wagetype, IsCountDay, CountDay) VALUES ('2CT1', '2W1', '1', 3), ('2CT2', '2W2', '0', 0), ('2CT3', '2W3', '0', 0)
GO
INSERT INTO dbo.PHRPYCURR (Currency) VALUES ('2CU'), ('2CV'), ('2CX')
GO
INSERT INTO dbo.PHROM0001 (ObjectClass, ObjectID, ObjectDescription, StartDate, EndDate)
VALUES ('DT', '2DT1', 'Safety', '19000101', '99991231'), ('DT', '2DT2', 'Leadership', '19000101', '99991231'),
       ('DE', '2DE1', 'Safety March', '19000101', '99991231'), ('DE', '2DE2', 'Leadership May', '19000101', '99991231'),
       ('DE', '2DE3', 'Safety June', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0002 (ObjectClass, ObjectID, RelationshipDirectory, RelationshipClass, RelationshipObject, StartDate, EndDate)
VALUES ('DT', '2DT1', 'B', 'DG', '2DG1', '19000101', '99991231'), ('DT', '2DT2', 'B', 'DG', '2DG2', '19000101', '99991231'),
       ('DE', '2DE1', 'B', 'DT', '2DT1', '19000101', '99991231'), ('DE', '2DE2', 'B', 'DT', '2DT2', '19000101', '99991231'),
       ('DE', '2DE3', 'B', 'DT', '2DT1', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0035 (ObjectClass, ObjectID, Status, StartDate, EndDate)
VALUES ('DE', '2DE1', 'P', '19000101', '99991231'), ('DE', '2DE2', 'P', '19000101', '99991231'), ('DE', '2DE3', 'C', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0028 (ObjectClass, ObjectID, DeliveryMethod, StartDate, EndDate)
VALUES ('DT', '2DT1', '0002', '19000101', '99991231'), ('DT', '2DT2', '0001', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0036 (ObjectClass, ObjectID, EmployeeID, BookingStatus, Status, Notes, StartDate, EndDate)
VALUES ('DE', '2DE1', '20000011', '01', '00', 'Room 2', '19000101', '99991231'), ('DE', '2DE1', '20000012', '01', '00', NULL, '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0034 (ObjectID, Instructor, StartDate, EndDate) VALUES ('2DE1', '2R1', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTRRES (ResourceID, ResourceName, StartDate, EndDate) VALUES ('2R1', 'Ann Tutor', '19000101', '99991231')
GO
INSERT INTO dbo.PHROM0042 (ObjectClass, ObjectID, Course, Sequence, OptionAnswer, TestType, StartDate, EndDate)
VALUES ('DT', '2DT1', '2C1', 4, 'B', 'PRE', '19000101', '99991231'), ('DT', '2DT1', '2C2', 1, 'A', 'POST', '19000101', '99991231')
GO
INSERT INTO dbo.PHRTRQUESBANK (TrainingEvent, ObjectID, ObjectClass, Course, Sequence, ValueResult, CreateBy)
VALUES ('2DE1', '2DT1', 'DT', '2C1', 1, 0.25, 'u2ann'), ('2DE1', '2DT1', 'DT', '2C1', 2, 0.25, 'u2ann'),
       ('2DE1', '2DT1', 'DT', '2C1', 3, 0.25, 'u2ann'), ('2DE1', '2DT1', 'DT', '2C1', 4, NULL, NULL),
       ('2DE1', '2DT1', 'DT', '2C2', 1, 0.25, 'u2ann'), ('2DE1', '2DT1', 'DT', '2C2', 2, 0.25, 'u2ann')
GO
INSERT INTO dbo.PHRTRTIMER (ID, EmployeeID, Course, CourseType, Status) VALUES ('2T1', '20000011', '2C1', 'E', 'O'), ('2T2', '20000011', '2C2', 'E', 'O')
GO
INSERT INTO dbo.PHRELERLOG (EmployeeID, TrainingType, TrainingEvent, LastSequence) VALUES ('20000011', '2DT1', '2DE1', 1)
GO
INSERT INTO dbo.PHROM0041 (ObjectID, Course, MinimumPassingScore, StartDate, EndDate)
VALUES ('2DT1', '2C1', 70, '19000101', '99991231'), ('2DT1', '2C2', 70, '19000101', '99991231')
GO
INSERT INTO dbo.PCMEPGENPARAM (Parameter, Value1, Value2, StartDate, EndDate) VALUES ('ELERTESTTYPE', 'PRE', 'POST', '19000101', '99991231')
GO
INSERT INTO dbo.SDATATABLEFIELD (TableName, FieldName, KeyField, ValueField, DisplayValue)
VALUES ('PHRELERLOG', 'EmployeeID', '1', '0', '0'), ('PHRELERLOG', 'TrainingType', '1', '0', '0'),
       ('PHRELERLOG', 'TrainingEvent', '1', '0', '0'), ('PHRELERLOG', 'LastSequence', '0', '0', '0'),
       ('PHROM0036', 'ObjectClass', '1', '0', '0'), ('PHROM0036', 'ObjectID', '1', '0', '0'),
       ('PHROM0036', 'EmployeeID', '1', '0', '0'), ('PHROM0036', 'StartDate', '1', '0', '0'),
       ('PHROM0036', 'EndDate', '0', '0', '0'), ('PHROM0036', 'BookingStatus', '0', '0', '0'),
       ('PHROM0036', 'Status', '0', '0', '0'), ('PHROM0036', 'PreTest', '0', '0', '0'),
       ('PHROM0036', 'PostTest', '0', '0', '0'), ('PHROM0036', 'Notes', '0', '0', '0')
GO
INSERT INTO dbo.SUSERTOKEN (Token, UserName) VALUES ('t2wf', 'u2wf')
GO
INSERT INTO dbo.SUSERGENERALDATA (UserName, EmployeeID) VALUES ('u2ann', '20000011'), ('u2wf', '20000021')
GO
INSERT INTO dbo.PHRPA0001 (EmployeeID, StartDate, EndDate, FullName)
VALUES ('20000021', '19000101', '99991231', 'Wendy'), ('20000022', '19000101', '99991231', 'Victor'), ('20000023', '19000101', '99991231', 'Uma')
GO
INSERT INTO dbo.PCMWFCUSTGRUPAPPR (EmployeeID, RoleID) VALUES ('20000021', '2ROLE')
GO
INSERT INTO dbo.PCMWFRUNMAIN (RegID, BizflowID, BizProcID, TaskIDLast, WorkflowStatus, EmpIDCreate, EmpIDAs, CreateDate, Subject)
VALUES ('2000', '2BF', '2BP', '2TK1', 'U', '20000021', '20000022', '20250102090000', 'On behalf'),
       ('2001', '2BF', '2BP', '2TK1', 'U', '20000021', '20000021', '20250102090000', 'Own'),
       ('2002', '2BF', '2BP', '2TK1', 'U', '20000022', '20000021', '20250102090000', 'For me'),
       ('2003', '2BF', '2BP', '2TK1', 'U', '20000022', '20000022', '20250102090000', 'To me'),
       ('2004', '2BF', '2BP', '2TK1', 'U', '20000023', '20000023', '20250102090000', 'To my position'),
       ('2005', '2BF', '2BP', '2TK1', 'U', '20000022', '20000022', '20250102090000', 'To my role'),
       ('2006', '2BF', '2BP', '2TK1', 'U', '20000022', '20000022', '20250102090000', 'To another'),
       ('2010', '2BF', '2BP', '2TK1', 'F', '20000021', '20000022', '20250102090000', 'On behalf'),
       ('2011', '2BF', '2BP', '2TK1', 'F', '20000021', '20000021', '20250102090000', 'Own'),
       ('2013', '2BF', '2BP', '2TK1', 'F', '20000022', '20000022', '20250102090000', 'To me'),
       ('2014', '2BF', '2BP', '2TK1', 'F', '20000023', '20000023', '20250102090000', 'To my position'),
       ('2015', '2BF', '2BP', '2TK1', 'F', '20000022', '20000022', '20250102090000', 'To my role')
GO
INSERT INTO dbo.PCMWFRUNBIZDATA (RegID, BizProcessID)
VALUES ('2000', '2BP'), ('2001', '2BP'), ('2002', '2BP'), ('2003', '2BP'), ('2004', '2BP'), ('2005', '2BP'), ('2006', '2BP'),
       ('2010', '2BP'), ('2011', '2BP'), ('2013', '2BP'), ('2014', '2BP'), ('2015', '2BP')
GO
INSERT INTO dbo.PCMWFRUNTASK (RegID, Sequence, BizFlowID, TaskID, FlowType, TaskStatus, ExecuteUser, ExecuteDate)
VALUES ('2001', 1, '2BF', '2TK1', '200', 'O', 'u2x', '20250103100000'), ('2003', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL),
       ('2004', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL), ('2005', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL),
       ('2006', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL), ('2013', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL),
       ('2014', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL), ('2015', 1, '2BF', '2TK1', '200', 'O', 'u2x', NULL)
GO
INSERT INTO dbo.PCMWFRUNAPPR (RegID, Sequence, EmployeeID, Position, Groups)
VALUES ('2003', 1, '20000021', '', ''), ('2004', 1, '', '2POSA', ''), ('2005', 1, '', '', '2ROLE'), ('2006', 1, '20000099', '2POSX', '2ROLX'),
       ('2013', 1, '20000021', '', ''), ('2014', 1, '', '2POSA', ''), ('2015', 1, '', '', '2ROLE')
GO
INSERT INTO dbo.PCMWFDEFBIZPROC (BizProcessID, BizProcessName, Active) VALUES ('2BP', 'Leave request', '1')
GO
INSERT INTO dbo.PCMWFDEFBIZFLOW (BizFlowID, BizFlowName, Active) VALUES ('2BF', 'Leave flow', '1')
GO
INSERT INTO dbo.PCMWFDEFTASK (BizFlowID, TaskID, TaskName, Active) VALUES ('2BF', '2TK1', 'Approve', '1')
GO
