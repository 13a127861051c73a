/*
 * Flow step record that adds an owning flow id, an ordinal and four text fields to the inherited
 * JalveTixFlowStep display strings.
 */
using System;


namespace JalveTix.Library.Class
{
    [Serializable()]
    public class JalveTixStep : JalveTixFlowStep
    {
        #region Properties

        public int FlowId { get; set; }
        public int Step { get; set; }
        public string Input { get; set; }
        public string Form { get; set; }
        public string Grouped { get; set; }
        public string Output { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// base() runs first, so the inherited display strings are already empty when these
        /// defaults are set.
        /// </summary>
        public JalveTixStep() : base()
        {
            FlowId = 0;
            Step = 0;
            Input = string.Empty;
            Form = string.Empty;
            Grouped = string.Empty;
            Output = string.Empty;
        }

        #endregion
    }
}
