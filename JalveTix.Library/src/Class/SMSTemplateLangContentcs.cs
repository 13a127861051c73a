/*
 * Extends SMSTemplate with one language's message text; the base constructor runs first, then both
 * strings start empty rather than null.
 */
namespace JalveTix.Library.Class
{
    public class SMSTemplateLangContentcs : SMSTemplate
    {
        public string LanguageCode { get; set; }
        public string Content { get; set; }

        public SMSTemplateLangContentcs()
        {
            this.LanguageCode = string.Empty;
            this.Content = string.Empty;
        }
    }
}
