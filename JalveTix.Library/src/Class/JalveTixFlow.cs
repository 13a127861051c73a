/*
 * Data holders for a flow definition and its steps, both built on ObjectBase. JalveTixFlow's
 * constructor also fills members it does not declare (Id, Name, Description, ExtRef, IsActive,
 * IsLink) with empty or false values, so a new flow has no null strings. JalveTixFlowStep adds
 * three display strings and is the base of JalveTixStep.
 */
using System;
using System.Collections.Generic;


namespace JalveTix.Library.Class
{
    [Serializable()]
    public class JalveTixFlow : ObjectBase
    {
        #region Enums
        /// <summary>
        /// Values 0 and 1 match FIFO and Calendar in Service.ProfileQueueManagement; FlowType is a
        /// plain int, not this enum.
        /// </summary>
        public enum QueueManagement
        {
            FIFO = 0,
            Calendar = 1,
        }
        #endregion

        #region Properties

        public string Flow { get; set; }
        public int ImageId { get; set; }
        public string OTFlowName { get; set; }
        public string OTDescription { get; set; }
        public string OTExtRef { get; set; }
        public List<Step> Steps { get; set; }
        public int FlowType { get; set; }
        #endregion

        #region Constructors
        public JalveTixFlow() : base()
        {
            Id = 0;
            Name = string.Empty;
            Description = string.Empty;
            ExtRef = string.Empty;
            IsActive = false;
            Flow = string.Empty;
            IsLink = false;
            OTDescription = string.Empty;
            OTExtRef = string.Empty;
            OTFlowName = string.Empty;
            // Steps starts empty, never null. It holds Step objects, not JalveTixFlowStep.
            Steps = new List<Step>();
            FlowType = 0;
        }

        #endregion
    }

    [Serializable()]
    public class JalveTixFlowStep : ObjectBase
    {
        public string OTFlowStepName { get; set; }
        public string OTFlowStepDescription { get; set; }
        public string OTFlowStepExtRef { get; set; }

        public JalveTixFlowStep()
        {
            OTFlowStepDescription = string.Empty;
            OTFlowStepExtRef = string.Empty;
            OTFlowStepName = string.Empty;
        }   
    }

}
