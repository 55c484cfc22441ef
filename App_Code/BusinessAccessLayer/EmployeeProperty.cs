namespace BusinessAccessLayer
{
    /// <summary>
    /// The dashboard's filters as the data layer takes them (see EmployeeEventData).
    /// </summary>
    public class EmployeeProperty
    {
        public string ProConnectionString { get; set; }
        public string LoginEmployeeId { get; set; }
        public string LevelId { get; set; }
        public string SelectedShift { get; set; }
        public string From_Date { get; set; }
    }
}
