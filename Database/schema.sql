-- Time & Attendance: the tables behind the menus, the organization levels and the Work From Home screens.

CREATE TABLE Company (
    Company_Id          serial PRIMARY KEY,
    Company_Name        text NOT NULL,
    ReportsBasedOn      boolean NOT NULL DEFAULT true,   -- approver: reporting-to person (true) or sanction authority
    WFHEntry            boolean NOT NULL DEFAULT false,  -- WFH requests need approval
    WFH_ClubbedDayLimit integer NOT NULL DEFAULT 5       -- clubbed WFH days allowed in a year
);

CREATE TABLE OrgLevel (
    Level_Id    serial PRIMARY KEY,
    Level_Name  text NOT NULL,
    Level_Order integer NOT NULL                         -- 1 is the top
);

CREATE TABLE OrgUnit (
    OrgUnit_Id   serial PRIMARY KEY,
    OrgUnit_Name text NOT NULL,
    Level_Id     integer NOT NULL REFERENCES OrgLevel,
    Parent_Id    integer NOT NULL DEFAULT 0               -- 0: no parent
);

CREATE TABLE UserGroup (
    UserGroup_Id     serial PRIMARY KEY,
    UserGroupName    text NOT NULL,
    IndividualUsers  boolean NOT NULL,                    -- members see only their own records
    HasSpecialRights boolean NOT NULL DEFAULT false,
    LevelRights      text NOT NULL DEFAULT ''             -- 'All': not bound to the member's organization unit
);

CREATE TABLE Shift (
    Shift_Id                   serial PRIMARY KEY,
    Shift_Name                 text NOT NULL,
    Shift_StartTime            time NOT NULL,
    Shift_EndTime              time NOT NULL,
    Shift_FirstHalf_EndTime    time NOT NULL,
    Shift_SecondHalf_StartTime time NOT NULL
);

CREATE TABLE Employee (
    Emp_Id             serial PRIMARY KEY,
    Employee_Code_Id   text NOT NULL UNIQUE,
    Employee_FirstName text NOT NULL,
    Employee_LastName  text NOT NULL DEFAULT '',
    EmailId            text NOT NULL DEFAULT '',
    Company_Id         integer NOT NULL REFERENCES Company,
    OrgUnit_Id         integer NOT NULL REFERENCES OrgUnit,
    GradeLevel         text NOT NULL DEFAULT '',
    Shift_Id           integer REFERENCES Shift,
    ReportingTo        integer REFERENCES Employee,
    SanctionAuthority  integer REFERENCES Employee,
    WFH_Eligible       boolean NOT NULL DEFAULT false
);

CREATE VIEW EmployeeView AS
    SELECT e.*, trim(e.Employee_FirstName || ' ' || e.Employee_LastName) AS Employee_Name FROM Employee e;

CREATE TABLE Login (
    UserId       text PRIMARY KEY,
    Password     text NOT NULL,                           -- hex SHA-256 of the password
    Emp_Id       integer NOT NULL REFERENCES Employee,
    UserGroup_Id integer NOT NULL REFERENCES UserGroup,
    LastLogout   timestamp
);

CREATE TABLE YearSetting (
    YearSettings_Id serial PRIMARY KEY,
    Description     text NOT NULL,
    FromDate        date NOT NULL,
    ToDate          date NOT NULL,
    IsActive        boolean NOT NULL DEFAULT false
);

CREATE TABLE Pages (
    PageId       integer PRIMARY KEY,
    ParentPageId integer NOT NULL,                        -- 0: a top menu item
    DisplayName  text NOT NULL,                           -- a string key
    Path         text NOT NULL DEFAULT '',
    PageOrder    integer NOT NULL,
    Type         text NOT NULL DEFAULT 'Standard'         -- Standard or Express
);

CREATE TABLE UserGroupRights (
    UserGroup_Id integer NOT NULL REFERENCES UserGroup,
    PageId       integer NOT NULL REFERENCES Pages,
    viewPrv      smallint NOT NULL DEFAULT 0,
    addPrv       smallint NOT NULL DEFAULT 0,
    modifyPrv    smallint NOT NULL DEFAULT 0,
    deletePrv    smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (UserGroup_Id, PageId)
);

-- Report links, grouped under the menu page ParentIdForSubMenu; a group sees them where it may view that page.
CREATE TABLE ReportMenu (
    Report_Id          serial PRIMARY KEY,
    MenuName           text NOT NULL,
    ParentIdForSubMenu integer NOT NULL REFERENCES Pages,
    DisplayName        text NOT NULL,
    Path               text NOT NULL,
    ReportOrder        integer NOT NULL,
    Type               text NOT NULL DEFAULT 'Standard'
);

CREATE TABLE EmailScripts (
    ScriptName text PRIMARY KEY,
    ScriptText text NOT NULL
);

CREATE TABLE WFH_Entry (
    WFH_Id           serial PRIMARY KEY,
    Emp_Id           integer NOT NULL REFERENCES Employee,
    WFH_EmployeeID   text NOT NULL,                       -- the employee's code
    WFH_Reason       text NOT NULL,
    Remarks          text NOT NULL DEFAULT '',
    WFH_Status       text NOT NULL,                       -- Pending, Approved, Forwarded, Rejected, Withdrawn, Deleted
    WarningGenerated boolean NOT NULL DEFAULT false,
    Justification    text,
    YearSettings_Id  integer REFERENCES YearSetting,
    Company_Id       integer NOT NULL REFERENCES Company,
    RequestedBy      integer NOT NULL,
    TimeStamp        timestamp NOT NULL,
    ModifiedBy       integer,
    ModifiedOn       timestamp
);

CREATE TABLE WFH_Dates (
    WFH_Id  integer NOT NULL REFERENCES WFH_Entry,
    WFHDate date NOT NULL,
    Session text NOT NULL,                                -- Full Day, First Half or Second Half
    PRIMARY KEY (WFH_Id, WFHDate)
);

-- Project visits (PRO); a one-day visit has a session, a longer one takes whole days.
CREATE TABLE PRO_Entry (
    PRO_Id           serial PRIMARY KEY,
    Employee_Code_Id text NOT NULL,
    FromDate         date NOT NULL,
    ToDate           date NOT NULL,
    Session          text NOT NULL DEFAULT 'Full day',
    Status           text NOT NULL
);

-- A whole leave day runs from First Half to Second Half.
CREATE TABLE Leave_Application (
    Leave_Id          serial PRIMARY KEY,
    Employee_Code_Id  text NOT NULL,
    FromDate          date NOT NULL,
    ToDate            date NOT NULL,
    Leave_SessionFrom text NOT NULL,
    Leave_SessionTo   text NOT NULL,
    Status            text NOT NULL
);

CREATE TABLE Permission (
    Permission_Id    serial PRIMARY KEY,
    Employee_Code_Id text NOT NULL,
    PermissionDate   date NOT NULL,
    StartTime        time NOT NULL,
    EndTime          time NOT NULL,
    Status           text NOT NULL
);

CREATE TABLE ManualEntry (
    Entry_Id         serial PRIMARY KEY,
    Employee_Code_Id text NOT NULL,
    EntryTime        timestamp NOT NULL
);
