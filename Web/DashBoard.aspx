<%@ Page Language="C#" AutoEventWireup="true" Inherits="DashBoard" %>
<%@ Register Assembly="DevExpress.XtraCharts.Web" Namespace="DevExpress.XtraCharts.Web" TagPrefix="dx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Time and Attendance - Dashboard</title>
    <style>
        body { font-family: sans-serif; font-size: 13px; margin: 0; }
        .bar { background: #3c8dbc; color: #fff; padding: 8px; } .bar a { color: #fff; margin-left: 12px; }
        .board { border: 1px solid #ccc; margin: 8px; padding: 6px; } .board h3 { display: inline; margin-right: 16px; }
        .tabs { display: inline; padding: 0; } .tabs li { display: inline; margin-right: 8px; }
        .tile { display: inline-block; vertical-align: top; width: 170px; min-height: 80px; margin: 4px; padding: 6px; background: #f4f4f4; border-left: 4px solid #3c8dbc; }
        .count { display: block; font-size: 22px; font-weight: bold; } .exploded { font-weight: bold; }
        .chart { display: inline-block; vertical-align: top; margin: 4px 16px 4px 0; } .tile a li { display: inline; }
        #News { border: 1px solid #e99; padding: 4px; margin: 8px; }
    </style>
    <script type="text/javascript">
        var alertMessages = {};
        function MaxLengthh() { }
        function SetAlertMessages(enterDate) { alertMessages.enterDate = enterDate; }
        function SetAlertCheckDate() { }
        // The date box must not be empty before the figures are searched.
        function CheckSearch() {
            if (document.getElementById('txtFrom').value.replace(/\s/g, '') == '') { alert(alertMessages.enterDate); return false; }
            return true;
        }
        // Shows one display (tiles, grid, chart) of a board and keeps the choice in the board's hidden field.
        function ShowTab(board, n) {
            for (var i = 3 * board - 2; i <= 3 * board; i++) {
                var pane = document.getElementById('tab' + i);
                if (pane) pane.style.display = i == n ? '' : 'none';
            }
            document.getElementById(['hdAttendance', 'hdApproval', 'hdException'][board - 1]).value = n - 3 * board + 3;
            return false;
        }
        window.onload = function () {
            for (var board = 1; board <= 3; board++) {
                var chosen = document.getElementById(['hdAttendance', 'hdApproval', 'hdException'][board - 1]).value;
                for (var i = 3 * board - 2; i <= 3 * board; i++)
                    if (document.getElementById('tab' + i) && (chosen == '' || chosen == i - 3 * board + 3)) { ShowTab(board, i); break; }
            }
        };
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Timer ID="Timer1" runat="server" Interval="300000" OnTick="Timer1_Tick" />
        <asp:HiddenField ID="Hidden1" runat="server" />
        <asp:HiddenField ID="hdAttendance" runat="server" />
        <asp:HiddenField ID="hdApproval" runat="server" />
        <asp:HiddenField ID="hdException" runat="server" />
        <iframe id="exportData" runat="server" style="display: none"></iframe>
        <div class="bar">
            <b><asp:Label ID="lbl_DashHeader" runat="server" /></b>
            <asp:LinkButton ID="btnDashBoard" runat="server" Text="Tiles" OnClick="btnDashBoard_Click" />
            <asp:LinkButton ID="btnGridView" runat="server" Text="Grid" OnClick="btnGridView_Click" />
            <asp:LinkButton ID="Label1" runat="server" Text="Chart" OnClick="Label1_Click" />
            <asp:LinkButton ID="lbtn_logout" runat="server" Text="Sign out" OnClick="lbtn_logout_Click" />
        </div>
        <div id="News" runat="server">
            <asp:LinkButton ID="btnCloseNews" runat="server" Text="[x]" OnClick="btnCloseNews_Click" />
            <asp:Literal ID="litLeftNews" runat="server" />
        </div>
        <table style="width: 100%">
            <tr id="trFilterShowHide" runat="server">
                <td>
                    <b><asp:Label ID="lbl_Filter" runat="server" /></b>
                    <asp:Label ID="lblShiftDate" runat="server" />
                    <asp:TextBox ID="txtFrom" runat="server" MaxLength="10" Width="90" />
                    <asp:TextBox ID="txtTo" runat="server" MaxLength="10" Width="90" Visible="false" />
                    <asp:Label ID="lbl_ShiftName" runat="server" />
                    <asp:DropDownList ID="ddlShift" runat="server" />
                    <asp:LinkButton ID="btnGo" runat="server" OnClientClick="return CheckSearch();" OnClick="imgbtnSearch_Click" />
                    <span id="OrgFilter" runat="server"><asp:HiddenField ID="hdnlevelValue" runat="server" /></span>
                </td>
            </tr>
            <tr id="trFiller" runat="server">
                <td><asp:Label ID="lblDataFor" runat="server" /> <asp:Label ID="lbldisplayShiftDate" runat="server" />
                    <asp:Label ID="TimeOfPrice" runat="server" /></td>
            </tr>
            <tr id="trLanding" runat="server">
                <td><asp:Label ID="lblDemo" runat="server" /></td>
            </tr>
            <tr id="trDashboard" runat="server">
                <td>
                    <div class="board" runat="server">
                        <h3><asp:Label ID="lblAttData" runat="server" /></h3>
                        <ul id="tablist1" class="tabs">
                            <li id="Att_Dash" runat="server"><a href="#tab1" onclick="return ShowTab(1, 1);">Tiles</a></li>
                            <li id="Att_Grid" runat="server"><a href="#tab2" onclick="return ShowTab(1, 2);">Grid</a></li>
                            <li id="Att_Chart" runat="server"><a href="#tab3" onclick="return ShowTab(1, 3);">Chart</a></li>
                        </ul>
                        <div id="tab1" runat="server">
                            <div class="tile" runat="server"><asp:Label ID="lblPresent" runat="server" /><asp:Label ID="lblCountPresent" runat="server" CssClass="count" Text="0" />
                                <a id="A1" runat="server" onserverclick="Present_Click"></a>
                                <asp:ImageButton ID="imgPresentExcel" runat="server" AlternateText="Excel" CommandArgument="MonthlyAttendance" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="imgPresentPDF" runat="server" AlternateText="PDF" CommandArgument="MonthlyAttendance" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblAbsent" runat="server" /><asp:Label ID="lblCountAbsent" runat="server" CssClass="count" Text="0" />
                                <a id="A2" runat="server" onserverclick="Absent_Click"></a>
                                <asp:ImageButton ID="ImgAbsentExcel" runat="server" AlternateText="Excel" CommandArgument="Absentees" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgAbsentPDF" runat="server" AlternateText="PDF" CommandArgument="Absentees" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblAppLeave" runat="server" /><asp:Label ID="lblCountLeaveTaken" runat="server" CssClass="count" Text="0" />
                                <a id="A3" runat="server" onserverclick="Leave_Click"></a>
                                <asp:ImageButton ID="ImgLeaveExcel" runat="server" AlternateText="Excel" CommandArgument="Leave" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgLeavePDF" runat="server" AlternateText="PDF" CommandArgument="Leave" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblAppOnduty" runat="server" /><asp:Label ID="lblCountOnduty" runat="server" CssClass="count" Text="0" />
                                <a id="A4" runat="server" onserverclick="OnDutyEntry_Click"></a>
                                <asp:ImageButton ID="ImgOndutyExcel" runat="server" AlternateText="Excel" CommandArgument="OnDutyEntry" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgOndutyPDF" runat="server" AlternateText="PDF" CommandArgument="OnDutyEntry" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblPunctuality" runat="server" /><asp:Label ID="lblCountPunctuality" runat="server" CssClass="count" Text="0" />
                                <a id="A5" runat="server" onserverclick="Punctuality_Click"></a>
                                <asp:ImageButton ID="ImgPunctualityExcel" runat="server" AlternateText="Excel" CommandArgument="Punctuality" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgPunctualityPDF" runat="server" AlternateText="PDF" CommandArgument="Punctuality" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblAttSummary" runat="server" /><asp:Label ID="lblAttendanceSummary" runat="server" CssClass="count" Text="0" />
                                <a id="A6" runat="server" onserverclick="AttendanceSummary_Click"></a>
                                <asp:ImageButton ID="ImgPermissionExcel" runat="server" AlternateText="Excel" CommandArgument="AttendanceSummary" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgPermissionPDF" runat="server" AlternateText="PDF" CommandArgument="AttendanceSummary" OnClick="ImgAbsentPDF_Click" /></div>
                        </div>
                        <div id="tab2" runat="server">
                            <asp:GridView ID="dgrdException" runat="server" AutoGenerateColumns="false" OnRowDataBound="dgrdException_RowDataBound" OnRowDeleting="dgrdException_RowDeleting">
                                <Columns>
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblHeaderName" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:ImageButton ID="imgtips" runat="server" Enabled="false" AlternateText="" />
                                            <asp:Label ID="lbltopic" runat="server" Text='<%# Eval("Topic") %>' />
                                            <asp:HiddenField ID="hdfReportname" runat="server" Value='<%# Eval("ReportName") %>' />
                                            <asp:HiddenField ID="hdfCount" runat="server" Value='<%# Eval("Count") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblHeadCount" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:LinkButton ID="lnkCount" runat="server" CommandName="Delete" Text='<%# Eval("Count") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                        </div>
                        <div id="tab3" runat="server">
                            <dx:WebChartControl ID="devPieChartAdd" runat="server" CssClass="chart" OnCustomDrawSeriesPoint="devPieChartAdd_CustomDrawSeriesPoint" />
                            <dx:WebChartControl ID="devPieChartAssign" runat="server" CssClass="chart" OnCustomDrawSeriesPoint="devPieChartAssign_CustomDrawSeriesPoint" OnObjectSelected="devPieChartAssign_ObjectSelected" />
                        </div>
                    </div>
                    <div class="board" runat="server">
                        <h3><asp:Label ID="lblAppData" runat="server" /></h3>
                        <ul id="tablist2" class="tabs">
                            <li id="App_Dash" runat="server"><a href="#tab4" onclick="return ShowTab(2, 4);">Tiles</a></li>
                            <li id="App_Grid" runat="server"><a href="#tab5" onclick="return ShowTab(2, 5);">Grid</a></li>
                            <li id="App_Chart" runat="server"><a href="#tab6" onclick="return ShowTab(2, 6);">Chart</a></li>
                        </ul>
                        <div id="tab4" runat="server">
                            <div class="tile" runat="server"><b><asp:Label ID="lbl_Leave" runat="server" /></b><br />
                                <asp:Label ID="lbl_Lev_Pending" runat="server" /> <asp:LinkButton ID="btnLeavePending" runat="server" Text="0" CommandArgument="Pending" OnClick="btnLeaveApproved_Click" /><br />
                                <asp:Label ID="lbl_Lev_Forwarded" runat="server" /> <asp:LinkButton ID="btnLeaveForwarded" runat="server" Text="0" CommandArgument="Forwarded" OnClick="btnLeaveApproved_Click" /><br />
                                <asp:Label ID="lbl_Lev_Approved" runat="server" /> <asp:LinkButton ID="btnLeaveApproved" runat="server" Text="0" CommandArgument="Approved" OnClick="btnLeaveApproved_Click" /></div>
                            <div class="tile" runat="server"><b><asp:Label ID="lbl_Onduty" runat="server" /></b><br />
                                <asp:Label ID="lbl_OD_Pending" runat="server" /> <asp:LinkButton ID="btnOndutyPending" runat="server" Text="0" CommandArgument="Pending" OnClick="btnOndutyApproved_Click" /><br />
                                <asp:Label ID="lbl_OD_Forwarded" runat="server" /> <asp:LinkButton ID="btnOndutyForwarded" runat="server" Text="0" CommandArgument="Forwarded" OnClick="btnOndutyApproved_Click" /><br />
                                <asp:Label ID="lbl_OD_Approved" runat="server" /> <asp:LinkButton ID="btnOndutyApproved" runat="server" Text="0" CommandArgument="Approved" OnClick="btnOndutyApproved_Click" /></div>
                            <div class="tile" runat="server"><b><asp:Label ID="lbl_Permission" runat="server" /></b><br />
                                <asp:Label ID="lbl_Per_Pending" runat="server" /> <asp:LinkButton ID="btnPermissionPending" runat="server" Text="0" CommandArgument="Pending" OnClick="btnPermissionApproved_Click" /><br />
                                <asp:Label ID="lbl_Per_Forwarded" runat="server" /> <asp:LinkButton ID="btnPermissionForwarded" runat="server" Text="0" CommandArgument="Forwarded" OnClick="btnPermissionApproved_Click" /><br />
                                <asp:Label ID="lbl_Per_Approved" runat="server" /> <asp:LinkButton ID="btnPermissionApproved" runat="server" Text="0" CommandArgument="Approved" OnClick="btnPermissionApproved_Click" /></div>
                        </div>
                        <div id="tab5" runat="server">
                            <asp:GridView ID="gvBoardDetails" runat="server" AutoGenerateColumns="false" ShowHeader="true" ShowHeaderWhenEmpty="true" OnRowDataBound="gvBoardDetails_RowDataBound" OnDataBound="OnDataBound">
                                <Columns>
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblHeaderNameBoard" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:ImageButton ID="imgbtn" runat="server" Enabled="false" AlternateText="" />
                                            <asp:Label ID="lblHeading" runat="server" Text='<%# Eval("Heading") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField />
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblBoardCount1" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:LinkButton ID="lnkPending" runat="server" CommandName='<%# Eval("Heading") %>' CommandArgument="Pending" Text='<%# Eval("Pending") %>' OnClick="btnBoardApproved_Click" /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField />
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblBoardCount2" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:LinkButton ID="lnkForwarded" runat="server" CommandName='<%# Eval("Heading") %>' CommandArgument="Forwarded" Text='<%# Eval("Forwarded") %>' OnClick="btnBoardApproved_Click" /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField />
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblBoardCount3" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:LinkButton ID="lnkApproved" runat="server" CommandName='<%# Eval("Heading") %>' CommandArgument="Approved" Text='<%# Eval("Approved") %>' OnClick="btnBoardApproved_Click" /></ItemTemplate>
                                    </asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                        </div>
                        <div id="tab6" runat="server">
                            <div id="content" runat="server" class="chart"><dx:WebChartControl ID="WebChartControl1" runat="server" OnCustomDrawSeriesPoint="WebChartControl1_CustomDrawSeriesPoint" /></div>
                            <div class="chart"><asp:Label ID="lbl_Leave1" runat="server" /><dx:WebChartControl ID="devChartLeave" runat="server" OnCustomDrawSeriesPoint="devChartLeave_CustomDrawSeriesPoint" />
                                <asp:Label ID="lbl_Leave2" runat="server" /><dx:WebChartControl ID="devWebChartLeave" runat="server" OnCustomDrawSeriesPoint="devWebChartLeave_CustomDrawSeriesPoint" /></div>
                            <div class="chart"><asp:Label ID="lbl_Onduty1" runat="server" /><dx:WebChartControl ID="devChartOnduty" runat="server" OnCustomDrawSeriesPoint="devChartOnduty_CustomDrawSeriesPoint" />
                                <asp:Label ID="lbl_Onduty2" runat="server" /><dx:WebChartControl ID="devWebChartOnduty" runat="server" OnCustomDrawSeriesPoint="devWebChartOnduty_CustomDrawSeriesPoint" /></div>
                            <div class="chart"><asp:Label ID="lbl_Permission1" runat="server" /><dx:WebChartControl ID="devChartPermission" runat="server" OnCustomDrawSeriesPoint="devChartPermission_CustomDrawSeriesPoint" />
                                <asp:Label ID="lbl_Permission2" runat="server" /><dx:WebChartControl ID="devWebChartPermission" runat="server" OnCustomDrawSeriesPoint="devWebChartPermission_CustomDrawSeriesPoint" /></div>
                        </div>
                    </div>
                    <div class="board" runat="server">
                        <h3><asp:Label ID="lblExcData" runat="server" /></h3>
                        <ul id="tablist3" class="tabs">
                            <li id="Exp_Dash" runat="server"><a href="#tab7" onclick="return ShowTab(3, 7);">Tiles</a></li>
                            <li id="Exp_Grid" runat="server"><a href="#tab8" onclick="return ShowTab(3, 8);">Grid</a></li>
                            <li id="Exp_Chart" runat="server"><a href="#tab9" onclick="return ShowTab(3, 9);">Chart</a></li>
                        </ul>
                        <div id="tab7" runat="server">
                            <div class="tile" runat="server"><asp:Label ID="lblLateEntry" runat="server" /><asp:Label ID="lblCountLateEntry" runat="server" CssClass="count" Text="0" />
                                <a id="A7" runat="server" onserverclick="Late_Click"></a>
                                <asp:ImageButton ID="ImgLateExcel" runat="server" AlternateText="Excel" CommandArgument="LateEntry" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgLatePDF" runat="server" AlternateText="PDF" CommandArgument="LateEntry" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblEarlyExit" runat="server" /><asp:Label ID="lblCountEarlyExit" runat="server" CssClass="count" Text="0" />
                                <a id="A8" runat="server" onserverclick="EarlyExit_Click"></a>
                                <asp:ImageButton ID="ImgEarlyExitExcel" runat="server" AlternateText="Excel" CommandArgument="EarlyExit" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgEarlyExitPDF" runat="server" AlternateText="PDF" CommandArgument="EarlyExit" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblLessWorked" runat="server" /><asp:Label ID="lblShiftNotAllocated" runat="server" CssClass="count" Text="0" />
                                <a id="A9" runat="server" onserverclick="LessHoursWorked_Click"></a>
                                <asp:ImageButton ID="ImgLessHoursWorkedExcel" runat="server" AlternateText="Excel" CommandArgument="ShiftNotAllocated" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgLessHoursWorkedPDF" runat="server" AlternateText="PDF" CommandArgument="ShiftNotAllocated" OnClick="ImgAbsentPDF_Click" /><br />
                                <asp:LinkButton ID="lnkbtnshiftNotAllocation" runat="server" OnClick="lnkbtnshiftNotAllocation_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblAppOverTime" runat="server" /><asp:Label ID="lblCountOverTime" runat="server" CssClass="count" Text="0" />
                                <a id="A10" runat="server" onserverclick="OverTime_Click"></a>
                                <asp:ImageButton ID="ImgOverTimeExcel" runat="server" AlternateText="Excel" CommandArgument="OverTime" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgOverTimePDF" runat="server" AlternateText="PDF" CommandArgument="OverTime" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblDiscrepancy" runat="server" /><asp:Label ID="lblCountDiscrepancy" runat="server" CssClass="count" Text="0" />
                                <a id="A11" runat="server" onserverclick="Discrepancy_Click"></a>
                                <asp:ImageButton ID="ImgDiscrepancyExcel" runat="server" AlternateText="Excel" CommandArgument="Discrepancy" OnClick="ImgAbsentExcel_Click" />
                                <asp:ImageButton ID="ImgDiscrepancyPDF" runat="server" AlternateText="PDF" CommandArgument="Discrepancy" OnClick="ImgAbsentPDF_Click" /></div>
                            <div class="tile" runat="server"><asp:Label ID="lblNonProcess" runat="server" /><asp:Label ID="lblCountNoProcessRecord" runat="server" CssClass="count" Text="0" />
                                <a id="A12" runat="server" onserverclick="NonProcessRecord_Click"></a></div>
                        </div>
                        <div id="tab8" runat="server">
                            <asp:GridView ID="dgdLeaveDetails" runat="server" AutoGenerateColumns="false" OnRowDataBound="dgdLeaveDetails_RowDataBound" OnRowDeleting="dgdLeaveDetails_RowDeleting">
                                <Columns>
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblHeaderNameBoard" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:ImageButton ID="imgbtn" runat="server" Enabled="false" AlternateText="" />
                                            <asp:Label ID="lbltopic" runat="server" Text='<%# Eval("Topic") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <HeaderTemplate><asp:Label ID="lblHeadCount" runat="server" /></HeaderTemplate>
                                        <ItemTemplate><asp:LinkButton ID="lnkCount" runat="server" CommandName="Delete" Text='<%# Eval("Count") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:HiddenField ID="hdfLeaveReportname" runat="server" Value='<%# Eval("ReportName") %>' />
                                            <asp:HiddenField ID="hdfCount" runat="server" Value='<%# Eval("Count") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:ImageButton ID="btnImagExcel" runat="server" AlternateText="Excel" CommandArgument='<%# Eval("ExportName") %>' OnClick="ImgAbsentExcel_Click" /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:ImageButton ID="btnimgPDF" runat="server" AlternateText="PDF" CommandArgument='<%# Eval("ExportName") %>' OnClick="ImgAbsentPDF_Click" /></ItemTemplate>
                                    </asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                        </div>
                        <div id="tab9" runat="server">
                            <dx:WebChartControl ID="devchartException" runat="server" CssClass="chart" OnCustomDrawSeriesPoint="devchartException_CustomDrawSeriesPoint" />
                            <dx:WebChartControl ID="devxchartException" runat="server" CssClass="chart" OnCustomDrawSeriesPoint="devxchartException_CustomDrawSeriesPoint" />
                        </div>
                    </div>
                    <div class="board">
                        <h3><asp:Label ID="lblcontinuesWorking" runat="server" /></h3>
                        <a id="A18" runat="server" onserverclick="A18_ServerClick">More</a>
                        <div class="tile">240 Days Blocking<asp:Label ID="lblBlocking240DaysCount" runat="server" CssClass="count" Text="0" />
                            <a id="A13" runat="server" onserverclick="A13_ServerClick">More</a>
                            <asp:ImageButton ID="ImageCLemployee" runat="server" AlternateText="Excel" CommandArgument="CL-BlockedDateil" OnClick="ImageCLemployee_Click" />
                            <asp:ImageButton ID="ImageCLemployeePDF" runat="server" AlternateText="PDF" CommandArgument="CL-BlockedDateil" OnClick="ImageCLemployeePDF_Click" /></div>
                        <div class="tile"><asp:Label ID="lbl8daysworking" runat="server" /><asp:Label ID="lbl8daysworkingCount" runat="server" CssClass="count" Text="0" />
                            <a id="A14" runat="server" onserverclick="A14_ServerClick">More</a> <a id="Day8" runat="server" onserverclick="Day8_ServerClick">List</a>
                            <asp:ImageButton ID="ImageButton3" runat="server" AlternateText="Excel" CommandArgument="8DaysWorking" OnClick="ImageContinuosWorking_Click" />
                            <asp:ImageButton ID="ImageButton4" runat="server" AlternateText="PDF" CommandArgument="8DaysWorking" OnClick="ImageContinuosWorkingPDF_Click" /></div>
                        <div class="tile"><asp:Label ID="lbl9daysworking" runat="server" /><asp:Label ID="lbl9daysworkingCount" runat="server" CssClass="count" Text="0" />
                            <a id="A15" runat="server" onserverclick="A15_ServerClick">More</a> <a id="Day9" runat="server" onserverclick="Day9_ServerClick">List</a>
                            <asp:ImageButton ID="ImageButton5" runat="server" AlternateText="Excel" CommandArgument="9DaysWorking" OnClick="ImageContinuosWorking_Click" />
                            <asp:ImageButton ID="ImageButton6" runat="server" AlternateText="PDF" CommandArgument="9DaysWorking" OnClick="ImageContinuosWorkingPDF_Click" /></div>
                        <div class="tile"><asp:Label ID="lbl10daysworking" runat="server" /><asp:Label ID="lbl10daysworkingCount" runat="server" CssClass="count" Text="0" />
                            <a id="A16" runat="server" onserverclick="A16_ServerClick">More</a> <a id="Day10" runat="server" onserverclick="Day10_ServerClick">List</a>
                            <asp:ImageButton ID="ImageButton7" runat="server" AlternateText="Excel" CommandArgument="10DaysWorking" OnClick="ImageContinuosWorking_Click" />
                            <asp:ImageButton ID="ImageButton8" runat="server" AlternateText="PDF" CommandArgument="10DaysWorking" OnClick="ImageContinuosWorkingPDF_Click" /></div>
                        <div class="tile">All<span class="count">&nbsp;</span>
                            <a id="A17" runat="server" onserverclick="A17_ServerClick">More</a> <a id="DayAll" runat="server" onserverclick="DayAll_ServerClick">List</a>
                            <asp:ImageButton ID="ImageContinuosWorking" runat="server" AlternateText="Excel" CommandArgument="ContinuosWorking" OnClick="ImageContinuosWorking_Click" />
                            <asp:ImageButton ID="ImageContinuosWorkingPDF" runat="server" AlternateText="PDF" CommandArgument="ContinuosWorking" OnClick="ImageContinuosWorkingPDF_Click" /></div>
                    </div>
                    <asp:GridView ID="grvRecentPunches" runat="server" Visible="false" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
