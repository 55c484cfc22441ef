/*
 * Runs one mail send, or a recipient test, as a hand-built async state machine, so each step
 * awaits without the async keyword. Small holder classes reset the shared transport's lastError
 * and cancellationToken, then call one of the three Core methods at the end of the file. Each Core
 * method fills a state struct, starts it with an AsyncTaskMethodBuilder and returns the builder's
 * Task. MoveNext then chains awaits on the owner: Exchange EWS, Gmail API and WebDav take one
 * submit call. SMTP goes through open session, send, then quit, and any exception's message is
 * copied to lastError before the Task faults.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace EASendMail
{
    public sealed partial class SmtpTransport : MailClientBase
    {
        private partial struct SendBytesStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Drives the raw-bytes send; it is called once by Builder.Start and again after each
            /// awaited step finishes, using State to tell a first entry from a resume.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                SmtpTransport transport = Owner;
                try
                {
                    try
                    {
                        // State is -1 before the first step or while running, 0 to 5 while waiting
                        // on that step's awaiter, and -2 once the Task has a result or exception.
                        int step = State;
                        TaskAwaiter awaiter = default;
                        // On a resume the saved awaiter is taken back and the field cleared, and
                        // State goes to -1 so a re-entry during this run is not seen as a pending
                        // await.
                        if (step >= 0)
                        {
                            awaiter = pendingAwaiter;
                            pendingAwaiter = default;
                            State = -1;
                        }

                        for (; ; )
                        {
                            if (step < 0)
                            {
                                // A missing profile and an empty Server string both fail here,
                                // before any protocol is chosen or Validate runs.
                                if (Options == null || Options.Server.Length == 0)
                                    throw new Exception("No server specified!");

                                ProtocolType protocol = ProtocolType.SMTP;
                                if (Options != null)
                                {
                                    protocol = Options.Protocol;
                                    Options.Validate();
                                }

                                // Exchange EWS, Gmail API and WebDav each take one submit call, on
                                // steps 0, 1 and 2, so the loop ends after their single await;
                                // every other protocol goes through the SMTP steps below.
                                if (protocol == ProtocolType.ExchangeEWS)
                                {
                                    awaiter = transport.SendExchangeMailAsync(Options, payload).GetAwaiter();
                                    step = 0;
                                }
                                else if (protocol == ProtocolType.GmailApi)
                                {
                                    awaiter = transport.SendGmailApiAsync(Options, payload).GetAwaiter();
                                    step = 1;
                                }
                                else if (protocol == ProtocolType.ExchangeWebDav)
                                {
                                    awaiter = transport.SubmitDavAsync(Options, payload).GetAwaiter();
                                    step = 2;
                                }
                                else
                                {
                                    // The payload is read as raw MIME through a ByteCursor, so the
                                    // headers can be searched for sender and recipients.
                                    ByteCursor mime = (ByteCursor)payload;
                                    string text = "";
                                    int offset = 0;
                                    int length = 0;
                                    // The sender is taken from the From header only when none
                                    // was given; with no From header it stays null.
                                    if (From == null && MailConstants.GetBetween(mime, "From", ref text, ref offset, ref length))
                                        From = new MailAddress2(text);

                                    // Recipients are rebuilt from the headers only when the caller
                                    // gave none; a caller's collection, even an empty one, is used
                                    // unchanged.
                                    if (Recipients == null)
                                    {
                                        StringBuilder stringBuilder = new StringBuilder();
                                        // Each header search starts from a fresh clone of the full
                                        // MIME cursor, so the To loop's progress does not shift
                                        // where the Cc or Bcc search begins.
                                        ByteCursor header = mime.Clone();
                                        while (MailConstants.GetBetween(header, "To", ref text, ref offset, ref length))
                                        {
                                            // The cursor moves on by the length GetBetween
                                            // reported, and offset and length are zeroed, so the
                                            // next call looks for another To header further on.
                                            header += length;
                                            offset = 0;
                                            length = 0;
                                            stringBuilder.Append(text);
                                            stringBuilder.Append(",");
                                        }

                                        // Two To headers holding "a@x" and "b@y" give the string
                                        // "a@x,b@y," with a trailing comma; that joined list seeds
                                        // the collection.
                                        Recipients = new AddressCollection2(stringBuilder.ToString(), true);
                                        stringBuilder.Remove(0, stringBuilder.Length);
                                        header = mime.Clone();
                                        while (MailConstants.GetBetween(header, "Cc", ref text, ref offset, ref length))
                                        {
                                            header += length;
                                            offset = 0;
                                            length = 0;
                                            stringBuilder.Append(text);
                                            stringBuilder.Append(",");
                                        }

                                        // Cc addresses are parsed the same way and appended one by
                                        // one to the collection built from To.
                                        AddressCollection2 addresses = new AddressCollection2(stringBuilder.ToString(), true);
                                        for (int i = 0; i < addresses.Count; i++)
                                            Recipients.Add(addresses[i]);

                                        stringBuilder.Remove(0, stringBuilder.Length);
                                        header = mime.Clone();
                                        while (MailConstants.GetBetween(header, "Bcc", ref text, ref offset, ref length))
                                        {
                                            header += length;
                                            offset = 0;
                                            length = 0;
                                            stringBuilder.Append(text);
                                            stringBuilder.Append(",");
                                        }

                                        // Bcc addresses are appended last, so the envelope list
                                        // holds To, then Cc, then Bcc.
                                        addresses = new AddressCollection2(stringBuilder.ToString(), true);
                                        for (int j = 0; j < addresses.Count; j++)
                                            Recipients.Add(addresses[j]);
                                    }

                                    // Step 3 opens the session with the profile as given; the
                                    // sender and recipients found above are used on the next step.
                                    awaiter = transport.OpenSessionAsync(Options).GetAwaiter();
                                    step = 3;
                                }
                            }
                            else
                            {
                                // GetResult rethrows any failure of the step just awaited, so a
                                // failed session open never reaches the send.
                                awaiter.GetResult();
                                if (step == 3)
                                {
                                    // Step 4 sends the envelope and the original byte array, not
                                    // the cursor that was moved while reading headers.
                                    awaiter = transport.SendEnvelopeAsync(From, Recipients, payload).GetAwaiter();
                                    step = 4;
                                }
                                else if (step == 4)
                                {
                                    awaiter = transport.QuitCoreAsync().GetAwaiter();
                                    step = 5;
                                }
                                else
                                {
                                    // Reached after steps 0, 1, 2 and 5, meaning a single-call
                                    // protocol or the quit has finished, which ends the loop and
                                    // completes the Task.
                                    break;
                                }
                            }

                            // An unfinished awaiter is stored with its step and MoveNext is
                            // registered as the continuation; a finished one loops on at once
                            // without suspending.
                            if (!awaiter.IsCompleted)
                            {
                                State = step;
                                pendingAwaiter = awaiter;
                                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message is kept on the transport for later reading, and the
                        // exception is rethrown so it also faults the Task.
                        transport.lastError = ex.Message;
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Marking -2 before SetException keeps any later MoveNext call from running a
                    // step again.
                    State = -2;
                    Builder.SetException(ex);
                    return;
                }

                State = -2;
                Builder.SetResult();
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                Builder.SetStateMachine(stateMachine);
            }
        }

        /// <summary>
        /// Holds the arguments of a raw send so the work can be started later with a cancellation
        /// token.
        /// </summary>
        private sealed class SendRawMailState
        {
            public SmtpTransport owner;

            public ServerProfile settings;

            public byte[] content;

            public MailAddress2 from;

            public AddressCollection2 recipients;

            /// <summary>
            /// lastError is cleared and the token stored on the shared transport before the state
            /// machine starts, since its steps read them from there.
            /// </summary>
            internal Task SendAsync(CancellationToken token)
            {
                owner.lastError = "";
                owner.cancellationToken = token;
                return owner.SendRawCoreAsync(settings, content, from, recipients);
            }
        }

        /// <summary>
        /// Async state machine that sends a MailMessage, and writes the failure to the log file
        /// when one is set before rethrowing.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct SendMailCoreState : IAsyncStateMachine
        {
            public int state;

            public AsyncTaskMethodBuilder builder;

            public ServerProfile settings;

            public SmtpTransport owner;

            public MailMessage message;

            /// <summary>
            /// The exception is kept in a field, not a local, because it has to outlive the
            /// suspension while the log write is awaited.
            /// </summary>
            private Exception error;

            private TaskAwaiter awaiter;

            /// <summary>
            /// Same step layout as the raw send: 0 to 2 for single-call protocols, 3 to 5 for SMTP,
            /// plus step 6 for the pending log write.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                SmtpTransport transport = owner;
                try
                {
                    int step = state;
                    TaskAwaiter current = default;
                    if (step >= 0)
                    {
                        current = awaiter;
                        awaiter = default;
                        state = -1;
                    }
                    else
                    {
                        // The saved error is cleared only on a first entry; on a resume at step 6
                        // it still holds the exception to rethrow.
                        error = null;
                    }

                    // A resume at step 6 skips the send loop and goes straight to finishing the
                    // log write.
                    if (step != 6)
                    {
                        try
                        {
                            for (; ; )
                            {
                                if (step < 0)
                                {
                                    // With no settings the protocol check is skipped, and the
                                    // server check below then fails.
                                    if (settings != null)
                                    {
                                        settings.Validate();
                                        if (settings.Protocol == ProtocolType.ExchangeEWS)
                                        {
                                            // Each protocol gets the content that the message
                                            // encodes for the protocol passed in.
                                            current = transport.SendExchangeMailAsync(settings, message.u_EncodedContent(ProtocolType.ExchangeEWS)).GetAwaiter();
                                            step = 0;
                                        }
                                        else if (settings.Protocol == ProtocolType.GmailApi)
                                        {
                                            current = transport.SendGmailApiAsync(settings, message.u_EncodedContent(ProtocolType.ExchangeEWS)).GetAwaiter();
                                            step = 1;
                                        }
                                        else if (settings.Protocol == ProtocolType.ExchangeWebDav)
                                        {
                                            current = transport.SubmitDavAsync(settings, message.u_EncodedContent(ProtocolType.ExchangeWebDav)).GetAwaiter();
                                            step = 2;
                                        }
                                    }

                                    // Still negative here means none of the three protocol
                                    // branches matched, so the message goes over SMTP.
                                    if (step < 0)
                                    {
                                        if (settings == null || settings.Server.Length == 0)
                                        {
                                            // The reason is written to the conversation as well as
                                            // thrown.
                                            transport.conversation.Append("No SMTP server specified!");
                                            throw new Exception("No SMTP server specified!");
                                        }

                                        // The message's DeliveryNotification is set on the profile
                                        // Copy returns, not on settings, and that profile opens
                                        // the session.
                                        ServerProfile profile = settings.Copy();
                                        profile.DeliveryNotification = message.DeliveryNotification;
                                        current = transport.OpenSessionAsync(profile).GetAwaiter();
                                        step = 3;
                                    }
                                }
                                else
                                {
                                    // A failure from the awaited step comes out of GetResult and
                                    // is caught below.
                                    current.GetResult();
                                    if (step == 3)
                                    {
                                        current = transport.SendMessageCoreAsync(message).GetAwaiter();
                                        step = 4;
                                    }
                                    else if (step == 4)
                                    {
                                        current = transport.QuitCoreAsync().GetAwaiter();
                                        step = 5;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                if (!current.IsCompleted)
                                {
                                    state = step;
                                    awaiter = current;
                                    builder.AwaitUnsafeOnCompleted(ref current, ref this);
                                    return;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // With no log file name, or an empty one, the exception is rethrown at
                            // once; otherwise it is stored and the log write runs first.
                            transport.lastError = ex.Message;
                            if (transport.logFileName == null)
                                throw;
                            if (transport.logFileName.Length == 0)
                                throw;
                            error = ex;
                        }

                        if (error != null)
                        {
                            // Only the message text is appended to the log; if this write is still
                            // running, the machine suspends at step 6.
                            current = transport.AppendLogFileAsync(error.Message).GetAwaiter();
                            step = 6;
                            if (!current.IsCompleted)
                            {
                                state = 6;
                                awaiter = current;
                                builder.AwaitUnsafeOnCompleted(ref current, ref this);
                                return;
                            }
                        }
                    }

                    if (step == 6)
                    {
                        // If the log write itself failed, GetResult throws that exception, and it
                        // faults the Task in place of the stored one.
                        current.GetResult();
                        // Once the log write finishes, the stored exception is thrown so the Task
                        // still faults with the send failure.
                        throw error;
                    }
                }
                catch (Exception ex)
                {
                    // The error field is cleared on both exits so the finished struct no longer
                    // holds the exception.
                    state = -2;
                    error = null;
                    builder.SetException(ex);
                    return;
                }

                state = -2;
                error = null;
                builder.SetResult();
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                builder.SetStateMachine(stateMachine);
            }
        }

        /// <summary>
        /// Holds the arguments of a MailMessage send until it is started with a token.
        /// </summary>
        private sealed class SendMailState
        {
            public SmtpTransport owner;

            public ServerProfile settings;

            public MailMessage message;

            /// <summary>
            /// Resets lastError and stores the token on the transport before the send begins, in
            /// the same order as the raw send.
            /// </summary>
            internal Task SendAsync(CancellationToken token)
            {
                owner.lastError = "";
                owner.cancellationToken = token;
                return owner.SendMailCoreAsync(settings, message);
            }
        }

        /// <summary>
        /// Async state machine that opens a session, sends only a sender and recipients with no
        /// content, then quits.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct TestRecipientsCoreState : IAsyncStateMachine
        {
            public int state;

            public AsyncTaskMethodBuilder builder;

            public ServerProfile settings;

            public SmtpTransport owner;

            public MailMessage message;

            private TaskAwaiter awaiter;

            /// <summary>
            /// Runs step 0 (open), step 1 (envelope) and step 2 (quit) in order; any failure sets
            /// lastError and faults the Task.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                SmtpTransport transport = owner;
                try
                {
                    try
                    {
                        int step = state;
                        TaskAwaiter current = default;
                        if (step >= 0)
                        {
                            current = awaiter;
                            awaiter = default;
                            state = -1;
                        }

                        for (; ; )
                        {
                            if (step < 0)
                            {
                                ProtocolType protocol = ProtocolType.SMTP;
                                if (settings != null)
                                    protocol = settings.Protocol;

                                // Only EWS and WebDav are rejected here; every other protocol,
                                // Gmail API included, goes on to the SMTP session.
                                if (protocol == ProtocolType.ExchangeEWS)
                                {
                                    transport.conversation.Append("Exchange Web Service does not support this method!");
                                    throw new Exception("Exchange Web Service does not support this method!");
                                }

                                if (protocol == ProtocolType.ExchangeWebDav)
                                {
                                    transport.conversation.Append("Exchange WebDav does not support this method!");
                                    throw new Exception("Exchange WebDav does not support this method!");
                                }

                                // A null profile reaches this check as plain SMTP and fails with
                                // the missing server message.
                                if (settings == null || settings.Server.Length == 0)
                                {
                                    transport.conversation.Append("No SMTP server specified!");
                                    throw new Exception("No SMTP server specified!");
                                }

                                // Unlike the message send, this opens the session with settings
                                // itself and does not set DeliveryNotification.
                                current = transport.OpenSessionAsync(settings).GetAwaiter();
                                step = 0;
                            }
                            else
                            {
                                current.GetResult();
                                if (step == 0)
                                {
                                    // The sender is the ReturnPath when its Address is non-empty,
                                    // otherwise From; null content means no message body is
                                    // passed.
                                    current = transport.SendEnvelopeAsync((message.ReturnPath.Address.Length != 0) ? message.ReturnPath : message.From, message.Recipients, null).GetAwaiter();
                                    step = 1;
                                }
                                else if (step == 1)
                                {
                                    current = transport.QuitCoreAsync().GetAwaiter();
                                    step = 2;
                                }
                                else
                                {
                                    // Reached once the quit of step 2 finishes, after which the
                                    // Task completes.
                                    break;
                                }
                            }

                            if (!current.IsCompleted)
                            {
                                state = step;
                                awaiter = current;
                                builder.AwaitUnsafeOnCompleted(ref current, ref this);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        transport.lastError = ex.Message;
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    state = -2;
                    builder.SetException(ex);
                    return;
                }

                state = -2;
                builder.SetResult();
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                builder.SetStateMachine(stateMachine);
            }
        }

        /// <summary>
        /// Holds the arguments of a recipient test until it is started with a token.
        /// </summary>
        private sealed class TestRecipientsState
        {
            public SmtpTransport owner;

            public ServerProfile settings;

            public MailMessage message;

            /// <summary>
            /// Resets lastError and stores the token on the transport before the test state machine
            /// starts.
            /// </summary>
            internal Task SendAsync(CancellationToken token)
            {
                owner.lastError = "";
                owner.cancellationToken = token;
                return owner.TestRecipientsCoreAsync(settings, message);
            }
        }

        private partial struct SendBytesStateMachine
        {
            public SmtpTransport Owner;
            /// <summary>
            /// -1 means not started or running, 0 to 5 waiting on that step, and -2 finished.
            /// </summary>
            public int State;
            public AsyncTaskMethodBuilder Builder;
            /// <summary>
            /// Keeps the awaiter across a suspension; MoveNext takes it back and clears it on
            /// resume.
            /// </summary>
            private TaskAwaiter pendingAwaiter;
            public ServerProfile Options;
            public byte[] payload;
            public MailAddress2 From;
            /// <summary>
            /// When null at start, MoveNext fills this from the To, Cc and Bcc headers of the
            /// payload.
            /// </summary>
            public AddressCollection2 Recipients;
        }

        /// <summary>
        /// The struct starts at State -1; Start runs MoveNext right away, so every step that
        /// finishes synchronously happens before the Task is returned.
        /// </summary>
        private Task SendRawCoreAsync(ServerProfile server, byte[] content, MailAddress2 from, AddressCollection2 recipients)
        {
            var machine = new SendBytesStateMachine { Owner = this, State = -1, Builder = AsyncTaskMethodBuilder.Create(), Options = server, payload = content, From = from, Recipients = recipients };
            machine.Builder.Start(ref machine);
            return machine.Builder.Task;
        }

        /// <summary>
        /// Same start pattern for the MailMessage send; the returned Task faults with the send
        /// failure or, when a log write fails, with that failure.
        /// </summary>
        private Task SendMailCoreAsync(ServerProfile server, MailMessage mail)
        {
            var machine = new SendMailCoreState { owner = this, state = -1, builder = AsyncTaskMethodBuilder.Create(), settings = server, message = mail };
            machine.builder.Start(ref machine);
            return machine.builder.Task;
        }

        /// <summary>
        /// Same start pattern for the recipient test, which passes no message content.
        /// </summary>
        private Task TestRecipientsCoreAsync(ServerProfile server, MailMessage mail)
        {
            var machine = new TestRecipientsCoreState { owner = this, state = -1, builder = AsyncTaskMethodBuilder.Create(), settings = server, message = mail };
            machine.builder.Start(ref machine);
            return machine.builder.Task;
        }
    }
}
