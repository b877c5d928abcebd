-- Reference rows: one company, three organization levels with their units, the user groups with
-- their page rights, the menu, the year settings, the mail templates and the SuperAdmin login
-- admin / admin123.

INSERT INTO Company (Company_Id, Company_Name, ReportsBasedOn, WFHEntry, WFH_ClubbedDayLimit) VALUES (1, 'Main Company', true, false, 5);

INSERT INTO OrgLevel (Level_Id, Level_Name, Level_Order) VALUES
    (1, 'Company', 1), (2, 'Head''s Office', 2), (3, 'Department', 3);

INSERT INTO OrgUnit (OrgUnit_Id, OrgUnit_Name, Level_Id, Parent_Id) VALUES
    (1, 'Main Company', 1, 0), (2, 'Second Company', 1, 0),
    (3, 'North Office', 2, 1), (4, 'South Office', 2, 1), (5, 'West Office', 2, 2),
    (6, 'Engineering', 3, 3), (7, 'Human Resources', 3, 3), (8, 'Finance', 3, 4);

INSERT INTO UserGroup (UserGroup_Id, UserGroupName, IndividualUsers, HasSpecialRights, LevelRights) VALUES
    (1, 'SuperAdmin', false, false, 'All'), (2, 'Manager', false, false, ''), (3, 'Employee', true, false, '');

INSERT INTO Shift (Shift_Id, Shift_Name, Shift_StartTime, Shift_EndTime, Shift_FirstHalf_EndTime, Shift_SecondHalf_StartTime) VALUES
    (1, 'General', '09:00', '18:00', '13:30', '13:30');

INSERT INTO Employee (Emp_Id, Employee_Code_Id, Employee_FirstName, Employee_LastName, EmailId, Company_Id, OrgUnit_Id, Shift_Id, WFH_Eligible) VALUES
    (1, 'ADMIN001', 'System', 'Administrator', 'admin@example.com', 1, 1, 1, true);

INSERT INTO Login (UserId, Password, Emp_Id, UserGroup_Id) VALUES ('admin', encode(sha256('admin123'), 'hex'), 1, 1);

INSERT INTO YearSetting (Description, FromDate, ToDate, IsActive) VALUES
    ('April 2025 - March 2026', '2025-04-01', '2026-03-31', false),
    ('April 2026 - March 2027', '2026-04-01', '2027-03-31', true),
    ('April 2027 - March 2028', '2027-04-01', '2028-03-31', false);

INSERT INTO Pages (PageId, ParentPageId, DisplayName, Path, PageOrder) VALUES
    (100, 0, 'Menu_Transactions', 'Transactions/TransactionLandingPage.aspx', 1),
    (339, 100, 'Menu_WFHList', 'TA_UI_Transactions_WFHList.aspx', 1),
    (257, 100, 'Menu_WFHApply', 'TA_UI_Transactions_WFHAdd.aspx', 2),
    (400, 100, 'Menu_Reports', '', 3);

INSERT INTO UserGroupRights (UserGroup_Id, PageId, viewPrv, addPrv, modifyPrv, deletePrv) VALUES
    (1, 100, 1, 1, 1, 1), (1, 339, 1, 1, 1, 1), (1, 257, 1, 1, 1, 1), (1, 400, 1, 1, 1, 1),
    (2, 100, 1, 0, 0, 0), (2, 339, 1, 1, 1, 1), (2, 257, 1, 1, 0, 0), (2, 400, 1, 0, 0, 0),
    (3, 100, 1, 0, 0, 0), (3, 339, 1, 1, 1, 0), (3, 257, 1, 1, 0, 0), (3, 400, 1, 0, 0, 0);

INSERT INTO ReportMenu (MenuName, ParentIdForSubMenu, DisplayName, Path, ReportOrder) VALUES
    ('ReportsMenu', 400, 'Menu_WFHReport', 'TA_UI_Transactions_WFHList.aspx', 1);

INSERT INTO EmailScripts (ScriptName, ScriptText) VALUES
('WFH Application Form',
 '<html><body dir="<<ltr_rtl>>"><h3><<lblWFHForm>></h3><table>'
 '<tr><td><<lblEmployeeID>></td><td><<EmployeeID>></td></tr><tr><td><<lblEmployeeName>></td><td><<EmployeeName>></td></tr>'
 '<tr><td><<lblApplicationDate>></td><td><<ApplicationDate>></td></tr><tr><th colspan="2"><<lblWFHDate>></th></tr>'
 '<tr><td><<lblFromDate>></td><td><<FromDate>></td></tr><tr><td><<lblToDate>></td><td><<ToDate>></td></tr>'
 '<tr><td><<lblReason>></td><td><<Reason>></td></tr><tr><td><<lblRemarks>></td><td><<Remarks>></td></tr>'
 '<tr><td><<lblStatus>></td><td><<Status>></td></tr></table>'
 '<font face="Arial" size="2"><a href="<<LinkData>>">Click here for approval </a></font></body></html>'),
('WFH Annual Limit Exceeded',
 '<html><body dir="<<ltr_rtl>>"><h3>WFH annual clubbing limit exceeded</h3><table>'
 '<tr><td><<lblEmployeeID>></td><td><<EmployeeID>></td></tr><tr><td><<lblEmployeeName>></td><td><<EmployeeName>></td></tr>'
 '<tr><td><<lblApplicationDate>></td><td><<ApplicationDate>></td></tr>'
 '<tr><td><<lblFromDate>></td><td><<FromDate>></td></tr><tr><td><<lblToDate>></td><td><<ToDate>></td></tr>'
 '<tr><td><<lblReason>></td><td><<Reason>></td></tr>'
 '<tr><td>Clubbed days used</td><td><<ClubbedDaysUsed>></td></tr><tr><td>Annual limit</td><td><<AnnualLimit>></td></tr></table>'
 '<font face="Arial" size="2"><a href="<<LinkData>>">Click here for approval </a></font></body></html>');
INSERT INTO EmailScripts SELECT 'WFH Application Modify', ScriptText FROM EmailScripts WHERE ScriptName = 'WFH Application Form';

SELECT setval('company_company_id_seq', 1), setval('orglevel_level_id_seq', 3), setval('orgunit_orgunit_id_seq', 8),
       setval('usergroup_usergroup_id_seq', 3), setval('shift_shift_id_seq', 1), setval('employee_emp_id_seq', 1);
