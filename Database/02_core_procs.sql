-- Stored procedures of the sign-in, page rights, menu, organisation levels and employees.
DELIMITER //

CREATE PROCEDURE Proc_TA_CheckLogin(IN p_UserName VARCHAR(50), IN p_Password CHAR(64))
BEGIN
  SELECT u.User_Id, u.UserName, u.UserGroup_Id, g.groupName, g.GradeLevel, g.ReportsBasedOn,
         IFNULL(u.Employee_Id, 0) AS Employee_Id, IFNULL(e.Employee_Code_Id, u.UserName) AS Employee_Code_Id,
         IFNULL(e.Employee_FirstName, u.UserName) AS Employee_FirstName, u.Contractor_Id
    FROM TA_User u
    JOIN TA_UserGroup g ON g.groupId = u.UserGroup_Id
    LEFT JOIN TA_Employee e ON e.Employee_Id = u.Employee_Id
   WHERE u.UserName = p_UserName AND u.Password = p_Password AND u.Status = 1;
  SELECT Setting_Key, Setting_Value FROM TA_Settings;
END //

CREATE PROCEDURE Proc_TA_CheckRights(IN p_PageId INT, IN p_GroupId INT, IN p_Right VARCHAR(20))
BEGIN
  SELECT addPrv, viewPrv, modifyPrv, deletePrv
    FROM TA_PageRights
   WHERE Page_Id = p_PageId AND groupId = p_GroupId
     AND ((p_Right = '' AND addPrv + viewPrv + modifyPrv + deletePrv > 0)
       OR (p_Right = 'addPrv' AND addPrv = 1) OR (p_Right = 'viewPrv' AND viewPrv = 1)
       OR (p_Right = 'modifyPrv' AND modifyPrv = 1) OR (p_Right = 'deletePrv' AND deletePrv = 1));
END //

CREATE PROCEDURE Proc_TA_CheckIndividualUser(IN p_GroupName VARCHAR(100))
BEGIN
  SELECT IndividualUsers FROM TA_UserGroup WHERE groupName = p_GroupName;
END //

CREATE PROCEDURE Proc_TA_SelectMenu(IN p_GroupId INT, IN p_MenuGroup VARCHAR(50))
BEGIN
  SELECT p.Page_Id, p.Page_Name, p.Page_Url
    FROM TA_Page p
    JOIN TA_PageRights r ON r.Page_Id = p.Page_Id AND r.groupId = p_GroupId AND r.viewPrv = 1
   WHERE p.Menu_Group = p_MenuGroup
   ORDER BY p.Page_Id;
END //

CREATE PROCEDURE Proc_TA_SelectLevel(IN p_ParentLevelId INT)
BEGIN
  SELECT Level_Id, Level_Name, Parent_Level_Id FROM TA_Level
   WHERE Parent_Level_Id = p_ParentLevelId ORDER BY Level_Name;
END //

CREATE PROCEDURE Proc_TA_SelectReportingPerson(IN p_DesignationId INT)
BEGIN
  SELECT e.Employee_Id, e.Employee_Code_Id, e.Employee_FirstName
    FROM TA_Designation d
    JOIN TA_Employee e ON e.Designation_Id = d.Reporting_Designation_Id
   WHERE d.Designation_Id = p_DesignationId AND d.Reporting_Designation_Id <> 0 AND e.InActive_Status = 0
   ORDER BY e.Employee_FirstName;
END //

CREATE PROCEDURE Proc_TA_CheckDuplicateSwipeCard(IN p_SwipeCard VARCHAR(30), IN p_EmployeeId INT, IN p_Type VARCHAR(10))
BEGIN
  SELECT COUNT(*) FROM TA_Employee
   WHERE SwipeCard = p_SwipeCard AND (p_Type = 'Add' OR Employee_Id <> p_EmployeeId);
END //

DELIMITER ;
