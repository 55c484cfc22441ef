/*
 * Holds two integer counters, Sent and Total, in a sealed Windows Runtime class built on
 * ProgressReport. Both start at zero and are only stored and returned by their properties.
 */
using System;
using Windows.Foundation;

namespace EASendMail
{
    /// <summary>
    /// Agile marshaling with ThreadingModel.Both lets the object be used from any apartment without
    /// a proxy.
    /// </summary>
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)] [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)] [global::Windows.Foundation.Metadata.VersionAttribute(117964807)] [global::Windows.Foundation.Metadata.ActivatableAttribute(117964807)] public sealed class ProgressEventArgs : ProgressReport
    {
        global::System.Int32 sent;
        global::System.Int32 total;

        public ProgressEventArgs() {}

        /// <summary>
        /// No check ties Sent to Total, so Sent may exceed Total or go negative.
        /// </summary>
        public global::System.Int32 Sent
        {
            get
            {
                return sent;
            }
            set
            {
                sent = value;
            }
        }
        public global::System.Int32 Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
            }
        }
    }
}
