using System;

namespace EASendMail
{
    /// <summary>
    /// This Exception is triggered when an operation was cancelled
    /// </summary>
    sealed class OperationCancelledException : Exception
    {
        /// <summary>
        /// Constructor of OperationCancelledException
        /// </summary>
        public OperationCancelledException()
        {
        }

        /// <summary>
        /// Override base Exception property Message
        /// </summary>
        public override string Message { get { return "Operation was cancelled!"; } }
    }

    /// <summary>
    /// This Exception is triggered when a mail operation fails
    /// </summary>
    sealed class MailOperationException : Exception
    {
        /// <summary>
        /// Constructor of MailOperationException
        /// </summary>
        /// <param name="command">Code information</param>
        /// <param name="message">Description, which is an error information</param>
        public MailOperationException(string command, string message)
        {
            // Both arguments are stored as given; a null here stays null, and then Code, Message
            // and Description all return null instead of "".
            m_sCommand = command;
            // The same field backs Message and Description, so setting Description later also
            // changes the exception's Message.
            m_sSmtpResponse = message;
        }

        /// <summary>
        /// Code information of the failed operation
        /// </summary>   
        public string Code
        {
            get
            {
                return m_sCommand;
            }
            set
            {
                m_sCommand = value;
            }
        }

        string m_sCommand = "";

        /// <summary>
        /// Override base Exception property Message
        /// </summary>
        public override string Message
        {
            get
            {
                // Message is never built from the base class; it always reflects the current
                // Description value, including any null assigned to it.
                return m_sSmtpResponse;
            }
        }

        /// <summary>
        /// Description, which is an error information  
        /// </summary>   
        public string Description
        {
            get
            {
                return m_sSmtpResponse;
            }
            set
            {
                m_sSmtpResponse = value;
            }
        }

        string m_sSmtpResponse = "";

        /// <summary>
        /// Reference text of the error
        /// </summary>   
        public string Reference
        {
            get
            {
                return m_sResponseStatus;
            }
            set
            {
                m_sResponseStatus = value;
            }
        }

        /// <summary>
        /// Reference and Context start as "" and are only filled by their setters, since the
        /// constructor takes no values for them.
        /// </summary>
        string m_sResponseStatus = "";

        /// <summary>
        /// Server profile involved in the error
        /// </summary>   
        public ServerProfile Response
        {
            get
            {
                return m_response;
            }
            set
            {
                m_response = value;
            }
        }

        /// <summary>
        /// Unlike the string fields, this has no default and stays null unless a ServerProfile is
        /// assigned after construction.
        /// </summary>
        ServerProfile m_response;

        /// <summary>
        /// Context of the error
        /// </summary>   
        public string Context
        {
            get
            {
                return m_sResultCode;
            }
            set
            {
                m_sResultCode = value;
            }
        }

        string m_sResultCode = "";
    }
}
