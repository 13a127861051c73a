/*
 * Service profile carrying only its queue management mode, which defaults to FIFO (0).
 */
namespace JalveTix.Library.Class
{
    public class ServiceProfile : ObjectBase
    {

        #region Enums
        /// <summary>
        /// Extends the FIFO/Calendar numbering used by JalveTixFlow and Service with a third value,
        /// Bouth = 2.
        /// </summary>
        public enum QueueManagement
        {
            FIFO = 0,
            Calendar = 1,
            Bouth = 2,
        }
        #endregion


        #region Properties
        public QueueManagement QueueManage { get; set; }

        #endregion

        #region Constructors
        public ServiceProfile()
            :base()
        {
            this.QueueManage = QueueManagement.FIFO;
        }
        #endregion

    }
}
