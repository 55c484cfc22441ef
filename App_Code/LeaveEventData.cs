/// <summary>
/// Leave data: the list helper its pages share.
/// </summary>
public class LeaveEventData
{
    /// <summary>The items of a comma-separated list.</summary>
    public string[] commaStringToArray(string commaString)
    {
        return commaString.Split(',');
    }
}
