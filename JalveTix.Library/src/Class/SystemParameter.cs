/*
 * A named setting whose value is held only as text, so a number or flag must be parsed from
 * ParameterValue; both start empty.
 */
namespace JalveTix.Library.Class
{
    public class SystemParameter : ObjectBase
    {
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }     

        public SystemParameter()
        {
            ParameterName = string.Empty;
            ParameterValue = string.Empty;            
        }
    }
}
