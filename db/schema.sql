-- Schema of the back end's database (tables, functions and report procedures), for SQL Server.
-- Run it with the stand-in's script runner or with sqlcmd; batches are separated by GO lines.

CREATE TABLE dbo.PCMEPAPPCONFIG
(
    ConfigName VARCHAR(50) NULL,
    Value VARCHAR(255) NULL,
    Active VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PCMEPCOMPID
(
    CompanyID VARCHAR(20) NULL,
    CompanyDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PCMEPEMPAREA
(
    CompanyID VARCHAR(20) NULL,
    EmployeeArea VARCHAR(20) NULL,
    EmployeeAreaDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PCMEPEMPOFF
(
    EmployeeArea VARCHAR(20) NULL,
    EmployeeOffice VARCHAR(20) NULL,
    EmployeeOfficeDesc VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PCMEPEMPSTAT
(
    EmployeeStatus VARCHAR(20) NULL,
    EmployeeStatusDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PCMEPGENPARAM
(
    Parameter VARCHAR(100) NULL,
    Value1 VARCHAR(1000) NULL,
    Value2 VARCHAR(1000) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PCMEPGROUPPICREMINDER
(
    GroupID VARCHAR(20) NULL,
    UserName VARCHAR(100) NULL
);
GO

CREATE TABLE dbo.PCMEPMDCON
(
    TableName VARCHAR(50) NULL,
    Payroll VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PCMEPMDLIST
(
    TableName VARCHAR(50) NULL,
    LabelName VARCHAR(255) NULL,
    language VARCHAR(10) NULL,
    moduletype VARCHAR(10) NULL
);
GO

CREATE TABLE dbo.PCMEPMOVR
(
    MovementType VARCHAR(20) NULL,
    MovementReason VARCHAR(20) NULL,
    MovementReasonDesc VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PCMEPMOVTYP
(
    MovementType VARCHAR(20) NULL,
    MovementTypeDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PCMEPOMRECAP
(
    EmployeeID VARCHAR(20) NULL,
    FullName VARCHAR(100) NULL,
    isHead VARCHAR(1) NULL,
    DirectSupervisor1 VARCHAR(20) NULL,
    DirectSupervisor2 VARCHAR(20) NULL,
    DirectSupervisor3 VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCMEPPASSPATT
(
    PasswordPattern VARCHAR(20) NULL,
    QueryString VARCHAR(MAX) NULL
);
GO

CREATE TABLE dbo.PCMWFCUSTGRUPAPPR
(
    EmployeeID VARCHAR(20) NULL,
    RoleID VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCMWFDEFBIZFLOW
(
    BizFlowID VARCHAR(20) NULL,
    BizFlowName VARCHAR(255) NULL,
    Active VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PCMWFDEFBIZPROC
(
    BizProcessID VARCHAR(20) NULL,
    BizProcessName VARCHAR(255) NULL,
    Active VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PCMWFDEFTASK
(
    BizFlowID VARCHAR(20) NULL,
    TaskID VARCHAR(20) NULL,
    TaskName VARCHAR(255) NULL,
    Active VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PCMWFRUNAPPR
(
    RegID VARCHAR(50) NULL,
    Sequence INT NULL,
    EmployeeID VARCHAR(20) NULL,
    Position VARCHAR(20) NULL,
    Groups VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCMWFRUNBIZDATA
(
    RegID VARCHAR(50) NULL,
    BizProcessID VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCMWFRUNMAIN
(
    RegID VARCHAR(50) NULL,
    BizflowID VARCHAR(20) NULL,
    BizProcID VARCHAR(20) NULL,
    TaskIDLast VARCHAR(20) NULL,
    WorkflowStatus VARCHAR(10) NULL,
    EmpIDCreate VARCHAR(20) NULL,
    EmpIDAs VARCHAR(20) NULL,
    CreateDate VARCHAR(14) NULL,
    ChangeDate VARCHAR(14) NULL,
    Subject VARCHAR(255) NULL,
    Description VARCHAR(1000) NULL
);
GO

CREATE TABLE dbo.PCMWFRUNPIC
(
    RegID VARCHAR(50) NULL,
    Sequence INT NULL,
    PICEmpID VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCMWFRUNTASK
(
    RegID VARCHAR(50) NULL,
    Sequence INT NULL,
    BizFlowID VARCHAR(20) NULL,
    TaskID VARCHAR(20) NULL,
    FlowType VARCHAR(10) NULL,
    TaskStatus VARCHAR(10) NULL,
    ExecuteUser VARCHAR(100) NULL,
    ExecuteDate VARCHAR(14) NULL,
    InboundDate VARCHAR(14) NULL
);
GO

CREATE TABLE dbo.PCUSTPROFILEID
(
    ProfileID VARCHAR(20) NULL,
    ProfileDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PCUSTROLE
(
    Menu VARCHAR(50) NULL,
    RoleId VARCHAR(20) NULL,
    TableName VARCHAR(50) NULL,
    SubCode VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PCUSTROLEID
(
    RoleID VARCHAR(20) NULL,
    RoleDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDCLAIMSTAT
(
    MedicalClaimStatus VARCHAR(20) NULL,
    MedicalClaimStatusDesc VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDCLAIMTYP
(
    ClaimType VARCHAR(20) NULL,
    ClaimTypeDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDCOSTYP
(
    CostType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDFAMCAT
(
    MedicalFamily VARCHAR(20) NULL,
    MedicalFamilyDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDTREATCOVER
(
    CompanyID VARCHAR(20) NULL,
    PayType VARCHAR(20) NULL,
    PayArea VARCHAR(20) NULL,
    PayClass VARCHAR(20) NULL,
    PayGrade VARCHAR(20) NULL,
    TreatmentType VARCHAR(20) NULL,
    MedicalFamily VARCHAR(20) NULL,
    CostType VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDTREATPLAF
(
    CompanyID VARCHAR(20) NULL,
    PayType VARCHAR(20) NULL,
    PayArea VARCHAR(20) NULL,
    PayClass VARCHAR(20) NULL,
    PayGrade VARCHAR(20) NULL,
    TreatmentType VARCHAR(20) NULL,
    MedicalFamily VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRBNMEDTREATTYP
(
    TreatmentType VARCHAR(20) NULL,
    TreatmentTypeDesc VARCHAR(255) NULL,
    ClaimType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRCMTRFIXEDCAL
(
    scenario VARCHAR(20) NULL,
    EmployeeID VARCHAR(20) NULL,
    PayrollDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRCMTRVARIABLECAL
(
    scenario VARCHAR(20) NULL,
    EmployeeID VARCHAR(20) NULL,
    PayrollDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRELERLOG
(
    EmployeeID VARCHAR(20) NULL,
    TrainingType VARCHAR(20) NULL,
    TrainingEvent VARCHAR(20) NULL,
    LastSequence INT NULL
);
GO

CREATE TABLE dbo.PHRERECUSER
(
    EmployeeID VARCHAR(20) NULL,
    Email VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHROM0001
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    ObjectDescription VARCHAR(255) NULL,
    PositionHead VARCHAR(1) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0002
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    RelationshipDirectory VARCHAR(1) NULL,
    RelationshipClass VARCHAR(20) NULL,
    RelationshipObject VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0004
(
    ObjectID VARCHAR(20) NULL,
    OrganizationLevel VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHROM0006
(
    ObjectID VARCHAR(20) NULL,
    Job VARCHAR(20) NULL,
    VacancyStatus VARCHAR(10) NULL,
    RecPublish VARCHAR(1) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0008
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    Sequence INT NULL,
    QualType VARCHAR(20) NULL,
    Qualification VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0018
(
    ObjectID VARCHAR(20) NULL,
    JobLevel VARCHAR(20) NULL,
    JobFunction VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0028
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    DeliveryMethod VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0034
(
    ObjectID VARCHAR(20) NULL,
    Instructor VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0035
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    Status VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0036
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    EmployeeID VARCHAR(20) NULL,
    BookingStatus VARCHAR(20) NULL,
    Status VARCHAR(20) NULL,
    PreTest DECIMAL(18,2) NULL,
    PostTest DECIMAL(18,2) NULL,
    Notes VARCHAR(MAX) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0041
(
    ObjectID VARCHAR(20) NULL,
    Course VARCHAR(20) NULL,
    MinimumPassingScore DECIMAL(18,2) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROM0042
(
    ObjectClass VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    Course VARCHAR(20) NULL,
    Sequence INT NULL,
    OptionAnswer VARCHAR(20) NULL,
    TestType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROMCHARTCOLOR
(
    Template VARCHAR(20) NULL,
    OrganizationLevel VARCHAR(20) NULL,
    Color VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHROMJOBFUNCT
(
    JobFunction VARCHAR(20) NULL,
    JobFunctionDesc VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROMJOBLVL
(
    JobLevel VARCHAR(20) NULL,
    JobLevelDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHROMORGLVL
(
    OrganizationLevel VARCHAR(20) NULL,
    OrganizationLevelDesc VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRPA0001
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    FullName VARCHAR(100) NULL,
    Gender VARCHAR(20) NULL,
    BirthDate VARCHAR(8) NULL,
    IDCard VARCHAR(50) NULL,
    ExternalID VARCHAR(20) NULL,
    Picture VARCHAR(MAX) NULL
);
GO

CREATE TABLE dbo.PHRPA0002
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    CompanyID VARCHAR(20) NULL,
    EmployeeArea VARCHAR(20) NULL,
    EmployeeOffice VARCHAR(20) NULL,
    EmployeeStatus VARCHAR(20) NULL,
    EmployeeType VARCHAR(20) NULL,
    EmployeeSubType VARCHAR(20) NULL,
    PayrollGroup VARCHAR(20) NULL,
    Organization VARCHAR(20) NULL,
    Position VARCHAR(20) NULL,
    MovementReason VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRPA0003
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    PayrollType VARCHAR(20) NULL,
    PayrollArea VARCHAR(20) NULL,
    PayrollClass VARCHAR(20) NULL,
    PayrollGrade VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRPA0007
(
    EmployeeID VARCHAR(20) NULL,
    Sequence INT NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    MedicalFamilyCode VARCHAR(20) NULL,
    Name VARCHAR(100) NULL,
    MedicalFlag VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PHRPA0012
(
    EmployeeID VARCHAR(20) NULL,
    CommunicationType VARCHAR(20) NULL,
    CommunicationDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRPA0015
(
    EmployeeID VARCHAR(20) NULL,
    PaymentUpTo VARCHAR(8) NULL,
    RetroDate VARCHAR(8) NULL,
    CorrectStatus VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.PHRPA0017
(
    EmployeeID VARCHAR(20) NULL,
    AbsenceQuotaType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    StartDeduction VARCHAR(8) NULL,
    EndDeduction VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRPA0018
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    AbsenceType VARCHAR(20) NULL,
    TotalAbsenceTaken DECIMAL(18,2) NULL
);
GO

CREATE TABLE dbo.PHRPA0025
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    WorkScheduleType VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRPA0042
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    HeaderSequence INT NULL,
    Sequence INT NULL,
    ClaimType VARCHAR(20) NULL,
    ClaimStatus VARCHAR(20) NULL,
    TreatmentType VARCHAR(20) NULL,
    MedicalFamily VARCHAR(20) NULL,
    PatientName VARCHAR(100) NULL,
    PaymentPlanDate VARCHAR(8) NULL,
    MedicalName VARCHAR(100) NULL,
    MedicalAddress VARCHAR(255) NULL,
    Country VARCHAR(20) NULL,
    MedicalPhone VARCHAR(50) NULL,
    BatchNumber VARCHAR(20) NULL,
    RoomRate DECIMAL(18,2) NULL,
    DoctorName VARCHAR(100) NULL,
    FirstDiagnose VARCHAR(255) NULL,
    SecondDiagnose VARCHAR(255) NULL,
    MedicalAction VARCHAR(255) NULL,
    InvoiceNumber VARCHAR(50) NULL,
    InvoiceDate VARCHAR(8) NULL,
    Currency VARCHAR(20) NULL,
    TotalAmount DECIMAL(18,2) NULL,
    MonthlyPeriod VARCHAR(6) NULL,
    StartDateDeduction VARCHAR(8) NULL,
    Notes VARCHAR(MAX) NULL,
    CoverageByCompany DECIMAL(18,2) NULL,
    CoverageByEmployee DECIMAL(18,2) NULL
);
GO

CREATE TABLE dbo.phrpa0052
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    TaskType VARCHAR(20) NULL,
    TaskStatus VARCHAR(20) NULL,
    DateOfTask VARCHAR(8) NULL,
    GroupID VARCHAR(20) NULL,
    PIC1 VARCHAR(100) NULL,
    PIC2 VARCHAR(100) NULL,
    PIC3 VARCHAR(100) NULL,
    PIC4 VARCHAR(100) NULL,
    Notes VARCHAR(MAX) NULL
);
GO

CREATE TABLE dbo.PHRPA0060
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    TravelClass VARCHAR(20) NULL,
    TravelGrade VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRPA0125
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRPATASKSTAT
(
    TaskStatus VARCHAR(20) NULL,
    TaskStatusDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRPATASKTYP
(
    TaskType VARCHAR(20) NULL,
    TaskTypeDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRPYCURR
(
    Currency VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRPYPGCTRL
(
    PayrollGroup VARCHAR(20) NULL,
    PayrollPeriod VARCHAR(6) NULL
);
GO

CREATE TABLE dbo.PHRPYPGRAD
(
    PayrollClass VARCHAR(20) NULL,
    PayrollGrade VARCHAR(20) NULL,
    PayrollGradeDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRPYTR0300
(
    EmployeeID VARCHAR(20) NULL,
    Period VARCHAR(6) NULL,
    TaxOffice VARCHAR(20) NULL,
    NPWP VARCHAR(30) NULL,
    TaxCode VARCHAR(20) NULL,
    GrossIncome DECIMAL(18,2) NULL,
    TaxAmount DECIMAL(18,2) NULL
);
GO

CREATE TABLE dbo.PHRRC0001
(
    EmployeeID VARCHAR(20) NULL,
    BirthDate VARCHAR(8) NULL,
    IDCard VARCHAR(50) NULL
);
GO

CREATE TABLE dbo.PHRRC0002
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    CompanyID VARCHAR(20) NULL,
    Position VARCHAR(20) NULL,
    Job VARCHAR(20) NULL,
    ApplicantStatus VARCHAR(20) NULL,
    ApplicantAction VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRRC0027
(
    EmployeeID VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL,
    StartTime VARCHAR(8) NULL,
    EndTime VARCHAR(8) NULL,
    ActivityType VARCHAR(20) NULL,
    ActivityStatus VARCHAR(20) NULL,
    PersonInChargeInternal VARCHAR(100) NULL,
    PersonInChargeExternal VARCHAR(100) NULL,
    Address VARCHAR(255) NULL,
    Score DECIMAL(18,2) NULL,
    Result VARCHAR(255) NULL,
    Notes VARCHAR(MAX) NULL,
    CreateBy VARCHAR(100) NULL,
    CreateDate VARCHAR(14) NULL,
    ChangeBy VARCHAR(100) NULL,
    ChangeDate VARCHAR(14) NULL
);
GO

CREATE TABLE dbo.PHRRCACTIVSTAT
(
    ActivityStatus VARCHAR(20) NULL,
    ActivityStatusDescription VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRRCACTIVTYP
(
    ActivityType VARCHAR(20) NULL,
    ActivityTypeDesc VARCHAR(255) NULL
);
GO

CREATE TABLE dbo.PHRRCAPPACT
(
    ApplicantAction VARCHAR(20) NULL,
    ApplicantActionDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRRCAPPSTAT
(
    ApplicantStatus VARCHAR(20) NULL,
    ApplicantStatusDescription VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTMABSTYP
(
    AbsenceType VARCHAR(20) NULL,
    AbsenceTypeDesc VARCHAR(255) NULL,
    AbsenceQuotaType VARCHAR(20) NULL,
    LeaveQuota DECIMAL(18,2) NULL,
    QuotaDeduction VARCHAR(1) NULL,
    PaidType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTMQUOTYP
(
    AbsenceQuotaType VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.PHRTMWSCAL
(
    WorkScheduleType VARCHAR(20) NULL,
    DateSpecified VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTRQUESBANK
(
    TrainingEvent VARCHAR(20) NULL,
    ObjectID VARCHAR(20) NULL,
    ObjectClass VARCHAR(20) NULL,
    Course VARCHAR(20) NULL,
    Sequence INT NULL,
    UserAnswer VARCHAR(20) NULL,
    ValueResult DECIMAL(18,6) NULL,
    CreateBy VARCHAR(100) NULL
);
GO

CREATE TABLE dbo.PHRTRRES
(
    ResourceID VARCHAR(20) NULL,
    ResourceName VARCHAR(255) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTRTIMER
(
    ID VARCHAR(20) NULL,
    EmployeeID VARCHAR(20) NULL,
    Course VARCHAR(20) NULL,
    CourseType VARCHAR(20) NULL,
    Status VARCHAR(20) NULL,
    TimeStart VARCHAR(14) NULL,
    TimeEnd VARCHAR(14) NULL,
    Score DECIMAL(18,2) NULL
);
GO

CREATE TABLE dbo.PHRTVCOSTYP
(
    CostType VARCHAR(20) NULL,
    Wagetype VARCHAR(20) NULL,
    IsCountDay VARCHAR(1) NULL,
    CountDay INT NULL
);
GO

CREATE TABLE dbo.PHRTVTOACCOM
(
    CompanyID VARCHAR(20) NULL,
    TravelType VARCHAR(20) NULL,
    TravelGrade VARCHAR(20) NULL,
    TravelClass VARCHAR(20) NULL,
    Currency VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTVTOCOST
(
    CompanyID VARCHAR(20) NULL,
    TravelType VARCHAR(20) NULL,
    TravelGrade VARCHAR(20) NULL,
    TravelClass VARCHAR(20) NULL,
    Currency VARCHAR(20) NULL,
    CostType VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.PHRTVTOEMP
(
    CompanyID VARCHAR(20) NULL,
    PayrollClass VARCHAR(20) NULL,
    PayrollGrade VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.phrtvtoroute
(
    CompanyID VARCHAR(20) NULL,
    TravelType VARCHAR(20) NULL,
    TravelGrade VARCHAR(20) NULL,
    TravelClass VARCHAR(20) NULL,
    Currency VARCHAR(20) NULL,
    StartDate VARCHAR(8) NULL,
    EndDate VARCHAR(8) NULL
);
GO

CREATE TABLE dbo.SDATASOURCE
(
    DataSourceName VARCHAR(50) NULL,
    TableName VARCHAR(50) NULL
);
GO

CREATE TABLE dbo.SDATATABLE
(
    TableName VARCHAR(50) NULL,
    TableType VARCHAR(20) NULL,
    StoreTable VARCHAR(50) NULL
);
GO

CREATE TABLE dbo.SDATATABLEFIELD
(
    TableName VARCHAR(50) NULL,
    FieldName VARCHAR(50) NULL,
    KeyField VARCHAR(1) NULL,
    ValueField VARCHAR(1) NULL,
    DisplayValue VARCHAR(1) NULL
);
GO

CREATE TABLE dbo.SMESSAGE
(
    MessageID VARCHAR(20) NULL,
    Language VARCHAR(10) NULL,
    MessageText VARCHAR(MAX) NULL
);
GO

CREATE TABLE dbo.SUSER
(
    UserName VARCHAR(100) NULL,
    UserType VARCHAR(20) NULL,
    EmployeeID VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.SUSERGENERALDATA
(
    UserName VARCHAR(100) NULL,
    EmployeeID VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.SUSERROLE
(
    UserName VARCHAR(100) NULL,
    RoleId VARCHAR(20) NULL
);
GO

CREATE TABLE dbo.SUSERTOKEN
(
    Token VARCHAR(255) NULL,
    UserName VARCHAR(100) NULL
);
GO

CREATE FUNCTION dbo.fnUtilSplit
(
    @List VARCHAR(MAX),
    @Delimiter VARCHAR(10)
)
RETURNS @Items TABLE (Item VARCHAR(MAX))
AS
BEGIN
    IF @List IS NULL
        RETURN;
    DECLARE @Position INT = CHARINDEX(@Delimiter, @List);
    WHILE @Position > 0
    BEGIN
        INSERT INTO @Items (Item) VALUES (LTRIM(RTRIM(LEFT(@List, @Position - 1))));
        SET @List = SUBSTRING(@List, @Position + DATALENGTH(@Delimiter), DATALENGTH(@List));
        SET @Position = CHARINDEX(@Delimiter, @List);
    END
    INSERT INTO @Items (Item) VALUES (LTRIM(RTRIM(@List)));
    RETURN;
END
GO

CREATE FUNCTION dbo.fn_formatdatetime
(
    @Date DATETIME,
    @Format VARCHAR(50)
)
RETURNS VARCHAR(50)
AS
BEGIN
    -- A case-insensitive collation makes REPLACE match yyyy, mm and dd in any case.
    RETURN REPLACE(REPLACE(REPLACE(@Format COLLATE Latin1_General_CI_AS,
        'yyyy', CAST(YEAR(@Date) AS VARCHAR(4))),
        'mm', RIGHT('0' + CAST(MONTH(@Date) AS VARCHAR(2)), 2)),
        'dd', RIGHT('0' + CAST(DAY(@Date) AS VARCHAR(2)), 2));
END
GO

CREATE PROCEDURE dbo.RptSPTbulan
    @CompanyID VARCHAR(20),
    @Period VARCHAR(6),
    @PayrollGroup VARCHAR(20),
    @EmployeeArea VARCHAR(20),
    @EmployeeOffice VARCHAR(20)
AS
BEGIN
    SELECT  SUBSTRING(tr.Period, 5, 2) AS bulan,
            LEFT(tr.Period, 4) AS tahun,
            '0' AS pembetulan,
            tr.NPWP AS npwp_no,
            pa1.FullName AS emp_name,
            tr.TaxCode AS kode_pajak,
            tr.GrossIncome AS TGI,
            tr.TaxAmount AS MT,
            tr.EmployeeID
    FROM    dbo.PHRPYTR0300 AS tr
            -- Each employee's latest records that start by the month's last day ('31' bounds every month).
            INNER JOIN dbo.PHRPA0001 AS pa1 ON pa1.EmployeeID = tr.EmployeeID
                                               AND pa1.StartDate = (SELECT MAX(x.StartDate) FROM dbo.PHRPA0001 AS x
                                                                    WHERE x.EmployeeID = tr.EmployeeID AND x.StartDate <= @Period + '31')
            INNER JOIN dbo.PHRPA0002 AS pa2 ON pa2.EmployeeID = tr.EmployeeID
                                               AND pa2.StartDate = (SELECT MAX(x.StartDate) FROM dbo.PHRPA0002 AS x
                                                                    WHERE x.EmployeeID = tr.EmployeeID AND x.StartDate <= @Period + '31')
    WHERE   tr.Period = @Period
            AND (@CompanyID = '' OR pa2.CompanyID = @CompanyID)
            AND (@PayrollGroup = '' OR pa2.PayrollGroup = @PayrollGroup)
            AND (@EmployeeArea = '' OR pa2.EmployeeArea = @EmployeeArea)
            AND (@EmployeeOffice = '' OR pa2.EmployeeOffice = @EmployeeOffice)
    ORDER BY tr.EmployeeID
END
GO

CREATE PROCEDURE dbo.RptSPTahun
    @CompanyID VARCHAR(20),
    @Year VARCHAR(4),
    @TaxOffice VARCHAR(20),
    @EmployeeStatus VARCHAR(20),
    @PayrollGroup VARCHAR(20),
    @EmployeeIDFrom VARCHAR(20),
    @EmployeeIDTo VARCHAR(20)
AS
BEGIN
    -- bulan is always '12': the yearly report covers the whole tax year.
    SELECT  '12' AS bulan,
            @Year AS tahun,
            '0' AS pembetulan,
            tr.NPWP AS npwp_no,
            pa1.FullName AS emp_name,
            tr.TaxCode AS kode_pajak,
            SUM(tr.GrossIncome) AS TGI,
            SUM(tr.TaxAmount) AS MT,
            tr.EmployeeID
    FROM    dbo.PHRPYTR0300 AS tr
            -- Each employee's latest records that start by the year's last day.
            INNER JOIN dbo.PHRPA0001 AS pa1 ON pa1.EmployeeID = tr.EmployeeID
                                               AND pa1.StartDate = (SELECT MAX(x.StartDate) FROM dbo.PHRPA0001 AS x
                                                                    WHERE x.EmployeeID = tr.EmployeeID AND x.StartDate <= @Year + '1231')
            INNER JOIN dbo.PHRPA0002 AS pa2 ON pa2.EmployeeID = tr.EmployeeID
                                               AND pa2.StartDate = (SELECT MAX(x.StartDate) FROM dbo.PHRPA0002 AS x
                                                                    WHERE x.EmployeeID = tr.EmployeeID AND x.StartDate <= @Year + '1231')
    WHERE   LEFT(tr.Period, 4) = @Year
            AND (@CompanyID = '' OR pa2.CompanyID = @CompanyID)
            AND (@TaxOffice = '' OR tr.TaxOffice = @TaxOffice)
            AND (@EmployeeStatus = '' OR pa2.EmployeeStatus = @EmployeeStatus)
            AND (@PayrollGroup = '' OR pa2.PayrollGroup = @PayrollGroup)
            AND (@EmployeeIDFrom = '' OR tr.EmployeeID >= @EmployeeIDFrom)
            AND (@EmployeeIDTo = '' OR tr.EmployeeID <= @EmployeeIDTo)
    GROUP BY tr.EmployeeID,
            tr.NPWP,
            pa1.FullName,
            tr.TaxCode
    ORDER BY tr.EmployeeID
END
GO
