using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace BusinessAccessLayer
{
    /// <summary>
    /// The dashboard's data layer.
    /// </summary>
    public class DashboardParameter
    {
        /// <summary>
        /// For the date, shift, levels and (individual users) employee: the leave, on-duty and permission
        /// requests of the date by status (Heading Leave/Onduty/Permission; Pending, Forwarded, Approved), then
        /// the number of active employees covered (TotalEmployee).
        /// </summary>
        public DataSet getDashboardDetails(EmployeeProperty property)
        {
            Database db = DatabaseFactory.CreateDatabase(property.ProConnectionString);
            DbCommand cmd = db.GetStoredProcCommand("Proc_TA_DashboardDetails", property.From_Date,
                Convert.ToInt32(property.SelectedShift), property.LevelId, property.LoginEmployeeId);
            return db.ExecuteDataSet(cmd);
        }

        /// <summary>The shifts allocated to the employee (0: to anyone).</summary>
        public DataSet getDashboardUsedShift(int employeeId)
        {
            Database db = DatabaseFactory.CreateDatabase("DBConnection");
            DbCommand cmd = db.GetStoredProcCommand("Proc_TA_DashboardUsedShift", employeeId);
            return db.ExecuteDataSet(cmd);
        }
    }
}
