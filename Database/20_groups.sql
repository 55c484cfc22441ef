-- User group pages, dashboard rights, entrances and SMS receivers: the tables, procedures and seed rows of
-- Masters/TA_UI_Master_groupEdit, TA_UI_Master_DashboardRights, TA_UI_Master_Entrance and SMSReceivers.
SET NAMES utf8mb4;

-- The entrances, where the devices stand; a deleted one stays listed (IsDeleted) until removed for good.
CREATE TABLE TA_Entrance (
  Entrance_Id   INT AUTO_INCREMENT PRIMARY KEY,
  Entrance_Name VARCHAR(100) NOT NULL,
  Entrance_Desc VARCHAR(200) NULL,
  IsDeleted     BOOLEAN NOT NULL DEFAULT 0,
  ModifiedBy    INT NULL,
  ModifiedDate  DATETIME NULL
);

-- The devices (swipe readers) and the entrance each stands at.
CREATE TABLE TA_Device (
  Device_Id   INT AUTO_INCREMENT PRIMARY KEY,
  Entrance_Id INT NOT NULL
);

-- The user groups that receive an SMS template.
CREATE TABLE TA_SMSReceivers (
  TemplateId  INT NOT NULL,
  UsergroupId INT NOT NULL,
  Status      INT NOT NULL DEFAULT 1,
  PRIMARY KEY (TemplateId, UsergroupId)
);

DELIMITER //

CREATE PROCEDURE Proc_TA_SelectUserGroupName(IN p_GroupId INT)
BEGIN
  SELECT groupName FROM TA_UserGroup WHERE groupId = p_GroupId;
END //

CREATE PROCEDURE Proc_TA_InsertUserGroup(IN p_Mode CHAR(1), IN p_GroupId INT, IN p_GroupName VARCHAR(100),
  IN p_IndividualUsers INT, IN p_HasSpecialRights INT, IN p_ModifiedBy VARCHAR(20),
  IN p_ModifiedDate DATETIME, IN p_ReportsBasedOn INT, IN p_AllowLeaveApprovalPastEntry INT)
BEGIN
  UPDATE TA_UserGroup
     SET groupName = p_GroupName, IndividualUsers = p_IndividualUsers, HasSpecialRights = p_HasSpecialRights,
         ReportsBasedOn = p_ReportsBasedOn, AllowLeaveApprovalPastEntry = p_AllowLeaveApprovalPastEntry,
         ModifiedBy = NULLIF(p_ModifiedBy, ''), ModifiedDate = p_ModifiedDate
   WHERE groupId = p_GroupId;
END //

-- Five results: the attendance, approval and exception figures with the group's ViewPrev (0 when it has
-- no row), the group's display flags (Dash, Grid, Chart), and its name.
CREATE PROCEDURE Proc_TA_SelectDashboardRights(IN p_GroupId INT)
BEGIN
  SELECT b.DataId, b.BoardChildName, IFNULL(r.ViewPrev, 0) AS ViewPrev
    FROM TA_DashboardBoard b LEFT JOIN TA_DashboardRights r ON r.DataId = b.DataId AND r.groupId = p_GroupId
   WHERE b.BoardName = 'AttendanceData' ORDER BY b.DataId;
  SELECT b.DataId, b.BoardChildName, IFNULL(r.ViewPrev, 0) AS ViewPrev
    FROM TA_DashboardBoard b LEFT JOIN TA_DashboardRights r ON r.DataId = b.DataId AND r.groupId = p_GroupId
   WHERE b.BoardName = 'ApprovalData' ORDER BY b.DataId;
  SELECT b.DataId, b.BoardChildName, IFNULL(r.ViewPrev, 0) AS ViewPrev
    FROM TA_DashboardBoard b LEFT JOIN TA_DashboardRights r ON r.DataId = b.DataId AND r.groupId = p_GroupId
   WHERE b.BoardName = 'ExceptionData' ORDER BY b.DataId;
  SELECT Dash, Grid, Chart FROM TA_DashboardRights WHERE groupId = p_GroupId ORDER BY DataId LIMIT 1;
  SELECT groupName FROM TA_UserGroup WHERE groupId = p_GroupId;
END //

CREATE PROCEDURE Proc_TA_InsertDashboardRightDetails(IN p_GroupName VARCHAR(100), IN p_DataId INT, IN p_Dash INT,
  IN p_Grid INT, IN p_Chart INT, IN p_ModifiedBy INT, IN p_ViewPrev INT)
BEGIN
  INSERT INTO TA_DashboardRights (groupId, DataId, ViewPrev, Dash, Grid, Chart, ModifiedBy, ModifiedDate)
    SELECT groupId, p_DataId, p_ViewPrev, p_Dash, p_Grid, p_Chart, p_ModifiedBy, NOW()
      FROM TA_UserGroup WHERE groupName = p_GroupName
  ON DUPLICATE KEY UPDATE ViewPrev = p_ViewPrev, Dash = p_Dash, Grid = p_Grid, Chart = p_Chart,
    ModifiedBy = p_ModifiedBy, ModifiedDate = NOW();
END //

CREATE PROCEDURE Proc_TA_SelectEntrance()
BEGIN
  SELECT Entrance_Id, Entrance_Name, Entrance_Desc, IsDeleted FROM TA_Entrance ORDER BY Entrance_Name;
END //

-- p_Mode: TemporaryDelete, Restore or PermanentDelete; p_EntranceIds: a comma list of ids.
CREATE PROCEDURE Proc_TA_DeleteEntrances(IN p_Mode VARCHAR(20), IN p_EntranceIds VARCHAR(4000), IN p_ModifiedBy INT)
BEGIN
  IF p_Mode = 'PermanentDelete' THEN
    DELETE FROM TA_Entrance WHERE FIND_IN_SET(Entrance_Id, p_EntranceIds) > 0;
  ELSE
    UPDATE TA_Entrance SET IsDeleted = (p_Mode = 'TemporaryDelete'), ModifiedBy = p_ModifiedBy, ModifiedDate = NOW()
     WHERE FIND_IN_SET(Entrance_Id, p_EntranceIds) > 0;
  END IF;
END //

CREATE PROCEDURE Proc_TA_CheckRestoreEntrance(IN p_EntranceId INT)
BEGIN
  SELECT COUNT(*) FROM TA_Entrance o JOIN TA_Entrance d ON d.Entrance_Id = p_EntranceId
   WHERE o.Entrance_Id <> d.Entrance_Id AND o.IsDeleted = 0 AND o.Entrance_Name = d.Entrance_Name;
END //

CREATE PROCEDURE Proc_TA_CheckEntranceDelete(IN p_EntranceId INT)
BEGIN
  SELECT COUNT(*) FROM TA_Device WHERE Entrance_Id = p_EntranceId;
END //

CREATE PROCEDURE Proc_TA_SelectUserGroupForSMS(IN p_TemplateId INT)
BEGIN
  SELECT g.groupId, g.groupName, IFNULL(r.Status, 0) AS status
    FROM TA_UserGroup g LEFT JOIN TA_SMSReceivers r ON r.UsergroupId = g.groupId AND r.TemplateId = p_TemplateId
   ORDER BY g.groupName;
END //

CREATE PROCEDURE Proc_TA_SelectSMSReceiversDetails(IN p_TemplateId INT)
BEGIN
  SELECT UsergroupId, Status FROM TA_SMSReceivers WHERE TemplateId = p_TemplateId;
END //

DELIMITER ;
