using System;

/// <summary>
/// Sorts applications case-insensitively by description, falling back to the path when the
/// description is empty.
/// </summary>
public class AppInfo : System.IComparable<AppInfo>
{
    #region "AppInfo variables"

    #region "private variables"
    #endregion

    #region "public variables"
    /// <summary>
    /// This variable stores application path
    /// </summary>
    public string AppPath { set; get; }

    /// <summary>
    /// This variable stores the application name
    /// </summary>
    public string AppDescription { set; get; }

    /// <summary>
    /// This variable stores the app type
    /// </summary>
    public string AppType { set; get; }
    #endregion

    #endregion

    #region "Interface Methods"
    public int CompareTo(AppInfo obj2)
    {
        string ss1 = String.Empty;
        // Throws if AppDescription is null, since only an empty string falls back to AppPath.
        if (!AppDescription.Equals("")) ss1 = AppDescription; else ss1 = AppPath;
        string ss2 = String.Empty;
        if (!obj2.AppDescription.Equals("")) ss2 = obj2.AppDescription ;else ss2 = obj2.AppPath;

        // ToLower uses the current culture, so ordering can vary by system locale.
        return ss1.ToLower().CompareTo(ss2.ToLower());
    }
    #endregion

}
