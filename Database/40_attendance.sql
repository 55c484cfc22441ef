-- Attendance data: shifts and their allocation to employees, raw swipes, the daily attendance result of each
-- employee (written by the attendance processing, which is not part of this repository: here the results are
-- rows), leave, on-duty and permission requests with their status, and over time sanctions.
SET NAMES utf8mb4;

-- A shift; Level_Id 0 means it serves every organisation level. The row with short name NOS stands for "no shift".
CREATE TABLE TA_Shift (
  Shift_Id        INT AUTO_INCREMENT PRIMARY KEY,
  Shift_Name      VARCHAR(100) NOT NULL,
  Shift_ShortName VARCHAR(10)  NOT NULL UNIQUE,
  Shift_StartTime TIME NULL,
  Shift_EndTime   TIME NULL,
  Level_Id        INT NOT NULL DEFAULT 0
);

-- The shift an employee works on a day.
CREATE TABLE TA_ShiftAllocation (
  Employee_Id INT  NOT NULL,
  Shift_Date  DATE NOT NULL,
  Shift_Id    INT  NOT NULL,
  PRIMARY KEY (Employee_Id, Shift_Date)
);

-- A swipe read by a device; Processed is 1 once the attendance processing has taken it into the daily result.
CREATE TABLE TA_Swipe (
  Swipe_Id    INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id INT NOT NULL,
  Swipe_Time  DATETIME NOT NULL,
  Device_Id   VARCHAR(30) NOT NULL DEFAULT '',
  In_Out      CHAR(1) NOT NULL DEFAULT 'I',
  Processed   INT NOT NULL DEFAULT 0,
  KEY (Swipe_Time)
);

-- The daily result of an employee. FirstSession and SecondSession hold the attendance of each half of the day:
-- Present, Present (On Duty), Absent, Leave, Week Off, Holiday; a trailing " #" (two spaces for "Present (On Duty)")
-- marks a result changed by hand. InTime/OutTime are the first in and last out swipes; a day with only one of them
-- is a discrepancy. The minutes are those the processing worked out against the day's shift.
CREATE TABLE TA_Attendance (
  Attendance_Id    INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id      INT  NOT NULL,
  Attendance_Date  DATE NOT NULL,
  Shift_Id         INT  NOT NULL DEFAULT 0,
  InTime           DATETIME NULL,
  OutTime          DATETIME NULL,
  WorkedMinutes    INT NOT NULL DEFAULT 0,
  LateMinutes      INT NOT NULL DEFAULT 0,
  EarlyExitMinutes INT NOT NULL DEFAULT 0,
  OverTimeMinutes  INT NOT NULL DEFAULT 0,
  FirstSession     VARCHAR(30) NOT NULL,
  SecondSession    VARCHAR(30) NOT NULL,
  UNIQUE KEY (Employee_Id, Attendance_Date),
  KEY (Attendance_Date)
);

CREATE TABLE TA_LeaveType (
  LeaveType_Id    INT AUTO_INCREMENT PRIMARY KEY,
  LeaveType_Name  VARCHAR(100) NOT NULL
);

-- Requests move from Pending to Forwarded (by the reporting person) to Approved, or end Rejected or Cancelled.
CREATE TABLE TA_LeaveRequest (
  LeaveRequest_Id INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id     INT  NOT NULL,
  LeaveType_Id    INT  NOT NULL,
  From_Date       DATE NOT NULL,
  To_Date         DATE NOT NULL,
  Status          VARCHAR(20) NOT NULL DEFAULT 'Pending',
  Reason          VARCHAR(500) NULL
);

CREATE TABLE TA_OnDutyRequest (
  OnDutyRequest_Id INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id      INT  NOT NULL,
  From_Date        DATE NOT NULL,
  To_Date          DATE NOT NULL,
  From_Time        TIME NULL,
  To_Time          TIME NULL,
  Status           VARCHAR(20) NOT NULL DEFAULT 'Pending',
  Reason           VARCHAR(500) NULL
);

CREATE TABLE TA_PermissionRequest (
  PermissionRequest_Id INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id          INT  NOT NULL,
  Permission_Date      DATE NOT NULL,
  From_Time            TIME NOT NULL,
  To_Time              TIME NOT NULL,
  Status               VARCHAR(20) NOT NULL DEFAULT 'Pending',
  Reason               VARCHAR(500) NULL
);

-- Over time worked on a day and put up for sanction; Sanction_Type is OverTime (or another kind of extra hours).
CREATE TABLE TA_OverTimeSanction (
  OverTime_Id   INT AUTO_INCREMENT PRIMARY KEY,
  Employee_Id   INT  NOT NULL,
  OverTime_Date DATE NOT NULL,
  OverTime_Minutes INT NOT NULL,
  Sanction_Type VARCHAR(20) NOT NULL DEFAULT 'OverTime',
  Status        VARCHAR(20) NOT NULL DEFAULT 'Pending'
);

INSERT INTO TA_Shift (Shift_Id, Shift_Name, Shift_ShortName, Shift_StartTime, Shift_EndTime) VALUES
  (1, 'No Shift', 'NOS', NULL, NULL), (2, 'General', 'GEN', '09:00', '18:00');
