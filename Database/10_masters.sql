-- Masters: grades, employee categories and types, conveyance allowance policies and the folders the
-- imports read, with the stored procedures of their pages (states and countries are in 03_shared.sql).
SET NAMES utf8mb4;

CREATE TABLE TA_Grade (
  Grade_Id     INT AUTO_INCREMENT PRIMARY KEY,
  Grade_Name   VARCHAR(100) NOT NULL,
  Grade_Level  INT NOT NULL DEFAULT 1,
  ModifiedBy   INT NULL,
  ModifiedDate DATETIME NULL
);

CREATE TABLE TA_EmployeeCategory (
  Category_Id   INT AUTO_INCREMENT PRIMARY KEY,
  Category_Name VARCHAR(100) NOT NULL UNIQUE
);

-- An employee type belongs to a category; flexible timings and the display in My Profile are 1/0.
CREATE TABLE TA_EmployeeType (
  Type_Id               INT AUTO_INCREMENT PRIMARY KEY,
  Type_Name             VARCHAR(100) NOT NULL,
  Category_Id           INT NOT NULL DEFAULT 0,
  IsFlexible            INT NOT NULL DEFAULT 0,
  IsDisplayMyProfile    INT NOT NULL DEFAULT 0,
  MaxAllowedWorkingDays INT NOT NULL DEFAULT 0,
  CreatedBy             INT NULL,
  CreatedDate           DATETIME NULL
);

-- A conveyance allowance policy of a company (a level): for the employee categories and types listed
-- (comma-separated ids, empty for all) and a gender (1 male, 2 female, 0 both), a fixed amount or a
-- percentage (Con_type 'Amount' or 'Percentage'), up to a limit.
CREATE TABLE TA_ConveyancePolicy (
  ConPolicy_Id  INT AUTO_INCREMENT PRIMARY KEY,
  ConPolicyName VARCHAR(100) NOT NULL,
  Company_Id    INT NOT NULL,
  Category_Ids  VARCHAR(200) NOT NULL DEFAULT '',
  Type_Ids      VARCHAR(200) NOT NULL DEFAULT '',
  Gender        INT NOT NULL DEFAULT 0,
  LimitAmount   DECIMAL(12,2) NOT NULL DEFAULT 0,
  Con_type      VARCHAR(20) NOT NULL DEFAULT 'Amount',
  conAmount     DECIMAL(12,2) NOT NULL DEFAULT 0,
  conPercentage DECIMAL(5,2) NOT NULL DEFAULT 0
);

-- The folders the imports read (employee master, approved on duty and leave, attendance data); the
-- latest row holds the paths in force.
CREATE TABLE TA_FolderPath (
  FolderPath_Id      INT AUTO_INCREMENT PRIMARY KEY,
  EmployeeFolderPath VARCHAR(500) NOT NULL DEFAULT '',
  OndutyFolderPath   VARCHAR(500) NOT NULL DEFAULT '',
  LeaveFolderPath    VARCHAR(500) NOT NULL DEFAULT '',
  AttendanceData     VARCHAR(500) NOT NULL DEFAULT '',
  CreatedBy          INT NULL,
  CreatedDate        DATETIME NULL
);

INSERT INTO TA_EmployeeCategory (Category_Id, Category_Name) VALUES (1, 'Permanent'), (2, 'Contract');

DELIMITER //

-- The list's name is taken for the callers' sake; one grade is read by its id.
CREATE PROCEDURE Proc_TA_SelectGrade(IN p_GradeId INT, IN p_ListName VARCHAR(50))
BEGIN
  SELECT Grade_Id, Grade_Name, Grade_Level FROM TA_Grade WHERE Grade_Id = p_GradeId;
END //

CREATE PROCEDURE Proc_TA_CheckGradeName_Updates(IN p_GradeId INT, IN p_GradeName VARCHAR(100))
BEGIN
  SELECT COUNT(*) FROM TA_Grade WHERE Grade_Name = p_GradeName AND Grade_Id <> p_GradeId;
END //

CREATE PROCEDURE Proc_TA_UpdateGrade(IN p_GradeId INT, IN p_GradeName VARCHAR(100), IN p_GradeLevel INT, IN p_ModifiedBy INT)
BEGIN
  UPDATE TA_Grade SET Grade_Name = p_GradeName, Grade_Level = p_GradeLevel, ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
   WHERE Grade_Id = p_GradeId;
END //

-- The user group's name is taken for the callers' sake; one state is read by its id.
CREATE PROCEDURE Proc_TA_SelectState(IN p_StateId INT, IN p_UserGroupName VARCHAR(100))
BEGIN
  SELECT ID, Title AS state, Country_Id AS countryID FROM TA_State WHERE ID = p_StateId;
END //

CREATE PROCEDURE Proc_TA_SelectCountry(IN p_Type VARCHAR(20))
BEGIN
  SELECT ID, Title, Title AS country FROM TA_Country ORDER BY Title;
END //

-- How many other states (kind 2) of the country bear the name: all of them on insert ('I'), all but
-- the one being modified otherwise.
CREATE PROCEDURE Proc_TA_CheckStateCityInsertUpdate(IN p_Mode VARCHAR(5), IN p_Id INT, IN p_Name VARCHAR(100),
  IN p_CountryId INT, IN p_Kind INT)
BEGIN
  SELECT COUNT(*) FROM TA_State
   WHERE p_Kind = 2 AND Title = p_Name AND Country_Id = p_CountryId AND (p_Mode = 'I' OR ID <> p_Id);
END //

CREATE PROCEDURE Proc_TA_UpdateState(IN p_StateId INT, IN p_StateName VARCHAR(100), IN p_CountryId INT, IN p_ModifiedBy INT)
BEGIN
  UPDATE TA_State SET Title = p_StateName, Country_Id = p_CountryId, ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
   WHERE ID = p_StateId;
END //

-- The employee types of the category that bear the name (the mode, 'I' for insert, is the callers').
CREATE PROCEDURE Proc_TA_CheckDuplicateEmployeeType(IN p_Mode VARCHAR(5), IN p_TypeName VARCHAR(100), IN p_CategoryId INT)
BEGIN
  SELECT Type_Id FROM TA_EmployeeType WHERE Type_Name = p_TypeName AND Category_Id = p_CategoryId;
END //

-- Adds an employee type (mode 'I', the only one the pages use).
CREATE PROCEDURE Proc_TA_InsertUpdateEmployeeType(IN p_Mode VARCHAR(5), IN p_TypeName VARCHAR(100), IN p_CreatedBy INT,
  IN p_CategoryId INT, IN p_IsFlexible TINYINT, IN p_IsDisplayMyProfile INT, IN p_MaxAllowedWorkingDays INT)
BEGIN
  INSERT INTO TA_EmployeeType (Type_Name, Category_Id, IsFlexible, IsDisplayMyProfile, MaxAllowedWorkingDays, CreatedBy, CreatedDate)
  VALUES (p_TypeName, p_CategoryId, p_IsFlexible, p_IsDisplayMyProfile, p_MaxAllowedWorkingDays, p_CreatedBy, NOW());
END //

-- A conveyance policy's details (type 'P') with its company's name and the names of its categories and
-- types (empty: all); the user group's name is taken for the callers' sake.
CREATE PROCEDURE Proc_TA_SelectConveyancePolicyDetails(IN p_Type VARCHAR(5), IN p_PolicyId BIGINT, IN p_UserGroupName VARCHAR(100))
BEGIN
  SELECT p.ConPolicy_Id, l.Level_Name AS CompanyName, p.ConPolicyName,
         IFNULL((SELECT GROUP_CONCAT(c.Category_Name ORDER BY c.Category_Name SEPARATOR ', ')
                   FROM TA_EmployeeCategory c WHERE FIND_IN_SET(c.Category_Id, p.Category_Ids)), '') AS EmployeeCategorys,
         IFNULL((SELECT GROUP_CONCAT(t.Type_Name ORDER BY t.Type_Name SEPARATOR ', ')
                   FROM TA_EmployeeType t WHERE FIND_IN_SET(t.Type_Id, p.Type_Ids)), '') AS EmployeeTypes,
         p.Gender, p.LimitAmount, p.Con_type, p.conAmount, p.conPercentage
    FROM TA_ConveyancePolicy p
    LEFT JOIN TA_Level l ON l.Level_Id = p.Company_Id
   WHERE p.ConPolicy_Id = p_PolicyId;
END //

CREATE PROCEDURE Proc_TA_SelectFolderPath()
BEGIN
  SELECT EmployeeFolderPath, LeaveFolderPath, OndutyFolderPath, AttendanceData
    FROM TA_FolderPath ORDER BY FolderPath_Id DESC LIMIT 1;
END //

CREATE PROCEDURE Proc_TA_InsertFolderPath(IN p_EmployeeFolderPath VARCHAR(500), IN p_OndutyFolderPath VARCHAR(500),
  IN p_LeaveFolderPath VARCHAR(500), IN p_AttendanceData VARCHAR(500), IN p_CreatedBy INT)
BEGIN
  INSERT INTO TA_FolderPath (EmployeeFolderPath, OndutyFolderPath, LeaveFolderPath, AttendanceData, CreatedBy, CreatedDate)
  VALUES (p_EmployeeFolderPath, p_OndutyFolderPath, p_LeaveFolderPath, p_AttendanceData, p_CreatedBy, NOW());
END //

DELIMITER ;
