namespace JalveTix.Library.Enums
{
    /// <summary>
    /// Error numbers raised by name; each is the number of its ERR_ message.
    /// </summary>
    public enum ExceptionCode
    {
        FlowEmptySteps = 100002
    }
}
