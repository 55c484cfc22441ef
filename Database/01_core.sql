-- Core tables of the site: settings, user groups and page rights, organisation levels, job titles,
-- employees and users, with the rows a fresh install needs (one administrator).
SET NAMES utf8mb4;

CREATE TABLE TA_Settings (
  Setting_Key   VARCHAR(50)  NOT NULL PRIMARY KEY,
  Setting_Value VARCHAR(200) NOT NULL DEFAULT ''
);

CREATE TABLE TA_UserGroup (
  groupId                     INT AUTO_INCREMENT PRIMARY KEY,
  groupName                   VARCHAR(100) NOT NULL UNIQUE,
  IndividualUsers             INT NOT NULL DEFAULT 0,
  HasSpecialRights            INT NOT NULL DEFAULT 0,
  ReportsBasedOn              INT NOT NULL DEFAULT 0,
  AllowLeaveApprovalPastEntry INT NOT NULL DEFAULT 0,
  GradeLevel                  VARCHAR(50) NOT NULL DEFAULT '',
  ModifiedBy                  INT NULL,
  ModifiedDate                DATETIME NULL
);

CREATE TABLE TA_Page (
  Page_Id    INT NOT NULL PRIMARY KEY,
  Page_Name  VARCHAR(100) NOT NULL,
  Menu_Group VARCHAR(50) NOT NULL,
  Page_Url   VARCHAR(200) NOT NULL DEFAULT ''
);

CREATE TABLE TA_PageRights (
  groupId   INT NOT NULL,
  Page_Id   INT NOT NULL,
  addPrv    INT NOT NULL DEFAULT 0,
  viewPrv   INT NOT NULL DEFAULT 0,
  modifyPrv INT NOT NULL DEFAULT 0,
  deletePrv INT NOT NULL DEFAULT 0,
  PRIMARY KEY (groupId, Page_Id)
);

CREATE TABLE TA_Level (
  Level_Id        INT AUTO_INCREMENT PRIMARY KEY,
  Level_Name      VARCHAR(100) NOT NULL,
  Parent_Level_Id INT NOT NULL DEFAULT 0
);

CREATE TABLE TA_Designation (
  Designation_Id           INT AUTO_INCREMENT PRIMARY KEY,
  TitleName                VARCHAR(100) NOT NULL UNIQUE,
  Reporting_Designation_Id INT NOT NULL DEFAULT 0
);

CREATE TABLE TA_Employee (
  Employee_Id        INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Code_Id   VARCHAR(30)  NOT NULL UNIQUE,
  Employee_FirstName VARCHAR(100) NOT NULL,
  Gender             INT NOT NULL DEFAULT 1,
  Designation_Id     INT NOT NULL DEFAULT 0,
  Level_Id           INT NOT NULL DEFAULT 0,
  Category_Id        INT NOT NULL DEFAULT 0,
  EmployeeType_Id    INT NOT NULL DEFAULT 0,
  Grade_Id           INT NOT NULL DEFAULT 0,
  SwipeCard          VARCHAR(30)  NULL,
  Phone_Number       VARCHAR(30)  NULL,
  Email              VARCHAR(100) NULL,
  DateOfJoining      DATE NULL,
  Contractor_Id      INT NULL,
  ReportingPerson_Id INT NULL,
  InActive_Status    INT NOT NULL DEFAULT 0,
  CreatedBy          INT NULL,
  CreatedDate        DATETIME NULL,
  ModifiedBy         INT NULL,
  ModifiedDate       DATETIME NULL
);

CREATE TABLE TA_User (
  User_Id        INT AUTO_INCREMENT PRIMARY KEY,
  UserName       VARCHAR(50) NOT NULL UNIQUE,
  Password       CHAR(64)    NOT NULL,
  UserGroup_Id   INT NOT NULL,
  Employee_Id    INT NULL,
  Contractor_Id  INT NULL,
  Status         INT NOT NULL DEFAULT 1,
  LastLogoutTime DATETIME NULL
);

INSERT INTO TA_Settings (Setting_Key, Setting_Value) VALUES
  ('MDateFormat', 'dd/MM/yyyy'), ('IDateFormat', 'dd/MM/yyyy'), ('MTimeFormat', 'HH:mm'),
  ('SiteMapProvider', 'SiteMap'), ('GridCSS', ''), ('IsDashboardEnable', 'Yes'), ('packageID', '');

INSERT INTO TA_UserGroup (groupId, groupName, IndividualUsers) VALUES
  (1, 'Administrator', 0), (2, 'Contractor', 0);

INSERT INTO TA_Page (Page_Id, Page_Name, Menu_Group, Page_Url) VALUES
  (15,  'Entrance',                   'Device',            'Masters/TA_UI_Master_Entrance.aspx'),
  (21,  'User Groups',                'Previlege',         'Masters/TA_UI_Master_groupView.aspx'),
  (26,  'Conveyance Allowance',       'Payroll',           'Masters/TA_UI_Master_ConveyanceAllowanceView.aspx'),
  (95,  'Employee Type',              'EmployeeMaster',    'Masters/TA_UI_Master_EmployeeTypeAdd.aspx'),
  (179, 'Dashboard',                  'Dashboard',         'DashBoard.aspx'),
  (226, 'State',                      'EmployeeMaster',    'Masters/TA_UI_Master_StateModify.aspx'),
  (228, 'Grade',                      'EmployeeMaster',    'Masters/TA_UI_Master_GradeModify.aspx'),
  (243, 'Folder Configuration',       'Configuration',     'Masters/FolderConfiguration.aspx'),
  (248, 'Leave Sanction',             'Transactions',      'Transactions/TA_UI_Transactions_LeaveSanctionView.aspx'),
  (332, 'Contractor',                 'EmployeeMaster',    'Masters/TA_UI_Master_EmployeeContractorModify.aspx'),
  (337, 'Continuous Working Days',    'Continuos Reports', 'Reports/TA_UI_Report_ContinuousWorkingDays.aspx');

INSERT INTO TA_PageRights (groupId, Page_Id, addPrv, viewPrv, modifyPrv, deletePrv)
  SELECT 1, Page_Id, 1, 1, 1, 1 FROM TA_Page;

INSERT INTO TA_Level (Level_Id, Level_Name, Parent_Level_Id) VALUES (1, 'Head Office', 0);
INSERT INTO TA_Designation (Designation_Id, TitleName, Reporting_Designation_Id) VALUES (1, 'Administrator', 0);
INSERT INTO TA_Employee (Employee_Id, Employee_Code_Id, Employee_FirstName, Designation_Id, Level_Id, CreatedDate)
  VALUES (1, 'ADMIN', 'Administrator', 1, 1, NOW());
-- The administrator signs in as admin / admin123 (the password is kept as its SHA-256 hex).
INSERT INTO TA_User (UserName, Password, UserGroup_Id, Employee_Id) VALUES
  ('admin', '240be518fabd2724ddb6f04eeb1da5967448d7e831c08c8fa822809f74c720a9', 1, 1);
