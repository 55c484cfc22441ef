using System;
using Windows.Foundation;

namespace EASendMail
{
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)] [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)] [global::Windows.Foundation.Metadata.VersionAttribute(117964807)] [global::Windows.Foundation.Metadata.ActivatableAttribute(117964807)] public sealed class RecipientEventArgs : RecipientReportBase
    {
        global::System.String error;
        global::System.String rcpt;
        global::System.Boolean sendNext;

        /// <summary>
        /// With the Activatable attribute, this public parameterless constructor lets Windows
        /// Runtime callers create the object. The fields begin as null, null and false.
        /// </summary>
        public RecipientEventArgs() {}

        public global::System.String Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }
        public global::System.String Rcpt
        {
            get
            {
                return rcpt;
            }
            set
            {
                rcpt = value;
            }
        }
        /// <summary>
        /// The flag is stored as given and is never read inside this class.
        /// </summary>
        public global::System.Boolean SendNext
        {
            get
            {
                return sendNext;
            }
            set
            {
                sendNext = value;
            }
        }
    }
}
