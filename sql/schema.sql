-- QuasaLia.TELLALOR database: the tables, views and procedure that the DAL's SQL names.
-- Run on SQL Server with sqlcmd; the SQL Server stand-in in stubs/SqlServer loads it at start.

CREATE TABLE City (
    CityCode int NOT NULL PRIMARY KEY,
    CountryCode int,
    CityName nvarchar(100)
);
CREATE TABLE T_Dict (
    DictCode nvarchar(50) NOT NULL,
    DictName nvarchar(100),
    ParentCode nvarchar(50)
);
CREATE TABLE T_FAQ (
    FAQID int IDENTITY(1,1) PRIMARY KEY,
    FAQCategory nvarchar(100),
    FAQTitle nvarchar(1000),
    FAQAnswer nvarchar(max),
    OrderNumber int
);
CREATE TABLE T_User (
    UserID int IDENTITY(1,1) PRIMARY KEY,
    Email nvarchar(100),
    ContactEmail nvarchar(100),
    Password nvarchar(100),
    Photo nvarchar(100),
    PersonalIntroduce nvarchar(2000),
    HomepageAddress nvarchar(200),
    Address nvarchar(1000),
    NickName nvarchar(100),
    RegisterTime datetime,
    RealName nvarchar(100),
    AlipayAccountNumber nvarchar(100),
    IDNumber nvarchar(20),
    ADReceiver bit,
    MessageStatus bit,
    CommentStataus bit,
    Authenticated bit,
    QuasaLia bit,
    SinaWeiboShow varchar(2000),
    Balance decimal(18,2) NOT NULL DEFAULT 0,
    Status nvarchar(100),
    HomepageAddressEdited bit NOT NULL DEFAULT 0
);
CREATE TABLE T_UserWebURL (
    UrlId int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    Name nvarchar(200),
    URL nvarchar(500)
);
CREATE TABLE T_Administrators (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LoginName nvarchar(100)
);
CREATE TABLE T_DataAuthorization (
    UserID int,
    ObjectID int,
    ObjectType nvarchar(50)
);
CREATE TABLE T_Project (
    ProjectID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    ProjectName nvarchar(100),
    Description nvarchar(1000),
    ProjectPhoto nvarchar(100),
    CategoryID nvarchar(100),
    CategoryDesc nvarchar(100),
    CityCode nvarchar(100),
    Status nvarchar(100),
    Goal decimal(18,2),
    DueDate datetime,
    VideoCode nvarchar(max),
    DetailDesc nvarchar(max),
    BackEmail nvarchar(1000),
    CancelEmail nvarchar(1000),
    ADContent nvarchar(1000),
    ADPhoto nvarchar(500),
    Editor nvarchar(100),
    CreationCode nvarchar(100),
    CreateTime datetime
);
CREATE TABLE T_ProjectReward (
    RewardID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int,
    Amount decimal(18,2),
    Description nvarchar(1000)
);
CREATE TABLE T_ProjectBack (
    BackID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int,
    UserID int,
    RewardID int,
    Amount decimal(18,2),
    Status nvarchar(20),
    BackTime datetime
);
CREATE TABLE T_ProjectRecommended (
    ProjectID int,
    RecommendCategory nvarchar(50),
    ProjectCategoryID int
);
CREATE TABLE T_Subscribe (
    ProjectID int,
    Email nvarchar(100),
    CreatedTime datetime DEFAULT (GETDATE()),
    IsSended bit NOT NULL DEFAULT 0
);
CREATE TABLE T_ProjectNoticeSubscribe (
    ProjectID int,
    UserID int,
    CreatedTime datetime
);
CREATE TABLE T_PopularizeSource (
    SourceID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int,
    SourceName nvarchar(100),
    SourceIdentity nvarchar(100),
    SourceStartDate datetime,
    SourceRemark nvarchar(500),
    AccessCount int NOT NULL DEFAULT 0
);
CREATE TABLE T_ProjectCreationCode (
    CreateCode nvarchar(100) NOT NULL PRIMARY KEY,
    UserID int,
    IsUsed bit,
    ExpiredDate datetime,
    ProposalID int,
    Editor nvarchar(100)
);
CREATE TABLE T_ProjectFAQ (
    ProjectID int,
    Sequnce int,
    QuestionTitle nvarchar(500),
    Answer nvarchar(max),
    LastUpdate datetime DEFAULT (GETDATE())
);
CREATE TABLE T_ProjectProposal (
    ProposalID int IDENTITY(1,1) PRIMARY KEY,
    Description nvarchar(1000),
    UserID int,
    CreatedTime datetime,
    CatetoryID int,
    CategoryDesc nvarchar(100),
    Goal nvarchar(100),
    RewardInfo nvarchar(1000),
    RelatedInformation nvarchar(1000),
    Status nvarchar(100)
);
CREATE TABLE T_ProjectSurvey (
    ProjectID int NOT NULL PRIMARY KEY,
    Deadline datetime,
    StartDate datetime
);
CREATE TABLE T_ProjectSurveyReport (
    ReportID int IDENTITY(1,1) PRIMARY KEY,
    RewardID int,
    ProjectID int,
    ReportContent nvarchar(max),
    Amount decimal(18,2)
);
CREATE TABLE T_ProjectUpdate (
    UpdateID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int,
    UpdateTitle nvarchar(200),
    UpdateContent nvarchar(max),
    UpdateTime datetime,
    OnlyBacker bit,
    Sequnce int
);
CREATE TABLE T_UpdateComments (
    CommentID int IDENTITY(1,1) PRIMARY KEY,
    UpdateID int,
    UserID int,
    UserNickName nvarchar(100),
    IsProjectOwner bit,
    CommentContent nvarchar(max),
    CreatedTime datetime
);
CREATE TABLE T_Active (
    ActiveId int IDENTITY(1,1) PRIMARY KEY,
    ProjectId int,
    UserId int,
    ActiveTypeId int,
    UpdateId int,
    CommentID int,
    OccurDate datetime
);
CREATE TABLE T_Message (
    MessageID int IDENTITY(1,1) PRIMARY KEY,
    [From] int,
    [To] int,
    Title nvarchar(500),
    [Content] nvarchar(max),
    Status nvarchar(100),
    CreatedTime datetime,
    CreatedBy nvarchar(100),
    MsgCategory varchar(50),
    ProjectId int,
    ProposalId int
);
CREATE TABLE T_Order (
    OrderNo varchar(20) NOT NULL PRIMARY KEY,
    UserID int,
    Amount decimal(18,2),
    CreateDate datetime,
    Status varchar(20),
    SuccessDate datetime
);
CREATE TABLE T_Sequence (
    SeqName varchar(100) NOT NULL PRIMARY KEY,
    SeqValue int NOT NULL
);
GO

CREATE VIEW V_Location AS
SELECT CityCode, CityName AS Location FROM City;
GO

CREATE VIEW V_LOCKED_PAID_BACK AS
SELECT BackID, ProjectID, UserID, RewardID, Amount, Status, BackTime
FROM T_ProjectBack
WHERE Status = 'LOCKED' OR Status = 'PAID';
GO

CREATE VIEW V_ProjectDetail AS
SELECT p.ProjectID, p.UserID, p.ProjectName, p.Description, p.ProjectPhoto, p.CategoryID, p.CategoryDesc,
       p.CityCode, p.Status, p.Goal, p.DueDate, p.VideoCode, p.DetailDesc, p.BackEmail, p.CancelEmail,
       p.ADContent, p.ADPhoto, p.Editor, p.CreationCode, p.CreateTime,
       u.NickName, u.Photo AS ProjectUserPhoto, loc.Location,
       (SELECT COUNT(b.BackID) FROM V_LOCKED_PAID_BACK b WHERE b.ProjectID = p.ProjectID) AS BackCount,
       (SELECT ISNULL(SUM(b.Amount), 0) FROM V_LOCKED_PAID_BACK b WHERE b.ProjectID = p.ProjectID) AS TotalBackAmount,
       (SELECT ISNULL(SUM(b.Amount), 0) FROM V_LOCKED_PAID_BACK b WHERE b.ProjectID = p.ProjectID) * 100 / NULLIF(p.Goal, 0) AS Percentage,
       DATEDIFF(d, GETDATE(), p.DueDate) AS DuaDays
FROM T_Project p
    LEFT JOIN T_User u ON u.UserID = p.UserID
    LEFT JOIN V_Location loc ON loc.CityCode = p.CityCode;
GO

CREATE VIEW V_ActiveDetail AS
SELECT a.ActiveId, a.ProjectId, a.UserId, a.ActiveTypeId, a.UpdateId, a.CommentID, a.OccurDate,
       p.ProjectName, p.CategoryDesc, u.NickName, u.Photo
FROM T_Active a
    LEFT JOIN T_Project p ON p.ProjectID = a.ProjectId
    LEFT JOIN T_User u ON u.UserID = a.UserId;
GO

CREATE VIEW V_UserMoney AS
SELECT UserID, 'Balance' AS MoneyType, Balance AS Amount FROM T_User
UNION ALL
SELECT UserID, 'Locked', SUM(Amount) FROM T_ProjectBack WHERE Status = 'LOCKED' GROUP BY UserID;
GO

CREATE PROCEDURE GetLastSequenceValue @seqName varchar(100)
AS
UPDATE T_Sequence SET SeqValue = SeqValue + 1 WHERE SeqName = @seqName;
INSERT INTO T_Sequence (SeqName, SeqValue) SELECT @seqName, 1 WHERE NOT EXISTS (SELECT 1 FROM T_Sequence WHERE SeqName = @seqName);
SELECT SeqValue FROM T_Sequence WHERE SeqName = @seqName;
GO
