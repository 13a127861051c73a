namespace VALREVEX
{
    /// <summary>
    /// The body the JSON actions return: Code 0 on success and -1 on failure, with the message,
    /// the result and the paging or date hints the page needs.
    /// </summary>
    public class JsonResponse
    {
        public int Code { get; set; }
        public ACFClass.MessageView Message { get; set; }
        public object Result { get; set; }
        public string Options { get; set; }
        public string FocusedDate { get; set; }
    }
}
