namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Icon of a message box. MessageBox_None, QUESTION and ERROR are aliases with the same values as
    /// None, Question and Error.
    /// </summary>
    public enum GfxMessageBoxImage
    {
        None,
        Information,
        Question,
        Warning,
        Exclamation,
        Error,
        MessageBox_None = None,
        QUESTION = Question,
        ERROR = Error
    }
}
