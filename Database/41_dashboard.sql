-- The dashboard: the organisation levels a group may see, time zones, the active year, news, the mandatory
-- pages check; the reports behind each dashboard figure (a figure is the number of rows of its report for the
-- same date and shift); the approval counts and the group's dashboard rights.
SET NAMES utf8mb4;

-- The organisation levels a user group may see (a comma list of level ids, each with the levels under it);
-- a group without a row, or with '0', sees every level.
CREATE TABLE TA_LevelRights (
  groupId INT NOT NULL PRIMARY KEY,
  LevelId VARCHAR(1000) NOT NULL DEFAULT '0'
);

CREATE TABLE TA_TimeZone (
  TimezoneId     INT AUTO_INCREMENT PRIMARY KEY,
  TimeZoneName   VARCHAR(100) NOT NULL,
  TimeZoneDesc   VARCHAR(200) NOT NULL DEFAULT '',
  HoursToBeAdded INT NOT NULL DEFAULT 0,
  MinToBeAdded   INT NOT NULL DEFAULT 0
);

-- The time zone of an organisation level (its employees' local time is UTC plus the zone's hours and minutes).
CREATE TABLE TA_LevelTimeZone (
  Level_Id   INT NOT NULL PRIMARY KEY,
  TimezoneId INT NOT NULL
);

-- The attendance years; the active one is the year the site works in.
CREATE TABLE TA_YearSettings (
  YearSettings_Id INT AUTO_INCREMENT PRIMARY KEY,
  FromDate        DATE NOT NULL,
  ToDate          DATE NOT NULL,
  IsActive        INT NOT NULL DEFAULT 0
);

-- News and events shown on the dashboard between their dates; NewsEventType names the place (LeftNewsEvent).
CREATE TABLE TA_NewsEvent (
  NewsEvent_Id         INT AUTO_INCREMENT PRIMARY KEY,
  NewsEventType        VARCHAR(30)  NOT NULL DEFAULT 'LeftNewsEvent',
  NewsEventTitle       VARCHAR(200) NULL,
  NewsEventDescription VARCHAR(2000) NULL,
  FromDate             DATE NOT NULL,
  ToDate               DATE NOT NULL
);

INSERT INTO TA_TimeZone (TimezoneId, TimeZoneName, TimeZoneDesc, HoursToBeAdded, MinToBeAdded) VALUES
  (1, 'India', '(UTC+05:30) India Standard Time', 5, 30);
INSERT INTO TA_LevelTimeZone (Level_Id, TimezoneId) VALUES (1, 1);
-- The financial year (April to March) that holds the day of the install.
INSERT INTO TA_YearSettings (FromDate, ToDate, IsActive)
  SELECT d, DATE_SUB(DATE_ADD(d, INTERVAL 1 YEAR), INTERVAL 1 DAY), 1
    FROM (SELECT DATE_ADD(MAKEDATE(YEAR(CURDATE()) - (MONTH(CURDATE()) < 4), 1), INTERVAL 3 MONTH) AS d) y;

DELIMITER //

-- The level rights of the group with this name.
CREATE FUNCTION Fn_TA_GroupLevelRights(p_GroupName VARCHAR(100)) RETURNS VARCHAR(1000) READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT r.LevelId FROM TA_LevelRights r JOIN TA_UserGroup g ON g.groupId = r.groupId
                  WHERE g.groupName = p_GroupName), '0');
END //

-- The ids (a comma list) of the levels under the parent level (0: from the top), the parent included, that the
-- level rights allow; '' when that is every level, '-1' when it is none.
CREATE FUNCTION Fn_TA_LevelNodes(p_ParentLevelId INT, p_LevelRights VARCHAR(1000)) RETURNS TEXT READS SQL DATA
BEGIN
  DECLARE v_Nodes TEXT;
  IF p_ParentLevelId = 0 AND p_LevelRights IN ('', '0') THEN
    RETURN '';
  END IF;
  WITH RECURSIVE under_parent AS (
      SELECT Level_Id FROM TA_Level
       WHERE (p_ParentLevelId = 0 AND Parent_Level_Id = 0) OR Level_Id = p_ParentLevelId
      UNION SELECT l.Level_Id FROM TA_Level l JOIN under_parent u ON l.Parent_Level_Id = u.Level_Id),
    under_rights AS (
      SELECT Level_Id FROM TA_Level
       WHERE (p_LevelRights IN ('', '0') AND Parent_Level_Id = 0) OR FIND_IN_SET(Level_Id, p_LevelRights)
      UNION SELECT l.Level_Id FROM TA_Level l JOIN under_rights u ON l.Parent_Level_Id = u.Level_Id)
  SELECT GROUP_CONCAT(p.Level_Id ORDER BY p.Level_Id) INTO v_Nodes
    FROM under_parent p JOIN under_rights r ON r.Level_Id = p.Level_Id;
  RETURN IFNULL(v_Nodes, '-1');
END //

CREATE PROCEDURE Proc_TA_GetNodes(IN p_ParentLevelId INT, IN p_LevelRights VARCHAR(1000))
BEGIN
  SELECT Fn_TA_LevelNodes(p_ParentLevelId, p_LevelRights) AS Nodes;
END //

CREATE PROCEDURE Proc_TA_SelectLevelRights(IN p_GroupId INT)
BEGIN
  SELECT LevelId FROM TA_LevelRights WHERE groupId = p_GroupId;
END //

CREATE PROCEDURE Proc_TA_SelectOrgLevels(IN p_ParentLevelId INT, IN p_LevelRights VARCHAR(1000))
BEGIN
  DECLARE v_Nodes TEXT DEFAULT Fn_TA_LevelNodes(p_ParentLevelId, p_LevelRights);
  SELECT Level_Id, Level_Name, Parent_Level_Id FROM TA_Level
   WHERE v_Nodes = '' OR FIND_IN_SET(Level_Id, v_Nodes) ORDER BY Parent_Level_Id, Level_Name;
END //

-- The time zone of the employee's level (by employee code, or by user name for users without an employee).
CREATE PROCEDURE Proc_TA_GetUTCTimeZoneEmployeeCheck(IN p_EmployeeId VARCHAR(50))
BEGIN
  SELECT z.TimezoneId, z.TimeZoneName, z.TimeZoneDesc, z.HoursToBeAdded, z.MinToBeAdded
    FROM TA_Employee e
    JOIN TA_LevelTimeZone lz ON lz.Level_Id = e.Level_Id
    JOIN TA_TimeZone z ON z.TimezoneId = lz.TimezoneId
   WHERE e.Employee_Code_Id = p_EmployeeId;
END //

CREATE PROCEDURE Proc_TA_GetCheckMandatory()
BEGIN
  SELECT CAST(Setting_Value AS SIGNED) AS MandatoryChecking FROM TA_Settings WHERE Setting_Key = 'MandatoryChecking';
END //

CREATE PROCEDURE Proc_TA_GetYearSetting()
BEGIN
  SELECT YearSettings_Id, DATE_FORMAT(FromDate, '%Y-%m-%d') AS YearSettingFromDate,
         DATE_FORMAT(ToDate, '%Y-%m-%d') AS YearSettingToDate, YEAR(FromDate) AS StartYear,
         MONTHNAME(FromDate) AS StartMonth, YEAR(ToDate) AS EndYear, MONTHNAME(ToDate) AS EndMonth, FromDate
    FROM TA_YearSettings WHERE IsActive = 1 ORDER BY FromDate DESC LIMIT 1;
END //

CREATE PROCEDURE Proc_TA_GetNewsBanner(IN p_NewsEventType VARCHAR(30))
BEGIN
  SELECT NewsEventTitle, NewsEventDescription FROM TA_NewsEvent
   WHERE NewsEventType = p_NewsEventType AND CURDATE() BETWEEN FromDate AND ToDate
   ORDER BY FromDate DESC, NewsEvent_Id DESC;
END //

-- The shifts of the levels the level rights allow, and those of every level.
CREATE PROCEDURE Proc_TA_SelectShift(IN p_LevelRights VARCHAR(1000))
BEGIN
  DECLARE v_Nodes TEXT DEFAULT Fn_TA_LevelNodes(0, p_LevelRights);
  SELECT Shift_Id, Shift_Name, Shift_ShortName FROM TA_Shift
   WHERE Level_Id = 0 OR v_Nodes = '' OR FIND_IN_SET(Level_Id, v_Nodes) ORDER BY Shift_Name;
END //

CREATE PROCEDURE Proc_TA_InsertUpdateLastLogout(IN p_EmployeeId VARCHAR(50))
BEGIN
  UPDATE TA_User u LEFT JOIN TA_Employee e ON e.Employee_Id = u.Employee_Id
     SET u.LastLogoutTime = NOW()
   WHERE e.Employee_Code_Id = p_EmployeeId OR (u.Employee_Id IS NULL AND u.UserName = p_EmployeeId);
END //

-- Each dashboard figure with the group's rights on it: whether the group sees it (ViewPrev) and the displays
-- (tiles, grid, chart) its board offers.
CREATE PROCEDURE Proc_TA_SelectGroupDashboardRights(IN p_GroupId INT)
BEGIN
  SELECT b.DataId, b.BoardName, b.BoardChildName, IFNULL(r.ViewPrev, 0) AS ViewPrev,
         IFNULL(r.Dash, 0) AS Dash, IFNULL(r.Grid, 0) AS Grid, IFNULL(r.Chart, 0) AS Chart
    FROM TA_DashboardBoard b
    LEFT JOIN TA_DashboardRights r ON r.DataId = b.DataId AND r.groupId = p_GroupId
   ORDER BY b.DataId;
END //

-- The employees a report covers (in the temporary table tmp_TA_Scope): by employee code ('' all; several
-- separated by ~), name, levels (a comma list; '' takes the levels under the parent level that the group's level
-- rights allow), category, type, grade (a comma list of grade ids, '' all), swipe card, designation (0 all),
-- gender (Both, Male, Female) and, for groups whose reports are based on the reporting person, the employee with
-- this auto id and those who report to him (0: everyone).
CREATE PROCEDURE Proc_TA_ReportScope(IN p_EmpId VARCHAR(4000), IN p_EmpName VARCHAR(100), IN p_Level TEXT,
  IN p_Category INT, IN p_Type INT, IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500),
  IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT, IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  DECLARE v_Level TEXT DEFAULT IF(IFNULL(p_Level, '') <> '', p_Level,
    Fn_TA_LevelNodes(p_ParentLevelId, Fn_TA_GroupLevelRights(p_UserGroupName)));
  DROP TEMPORARY TABLE IF EXISTS tmp_TA_Scope;
  CREATE TEMPORARY TABLE tmp_TA_Scope (Employee_Id INT NOT NULL PRIMARY KEY);
  INSERT INTO tmp_TA_Scope
  SELECT e.Employee_Id FROM TA_Employee e
   WHERE (IFNULL(p_EmpId, '') = '' OR FIND_IN_SET(e.Employee_Code_Id, REPLACE(p_EmpId, '~', ',')))
     AND (IFNULL(p_EmpName, '') = '' OR e.Employee_FirstName LIKE CONCAT('%', p_EmpName, '%'))
     AND (v_Level = '' OR FIND_IN_SET(e.Level_Id, v_Level))
     AND (p_Category = 0 OR e.Category_Id = p_Category)
     AND (p_Type = 0 OR e.EmployeeType_Id = p_Type)
     AND (IFNULL(p_GradeLevel, '') = '' OR FIND_IN_SET(e.Grade_Id, p_GradeLevel))
     AND (IFNULL(p_SwipeCard, '') = '' OR e.SwipeCard = p_SwipeCard)
     AND (p_Designation = 0 OR e.Designation_Id = p_Designation)
     AND (IFNULL(p_Gender, 'Both') IN ('', 'Both') OR e.Gender = IF(p_Gender = 'Female', 2, 1))
     AND (p_EmpAutoId = 0 OR e.Employee_Id = p_EmpAutoId OR e.ReportingPerson_Id = p_EmpAutoId);
END //

DELIMITER ;

-- A daily result with the employee, level and shift names the reports show; the ids come last, as the Excel
-- export shows only the first columns of some reports (e.g. six of Punctuality).
CREATE VIEW TA_VW_Attendance AS
SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME,
       IFNULL(l.Level_Name, '') AS LEVEL_NAME, IFNULL(s.Shift_Name, '') AS SHIFT_NAME,
       a.Attendance_Date AS ATTENDANCE_DATE, a.InTime AS IN_TIME, a.OutTime AS OUT_TIME,
       a.WorkedMinutes AS WORKED_MINUTES, a.LateMinutes AS LATE_MINUTES, a.EarlyExitMinutes AS EARLY_EXIT_MINUTES,
       a.OverTimeMinutes AS OVERTIME_MINUTES, a.FirstSession AS FIRSTSESSION, a.SecondSession AS SECONDSESSION,
       a.Employee_Id AS EMPLOYEE_AUTO_ID, a.Shift_Id AS SHIFT_ID
  FROM TA_Attendance a
  JOIN TA_Employee e ON e.Employee_Id = a.Employee_Id
  LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
  LEFT JOIN TA_Shift s ON s.Shift_Id = a.Shift_Id;

DELIMITER //

-- The daily results in the date range (p_PresentOnly 1: only the present ones).
CREATE PROCEDURE Proc_TA_RptMonthlyAttendance(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_PresentOnly INT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND (p_PresentOnly = 0 OR v.FIRSTSESSION IN ('Present (On Duty)', 'Present (On Duty)  #', 'Present', 'Present #'))
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Absences: p_AbsentType 1 the first half of the day, 2 the second, else either; with p_ContAbsentDays above 1,
-- only days that close a run of that many absent days.
CREATE PROCEDURE Proc_TA_RptAbsent(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_AbsentType INT, IN p_ContAbsentDays INT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND CASE p_AbsentType WHEN 1 THEN v.FIRSTSESSION = 'Absent' WHEN 2 THEN v.SECONDSESSION = 'Absent'
         ELSE 'Absent' IN (v.FIRSTSESSION, v.SECONDSESSION) END
     AND (p_ContAbsentDays <= 1 OR p_ContAbsentDays <= (SELECT COUNT(*) FROM TA_Attendance b
           WHERE b.Employee_Id = v.EMPLOYEE_AUTO_ID AND 'Absent' IN (b.FirstSession, b.SecondSession)
             AND b.Attendance_Date BETWEEN DATE_SUB(v.ATTENDANCE_DATE, INTERVAL p_ContAbsentDays - 1 DAY) AND v.ATTENDANCE_DATE))
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Days present with no late minutes.
CREATE PROCEDURE Proc_TA_RptPunctuality(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND v.IN_TIME IS NOT NULL AND v.LATE_MINUTES = 0
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Days with late minutes.
CREATE PROCEDURE Proc_TA_RptLateEntry(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND v.LATE_MINUTES > 0
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Days with early exit minutes.
CREATE PROCEDURE Proc_TA_RptEarlyExit(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND v.EARLY_EXIT_MINUTES > 0
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Days with an in swipe and no out swipe, or the reverse.
CREATE PROCEDURE Proc_TA_RptDiscrepancy(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND (v.IN_TIME IS NULL) <> (v.OUT_TIME IS NULL)
   ORDER BY v.ATTENDANCE_DATE, v.EMPLOYEE_ID;
END //

-- Leave requests that fall in the date range, by leave type ('All', or a leave type id) and status ('All' or '':
-- any); a shift keeps those whose employee works that shift on a day of the leave in the range.
CREATE PROCEDURE Proc_TA_RptLeave(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_LeaveType VARCHAR(20), IN p_Status VARCHAR(20))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         lt.LeaveType_Name AS LEAVE_TYPE, r.From_Date AS FROM_DATE, r.To_Date AS TO_DATE,
         DATEDIFF(r.To_Date, r.From_Date) + 1 AS DAYS, r.Status AS STATUS, r.Reason AS REASON
    FROM TA_LeaveRequest r
    JOIN tmp_TA_Scope t ON t.Employee_Id = r.Employee_Id
    JOIN TA_Employee e ON e.Employee_Id = r.Employee_Id
    JOIN TA_LeaveType lt ON lt.LeaveType_Id = r.LeaveType_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE r.From_Date <= p_ToDate AND r.To_Date >= p_FromDate
     AND (IFNULL(p_LeaveType, '') IN ('', 'All', '0') OR r.LeaveType_Id = p_LeaveType)
     AND (IFNULL(p_Status, '') IN ('', 'All') OR r.Status = p_Status)
     AND (p_Shift = 0 OR EXISTS (SELECT 1 FROM TA_ShiftAllocation a WHERE a.Employee_Id = r.Employee_Id
           AND a.Shift_Id = p_Shift AND a.Shift_Date BETWEEN GREATEST(r.From_Date, p_FromDate) AND LEAST(r.To_Date, p_ToDate)))
   ORDER BY r.From_Date, e.Employee_Code_Id;
END //

-- On-duty requests that fall in the date range, by status ('All' or '': any).
CREATE PROCEDURE Proc_TA_RptOnDutyEntry(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_Status VARCHAR(20))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         r.From_Date AS FROM_DATE, r.To_Date AS TO_DATE, r.From_Time AS FROM_TIME, r.To_Time AS TO_TIME,
         r.Status AS STATUS, r.Reason AS REASON
    FROM TA_OnDutyRequest r
    JOIN tmp_TA_Scope t ON t.Employee_Id = r.Employee_Id
    JOIN TA_Employee e ON e.Employee_Id = r.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE r.From_Date <= p_ToDate AND r.To_Date >= p_FromDate
     AND (IFNULL(p_Status, '') IN ('', 'All') OR r.Status = p_Status)
   ORDER BY r.From_Date, e.Employee_Code_Id;
END //

-- Over time of the sanction type on days in the range, by status ('All' or '': any) and the day's shift.
CREATE PROCEDURE Proc_TA_RptOverTime(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_Status VARCHAR(20), IN p_SanctionType VARCHAR(20))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         o.OverTime_Date AS OVERTIME_DATE, o.OverTime_Minutes AS OVERTIME_MINUTES, o.Sanction_Type AS SANCTION_TYPE,
         o.Status AS STATUS
    FROM TA_OverTimeSanction o
    JOIN tmp_TA_Scope t ON t.Employee_Id = o.Employee_Id
    JOIN TA_Employee e ON e.Employee_Id = o.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE o.OverTime_Date BETWEEN p_FromDate AND p_ToDate
     AND (IFNULL(p_Status, '') IN ('', 'All') OR o.Status = p_Status)
     AND (IFNULL(p_SanctionType, '') = '' OR o.Sanction_Type = p_SanctionType)
     AND (p_Shift = 0 OR EXISTS (SELECT 1 FROM TA_ShiftAllocation a WHERE a.Employee_Id = o.Employee_Id
           AND a.Shift_Date = o.OverTime_Date AND a.Shift_Id = p_Shift))
   ORDER BY o.OverTime_Date, e.Employee_Code_Id;
END //

-- The days in the range on which an active employee (joined by then) has no shift allocated.
CREATE PROCEDURE Proc_TA_RptShiftNotAllocated(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  WITH RECURSIVE days AS (SELECT p_FromDate AS Shift_Date UNION ALL
                          SELECT DATE_ADD(Shift_Date, INTERVAL 1 DAY) FROM days WHERE Shift_Date < p_ToDate)
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         d.Shift_Date AS SHIFT_DATE
    FROM days d
    JOIN TA_Employee e ON e.InActive_Status = 0 AND (e.DateOfJoining IS NULL OR e.DateOfJoining <= d.Shift_Date)
    JOIN tmp_TA_Scope t ON t.Employee_Id = e.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE NOT EXISTS (SELECT 1 FROM TA_ShiftAllocation a WHERE a.Employee_Id = e.Employee_Id AND a.Shift_Date = d.Shift_Date)
   ORDER BY d.Shift_Date, e.Employee_Code_Id;
END //

-- Swipes in the date range: p_ProcessType 1 those the processing has taken, 2 those it has not, else all;
-- p_DeviceId '' for every device.
CREATE PROCEDURE Proc_TA_RptRawData(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_UserGroupName VARCHAR(100), IN p_ParentLevelId INT, IN p_Category INT, IN p_Type INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_ProcessType INT, IN p_EmpAutoId BIGINT, IN p_DeviceId VARCHAR(30))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, '', p_Category, p_Type, p_UserGroupName, '', '', p_ParentLevelId,
    p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         w.Swipe_Time AS SWIPE_TIME, w.In_Out AS IN_OUT, w.Device_Id AS DEVICE_ID, w.Processed AS PROCESSED
    FROM TA_Swipe w
    JOIN tmp_TA_Scope t ON t.Employee_Id = w.Employee_Id
    JOIN TA_Employee e ON e.Employee_Id = w.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE w.Swipe_Time >= p_FromDate AND w.Swipe_Time < DATE_ADD(p_ToDate, INTERVAL 1 DAY)
     AND CASE p_ProcessType WHEN 1 THEN w.Processed = 1 WHEN 2 THEN w.Processed = 0 ELSE 1 END
     AND (IFNULL(p_DeviceId, '') = '' OR w.Device_Id = p_DeviceId)
   ORDER BY w.Swipe_Time, e.Employee_Code_Id;
END //

-- Contract labour who have worked 240 days in the year up to the date, with the day the 240th was completed.
CREATE PROCEDURE Proc_TA_RptBlocking240Days(IN p_Date DATE, IN p_UserGroupName VARCHAR(100), IN p_ParentLevelId INT,
  IN p_EmpId VARCHAR(4000))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, '', '', 0, 0, p_UserGroupName, '', '', p_ParentLevelId, 0, 'Both', 0);
  SELECT e.Employee_Code_Id AS EMPLOYEE_CODE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         c.Contractor_Name AS CONTRACTOR_NAME, w.DaysWorked AS DAYS_WORKED, w.Day240 AS DATE_240TH_COMPLETED
    FROM (SELECT Employee_Id, COUNT(*) AS DaysWorked, MAX(CASE WHEN n = 240 THEN Attendance_Date END) AS Day240
            FROM (SELECT a.Employee_Id, a.Attendance_Date,
                         ROW_NUMBER() OVER (PARTITION BY a.Employee_Id ORDER BY a.Attendance_Date) AS n
                    FROM TA_Attendance a JOIN tmp_TA_Scope t ON t.Employee_Id = a.Employee_Id
                   WHERE a.InTime IS NOT NULL AND a.Attendance_Date > DATE_SUB(p_Date, INTERVAL 1 YEAR)
                     AND a.Attendance_Date <= p_Date) d
           GROUP BY Employee_Id HAVING COUNT(*) >= 240) w
    JOIN TA_Employee e ON e.Employee_Id = w.Employee_Id
    JOIN TA_Contractor c ON c.Contractor_Id = e.Contractor_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   ORDER BY e.Employee_Code_Id;
END //

-- Contract labour whose run of days worked reaches the date: 8days exactly 8, 9days exactly 9, 10days 10 or
-- more, AllDays (any other value) 8 or more.
CREATE PROCEDURE Proc_TA_RptContinuousWorking(IN p_Date DATE, IN p_Period VARCHAR(20), IN p_ParentLevelId INT,
  IN p_UserGroupName VARCHAR(100), IN p_EmpId VARCHAR(4000), IN p_EmpName VARCHAR(100))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, '', 0, 0, p_UserGroupName, '', '', p_ParentLevelId, 0, 'Both', 0);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         c.Contractor_Name AS CONTRACTOR_NAME, r.FromDate AS FROM_DATE, r.ToDate AS TO_DATE, r.Days AS DAYS_WORKED
    FROM (SELECT Employee_Id, MIN(Attendance_Date) AS FromDate, MAX(Attendance_Date) AS ToDate, COUNT(*) AS Days
            FROM (SELECT a.Employee_Id, a.Attendance_Date,
                         DATE_SUB(a.Attendance_Date, INTERVAL ROW_NUMBER() OVER (PARTITION BY a.Employee_Id ORDER BY a.Attendance_Date) DAY) AS Run
                    FROM TA_Attendance a JOIN tmp_TA_Scope t ON t.Employee_Id = a.Employee_Id
                   WHERE a.InTime IS NOT NULL AND a.Attendance_Date <= p_Date) d
           GROUP BY Employee_Id, Run) r
    JOIN TA_Employee e ON e.Employee_Id = r.Employee_Id
    JOIN TA_Contractor c ON c.Contractor_Id = e.Contractor_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE r.ToDate = p_Date
     AND CASE LOWER(p_Period) WHEN '8days' THEN r.Days = 8 WHEN '9days' THEN r.Days = 9 WHEN '10days' THEN r.Days >= 10
         ELSE r.Days >= 8 END
   ORDER BY e.Employee_Code_Id;
END //

-- The leave, on-duty and permission requests of the date by status (the employee's shift that day, when one is
-- given), and the number of active employees the dashboard covers.
CREATE PROCEDURE Proc_TA_DashboardDetails(IN p_Date DATE, IN p_Shift INT, IN p_Level TEXT, IN p_EmpId VARCHAR(4000))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, '', p_Level, 0, 0, '', '', '', 0, 0, 'Both', 0);
  SELECT k.Heading, COUNT(CASE WHEN x.Status = 'Pending' THEN 1 END) AS Pending,
         COUNT(CASE WHEN x.Status = 'Forwarded' THEN 1 END) AS Forwarded,
         COUNT(CASE WHEN x.Status = 'Approved' THEN 1 END) AS Approved
    FROM (SELECT 'Leave' AS Heading, 1 AS Ord UNION ALL SELECT 'Onduty', 2 UNION ALL SELECT 'Permission', 3) k
    LEFT JOIN (SELECT 'Leave' AS Heading, Employee_Id, Status FROM TA_LeaveRequest WHERE p_Date BETWEEN From_Date AND To_Date
               UNION ALL SELECT 'Onduty', Employee_Id, Status FROM TA_OnDutyRequest WHERE p_Date BETWEEN From_Date AND To_Date
               UNION ALL SELECT 'Permission', Employee_Id, Status FROM TA_PermissionRequest WHERE Permission_Date = p_Date) x
      ON x.Heading = k.Heading AND x.Employee_Id IN (SELECT Employee_Id FROM tmp_TA_Scope)
     AND (p_Shift = 0 OR EXISTS (SELECT 1 FROM TA_ShiftAllocation a WHERE a.Employee_Id = x.Employee_Id
           AND a.Shift_Date = p_Date AND a.Shift_Id = p_Shift))
   GROUP BY k.Heading, k.Ord ORDER BY k.Ord;
  SELECT COUNT(*) AS TotalEmployee FROM TA_Employee e JOIN tmp_TA_Scope t ON t.Employee_Id = e.Employee_Id
   WHERE e.InActive_Status = 0;
END //

-- The shifts allocated to the employee (0: to anyone).
CREATE PROCEDURE Proc_TA_DashboardUsedShift(IN p_EmployeeId INT)
BEGIN
  SELECT DISTINCT s.Shift_Id, s.Shift_Name, s.Shift_ShortName FROM TA_ShiftAllocation a
    JOIN TA_Shift s ON s.Shift_Id = a.Shift_Id
   WHERE p_EmployeeId = 0 OR a.Employee_Id = p_EmployeeId ORDER BY s.Shift_Name;
END //

DELIMITER ;
