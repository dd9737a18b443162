namespace PririVio.Model.DataModels;

/// <summary>
/// One row of the session list; the computed properties below format it for display.
/// </summary>
public class MessageBody
{
    public string? sessionId { get; set; }
    public string? sessionName { get; set; }
    public string? from { get; set; }
    public string? to { get; set; }
    public string? sessionType { get; set; }
    public string? unreadNum { get; set; }
    public string? orgId { get; set; }
    public string? messageJson { get; set; }
    public long updateTime { get; set; }
    public bool IgnoreInvitation { get; set; }
    /// <summary>
    /// Names over 10 characters are cut: "abcdefghijkl" becomes "abcdefghij...". Null or empty is
    /// returned as it is.
    /// </summary>
    public string? TitleDesc
    {
        get
        {
            if (!string.IsNullOrEmpty(sessionName))
            {
                return sessionName.Length > 10 ? sessionName.Substring(0, 10) + "..." : sessionName;
            }
            else return sessionName;
        }
    }
    public string? NumberDesc
    {
        get
        {
            // When parsing fails, int_num is 0, so unreadNum is shown unchanged.
            var result = int.TryParse(unreadNum, out int int_num);
            // Examples: "120" gives "99+", "5" gives "5", and null gives "".
            string? num = int_num <= 99 ? unreadNum ?? "" : "99+";
            return num;
        }
    }

    /// <summary>
    /// A nullable bool that starts false. Null is a third possible state.
    /// </summary>
    public bool? HasAtSelf { get; set; } = false;
}
