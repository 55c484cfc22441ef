-- Reports: the header of a level's reports, the employees a leave policy is allocated to, and the reports the report
-- viewer offers beside those behind the dashboard's figures (41_dashboard.sql), over the attendance data of
-- 40_attendance.sql and the employees Proc_TA_ReportScope picks.
SET NAMES utf8mb4;

-- The employees a leave policy is allocated to.
CREATE TABLE TA_EmployeeLeavePolicy (
  Employee_Id INT NOT NULL PRIMARY KEY
);

DELIMITER //

-- The header a level's reports print: the level's name.
CREATE PROCEDURE Proc_TA_GetReportHeader(IN p_LevelId INT)
BEGIN
  SELECT Level_Name AS HEADER FROM TA_Level WHERE Level_Id = p_LevelId;
END //

-- Days with both swipes worked shorter than the day's shift: each day when p_SummaryOrDetail is 'D', else one
-- row an employee with the number of such days and the minutes short in all.
CREATE PROCEDURE Proc_TA_RptLessHoursWorked(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_SummaryOrDetail VARCHAR(5))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, '', p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  DROP TEMPORARY TABLE IF EXISTS tmp_TA_LessHours;
  CREATE TEMPORARY TABLE tmp_TA_LessHours AS
  SELECT v.EMPLOYEE_ID, v.EMPLOYEE_NAME, v.LEVEL_NAME, v.SHIFT_NAME, v.ATTENDANCE_DATE, v.IN_TIME, v.OUT_TIME,
         v.WORKED_MINUTES, MOD(TIME_TO_SEC(TIMEDIFF(s.Shift_EndTime, s.Shift_StartTime)) DIV 60 + 1440, 1440) AS SHIFT_MINUTES
    FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
    JOIN TA_Shift s ON s.Shift_Id = v.SHIFT_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND v.IN_TIME IS NOT NULL AND v.OUT_TIME IS NOT NULL
  HAVING WORKED_MINUTES < SHIFT_MINUTES;
  IF p_SummaryOrDetail = 'D' THEN
    SELECT * FROM tmp_TA_LessHours ORDER BY ATTENDANCE_DATE, EMPLOYEE_ID;
  ELSE
    SELECT EMPLOYEE_ID, EMPLOYEE_NAME, LEVEL_NAME, COUNT(*) AS TOTALLESSHRSCOUNTDAYS,
           SUM(SHIFT_MINUTES - WORKED_MINUTES) AS LESS_MINUTES
      FROM tmp_TA_LessHours GROUP BY EMPLOYEE_ID, EMPLOYEE_NAME, LEVEL_NAME ORDER BY EMPLOYEE_ID;
  END IF;
END //

-- The days each employee worked in the range, a half day present counting a half.
CREATE PROCEDURE Proc_TA_RptCountFactorWorkingDays(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.EMPLOYEE_ID, v.EMPLOYEE_NAME, v.LEVEL_NAME,
         SUM((v.FIRSTSESSION LIKE 'Present%') + (v.SECONDSESSION LIKE 'Present%')) / 2 AS WORKING_DAYS
    FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate
   GROUP BY v.EMPLOYEE_ID, v.EMPLOYEE_NAME, v.LEVEL_NAME ORDER BY v.EMPLOYEE_ID;
END //

-- The in and out swipes in the range (a shift keeps the swipes of days the employee works that shift).
CREATE PROCEDURE Proc_TA_RptInOut(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, '', p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         DATE(w.Swipe_Time) AS SWIPE_DATE, w.Swipe_Time AS SWIPE_TIME, w.In_Out AS IN_OUT, w.Device_Id AS DEVICE_ID
    FROM TA_Swipe w
    JOIN tmp_TA_Scope t ON t.Employee_Id = w.Employee_Id
    JOIN TA_Employee e ON e.Employee_Id = w.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE w.Swipe_Time >= p_FromDate AND w.Swipe_Time < DATE_ADD(p_ToDate, INTERVAL 1 DAY)
     AND (p_Shift = 0 OR EXISTS (SELECT 1 FROM TA_ShiftAllocation a WHERE a.Employee_Id = w.Employee_Id
           AND a.Shift_Date = DATE(w.Swipe_Time) AND a.Shift_Id = p_Shift))
   ORDER BY w.Swipe_Time, e.Employee_Code_Id;
END //

-- Active employees, joined by the end of the range, who are on no leave policy.
CREATE PROCEDURE Proc_TA_RptLeavePolicyNotAllocated(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT e.Employee_Code_Id AS EMPLOYEE_ID, e.Employee_FirstName AS EMPLOYEE_NAME, IFNULL(l.Level_Name, '') AS LEVEL_NAME,
         e.DateOfJoining AS DATE_OF_JOINING
    FROM TA_Employee e
    JOIN tmp_TA_Scope t ON t.Employee_Id = e.Employee_Id
    LEFT JOIN TA_Level l ON l.Level_Id = e.Level_Id
   WHERE e.InActive_Status = 0 AND (e.DateOfJoining IS NULL OR e.DateOfJoining <= p_ToDate)
     AND NOT EXISTS (SELECT 1 FROM TA_EmployeeLeavePolicy p WHERE p.Employee_Id = e.Employee_Id)
   ORDER BY e.Employee_Code_Id;
END //

-- The minutes worked each day of the range (the first result) and in each week, from Monday (the second).
CREATE PROCEDURE Proc_TA_RptWeeklyWorkHours(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT)
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  DROP TEMPORARY TABLE IF EXISTS tmp_TA_WorkDays;
  CREATE TEMPORARY TABLE tmp_TA_WorkDays AS
  SELECT v.EMPLOYEE_ID, v.EMPLOYEE_NAME, v.LEVEL_NAME,
         DATE_SUB(v.ATTENDANCE_DATE, INTERVAL WEEKDAY(v.ATTENDANCE_DATE) DAY) AS WEEK_FROM, v.ATTENDANCE_DATE,
         v.WORKED_MINUTES
    FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift);
  SELECT * FROM tmp_TA_WorkDays ORDER BY EMPLOYEE_ID, ATTENDANCE_DATE;
  SELECT EMPLOYEE_ID, EMPLOYEE_NAME, LEVEL_NAME, WEEK_FROM, SUM(WORKED_MINUTES > 0) AS DAYS_WORKED,
         SUM(WORKED_MINUTES) AS WORKED_MINUTES
    FROM tmp_TA_WorkDays GROUP BY EMPLOYEE_ID, EMPLOYEE_NAME, LEVEL_NAME, WEEK_FROM ORDER BY EMPLOYEE_ID, WEEK_FROM;
END //

-- The daily results in the range whose attendance (of either half of the day) is the status ('All' or '': any).
CREATE PROCEDURE Proc_TA_RptTimeSheet(IN p_FromDate DATE, IN p_ToDate DATE, IN p_EmpId VARCHAR(4000),
  IN p_EmpName VARCHAR(100), IN p_Shift INT, IN p_Level TEXT, IN p_Category INT, IN p_Type INT,
  IN p_UserGroupName VARCHAR(100), IN p_GradeLevel VARCHAR(500), IN p_SwipeCard VARCHAR(30), IN p_ParentLevelId INT,
  IN p_Designation INT, IN p_Gender VARCHAR(10), IN p_EmpAutoId BIGINT, IN p_Status VARCHAR(30))
BEGIN
  CALL Proc_TA_ReportScope(p_EmpId, p_EmpName, p_Level, p_Category, p_Type, p_UserGroupName, p_GradeLevel,
    p_SwipeCard, p_ParentLevelId, p_Designation, p_Gender, p_EmpAutoId);
  SELECT v.* FROM TA_VW_Attendance v JOIN tmp_TA_Scope t ON t.Employee_Id = v.EMPLOYEE_AUTO_ID
   WHERE v.ATTENDANCE_DATE BETWEEN p_FromDate AND p_ToDate AND (p_Shift = 0 OR v.SHIFT_ID = p_Shift)
     AND (IFNULL(p_Status, '') IN ('', 'All') OR p_Status IN (v.FIRSTSESSION, v.SECONDSESSION))
   ORDER BY v.EMPLOYEE_ID, v.ATTENDANCE_DATE;
END //

DELIMITER ;
