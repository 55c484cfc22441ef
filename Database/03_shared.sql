-- Tables that several parts of the site share: places, contractors, the dashboard's boards and the
-- group rights on them, and the pages a licence grants.
SET NAMES utf8mb4;

CREATE TABLE TA_Country (
  ID    INT AUTO_INCREMENT PRIMARY KEY,
  Title VARCHAR(100) NOT NULL UNIQUE
);

CREATE TABLE TA_State (
  ID         INT AUTO_INCREMENT PRIMARY KEY,
  Title      VARCHAR(100) NOT NULL,
  Country_Id INT NOT NULL,
  ModifiedBy INT NULL,
  ModifiedDate DATETIME NULL
);

CREATE TABLE TA_City (
  ID       INT AUTO_INCREMENT PRIMARY KEY,
  Title    VARCHAR(100) NOT NULL,
  State_Id INT NOT NULL
);

CREATE TABLE TA_Contractor (
  Contractor_Id   INT AUTO_INCREMENT PRIMARY KEY,
  Contractor_Code VARCHAR(30)  NOT NULL UNIQUE,
  Contractor_Name VARCHAR(100) NOT NULL,
  ContactPerson   VARCHAR(100) NULL,
  EmailId         VARCHAR(100) NULL,
  Phone_Number    VARCHAR(30)  NULL,
  Street1         VARCHAR(200) NULL,
  Street2         VARCHAR(200) NULL,
  District        VARCHAR(100) NULL,
  CityID          INT NOT NULL DEFAULT 0,
  StateID         INT NOT NULL DEFAULT 0,
  CountryID       INT NOT NULL DEFAULT 0,
  Pincode         VARCHAR(20)  NULL,
  GSTNumber       VARCHAR(30)  NULL,
  CreatedBy       INT NULL,
  CreatedDate     DATETIME NULL,
  ModifiedBy      INT NULL,
  ModifiedDate    DATETIME NULL
);

-- The figures a dashboard board can show; BoardName is AttendanceData, ApprovalData or ExceptionData.
CREATE TABLE TA_DashboardBoard (
  DataId         INT NOT NULL PRIMARY KEY,
  BoardName      VARCHAR(30) NOT NULL,
  BoardChildName VARCHAR(50) NOT NULL
);

-- Which figures a user group sees (ViewPrev) and how its dashboard shows them (tiles, grid, chart).
CREATE TABLE TA_DashboardRights (
  groupId      INT NOT NULL,
  DataId       INT NOT NULL,
  ViewPrev     INT NOT NULL DEFAULT 0,
  Dash         INT NOT NULL DEFAULT 0,
  Grid         INT NOT NULL DEFAULT 0,
  Chart        INT NOT NULL DEFAULT 0,
  ModifiedBy   INT NULL,
  ModifiedDate DATETIME NULL,
  PRIMARY KEY (groupId, DataId)
);

-- The pages an installed licence grants. No licence is shipped, so a fresh install has none.
CREATE TABLE TA_LicensePage (
  Page_Id INT NOT NULL PRIMARY KEY
);

INSERT INTO TA_Country (ID, Title) VALUES (1, 'India');

INSERT INTO TA_DashboardBoard (DataId, BoardName, BoardChildName) VALUES
  (1, 'AttendanceData', 'Present'), (2, 'AttendanceData', 'Absent'), (3, 'AttendanceData', 'Approved Leave'),
  (4, 'AttendanceData', 'Approved Onduty'), (5, 'AttendanceData', 'Punctuality'), (6, 'AttendanceData', 'Attendance Summary'),
  (7, 'ApprovalData', 'Leave'), (8, 'ApprovalData', 'Onduty'), (9, 'ApprovalData', 'Permission'),
  (10, 'ExceptionData', 'Late Entry'), (11, 'ExceptionData', 'Early Exit'), (12, 'ExceptionData', 'Less Hours Worked'),
  (13, 'ExceptionData', 'Approved Overtime'), (14, 'ExceptionData', 'Discrepancy'), (15, 'ExceptionData', 'Non Processed Record');

INSERT INTO TA_DashboardRights (groupId, DataId, ViewPrev, Dash, Grid, Chart)
  SELECT 1, DataId, 1, 1, 1, 1 FROM TA_DashboardBoard;

DELIMITER //

CREATE PROCEDURE Proc_TA_CheckPageExistsInLicense(IN p_PageId INT)
BEGIN
  SELECT COUNT(*) FROM TA_LicensePage WHERE Page_Id = p_PageId;
END //

DELIMITER ;
