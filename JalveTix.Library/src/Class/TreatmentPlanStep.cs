/*
 * One step of a treatment plan: its plan, service type and appointment type, how it links to other
 * steps, its position and the time window before the next step. The hand-written properties only
 * store and return their fields. Nothing keeps MinimumTimeForNextStep below
 * MaximumTimeForNextStep.
 */
namespace JalveTix.Library.Class
{
    public class TreatmentPlanStep : ObjectBase
    {
        /// <summary>
        /// Members start at 1, so a step whose LinkageType is never set holds 0, which names no
        /// member.
        /// </summary>
        public enum TreatmentPlanStepLinkageType : byte
        {
            AnyServiceOfThisType = 1,
            SameServiceUsedInEarlierStepOfThisType = 2,
            ServiceOfAnyType = 3            
        }

        public int TreatmentPlanId { get; set; }
        public int ServiceTypeId { get; set; }
        public int AppointmentTypeId { get; set; }
        public TreatmentPlanStepLinkageType LinkageType { get; set; } 
      
        int _MaximumTimeForNextStep;
        public int MaximumTimeForNextStep
        {
            get
            {
                return _MaximumTimeForNextStep;
            }

            set
            {
                _MaximumTimeForNextStep = value;
            }
        }

        int _MinimumTimeForNextStep;
        public int MinimumTimeForNextStep
        {
            get
            {
                return _MinimumTimeForNextStep;
            }

            set
            {
                _MinimumTimeForNextStep = value;
            }
        }
        
        /// <summary>
        /// No constructor sets this, so it starts null.
        /// </summary>
        string _TreatmentPlanName;
        public string TreatmentPlanName
        {
            get
            {
                return _TreatmentPlanName;
            }

            set
            {
                _TreatmentPlanName = value;
            }
        }

        /// <summary>
        /// A byte, so Position runs from 0 to 255.
        /// </summary>
        byte _Position;
        public byte Position
        {
            get
            {
                return _Position;
            }

            set
            {
                _Position = value;
            }
        }        
    }
}
