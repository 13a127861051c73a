/*
 * A flow step that adds a flow id and four text fields to JalveTixFlowStep.
 */
namespace JalveTix.Library.Class
{
    public class Step : JalveTixFlowStep
    {
        public int FlowId { get; set; }        

        public string Input { get; set; }  

        public string Form { get; set; }  

        public string Grouped { get; set; }   

        public string OutPut { get; set; }

        public Step()
        {
            // Id is inherited from JalveTixFlowStep. The constructor resets it and FlowId to 0,
            // and each string it adds starts empty, not null.
            this.Id = 0;
            this.Input = string.Empty;
            this.OutPut = string.Empty;
            this.Form = string.Empty;
            this.Grouped = string.Empty;
            this.FlowId = 0;
        }
    }
}
