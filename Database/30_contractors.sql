-- The contractor pages: contractors with their logins (TA_Contractor, TA_User), places, a contractor's
-- own employees (TA_Employee.Contractor_Id) and the audit log of what a contractor changes.
SET NAMES utf8mb4;

CREATE TABLE TA_ContractorAuditLog (
  Audit_Id      INT AUTO_INCREMENT PRIMARY KEY,
  Contractor_Id INT NOT NULL,
  Employee_Id   INT NOT NULL,
  Action        VARCHAR(20)  NOT NULL,
  Field_Name    VARCHAR(50)  NULL,
  Old_Value     VARCHAR(200) NULL,
  New_Value     VARCHAR(200) NULL,
  IP_Address    VARCHAR(50)  NULL,
  Created_Date  DATETIME NOT NULL
);

DELIMITER //

CREATE PROCEDURE sp_MIRALOR_GetUserGroups()
BEGIN
  SELECT groupId, groupName FROM TA_UserGroup ORDER BY groupName;
END //

-- A contractor with its login (the TA_User row holding its Contractor_Id), if it has one.
CREATE PROCEDURE sp_MIRALOR_Contractor_GetById(IN p_ContractorId INT)
BEGIN
  SELECT c.Contractor_Code, c.Contractor_Name, c.ContactPerson, c.EmailId, c.Phone_Number,
         u.UserName, u.Status AS Employee_Status, u.UserGroup_Id
    FROM TA_Contractor c
    LEFT JOIN TA_User u ON u.Contractor_Id = c.Contractor_Id
   WHERE c.Contractor_Id = p_ContractorId;
END //

-- The login of the contractor with the code; no row when the contractor has no login.
CREATE PROCEDURE sp_MIRALOR_Contractor_GetByCode(IN p_ContractorCode VARCHAR(30))
BEGIN
  SELECT c.Contractor_Id, u.UserName, u.UserGroup_Id
    FROM TA_Contractor c
    JOIN TA_User u ON u.Contractor_Id = c.Contractor_Id
   WHERE c.Contractor_Code = p_ContractorCode;
END //

-- A new contractor with its login. A contractor of that code without a login gets the login (and the
-- details given; a blank contact person keeps the one on file). A code that has a login already, or a
-- user name another user holds, is refused.
CREATE PROCEDURE sp_MIRALOR_Contractor_Insert(IN p_ContractorCode VARCHAR(30), IN p_ContractorName VARCHAR(100),
  IN p_ContactPerson VARCHAR(100), IN p_EmailId VARCHAR(100), IN p_PhoneNumber VARCHAR(30),
  IN p_UserName VARCHAR(50), IN p_Password CHAR(64), IN p_Status INT, IN p_UserGroupId INT, IN p_CreatedBy INT)
BEGIN
  DECLARE v_Id INT DEFAULT NULL;
  SELECT Contractor_Id INTO v_Id FROM TA_Contractor WHERE Contractor_Code = p_ContractorCode;
  IF EXISTS (SELECT 1 FROM TA_User WHERE Contractor_Id = v_Id) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Duplicate contractor code: it is in use already.';
  END IF;
  IF EXISTS (SELECT 1 FROM TA_User WHERE UserName = p_UserName) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Duplicate user name: another user has it.';
  END IF;
  IF v_Id IS NULL THEN
    INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name, ContactPerson, EmailId, Phone_Number, CreatedBy, CreatedDate)
      VALUES (p_ContractorCode, p_ContractorName, p_ContactPerson, p_EmailId, p_PhoneNumber, p_CreatedBy, NOW());
    SET v_Id = LAST_INSERT_ID();
  ELSE
    UPDATE TA_Contractor SET Contractor_Name = p_ContractorName, ContactPerson = IFNULL(NULLIF(p_ContactPerson, ''), ContactPerson),
           EmailId = p_EmailId, Phone_Number = p_PhoneNumber, ModifiedBy = p_CreatedBy, ModifiedDate = NOW()
     WHERE Contractor_Id = v_Id;
  END IF;
  INSERT INTO TA_User (UserName, Password, UserGroup_Id, Contractor_Id, Status)
    VALUES (p_UserName, p_Password, p_UserGroupId, v_Id, p_Status);
END //

-- Saves a contractor and its login: a NULL password, contact person or status keeps the one on file.
-- A contractor without a login gets one when a password is given.
CREATE PROCEDURE sp_MIRALOR_Contractor_Update(IN p_ContractorId INT, IN p_ContractorName VARCHAR(100),
  IN p_ContactPerson VARCHAR(100), IN p_EmailId VARCHAR(100), IN p_PhoneNumber VARCHAR(30),
  IN p_UserName VARCHAR(50), IN p_Password CHAR(64), IN p_Status INT, IN p_UserGroupId INT, IN p_ModifiedBy INT)
BEGIN
  IF EXISTS (SELECT 1 FROM TA_User WHERE UserName = p_UserName AND IFNULL(Contractor_Id, 0) <> p_ContractorId) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Duplicate user name: another user has it.';
  END IF;
  UPDATE TA_Contractor SET Contractor_Name = p_ContractorName, ContactPerson = IFNULL(p_ContactPerson, ContactPerson),
         EmailId = p_EmailId, Phone_Number = p_PhoneNumber, ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
   WHERE Contractor_Id = p_ContractorId;
  IF EXISTS (SELECT 1 FROM TA_User WHERE Contractor_Id = p_ContractorId) THEN
    UPDATE TA_User SET UserName = p_UserName, Password = IFNULL(p_Password, Password),
           Status = IFNULL(p_Status, Status), UserGroup_Id = p_UserGroupId
     WHERE Contractor_Id = p_ContractorId;
  ELSEIF p_Password IS NOT NULL THEN
    INSERT INTO TA_User (UserName, Password, UserGroup_Id, Contractor_Id, Status)
      VALUES (p_UserName, p_Password, p_UserGroupId, p_ContractorId, IFNULL(p_Status, 1));
  END IF;
END //

CREATE PROCEDURE Proc_TA_SelectContractorEditDetails(IN p_ContractorId INT)
BEGIN
  SELECT Contractor_Name AS ContractorName, Contractor_Code AS ContractorID, EmailId AS ContractorEmailID,
         Phone_Number AS ContractorMobileNumber, CountryID, StateID, CityID, District, Street1, Street2,
         Pincode, GSTNumber
    FROM TA_Contractor WHERE Contractor_Id = p_ContractorId;
END //

CREATE PROCEDURE Proc_TA_UpdateContractor(IN p_ContractorName VARCHAR(100), IN p_ContractorCode VARCHAR(30),
  IN p_EmailId VARCHAR(100), IN p_MobileNumber VARCHAR(30), IN p_Street1 VARCHAR(200), IN p_Street2 VARCHAR(200),
  IN p_CityId INT, IN p_StateId INT, IN p_CountryId INT, IN p_District VARCHAR(100), IN p_GSTNumber VARCHAR(30),
  IN p_Pincode VARCHAR(20), IN p_ContractorId INT)
BEGIN
  UPDATE TA_Contractor SET Contractor_Name = p_ContractorName, Contractor_Code = p_ContractorCode,
         EmailId = p_EmailId, Phone_Number = p_MobileNumber, Street1 = p_Street1, Street2 = p_Street2,
         CityID = p_CityId, StateID = p_StateId, CountryID = p_CountryId, District = p_District,
         GSTNumber = p_GSTNumber, Pincode = p_Pincode, ModifiedDate = NOW()
   WHERE Contractor_Id = p_ContractorId;
END //

CREATE PROCEDURE Proc_TA_SelectStates(IN p_CountryId INT)
BEGIN
  SELECT ID, Title FROM TA_State WHERE Country_Id = p_CountryId ORDER BY Title;
END //

CREATE PROCEDURE Proc_TA_SelectCities(IN p_StateId INT)
BEGIN
  SELECT ID, Title FROM TA_City WHERE State_Id = p_StateId ORDER BY Title;
END //

-- The job titles: all of them for 0 and "All", else the one. The last two values (a level and a group)
-- do not limit job titles in this database.
CREATE PROCEDURE Proc_TA_SelectDesignation(IN p_DesignationId INT, IN p_ListType VARCHAR(20), IN p_LevelId INT, IN p_UserGroupId INT)
BEGIN
  SELECT Designation_Id, TitleName FROM TA_Designation
   WHERE p_DesignationId = 0 OR Designation_Id = p_DesignationId
   ORDER BY TitleName;
END //

CREATE PROCEDURE Proc_TA_SelectEmployeeByID(IN p_EmployeeId INT)
BEGIN
  SELECT * FROM TA_Employee WHERE Employee_Id = p_EmployeeId;
END //

CREATE PROCEDURE Proc_TA_SelectContractorEmployees(IN p_ContractorId INT)
BEGIN
  SELECT Employee_Id, Employee_Code_Id, Employee_FirstName, InActive_Status FROM TA_Employee
   WHERE Contractor_Id = p_ContractorId ORDER BY Employee_FirstName;
END //

CREATE PROCEDURE Proc_TA_InsertContractorEmployee(IN p_ContractorId INT, IN p_EmployeeCode VARCHAR(30),
  IN p_FirstName VARCHAR(100), IN p_DesignationId INT, IN p_DateOfJoining DATE, IN p_PhoneNumber VARCHAR(30), IN p_CreatedBy INT)
BEGIN
  IF EXISTS (SELECT 1 FROM TA_Employee WHERE Employee_Code_Id = p_EmployeeCode) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Duplicate employee code: it is in use already.';
  END IF;
  INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, Designation_Id, DateOfJoining, Phone_Number,
         Contractor_Id, CreatedBy, CreatedDate)
    VALUES (p_EmployeeCode, p_FirstName, p_DesignationId, p_DateOfJoining, p_PhoneNumber, p_ContractorId, p_CreatedBy, NOW());
  SELECT LAST_INSERT_ID() AS NewEmployeeId;
END //

-- Changes only an employee of the contractor; a blank e-mail keeps the one on file.
CREATE PROCEDURE Proc_TA_UpdateContractorEmployee(IN p_ContractorId INT, IN p_EmployeeId INT, IN p_FirstName VARCHAR(100),
  IN p_DesignationId INT, IN p_PhoneNumber VARCHAR(30), IN p_Email VARCHAR(100), IN p_DateOfJoining DATE, IN p_ModifiedBy BIGINT)
BEGIN
  UPDATE TA_Employee SET Employee_FirstName = p_FirstName, Designation_Id = p_DesignationId,
         Phone_Number = p_PhoneNumber, Email = IFNULL(NULLIF(p_Email, ''), Email), DateOfJoining = p_DateOfJoining,
         ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
   WHERE Employee_Id = p_EmployeeId AND Contractor_Id = p_ContractorId;
END //

CREATE PROCEDURE Proc_TA_SetContractorEmployeeInactive(IN p_ContractorId INT, IN p_EmployeeId INT, IN p_ModifiedBy INT)
BEGIN
  UPDATE TA_Employee SET InActive_Status = 1, ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
   WHERE Employee_Id = p_EmployeeId AND Contractor_Id = p_ContractorId;
END //

CREATE PROCEDURE Proc_TA_InsertContractorAuditLog(IN p_ContractorId INT, IN p_EmployeeId INT, IN p_Action VARCHAR(20),
  IN p_FieldName VARCHAR(50), IN p_OldValue VARCHAR(200), IN p_NewValue VARCHAR(200), IN p_IPAddress VARCHAR(50))
BEGIN
  INSERT INTO TA_ContractorAuditLog (Contractor_Id, Employee_Id, Action, Field_Name, Old_Value, New_Value, IP_Address, Created_Date)
    VALUES (p_ContractorId, p_EmployeeId, p_Action, p_FieldName, p_OldValue, p_NewValue, p_IPAddress, NOW());
END //

DELIMITER ;
