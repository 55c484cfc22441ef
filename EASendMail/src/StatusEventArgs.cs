using System;
using Windows.Foundation;

namespace EASendMail
{
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)] [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)] [global::Windows.Foundation.Metadata.VersionAttribute(117964807)] [global::Windows.Foundation.Metadata.ActivatableAttribute(117964807)] public sealed class StatusEventArgs : StatusBase
    {
        global::System.String status;

        public StatusEventArgs() {}

        /// <summary>
        /// Any string, including null or empty, is accepted unchanged, and the value is null until
        /// set.
        /// </summary>
        public global::System.String Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
    }
}
