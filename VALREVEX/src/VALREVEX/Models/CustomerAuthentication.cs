/*
 * View model for sign-in and password recovery, holding the personal id, security question and
 * answer, and current and new passwords. The constructor sets most strings to empty and IdType to
 * 0. NewPassword, NewPasswordConfirmation and Username start as null. Required attributes, with
 * messages from the Common resources, guard the question, answer, password, new-password, username
 * and user question and answer fields.
 */
namespace VALREVEX.Models
{
    using System.ComponentModel.DataAnnotations;
    using Resources;

    public class CustomerAuthentication
    {
        public CustomerAuthentication()
        {
            // Empty strings keep views from receiving null. Required still rejects empty strings
            // by default, so these fields fail validation until they are filled.
            PersonalId = string.Empty;
            Question = string.Empty;
            Answer = string.Empty;
            Password = string.Empty;
            CurrentAnswer = string.Empty;
            // Starts false, so an answer counts as valid only after code sets it explicitly.
            IsValidAnswer = false;
            IdType = 0;
            Questionuser = string.Empty;
            Answeruser = string.Empty;
        }

        /// <summary>
        /// Each field backs the property of the same name and has no logic of its own.
        /// </summary>
        private string _PersonalId;
        private int _IdType;
        private string _Question;
        private string _Answer;
        private string _Password;
        private string _NewPassword;
        private string _NewPasswordConfirmation;
        private string _CurrentAnswer;
        private bool _IsValidAnswer;
        private string _Username;
        private string _Questionuser;
        private string _Answeruser;

        /// <summary>
        /// valor de PersonalId
        /// </summary>
        public string PersonalId
        {
            get
            {
                return _PersonalId;
            }
            set
            {
                _PersonalId = value;
            }
        }

        /// <summary>
        /// valor de IdType
        /// </summary>
        public int IdType
        {
            get
            {
                return _IdType;
            }
            set
            {
                _IdType = value;
            }
        }

        /// <summary>
        /// The attribute applies to Question even though a documentation comment sits between them.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvQuestion")]
        /// <summary>
        /// Pregunta
        /// </summary>
        public string Question
        {
            get
            {
                return _Question;
            }
            set
            {
                _Question = value;
            }
        }

        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvAnswer")]
        /// <summary>
        /// Respuesta
        /// </summary>
        public string Answer
        {
            get
            {
                return _Answer;
            }
            set
            {
                _Answer = value;
            }
        }

        /// <summary>
        /// Password carries only Required. Unlike the sign-up model, it has no pattern check.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvPassword")]
        /// <summary>
        /// Valor de password
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }

        /// <summary>
        /// A new password and its confirmation are each required. Nothing in this class compares
        /// the two.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvNewPassword")]
        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                _NewPassword = value;
            }
        }

        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvNewPasswordConfirmation")]
        public string NewPasswordConfirmation
        {
            get
            {
                return _NewPasswordConfirmation;
            }
            set
            {
                _NewPasswordConfirmation = value;
            }
        }

        /// <summary>
        /// Valor de currentanswer
        /// </summary>
        public string CurrentAnswer
        {
            // CurrentAnswer has no validation attribute and starts empty.
            get
            {
                return _CurrentAnswer;
            }
            set
            {
                _CurrentAnswer = value;
            }
        }

        /// <summary>
        /// Valor de isvalido
        /// </summary>
        public bool IsValidAnswer
        {
            get
            {
                return _IsValidAnswer;
            }
            set
            {
                _IsValidAnswer = value;
            }
        }

        /// <summary>
        /// Username is required but not set by the constructor, so it stays null until it is bound
        /// or assigned.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvUserNameuser")]
        /// <summary>
        /// Valor de username
        /// </summary>
        public string Username
        {
            get
            {
                return _Username;
            }

            set
            {
                _Username = value;
            }
        }

        /// <summary>
        /// The attribute and the documentation comment share one line. The attribute still applies
        /// to Questionuser.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvQuestionuser")]/// <summary>
        /// Valor de questionuser
        /// </summary>
        public string Questionuser
        {
            get
            {
                return _Questionuser;
            }

            set
            {
                _Questionuser = value;
            }
        }

        /// <summary>
        /// Answeruser starts empty from the constructor, which Required rejects until a value is
        /// given.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Common), ErrorMessageResourceName = "rfvAnsweruser")]
        public string Answeruser
        {
            get
            {
                return _Answeruser;
            }

            set
            {
                _Answeruser = value;
            }
        }
    }
}
