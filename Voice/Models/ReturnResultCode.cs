namespace Voice.Models
{
    /// <summary>
    /// The result text that MyDressUpViewModel sends with "sethead"; MyPage compares it by name.
    /// </summary>
    public enum ReturnResultCode
    {
        success
    }
}
