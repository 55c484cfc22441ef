/*
 * Passes dashboard requests from the page layer to DashboardParameter. The page's event data
 * (connection, login employee, level, shift, from-date) is copied into an EmployeeProperty and
 * handed on, while the used-shift query takes only an employee id. Both methods return the DataSet
 * they get back unchanged.
 */
using System.Data;

namespace BusinessAccessLayer
{
    public class Dashboard
    {
        public DataSet getDashboardDetails(EmployeeEventData objEmployeeEventData)
        {
             EmployeeProperty objEmployeeProperty = new EmployeeProperty();
             DashboardParameter dashboardParameter = new DashboardParameter();


             // The page's filters go to the data layer in its property object.
             objEmployeeProperty.ProConnectionString = objEmployeeEventData.ConnectionDB;
             objEmployeeProperty.LoginEmployeeId = objEmployeeEventData.LoginEmployeeId;
             objEmployeeProperty.LevelId = objEmployeeEventData.LevelId;
             objEmployeeProperty.SelectedShift = objEmployeeEventData.SelectedShift;
             objEmployeeProperty.From_Date = objEmployeeEventData.From_Date;
             return dashboardParameter.getDashboardDetails(objEmployeeProperty);
        }

        /// <summary>
        /// Unlike getDashboardDetails, no connection string is passed along with this query.
        /// </summary>
        public DataSet getDashboardUsedShift(int employeeId)
        {
            DashboardParameter dashboardParameter = new DashboardParameter();            

            return dashboardParameter.getDashboardUsedShift(employeeId);

        }

    }
}
