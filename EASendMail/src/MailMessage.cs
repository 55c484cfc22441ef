/*
 * Builds, encodes and parses an email message as a Windows Runtime component: it holds addresses,
 * subject, text and HTML bodies, and a list of MIME parts for attachments and inline resources.
 * Output goes through EncodedContent, which calls BuildMessage to arrange the bodies, an optional
 * calendar, related parts and attachments into a tree, sizes a buffer with GetMessageSize, and
 * writes it with BuildMessageContent, which splices in headers from GenerateHeader. Input goes
 * through LoadMessage, which parses raw bytes with the MIME or uuencode reader, lifts the text and
 * HTML bodies out with MailPurify, flattens the remaining parts and copies headers and addresses
 * into the fields. Headers is a template that AddHeaders rebuilds from Style, and BuildMessage
 * yields nothing until the constructor's five setup steps have run. The asynchronous wrappers
 * store any exception message in LastErrorMessage before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Storage;
using Windows.Storage.Streams;

namespace EASendMail
{
    /// <summary>
    /// Public classes exposed through Windows Runtime must be sealed; MimeParts and the attachment
    /// methods share the single _Children list.
    /// </summary>
    public sealed class MailMessage : MailComponentBase
    {
        /// <summary>
        /// Encoding for the address and subject headers that GenerateHeader writes, and for the Bcc
        /// header added by SaveAs and the EWS path of u_EncodedContent.
        /// </summary>
        private TransferEncoding _HeaderEncoding;
        /// <summary>
        /// Copied into each Attachment2 when it is created, so changing it later leaves attachments
        /// that were already added as they were.
        /// </summary>
        private TransferEncoding _AttachmentHeaderEncoding;
        /// <summary>
        /// Chooses the header layout, Message-ID form and boundary format; set it through Style,
        /// which rebuilds both the header template and _MimeSplitor.
        /// </summary>
        private QuoteStyle _Style;
        /// <summary>
        /// Mapped onto X-Priority style headers by UpdateXPriority whenever Priority, Mailer or the
        /// header template changes.
        /// </summary>
        private MailPriority _Priority;
        /// <summary>
        /// This instance's copy of the shared static _Sequence counter. ResetMessageID refreshes it
        /// under a lock, and MessageID feeds it with _TickTime into the identifier, so two messages
        /// created in the same tick still get different values.
        /// </summary>
        private int _Rand;
        private static int _Sequence;
        /// <summary>
        /// Result of the last RegisterLicense call; CheckMimeEngine consults
        /// MailConstants.IsLicenseValid only while this is false and all setup flags are set.
        /// </summary>
        private bool _LicenseRegistered;
        /// <summary>
        /// True only when all five setup flags below are set; AddHeaders recomputes it and builds
        /// the header template only when it is true.
        /// </summary>
        private bool _HeadersAdded;
        /// <summary>
        /// Setup flags, each set by the constructor step of the same name; BuildMessage returns
        /// null unless every one of them is true.
        /// </summary>
        private bool _SendersAdded;
        private bool _RecipentsAdded;
        private bool _BodyAdded;
        private bool _ReadReceiptAdded;
        private bool _HeadersFilled;
        /// <summary>
        /// Read-receipt request; GenerateHeader turns it into a Disposition-Notification-To header
        /// built from the From address, and only when From has an address.
        /// </summary>
        private bool _ReadReceipt;
        private DeliveryNotify _DeliveryNotification;
        /// <summary>
        /// Header template in output order, mostly empty placeholders that GenerateHeader fills
        /// from the fields at encode time; a value placed in a slot directly wins over the derived
        /// one.
        /// </summary>
        private HeaderCollection2 _mailHeader = new HeaderCollection2();
        /// <summary>
        /// Attachments and inline resources, exposed as MimeParts; LoadMessage replaces the whole
        /// list with the parts of the parsed message.
        /// </summary>
        private MimePartList _Children = new MimePartList();
        /// <summary>
        /// Applied to the text, HTML and combined body parts built in BuildMessage; calendar parts
        /// built there use 7bit instead.
        /// </summary>
        private ContentTransferEncoding _TransferEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
        private MailAddress2 _ReturnPath = new MailAddress2("");
        private MailAddress2 _From = new MailAddress2("");
        private MailAddress2 _Sender = new MailAddress2("");
        private MailAddress2 _ReplyTo = new MailAddress2("");
        private AddressCollection2 _To = new AddressCollection2();
        private AddressCollection2 _Cc = new AddressCollection2();
        private AddressCollection2 _Bcc = new AddressCollection2();
        /// <summary>
        /// Tick count baked into Message-ID; ResetMessageID copies it from _systemDateTime, so once
        /// Date is set it follows that date rather than the creation time.
        /// </summary>
        private long _TickTime = System.DateTime.Now.Ticks;
        /// <summary>
        /// Source of the Date header whenever the template's Date slot is empty; Reset sets it back
        /// to the current time.
        /// </summary>
        private DateTimeOffset _systemDateTime = System.DateTimeOffset.Now;
        /// <summary>
        /// When true, BuildMessage puts the body together with every part that has a Content-ID
        /// into a separate multipart container, so inline images travel next to the HTML that
        /// references them.
        /// </summary>
        private bool _RelatedMode = true;
        private string _Charset = MailConstants.GetDefaultCharset();
        private string _Subject = "";
        private string _Text = "";
        private string _Html = "";
        private string _Mailer = "";
        /// <summary>
        /// Boundary format string with a {0} slot for the multipart level: BuildMessage fills it
        /// with 0, 1 and 2 for the alternative, root and related containers, and the MIME reader
        /// fills it with a running index starting at 1.
        /// </summary>
        private string _MimeSplitor = CreateMimeBoundary(QuoteStyle.EASendMailStyle);
        /// <summary>
        /// A non-empty value stops BuildMessage from creating a calendar part and is copied to the
        /// root part's ReportType.
        /// </summary>
        private string _ReportType = "";
        /// <summary>
        /// When the HTML body is set and the text body is empty, BuildMessage derives the text body
        /// from the HTML through GetTextView.
        /// </summary>
        private bool _bAutoTextBody = true;
        private string _LicenseCode = "";
        private string _ProductId = "{00000000-0000-0000-0000-000000000000}";
        /// <summary>
        /// Lets BuildMessage turn the first .ics attachment that carries a METHOD value into a
        /// text/calendar part.
        /// </summary>
        private bool _bAutoCalendar = true;
        /// <summary>
        /// Set from the caught exception by the asynchronous helpers; cleared at the start of the
        /// attachment and import calls.
        /// </summary>
        private string _LastErrorMessage = "";

        /// <summary>
        /// Setup order matters. AddHeaders does nothing until all five flags are set, so of all the
        /// AddHeaders calls only the one right after FillHeaders builds the template; the later one
        /// rebuilds it the same way. Each Add step re-registers the license with a readiness value
        /// that becomes true only at the last step. ResetMessageID runs first, so the instance
        /// takes a sequence number and its tick from the creation time already held in
        /// _systemDateTime.
        /// </summary>
        public MailMessage(string licenseCode)
        {
            ResetMessageID();
            _LicenseCode = licenseCode;
            AddSenders();
            AddHeaders(_Style);
            CheckMimeEngine();
            AddHeaders(_Style);
            AddRecipents();
            AddHeaders(_Style);
            CheckMimeEngine();
            AddHeaders(_Style);
            AddBody();
            AddHeaders(_Style);
            CheckMimeEngine();
            AddHeaders(_Style);
            AddReadReceipt();
            AddHeaders(_Style);
            CheckMimeEngine();
            AddHeaders(_Style);
            FillHeaders();
            AddHeaders(_Style);
            CheckMimeEngine();
        }

        /// <summary>
        /// Only when setup is complete and registration has not succeeded does this ask
        /// MailConstants.IsLicenseValid; in every other case it reports whether the header template
        /// has been built.
        /// </summary>
        private bool CheckMimeEngine()
        {
            if (_HeadersAdded && _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled && !_LicenseRegistered)
                return MailConstants.IsLicenseValid(_LicenseCode, GetType());

            return _HeadersAdded;
        }

        /// <summary>
        /// Clears Headers completely, including custom headers and any copied in by LoadMessage,
        /// then rebuilds the template for the given style. Headers are written in the order added
        /// here, because GenerateHeader works on a copy of this list. Message-ID follows the X-
        /// placeholders in every style except OutlookStyle, where it comes after Date.
        /// </summary>
        private void AddHeaders(QuoteStyle a)
        {
            // Until every setup step has run, this only records false and leaves Headers
            // untouched.
            _HeadersAdded = _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled;

            if (!_HeadersAdded)
                return;

            HeaderItem2 header = null;

            Headers.Clear();

            header = new HeaderItem2("X-Delivery-Server", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Sender", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Rcpt-To", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Data-Connection", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Sql-Select", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Sql-OnSentError", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Sql-OnSentSuccess", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Queue-Log", "");
            Headers.Add(header);

            header = new HeaderItem2("X-OnError-Log", "");
            Headers.Add(header);

            header = new HeaderItem2("X-OnSuccess-Log", "");
            Headers.Add(header);

            header = new HeaderItem2("X-Signer-PFX", "");
            Headers.Add(header);

            header = new HeaderItem2("X-DK-File", "");
            Headers.Add(header);

            if (a != QuoteStyle.OutlookStyle)
            {
                header = new HeaderItem2("Message-ID", "");
                Headers.Add(header);
            }

            header = new HeaderItem2("Return-Path", "");
            Headers.Add(header);

            header = new HeaderItem2("Sender", "");
            Headers.Add(header);

            header = new HeaderItem2("Reply-To", "");
            Headers.Add(header);

            header = new HeaderItem2("From", "", true);
            Headers.Add(header);

            header = new HeaderItem2("To", "");
            Headers.Add(header);

            header = new HeaderItem2("Cc", "");
            Headers.Add(header);

            header = new HeaderItem2("Bcc", "");
            Headers.Add(header);

            header = new HeaderItem2("Subject", "", true);
            Headers.Add(header);

            header = new HeaderItem2("Date", "", true);
            Headers.Add(header);

            if (a == QuoteStyle.OutlookStyle)
            {
                header = new HeaderItem2("Message-ID", "");
                Headers.Add(header);
            }

            // Only EASendMailStyle starts with X-Priority 3 and the current Mailer;
            // UpdateXPriority may then change or blank both.
            if (a == QuoteStyle.EASendMailStyle)
            {
                header = new HeaderItem2("X-Priority", "3");
                Headers.Add(header);
                header = new HeaderItem2("X-Mailer", _Mailer);
                Headers.Add(header);
            }

            header = new HeaderItem2("Disposition-Notification-To", "");
            Headers.Add(header);

            header = new HeaderItem2("MIME-Version", "1.0");
            Headers.Add(header);

            header = new HeaderItem2("Content-Type", "");
            Headers.Add(header);

            // These two styles use the single-string form, with name and value already joined as
            // one header line, and carry fixed mailer values.
            if (a == QuoteStyle.OutlookExpressStyle)
            {
                header = new HeaderItem2("X-Priority: 3");
                Headers.Add(header);

                header = new HeaderItem2("X-MSMail-Priority: Normal");
                Headers.Add(header);

                header = new HeaderItem2("X-Mailer: Microsoft Outlook Express 6.00.2900.2180");
                Headers.Add(header);

                header = new HeaderItem2("X-MimeOLE: Produced By Microsoft MimeOLE V6.00.2900.2180");
                Headers.Add(header);
            }
            else if (a == QuoteStyle.OutlookStyle)
            {
                header = new HeaderItem2("X-Priority: 3 (Normal)");
                Headers.Add(header);

                header = new HeaderItem2("X-MSMail-Priority: Normal");
                Headers.Add(header);

                header = new HeaderItem2("X-Mailer: Microsoft Outlook IMO, Build 9.0.2416 (9.0.2911.0)");
                Headers.Add(header);

                header = new HeaderItem2("Importance: Normal");
                Headers.Add(header);

                header = new HeaderItem2("X-MimeOLE: Produced By Microsoft MimeOLE V6.00.2900.2180");
                Headers.Add(header);
            }

            // Applies the current Priority over the default priority values just added.
            UpdateXPriority();
        }

        public string LastErrorMessage
        {
            get
            {
                return _LastErrorMessage;
            }
        }

        public string ReportType
        {
            get
            {
                return _ReportType;
            }
            // Null is stored as an empty string, which means no report type.
            set
            {
                _ReportType = "";
                if (value != null)
                    _ReportType = value;
            }
        }

        public bool AutoCalendar
        {
            get
            {
                return _bAutoCalendar;
            }
            set
            {
                _bAutoCalendar = value;
            }
        }

        public bool RelatedMode
        {
            get
            {
                return _RelatedMode;
            }
            set
            {
                _RelatedMode = value;
            }
        }

        /// <summary>
        /// Clears the last error, then runs the file load; when the operation completes, the
        /// returned attachment is already in MimeParts.
        /// </summary>
        public IAsyncOperation<Attachment2> AddAttachmentAsync(string fileName)
        {
            return AsyncInfo.Run<Attachment2>(token =>
            {
                _LastErrorMessage = "";
                return AddAttachmentByFile(fileName);
            });
        }

        /// <summary>
        /// The attachment joins the list only after LoadAsync succeeds, so a failed load leaves
        /// MimeParts unchanged, records the message and rethrows.
        /// </summary>
        private async Task<Attachment2> AddAttachmentByFile(string fileName)
        {
            try
            {
                Attachment2 attachment = new Attachment2();
                attachment.HeaderEncoding = _AttachmentHeaderEncoding;
                attachment.Charset = _Charset;
                await attachment.LoadAsync(fileName);
                _Children.Add(attachment);
                return attachment;
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        /// <summary>
        /// Synchronous counterpart that takes the name and bytes directly; header encoding and
        /// charset are copied at creation as in the asynchronous path.
        /// </summary>
        private Attachment2 LoadAttachment(string file, byte[] content)
        {
            Attachment2 attachment = new Attachment2();
            attachment.HeaderEncoding = _AttachmentHeaderEncoding;
            attachment.Charset = _Charset;
            attachment.Load(file, content);

            _Children.Add(attachment);
            return attachment;
        }

        /// <summary>
        /// ReadOnlyArray marks the byte array as input-only for Windows Runtime marshaling.
        /// </summary>
        public Attachment2 AddAttachment(
            string fileName,
            [ReadOnlyArray()] byte[] content)
        {
            return LoadAttachment(fileName, content);
        }

        /// <summary>
        /// Each of the five setup steps sets its flag, then calls RegisterLicense with the
        /// conjunction of all five flags, so the call passes true only once every flag is set; in
        /// the constructor that first happens at FillHeaders.
        /// </summary>
        private void AddSenders()
        {
            if (!_SendersAdded)
                _SendersAdded = true;

            _LicenseRegistered = MailConstants.RegisterLicense(_LicenseCode, _ProductId,
                _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled);
        }

        private void AddRecipents()
        {
            if (!_RecipentsAdded)
                _RecipentsAdded = true;

            _LicenseRegistered = MailConstants.RegisterLicense(_LicenseCode, _ProductId,
                _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled);
        }

        private void AddBody()
        {
            if (!_BodyAdded)
                _BodyAdded = true;

            _LicenseRegistered = MailConstants.RegisterLicense(_LicenseCode, _ProductId,
                _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled);
        }

        private void AddReadReceipt()
        {
            if (!_ReadReceiptAdded)
                _ReadReceiptAdded = true;

            _LicenseRegistered = MailConstants.RegisterLicense(_LicenseCode, _ProductId,
                _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled);
        }

        /// <summary>
        /// Last setup step in the constructor, and so the first whose RegisterLicense call sees all
        /// five flags set.
        /// </summary>
        private void FillHeaders()
        {
            if (!_HeadersFilled)
                _HeadersFilled = true;

            _LicenseRegistered = MailConstants.RegisterLicense(_LicenseCode, _ProductId,
                _SendersAdded && _RecipentsAdded && _BodyAdded && _ReadReceiptAdded && _HeadersFilled);
        }

        /// <summary>
        /// Reads a non-MIME message whose attachments are uuencoded blocks. The result holds each
        /// decoded block as an Attachment2 and, before them, a text/plain part with the body text
        /// up to the first block. parsed is set only when at least one block was decoded; otherwise
        /// LoadMessage falls back to the MIME reader.
        /// </summary>
        private MimePart MailReader_GetUUMessage(ByteCursor data, ref bool parsed)
        {
            MimePart message = new MimePart();
            parsed = false;

            // No first line, or no header/body separator, means there is nothing to decode.
            if (data.ReadLine() == null)
                return message;

            ByteCursor body = data.ReadLineWithoutBreak();
            if (body == null)
                return message;

            ByteCursor found = ByteCursor.FindString(data, "\r\nbegin");
            if (found == null)
                return message;

            // A begin line that lies before the body position belongs to the header block, so the
            // message is not treated as uuencoded.
            if (found.Position < body.Position)
                return message;

            // textEnd keeps the position of the first block, which bounds the plain text part
            // built at the end.
            ByteCursor textEnd = found.Clone();
            ByteCursor cursor = found.Clone();
            ByteCursor end = null;

            // Each pass handles one begin...end block: end is moved past its CRLF so it points at
            // the end keyword, and cursor past the begin keyword.
            while ((end = ByteCursor.FindString(cursor, "\r\nend")) != null)
            {
                end += "\r\n".Length;
                cursor += "\r\nbegin".Length;

                Attachment2 attachment = new Attachment2();

                for (; cursor.Current == ' '; cursor++)
                {
                }

                // If the search for a space, tab or line feed stops on a space or tab, the first
                // token is skipped, so for 'begin 644 notes.txt' only 'notes.txt' is read; in
                // 'begin notes.txt' the search stops at the line feed and the cursor stays.
                found = cursor.IndexOfString(" \t\n");
                if (found != null && found.Current != '\n')
                    cursor = found.Clone();

                found = cursor.IndexOfByte((byte)'\n');
                if (found == null)
                    return message;

                string name = cursor.ReadString(found - cursor).Trim(" \r\n\t".ToCharArray());
                found++;
                cursor = found.Clone();

                byte[] content = null;
                // DecodeUUBlock is called twice: the first call, with a null array, returns the
                // decoded length used to size the array, and the second fills it.
                content = new byte[MailConstants.DecodeUUBlock(cursor.Data, cursor.Position, end - cursor, ref content)];
                MailConstants.DecodeUUBlock(cursor.Data, cursor.Position, end - cursor, ref content);

                attachment.Load(name, content);
                message.MimeParts.Add(attachment);

                // Stops once decoding has run past the end line; otherwise resumes at the next
                // begin line after this block, or stops if there is none.
                if (cursor.Position > end.Position)
                    break;

                cursor = ByteCursor.FindString(end, "\r\nbegin ");
                if (cursor == null)
                    break;
            }

            if (message.MimeParts.Count == 0)
                return message;

            parsed = true;

            // The text part spans from the body start to the first begin line; an empty span adds
            // no text part.
            int size = textEnd - body;
            if (size > 0)
            {
                byte[] text = new byte[size];
                System.Buffer.BlockCopy(data.Data, body.Position, text, 0, size);

                MimePart textPart = new MimePart();
                textPart.UnencodeContent = text;
                textPart.Headers.ReplaceHeader("Content-Type", "text/plain");
                message.MimeParts.Insert(0, textPart);
            }

            return message;
        }

        /// <summary>
        /// Returns the top-level headers of a message as HeaderItem2 entries, with folded
        /// continuation lines kept inside their header. Parsing works on a copy limited to 1048576
        /// bytes: the header block when a separator is found, otherwise the rest of the data.
        /// </summary>
        private HeaderCollection2 MailReader_GetHeaders(byte[] source, int sourceOffset)
        {
            HeaderCollection2 headers = new HeaderCollection2();

            ByteCursor cursor = (ByteCursor)source;
            cursor = cursor + sourceOffset;

            ByteCursor headerEnd = cursor.ReadLineWithoutBreak();

            byte[] buffer = null;
            int maxSize = 1048576;

            if (headerEnd != null)
            {
                int headerLen = headerEnd - cursor;
                if (headerLen >= maxSize)
                    headerLen = maxSize;

                buffer = new byte[headerLen];
                System.Buffer.BlockCopy(source, cursor.Position, buffer, 0, headerLen);
                cursor = (ByteCursor)buffer;
            }

            if (cursor.Remaining > maxSize)
            {
                buffer = new byte[maxSize];
                System.Buffer.BlockCopy(cursor.Data, cursor.Position, buffer, 0, maxSize);
                cursor = (ByteCursor)buffer;
            }

            ByteCursor lineStart = cursor.Clone();
            ByteCursor lineEnd = lineStart.Clone();

            // FindLineEnd moves to the start of the next line; a next line beginning with a space
            // or tab is a folded continuation, so the span keeps growing. Example: 'Subject: a\r\n
            // b\r\nTo: x' gives 'Subject: a\r\n b' as one item, trimmed only at its ends.
            while ((lineEnd = lineEnd.FindLineEnd()) != null)
            {
                if (lineEnd.Current != ' ' && lineEnd.Current != '\t')
                {
                    string headLine = lineStart.ReadString(lineEnd - lineStart).Trim("\r\n \t".ToCharArray());
                    // Lines without a colon, such as a stray blank line, are dropped.
                    if (headLine.Length > 0 && headLine.IndexOf(":") != -1)
                    {
                        HeaderItem2 item = new HeaderItem2(headLine);
                        headers.Add(item);
                    }
                    lineStart = lineEnd;
                }
            }

            // The final header has no following line start, so it is taken from lineStart to the
            // end of the copy.
            if (lineStart != null)
            {
                string lastLine = lineStart.ToString().Trim("\r\n \t".ToCharArray());
                if (lastLine.Length > 0 && lastLine.IndexOf(":") != -1)
                {
                    HeaderItem2 item = new HeaderItem2(lastLine);
                    headers.Add(item);
                }
            }

            return headers;
        }

        /// <summary>
        /// Parses a date of the form 'Wkd, D Mon YYYY HH:MM:SS zone'. Any failure is swallowed:
        /// sucess stays false and the current local time is returned. zone gathers the offset in
        /// minutes, added to its value on entry (LoadMessage passes 0), except that CDT and CST
        /// overwrite it.
        /// </summary>
        private DateTimeOffset MailReader_GetDate(string date, ref int zone, ref bool sucess)
        {
            DateTime dt = System.DateTime.Now;
            sucess = false;
            ByteCursor source = (ByteCursor)date;

            try
            {
                int day = dt.Day;
                int month = dt.Month;
                int year = dt.Year;
                int hour = dt.Hour;
                int minute = dt.Minute;
                int second = dt.Second;

                // Only the text after the last semicolon is used, as in a Received header where
                // the date follows ';', and a leading weekday is skipped by moving past the first
                // comma.
                ByteCursor pos = source.LastIndexOfChar(';');
                if (pos == null)
                    pos = source.Clone();
                else
                    pos++;

                ByteCursor start = pos.Clone();
                if ((pos = start.IndexOfChar(',')) == null)
                    pos = start.Clone();
                else
                    pos++;

                while (pos.Current == ' ')
                    pos++;

                // Groups 1 to 6 are day, month name, year, hour, minute and second. If nothing
                // matches, group 1 is empty, int.Parse throws and the catch reports failure.
                GroupCollection gp = new Regex("([0-9]{1,2})[ \t-]+(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)[ \t-\r\n]+([0-9]{1,4})[ \t\r\n]+([0-9]{1,2})\\:([0-9]{1,2})\\:([0-9]{1,2})",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Match(pos.ToString()).Groups;

                int ig = 1;
                string sgt = "";

                sgt = gp[ig].Value;
                ig++;
                day = int.Parse(sgt);

                sgt = gp[ig].Value;
                ig++;
                string[] months = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
                for (int i = 1; i <= 12; i++)
                {
                    if (string.Compare(months[i - 1], sgt, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        month = i;
                        break;
                    }
                }

                sgt = gp[ig].Value;
                ig++;
                year = int.Parse(sgt);
                // Years of one or two digits are windowed: 0 to 90 become 2000 to 2090, 91 to 99
                // become 1991 to 1999; '07' gives 2007 and '98' gives 1998.
                if (sgt.Length <= 2)
                {
                    if (year <= 90)
                        year += 2000;
                    else
                        year += 1900;
                }

                sgt = gp[ig].Value;
                ig++;
                hour = int.Parse(sgt);

                sgt = gp[ig].Value;
                ig++;
                minute = int.Parse(sgt);

                sgt = gp[ig].Value;
                // off2 is the end of the seconds group within pos.ToString(), so adding it to pos
                // lands just after the time, where the zone starts.
                int off2 = gp[ig].Index + gp[ig].Length;
                ig++;
                second = int.Parse(sgt);

                // The wall-clock time is first built as UTC and then shifted by the zone to reach
                // true UTC.
                dt = new System.DateTime(year, month, day, hour, minute, second, System.DateTimeKind.Utc);

                pos += off2;
                for (; pos.Current == ' '; pos++)
                {
                }

                bool convert = true;

                // '+HHMM' subtracts the offset: '+0530' takes 5 h 30 min off and adds 330 to zone.
                // '-HHMM' adds it: '-0800' adds 8 h and subtracts 480. Minutes are read only when
                // at least two more characters remain.
                if (pos.Current == '+')
                {
                    pos++;
                    if (pos.Remaining >= 2)
                    {
                        sgt = pos.ReadString(2);
                        ig = int.Parse(sgt);
                        dt = dt.AddHours(-ig);
                        zone = zone + ig * 60;
                        pos += 2;

                        if (pos.Remaining >= 2)
                        {
                            sgt = pos.ReadString(2);
                            ig = int.Parse(sgt);
                            dt = dt.AddMinutes(-ig);
                            zone = zone + ig;
                        }
                    }
                }
                else if (pos.Current == '-')
                {
                    pos++;
                    if (pos.Remaining >= 2)
                    {
                        sgt = pos.ReadString(2);
                        ig = int.Parse(sgt);
                        dt = dt.AddHours(ig);
                        zone = zone - ig * 60;
                        pos += 2;

                        if (pos.Remaining >= 2)
                        {
                            sgt = pos.ReadString(2);
                            ig = int.Parse(sgt);
                            dt = dt.AddMinutes(ig);
                            zone = zone - ig;
                        }
                    }
                }
                else if (ByteCursor.ComparePrefixStringIgnoreCase(pos, "CDT", "CDT".Length) == 0)
                {
                    // Only CDT and CST are recognized by name, as UTC-5 and UTC-6; any other text,
                    // such as GMT, leaves convert false and the value as UTC.
                    dt = dt.AddHours(5);
                    zone = -300;
                }
                else if (ByteCursor.ComparePrefixStringIgnoreCase(pos, "CST", "CST".Length) == 0)
                {
                    dt = dt.AddHours(6);
                    zone = -360;
                }
                else
                {
                    convert = false;
                }

                // Converted values become local time; unconverted ones keep UTC kind, so the
                // DateTimeOffset returned for them has offset zero.
                if (convert)
                    dt = dt.ToLocalTime();

                sucess = true;
            }
            catch (Exception)
            {
            }

            return dt;
        }

        public DeliveryNotify DeliveryNotification
        {
            get
            {
                return _DeliveryNotification;
            }
            set
            {
                _DeliveryNotification = value;
            }
        }

        public bool ReadReceipt
        {
            get
            {
                return _ReadReceipt;
            }
            set
            {
                _ReadReceipt = value;
            }
        }

        /// <summary>
        /// Replaces this message's content with a parsed one. Reset clears recipients, parts,
        /// subject and bodies first; From, Sender and Reply-To are replaced only if the source has
        /// them. Data mentioning MIME-Version goes to the MIME reader; otherwise the uuencode
        /// reader is tried, with the MIME reader as fallback. MailPurify moves the text and HTML
        /// bodies into TextBody and HtmlBody, and the remaining leaf parts become MimeParts.
        /// </summary>
        public void LoadMessage(
            [ReadOnlyArray()]
            byte[] data)
        {
            Reset();
            int boundaryIndex = 1;
            ByteCursor source = (ByteCursor)data;
            IMimePartPtr message = null;

            string header = "";
            int pos = 0;
            int posEOL = 0;

            if (MailConstants.GetBetween(source, "MIME-Version", ref header, ref pos, ref posEOL))
            {
                message = MailReader_GetMessage(source, ref boundaryIndex);
            }
            else
            {
                bool bParse = false;
                message = MailReader_GetUUMessage(source, ref bParse);

                if (!bParse)
                {
                    message = MailReader_GetMessage(source, ref boundaryIndex);
                }
            }

            _Children = message.MimeParts;

            // Runs before any header is decoded because it can switch _Charset to the body's
            // charset, which the Subject and display-name decoding below then use.
            MailPurify();

            MimePartList att = new MimePartList();

            // Flattens nested multiparts so MimeParts holds only leaf parts, in source order.
            MailReader_RetrieveMessageParts(att, _Children);

            _Children = att;

            int posFromMessageStart = 0;

            // A UTF-8 byte order mark (EF BB BF) is skipped so the first header name is read
            // intact.
            if (data.Length > 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                posFromMessageStart += 3;
            }

            HeaderCollection2 headers = MailReader_GetHeaders(data, posFromMessageStart);

            if (MailConstants.GetBetween(source, "subject", ref header, ref pos, ref posEOL))
            {
                _Subject = MailConstants.DecodeHeader((ByteCursor)header, _Charset);
            }

            // Headers that BuildMessage and GenerateHeader recreate from the fields and parts are
            // not copied: the address headers, Subject, MIME-Version and every Content- header.
            HashSet<string> filterSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "To",
                "Cc",
                "Bcc",

                "From",
                "Reply-To",
                "Subject",
                "Sender",
                "MIME-Version",
            };

            bool blackListOn = false;

            int nHdlCount = headers.Count;
            // Walking from last to first while inserting each Received header at index 0 keeps
            // their source order: Received A then B are visited as B, A and end up A, B at the
            // top. Headers whose key already has a template slot, such as Message-ID or
            // Return-Path, replace that slot; any other header is appended.
            for (int i = nHdlCount - 1; i >= 0; i--)
            {
                HeaderItem2 item = headers[i];
                if (string.Compare(item.HeaderKey, "X-XXXXXXXXXXX", StringComparison.OrdinalIgnoreCase) != 0 &&
                    !filterSet.Contains(item.HeaderKey) &&
                     (string.Compare(item.HeaderKey, 0, "Content-", 0, "Content-".Length, StringComparison.OrdinalIgnoreCase) != 0))
                {
                    if (string.Compare(item.HeaderKey, "Received", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // put received header into the top of headers collection
                        Headers.Insert(0, item);
                        // Records that the message has passed through a server; this decides below
                        // whether the original Date text is kept.
                        blackListOn = true;
                    }
                    else if (string.Compare(item.HeaderKey, "DKIM-Signature", StringComparison.OrdinalIgnoreCase) == 0 ||
                            string.Compare(item.HeaderKey, "DomainKey-Signature", StringComparison.OrdinalIgnoreCase) == 0 ||
                             string.Compare(item.HeaderKey, 0, "X-Originating", 0, "X-Originating".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Signature and X-Originating headers are also moved to the top;
                        // GenerateHeader later removes the DKIM and DomainKey signatures from the
                        // output.
                        Headers.Insert(0, item);
                    }
                    else if (Headers.SearchKey(item.HeaderKey) != -1)
                    {
                        Headers.ReplaceHeader(item);
                    }
                    else
                        Headers.Add(item);
                }
            }

            if (MailConstants.GetBetween(source, "Date", ref header, ref pos, ref posEOL))
            {
                // A parsed date goes through the Date property, which also re-derives the
                // Message-ID tick from it.
                int zone = 0;
                bool bFind = true;
                DateTimeOffset dtTime = MailReader_GetDate(header, ref zone, ref bFind);

                if (bFind)
                {
                    Date = dtTime;
                }
            }

            _ReadReceipt = false;
            // An empty Disposition-Notification-To value leaves ReadReceipt off.
            if (MailConstants.GetBetween(source, "Disposition-Notification-To", ref header, ref pos, ref posEOL))
            {
                if (header.Length > 0)
                    _ReadReceipt = true;
                else
                    _ReadReceipt = false;
            }

            // Without a Received header the copied Date slot is emptied, so GenerateHeader writes
            // Date from the parsed value in _systemDateTime; with one, the original Date text is
            // written unchanged.
            if (!blackListOn)
                Headers.ReplaceHeader("Date", "");

            // Only the first Sender, From and Reply-To header is read, and each display name is
            // decoded with the current charset.
            if (MailConstants.GetBetween(source, "Sender", ref header, ref pos, ref posEOL))
            {
                _Sender = new MailAddress2(header);
                _Sender.Name = MailConstants.DecodeHeader((ByteCursor)_Sender.Name, _Charset);
            }

            if (MailConstants.GetBetween(source, "From", ref header, ref pos, ref posEOL))
            {
                _From = new MailAddress2(header);
                _From.Name = MailConstants.DecodeHeader((ByteCursor)_From.Name, _Charset);
            }

            if (MailConstants.GetBetween(source, "Reply-To", ref header, ref pos, ref posEOL))
            {
                _ReplyTo = new MailAddress2(header);
                _ReplyTo.Name = MailConstants.DecodeHeader((ByteCursor)_ReplyTo.Name, _Charset);
            }

            StringBuilder sb = new StringBuilder();

            ByteCursor cursor = source.Clone();

            // Every To header is collected, not just the first: after each match the cursor moves
            // past its line end and the search restarts there. Two To lines holding a@x and b@y
            // give 'a@x,b@y,' for AddressCollection2 to split.
            while (MailConstants.GetBetween(cursor, "To", ref header, ref pos, ref posEOL))
            {
                cursor += posEOL;
                pos = 0;
                posEOL = 0;
                sb.Append(header);
                sb.Append(",");
            }

            _To = new AddressCollection2(sb.ToString(), true);
            sb.Remove(0, sb.Length);

            cursor = source.Clone();
            while (MailConstants.GetBetween(cursor, "Cc", ref header, ref pos, ref posEOL))
            {
                cursor += posEOL;
                pos = 0;
                posEOL = 0;
                sb.Append(header);
                sb.Append(",");
            }

            _Cc = new AddressCollection2(sb.ToString(), true);
            sb.Remove(0, sb.Length);

            cursor = source.Clone();

            while (MailConstants.GetBetween(cursor, "Bcc", ref header, ref pos, ref posEOL))
            {
                cursor += posEOL;
                pos = 0;
                posEOL = 0;
                sb.Append(header);
                sb.Append(",");
            }

            _Bcc = new AddressCollection2(sb.ToString(), true);

            // Display names are decoded after the lists are built, so encoded words in names
            // become plain text.
            nHdlCount = _To.Count;
            for (int i = 0; i < nHdlCount; i++)
            {
                MailAddress2 item = _To[i];
                item.Name = MailConstants.DecodeHeader((ByteCursor)item.Name, _Charset);
            }

            nHdlCount = _Cc.Count;
            for (int i = 0; i < nHdlCount; i++)
            {
                MailAddress2 item = _Cc[i];
                item.Name = MailConstants.DecodeHeader((ByteCursor)item.Name, _Charset);
            }

            nHdlCount = _Bcc.Count;
            for (int i = 0; i < nHdlCount; i++)
            {
                MailAddress2 item = _Bcc[i];
                item.Name = MailConstants.DecodeHeader((ByteCursor)item.Name, _Charset);
            }
        }

        [DefaultOverload]
        public IAsyncAction LoadMessageAsync(string fileName)
        {
            return AsyncInfo.Run(token => LoadMessageFromFile(fileName));
        }

        /// <summary>
        /// Names starting with 'ms-', such as ms-appx or ms-appdata URIs, are opened as application
        /// URIs; anything else as a file system path. The whole file is read into memory and handed
        /// to LoadMessage; errors are recorded in LastErrorMessage and rethrown.
        /// </summary>
        private async Task LoadMessageFromFile(string fileName)
        {
            try
            {
                StorageFile file = null;

                if (string.Compare(fileName, 0, "ms-", 0, "ms-".Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    file = await StorageFile.GetFileFromApplicationUriAsync(new System.Uri(fileName));
                }
                else
                {
                    file = await StorageFile.GetFileFromPathAsync(fileName);
                }
                IBuffer buff = await FileIO.ReadBufferAsync(file);

                DataReader reader = DataReader.FromBuffer(buff);

                byte[] data = new byte[buff.Length];
                reader.ReadBytes(data);
                reader.Dispose();

                this.LoadMessage(data);
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        /// <summary>
        /// Depth-first flattening: a part with children is replaced by its descendants, so
        /// mixed[alternative[text, html], a.pdf] becomes text, html, a.pdf, and the container parts
        /// themselves are dropped.
        /// </summary>
        private void MailReader_RetrieveMessageParts(MimePartList att, MimePartList children)
        {
            int nTotal = children.Count;
            for (int nIndex = 0; nIndex < nTotal; nIndex++)
            {
                IMimePartPtr child = children[nIndex];
                if (child.MimeParts.Count > 0)
                    MailReader_RetrieveMessageParts(att, child.MimeParts);
                else
                    att.Add(child);
            }
        }

        /// <summary>
        /// Finds the message body among children, stores it in _Text and _Html and removes those
        /// parts. Parts that are not body text are passed over. A multipart in the first or second
        /// slot is searched instead and removed if it ends up empty. An HTML part ends the scan;
        /// after a text part the scan only goes on to pick up an HTML part as the next body text,
        /// as in an alternative pair.
        /// </summary>
        private void MailPurifyPart(MimePartList children)
        {
            int nTotal = children.Count;
            Encoding enc = System.Text.Encoding.GetEncoding(_Charset);
            bool isFindText = false;
            int nTextPos = -1;
            int nHTMLPos = -1;

            for (int i = 0; i < nTotal; i++)
            {
                IMimePartPtr item = children[i];

                if (item.IsBodyText)
                {
                    string strContent = item.Headers.GetValueOfKey("Content-Type").TrimStart();

                    if (i == 0 || i == 1)
                    {
                        if (string.Compare(strContent, 0, "multipart", 0, "multipart".Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            MailPurifyPart(item.MimeParts);
                            if (item.MimeParts.Count == 0)
                                children.RemoveAt(i);
                            break;
                        }
                    }

                    string tempCharset = "";
                    // A charset attribute on the part switches the decoder and _Charset for later
                    // decoding; an unknown name throws inside GetEncoding, is ignored, and the
                    // previous encoding stays.
                    MailConstants.GetAttribute((ByteCursor)strContent, "charset", ref tempCharset);
                    if (tempCharset.Length > 0)
                    {
                        try
                        {
                            enc = Encoding.GetEncoding(tempCharset);
                            _Charset = tempCharset;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (string.Compare(strContent, 0, "text/htm", 0, "text/htm".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        byte[] ts = item.UnencodeContent;
                        _Html = enc.GetString(ts, 0, ts.Length);
                        nHTMLPos = i;
                        break;
                    }
                    else if (string.Compare(strContent, 0, "htm", 0, "htm".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        byte[] ts = item.UnencodeContent;
                        _Html = enc.GetString(ts, 0, ts.Length);
                        nHTMLPos = i;
                        break;
                    }
                    else if (isFindText)
                        break;

                    // Plain text is recognized from 'text/plain...', a bare 'text', or a missing
                    // Content-Type; any other body-text type stops the scan.
                    if (string.Compare(strContent, 0, "text/plain", 0, "text/plain".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        byte[] ts = item.UnencodeContent;
                        _Text = enc.GetString(ts, 0, ts.Length);
                        isFindText = true;
                        nTextPos = i;
                    }
                    else if (string.Compare(strContent, "text", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        byte[] ts = item.UnencodeContent;
                        _Text = enc.GetString(ts, 0, ts.Length);
                        isFindText = true;
                        nTextPos = i;
                    }
                    else if (strContent.Length == 0)
                    {
                        byte[] ts = item.UnencodeContent;
                        _Text = enc.GetString(ts, 0, ts.Length);
                        isFindText = true;
                        nTextPos = i;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Example: [text, html, photo] records positions 0 and 1; removing 0 shifts html to 0,
            // which is why index 1 - 1 is removed next, leaving [photo].
            if (nTextPos != -1)
            {
                children.RemoveAt(nTextPos);

                // the text part always precedes the html part
                if (nHTMLPos != -1)
                    children.RemoveAt(nHTMLPos - 1);
                return;
            }

            if (nHTMLPos != -1)
            {
                children.RemoveAt(nHTMLPos);
            }
        }

        /// <summary>
        /// Acts only when the first part is body text: a multipart first part is purified in place
        /// and dropped if it becomes empty; otherwise the top-level list itself is scanned.
        /// </summary>
        private void MailPurify()
        {
            if (_Children.Count == 0)
                return;

            IMimePartPtr first = _Children[0];
            if (!first.IsBodyText)
                return;

            if (string.Compare(first.Headers.GetValueOfKey("Content-Type").TrimStart(),
                0, "multipart", 0, "multipart".Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                MailPurifyPart(first.MimeParts);
                if (first.MimeParts.Count == 0)
                    _Children.RemoveAt(0);
            }
            else
                MailPurifyPart(_Children);
        }

        /// <summary>
        /// Builds a body part from the bytes between source and end, or the end of the data when
        /// end is null, keeping the given Content-Type and any Content-Transfer-Encoding found. The
        /// stored raw content runs from the start of the body to end, minus the line break before
        /// the boundary.
        /// </summary>
        private MimePart MailReader_GetBodyPart(ByteCursor source, ByteCursor end, string contentType)
        {
            MimePart part = new MimePart();

            if (end == null)
                end = source.Offset(source.Remaining);

            part.Headers.ReplaceHeader("Content-Type", contentType);

            string value = contentType;
            int pos = 0;
            int posEOL = 0;
            if (MailConstants.GetBetween(source, "Content-Transfer-Encoding", ref value, ref pos, ref posEOL))
            {
                part.Headers.ReplaceHeader("Content-Transfer-Encoding", value);
            }

            ByteCursor body = source.ReadLineWithoutBreak();
            byte[] content = null;
            int size = source.Remaining;

            // Trimming example: 'abc\r\n' before the boundary line has size 5; the '\n' and then
            // the '\r' before end each take one off, leaving 'abc'. A lone '\n' removes one byte.
            // The end-- and end++ steps put the cursor back where it was.
            if (body != null)
            {
                size = end - body;
                end--;
                if (end.Current == '\n')
                {
                    size--;
                    end--;
                    if (end.Current == '\r')
                        size--;
                    end++;
                }
                end++;

                if (size > 0)
                {
                    content = new byte[size];
                    System.Buffer.BlockCopy(body.Data, body.Position, content, 0, size);
                    part.rawContent = content;
                }
                return part;
            }

            // Without a header/body separator the whole remainder from source becomes the content.
            content = new byte[size];
            System.Buffer.BlockCopy(source.Data, source.Position, content, 0, size);
            part.rawContent = content;
            return part;
        }

        /// <summary>
        /// Same slicing as MailReader_GetBodyPart, but the result is an Attachment2 carrying
        /// disposition, Content-ID with angle brackets removed ('&lt;img1@x&gt;' becomes 'img1@x'),
        /// Content-Location and transfer encoding, and the slice is stored as already-encoded
        /// bytes.
        /// </summary>
        private IMimePartPtr MailReader_GetAttachmentPart(ByteCursor source, ByteCursor end, string contentType)
        {
            Attachment2 attachment = new Attachment2();

            if (end == null)
                end = source.Offset(source.Remaining);

            attachment.Headers.ReplaceHeader("Content-Type", contentType);

            string value = contentType;
            int pos = 0;
            int posEOL = 0;
            string disposition = "";

            if (MailConstants.GetBetween(source, "Content-Disposition", ref value, ref pos, ref posEOL))
            {
                attachment.Headers.ReplaceHeader("Content-Disposition", value);
                disposition = value;
            }

            if (MailConstants.GetBetween(source, "Content-ID", ref value, ref pos, ref posEOL))
            {
                // The saved disposition is written again after ContentID is assigned, so the part
                // keeps the disposition from the source.
                attachment.ContentID = value.Trim("<>".ToCharArray());
                if (disposition.Length > 0)
                    attachment.Headers.ReplaceHeader("Content-Disposition", disposition);
            }

            if (MailConstants.GetBetween(source, "Content-Location", ref value, ref pos, ref posEOL))
            {
                attachment.Headers.ReplaceHeader("Content-Location", value);
            }

            // Only quoted-printable is mapped onto the TransferEncoding property; other values are
            // kept in the header alone. No such header at all means 8bit without wrapping.
            if (MailConstants.GetBetween(source, "Content-Transfer-Encoding", ref value, ref pos, ref posEOL))
            {
                attachment.Headers.ReplaceHeader("Content-Transfer-Encoding", value);
                if (string.Compare(value, "quoted-printable", StringComparison.OrdinalIgnoreCase) == 0)
                    attachment.TransferEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
            }
            else
            {
                attachment.TransferEncoding = ContentTransferEncoding.Encoding8bitNoWrap;
            }

            ByteCursor body = source.ReadLineWithoutBreak();
            byte[] content = null;
            int size = source.Remaining;

            if (body != null)
            {
                size = end - body;
                end--;
                if (end.Current == '\n')
                {
                    size--;
                    end--;
                    if (end.Current == '\r')
                        size--;
                    end++;
                }
                end++;

                if (size > 0)
                {
                    content = new byte[size];
                    System.Buffer.BlockCopy(body.Data, body.Position, content, 0, size);
                    attachment.encodedBytes = content;
                }
                return attachment;
            }

            content = new byte[size];
            System.Buffer.BlockCopy(source.Data, source.Position, content, 0, size);
            attachment.encodedBytes = content;
            return attachment;
        }

        /// <summary>
        /// A part counts as an attachment if its disposition starts with 'attachment', its
        /// Content-Type has a name attribute, or it has a Content-ID or Content-Location; inline
        /// images with a Content-ID therefore count too.
        /// </summary>
        private bool MailReader_IsAttachment(ByteCursor source)
        {
            string value = "";
            int pos = 0;
            int posEOL = 0;

            if (MailConstants.GetBetween(source, "Content-Disposition", ref value, ref pos, ref posEOL) &&
                string.Compare(value, 0, "attachment", 0, "attachment".Length, StringComparison.OrdinalIgnoreCase) == 0)
                return true;

            if (MailConstants.GetBetween(source, "Content-Type", ref value, ref pos, ref posEOL) &&
                MailConstants.GetAttribute((ByteCursor)value, "name", ref value))
                return true;

            if (MailConstants.GetBetween(source, "Content-ID", ref value, ref pos, ref posEOL))
                return true;

            if (MailConstants.GetBetween(source, "Content-Location", ref value, ref pos, ref posEOL))
                return true;

            return false;
        }

        /// <summary>
        /// Parses one MIME entity starting at source. A non-multipart entity becomes a single child
        /// part. A multipart gets a fresh boundary from _MimeSplitor and boundaryIndex, which
        /// replaces the original one in its Content-Type so re-encoding writes the new boundary;
        /// boundaryIndex is passed by reference, so nested multiparts get distinct numbers.
        /// </summary>
        private IMimePartPtr MailReader_GetMessage(ByteCursor source, ref int boundaryIndex)
        {
            IMimePartPtr message = new MimePart();
            ByteCursor header = source.Clone();

            string contentType = "";
            int pos = 0;
            int posEOL = 0;

            MailConstants.GetBetween(header, "Content-Type", ref contentType, ref pos, ref posEOL);
            if (string.Compare(contentType, 0, "multipart", 0, "multipart".Length, StringComparison.OrdinalIgnoreCase) != 0)
            {
                if (MailReader_IsAttachment(source))
                    message.MimeParts.Add(MailReader_GetAttachmentPart(source, null, contentType));
                else
                    message.MimeParts.Add(MailReader_GetBodyPart(source, null, contentType));

                return message;
            }

            message = new MimePart();

            string boundary = "";
            MailConstants.GetAttribute((ByteCursor)contentType, "boundary", ref boundary);

            message.Boundary = string.Format(_MimeSplitor, boundaryIndex);
            contentType = contentType.Replace(boundary, message.Boundary);
            message.Headers.ReplaceHeader("Content-Type", contentType);
            boundaryIndex = boundaryIndex + 1;

            // Delimiter lines are '--' plus the boundary, compared on at most 1024 characters.
            boundary = boundary.Insert(0, "--");

            int maxBoundaryLength = 1024;
            if (boundary.Length > maxBoundaryLength)
                boundary = boundary.Substring(0, maxBoundaryLength);

            ByteCursor line = header.Clone();
            ByteCursor partStart = null;

            // Lines before the first delimiter, the preamble, are skipped. Each later delimiter
            // closes the part that began at the previous one; a part whose Content-Type is
            // multipart is parsed recursively from its start. A delimiter followed by '--' is the
            // closing one and ends the scan.
            while ((line = line.FindLineEnd()) != null)
            {
                if (ByteCursor.ComparePrefixStringIgnoreCase(line, boundary, boundary.Length) != 0)
                    continue;

                if (partStart == null)
                {
                    partStart = line.Clone();
                    continue;
                }

                MailConstants.GetBetween(partStart, "Content-Type", ref contentType, ref pos, ref posEOL);
                if (string.Compare(contentType, 0, "multipart", 0, "multipart".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    message.MimeParts.Add(MailReader_GetMessage(partStart.Clone(), ref boundaryIndex));
                else if (MailReader_IsAttachment(partStart))
                    message.MimeParts.Add(MailReader_GetAttachmentPart(partStart, line, contentType));
                else
                    message.MimeParts.Add(MailReader_GetBodyPart(partStart, line, contentType));

                partStart = null;

                if (ByteCursor.ComparePrefixString(line.Clone() + boundary.Length, "--", "--".Length) == 0)
                    break;

                partStart = line.Clone();
            }

            // If the data ends without a closing delimiter, line is null here and the last part
            // runs to the end of the data.
            if (partStart != null)
            {
                MailConstants.GetBetween(partStart, "Content-Type", ref contentType, ref pos, ref posEOL);
                message.MimeParts.Add(MailReader_GetBodyPart(partStart, line, contentType));
            }

            return message;
        }

        /// <summary>
        /// Removes only the first part whose Name matches case-insensitively; when none matches
        /// nothing happens.
        /// </summary>
        public void RemoveAttachment(string fileName)
        {
            int total = _Children.Count;
            for (int i = 0; i < total; i++)
            {
                if (string.Compare(_Children[i].Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _Children.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Clears every part, inline images included.
        /// </summary>
        public void ClearAttachments()
        {
            _Children.Clear();
        }

        /// <summary>
        /// Rough plain-text view of HTML: keeps only what lies between '&lt;body' and '&lt;/body',
        /// strips every tag and turns &amp;nbsp; into a space; other entities stay as they are.
        /// Example:
        /// '&lt;html&gt;&lt;body&gt;&lt;p&gt;Hi&amp;nbsp;there&lt;/p&gt;&lt;/body&gt;&lt;/html&gt;'
        /// becomes 'Hi there'.
        /// </summary>
        private string GetTextView(string html)
        {
            string text = html;

            int pos = IndexOfIgnoreCase(text, "<body");
            if (pos != -1)
                text = text.Substring(pos);

            pos = IndexOfIgnoreCase(text, "</body");
            if (pos != -1)
                text = text.Substring(0, pos);

            text = new Regex("<[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant).Replace(text, "");
            text = text.Replace("&nbsp;", " ");
            return text;
        }

        /// <summary>
        /// Case-insensitive search: candidate positions are found by the first character in both
        /// cases, then the whole value is compared. An empty value returns -1, where string.IndexOf
        /// would return 0.
        /// </summary>
        private int IndexOfIgnoreCase(string source, string value)
        {
            if (value.Length == 0)
                return -1;

            char first = value[0];
            char[] chars = null;

            if (char.IsLetter(first))
            {
                chars = new char[2];
                char other = char.IsLower(first) ? char.ToUpper(first) : char.ToLower(first);
                chars[0] = first;
                chars[1] = other;
            }
            else
            {
                chars = new char[1];
                chars[0] = first;
            }

            int pos = 0;
            while (pos >= 0)
            {
                pos = source.IndexOfAny(chars, pos);
                if (pos < 0 || string.Compare(source, pos, value, 0, value.Length, StringComparison.OrdinalIgnoreCase) == 0)
                    break;

                pos++;
                if (pos >= source.Length)
                {
                    pos = -1;
                    break;
                }
            }

            return pos;
        }

        /// <summary>
        /// Converts every line break to CRLF: 'a\nb' and 'a\rb' become 'a\r\nb', while 'a\r\nb'
        /// stays as it is because the '\n' after a '\r' is consumed together with it.
        /// </summary>
        private string NormalizeLineBreaks(string text)
        {
            StringBuffer sb = new StringBuffer();
            int length = text.Length;
            int i = 0;

            while (i < length)
            {
                char c = text[i];
                if (c == '\r')
                {
                    i++;
                    if (i == length)
                    {
                        sb.AppendString("\r\n");
                        break;
                    }

                    sb.AppendString("\r\n");
                    if (text[i] == '\n')
                        i++;
                    continue;
                }

                if (c == '\n')
                {
                    if (i == 0)
                    {
                        sb.AppendString("\r\n");
                        i++;
                        continue;
                    }

                    if (text[i - 1] != '\r')
                        sb.AppendString("\r\n");
                    else
                        sb.AppendString("\n");
                    i++;
                    continue;
                }

                sb.AppendChar(c);
                i++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a boundary format string with a {0} slot. The base text is
        /// MailConstants.getMimeBoundary output with its first character dropped. EASendMailStyle
        /// keeps the text before the last '@' minus the character just before it (or all but the
        /// last character when there is no '@') and appends {0}. Other styles build
        /// '----=_NextPart_000_000{0}_' plus two upper-case pieces of eight characters taken at
        /// offsets 0 and 9, which needs a base text of at least 17 characters.
        /// </summary>
        private static string CreateMimeBoundary(QuoteStyle style)
        {
            StringBuilder sb = new StringBuilder();

            string key = "";
            DateTime dt = System.DateTime.Now;

            string currentDT = MailConstants.getMimeBoundary(key, QuoteStyle.EASendMailStyle, dt.Ticks, 0);
            string id = currentDT.Substring(1);

            if (style == QuoteStyle.EASendMailStyle)
            {
                int atPos = id.LastIndexOf('@');
                if (atPos != -1)
                    sb.Append(id.Substring(0, atPos - 1));
                else
                    sb.Append(id.Substring(0, id.Length - 1));

                sb.Append("{0}");
            }
            else
            {
                sb.Append("----=_NextPart_000_000{0}_");
                sb.Append(id.Substring(0, 8).ToUpper());
                sb.Append(".");
                sb.Append(id.Substring(9, 8).ToUpper());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Clears recipients, every MIME part, the subject and both bodies, and gives the message a
        /// fresh date and Message-ID; From, Sender, Reply-To, Headers and ReadReceipt are left as
        /// they are.
        /// </summary>
        public void Reset()
        {
            To.Clear();

            Cc.Clear();

            Bcc.Clear();

            this.MimeParts.Clear();

            this._systemDateTime = System.DateTime.Now;
            ResetMessageID();

            Subject = "";
            TextBody = "";
            HtmlBody = "";
        }

        public string Mailer
        {
            get
            {
                return _Mailer;
            }
            set
            {
                // A null value throws NullReferenceException. The new value reaches X-Mailer at
                // once through UpdateXPriority, for styles other than OutlookStyle and
                // OutlookExpressStyle.
                if (value == null)
                    throw new NullReferenceException();

                _Mailer = value;

                UpdateXPriority();
            }
        }

        public DateTimeOffset Date
        {
            get
            {
                return _systemDateTime;
            }
            set
            {
                // Setting the date also renews the Message-ID seed, so the identifier follows the
                // new date's ticks.
                _systemDateTime = value;
                ResetMessageID();
            }
        }

        /// <summary>
        /// The counter is static and shared by all instances, hence the lock on the type; it counts
        /// 1, 2, ..., 1000 and then wraps to 0.
        /// </summary>
        public void ResetMessageID()
        {
            _TickTime = _systemDateTime.Ticks;

            lock (typeof(MailMessage))
            {
                if (_Sequence > 999)
                {
                    _Sequence = 0;
                }
                else
                    _Sequence++;

                _Rand = _Sequence;
            }
        }

        /// <summary>
        /// Computed on every read from From, Style, _TickTime and _Rand. OutlookStyle passes the
        /// whole From address; other styles pass only the part after the last '@', or the whole
        /// address when there is none.
        /// </summary>
        public string MessageID
        {
            get
            {
                string sNoMessageID = "";

                if (Style == QuoteStyle.OutlookStyle)
                {
                    sNoMessageID = MailConstants.getMimeBoundary(From.Address, Style, _TickTime, _Rand);
                }
                else
                {
                    string domain = From.Address;
                    int atPos = domain.LastIndexOf('@');
                    if (atPos != -1)
                    {
                        domain = domain.Substring(atPos + 1);
                    }
                    sNoMessageID = MailConstants.getMimeBoundary(domain, Style, _TickTime, _Rand);
                }

                if (Style == QuoteStyle.OutlookExpressStyle)
                {
                    // OutlookExpressStyle replaces characters 5 to 12 with eight hex digits
                    // derived from whole seconds since 1970 of the date's clock time: for
                    // 1,000,000,000 seconds, 27111902.8329849 + 0.0023283064365387 x 1e9 =
                    // 29440209.27, truncated to 29440209 and written as '01c138d1'. The base
                    // identifier must be at least 13 characters long.
                    long tsFrom70 = new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks;
                    long tsNow = (_systemDateTime.Ticks - tsFrom70) / 10000000L;
                    double nx81 = 0.0023283064365387;
                    long millisec = (long)(27111902.8329849 + nx81 * tsNow);
                    string strms = millisec.ToString("x8");
                    sNoMessageID = sNoMessageID.Substring(0, 5) + strms + sNoMessageID.Substring(13);
                }

                return sNoMessageID;
            }
        }

        /// <summary>
        /// Writes priority headers for the current style: OutlookExpressStyle and OutlookStyle use
        /// their own X-Priority and X-MSMail-Priority values, with Importance added for
        /// OutlookStyle; every other style sets X-Priority and X-Mailer.
        /// </summary>
        private void UpdateXPriority()
        {
            if (_Style == QuoteStyle.OutlookExpressStyle)
            {
                switch (_Priority)
                {
                    case MailPriority.High:
                        Headers.ReplaceHeader("X-Priority: 1");
                        Headers.ReplaceHeader("X-MSMail-Priority: High");
                        break;
                    case MailPriority.Normal:
                        Headers.ReplaceHeader("X-Priority: 3");
                        Headers.ReplaceHeader("X-MSMail-Priority: Normal");
                        break;
                    case MailPriority.Low:
                        Headers.ReplaceHeader("X-Priority: 5");
                        Headers.ReplaceHeader("X-MSMail-Priority: Low");
                        break;
                    default:
                        break;
                }
                return;
            }

            if (_Style == QuoteStyle.OutlookStyle)
            {
                switch (_Priority)
                {
                    case MailPriority.High:
                        Headers.ReplaceHeader("X-Priority: 1 (Highest)");
                        Headers.ReplaceHeader("X-MSMail-Priority: High");
                        Headers.ReplaceHeader("Importance: High");
                        break;
                    case MailPriority.Normal:
                        Headers.ReplaceHeader("X-Priority: 3 (Normal)");
                        Headers.ReplaceHeader("X-MSMail-Priority: Normal");
                        Headers.ReplaceHeader("Importance: Normal");
                        break;
                    case MailPriority.Low:
                        Headers.ReplaceHeader("X-Priority: 5 (Lowest)");
                        Headers.ReplaceHeader("X-MSMail-Priority: Low");
                        Headers.ReplaceHeader("Importance: Low");
                        break;
                    default:
                        break;
                }
                return;
            }

            // High and Low force an X-Mailer value, using the built-in component name when Mailer
            // is empty. Normal with an empty Mailer blanks both headers instead.
            string currentMailer = _Mailer;
            switch (_Priority)
            {
                case MailPriority.High:
                    {
                        if (currentMailer.Length == 0)
                            currentMailer = "EASendMail Component";
                        Headers.ReplaceHeader("X-Priority: 1");
                        Headers.ReplaceHeader("X-Mailer", currentMailer);
                        break;
                    }
                case MailPriority.Normal:
                    {
                        if (currentMailer.Length == 0)
                        {
                            Headers.ReplaceHeader("X-Priority:");
                            Headers.ReplaceHeader("X-Mailer:");
                        }
                        else
                        {
                            Headers.ReplaceHeader("X-Priority: 3");
                            Headers.ReplaceHeader("X-Mailer", currentMailer);
                        }
                        break;
                    }
                case MailPriority.Low:
                    {
                        if (currentMailer.Length == 0)
                            currentMailer = "EASendMail Component";

                        Headers.ReplaceHeader("X-Priority: 5");
                        Headers.ReplaceHeader("X-Mailer", currentMailer);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a new collection of To, then Cc, then Bcc on each read; adding to it does not
        /// change the message.
        /// </summary>
        public AddressCollection2 Recipients
        {
            get
            {
                AddressCollection2 rc = new AddressCollection2();
                rc.AddRange(To);
                rc.AddRange(Cc);
                rc.AddRange(Bcc);
                return rc;
            }
        }

        public bool AutoTextBody
        {
            get
            {
                return _bAutoTextBody;
            }
            set
            {
                _bAutoTextBody = value;
            }
        }

        public string MimeSplitor
        {
            // The value is used with string.Format, with {0} receiving the part level or index: a
            // value without {0} gives nested multiparts identical boundaries, and a stray brace
            // makes formatting throw. Setting Style afterwards overwrites it.
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("MimeSplitor");

                _MimeSplitor = value;
            }
            get
            {
                return _MimeSplitor;
            }
        }

        public MailPriority Priority
        {
            set
            {
                // Setting the priority writes the matching headers into Headers at once.
                _Priority = value;
                UpdateXPriority();
            }
            get
            {
                return _Priority;
            }
        }

        public QuoteStyle Style
        {
            set
            {
                // Besides storing the style, this rebuilds the header template, dropping custom
                // and loaded headers, and regenerates MimeSplitor over any custom value.
                _Style = value;
                AddHeaders(_Style);
                // this must be called after style is set
                _MimeSplitor = CreateMimeBoundary(_Style);
            }
            get
            {
                return _Style;
            }
        }

        public ContentTransferEncoding TransferEncoding
        {
            // Used for the text and HTML body parts; with EncodingBase64 BuildMessage leaves line
            // breaks unnormalized.
            set
            {
                _TransferEncoding = value;
            }
            get
            {
                return _TransferEncoding;
            }
        }

        public TransferEncoding HeaderEncoding
        {
            set
            {
                _HeaderEncoding = value;
            }
            get
            {
                return _HeaderEncoding;
            }
        }

        public TransferEncoding AttachmentHeaderEncoding
        {
            // Read when an attachment is created, not when the message is encoded.
            set
            {
                _AttachmentHeaderEncoding = value;
            }
            get
            {
                return _AttachmentHeaderEncoding;
            }
        }

        /// <summary>
        /// Finds the first occurrence of key that follows a space, tab or line feed and is followed
        /// by an '=' (optionally surrounded by whitespace), then returns the attribute value,
        /// quotes included when quoted, otherwise up to the next whitespace or '&gt;'. begin is the
        /// index right after the key and end the index after the value, so callers can splice a new
        /// '=value' between them. The key comparison is case-sensitive.
        /// </summary>
        private bool GetBetween(string content, string key, ref string value, ref int begin, ref int end)
        {
            value = "";
            int pos = 0;
            int index = -1;
            int start = 0;
            int stop = 0;
            bool found = false;

            while ((index = content.IndexOfAny(" \t\n".ToCharArray(), pos)) != -1)
            {
                index = index + 1;
                pos = index;

                if (index >= content.Length - 1)
                    break;

                if (string.Compare(content, index, key, 0, key.Length) != 0)
                    continue;

                start = index + key.Length;

                int size = 0;
                for (int i = start; i < content.Length; i++)
                {
                    char c = content[i];
                    if (c != ' ' && c != '\t'
                        && c != '\r' && c != '\n'
                        && c != '=')
                        break;
                    size++;
                }

                if (size == 0)
                    break;

                // The run after the key must trim down to exactly one character, the '='; a run of
                // whitespace alone, or '==', makes the search continue after it.
                if (content.Substring(start, size).Trim("\r\n \t".ToCharArray()).Length != 1)
                {
                    pos = start + size;
                    continue;
                }

                // Example: in '<img src="a.png" alt="x">' the key starts at 5 and the '=' run at 8
                // with size 1, so begin is 8; the value starts at the quote at 9 and stops after
                // the closing quote at 15, giving end 16 and value '"a.png"'.
                begin = start;

                start = start + size;

                if (content[start] == '\"')
                {
                    stop = content.IndexOf('\"', start + 1);
                    stop++;
                }
                else
                {
                    stop = content.IndexOfAny(" \t\n>".ToCharArray(), start);
                }

                end = stop;
                found = true;
                value = content.Substring(start, stop - start);

                break;
            }

            return found;
        }

        /// <summary>
        /// Loads the stylesheet that a &lt;link&gt; tag's href points to, relative to baseDir, and
        /// returns it in a &lt;style&gt; block that takes the tag's place. Any &lt;link&gt; with an
        /// href qualifies. No href, or a failed load, returns empty, which tells ReplaceImages to
        /// leave the tag.
        /// </summary>
        private async Task<string> ReplaceStyleSheet(string content, string baseDir)
        {
            int begin = 0;
            int end = 0;
            string href = "";

            if (!GetBetween(content, "href", ref href, ref begin, ref end))
                return "";

            href = href.Trim("\" \t\r\n".ToCharArray());

            string file = MailConstants.getFullName(href, baseDir);

            string sCSS = "";

            try
            {
                sCSS = await MailConstants.LoadFileContent(file, System.Text.Encoding.GetEncoding(_Charset));
                sCSS = "<style>\r\n" + sCSS + "</style>\r\n";
            }
            catch (Exception)
            {
            }

            return sCSS;
        }

        /// <summary>
        /// Rewrites one &lt;img&gt; or &lt;v:imagedata&gt; tag so its src names an inline part,
        /// turning 'src="x.png"' into 'src="cid:&lt;ContentID&gt;" '. Returns empty, leaving the
        /// tag unchanged, when the tag has no src, the source kind is not enabled in options, or a
        /// load fails without ErrorThrowException.
        /// </summary>
        private async Task<string> ReplaceResource(string body, string baseDir, HtmlImportOptions options, int nIndex)
        {
            int begin2 = 0;
            int end2 = 0;
            string src = "";
            string sNewImage = "";

            if (!GetBetween(body, "src", ref src, ref begin2, ref end2))
                return sNewImage;

            src = src.Trim(" \"".ToCharArray());

            string sHttp = "http";
            string sTemp = src;
            Attachment2 myImage = null;

            // Data URIs need ImportLocalPictures and must be base64; anything else returns empty.
            // The MIME type before ';' becomes the Content-Type and its subtype the file
            // extension, with jpeg written as jpg.
            if (string.Compare(src, 0, "data:", 0, "data:".Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if ((options & HtmlImportOptions.ImportLocalPictures) != HtmlImportOptions.ImportLocalPictures)
                    return sNewImage;

                string data = src.Substring("data:".Length);
                int pos = data.IndexOf(';');
                if (pos != -1)
                {
                    string contentType = data.Substring(0, pos);
                    data = data.Substring(pos + 1).Trim();

                    if (string.Compare(data, 0, "base64,", 0, "base64,".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        data = data.Substring("base64,".Length).Trim();

                        myImage = new Attachment2();
                        myImage.HeaderEncoding = _AttachmentHeaderEncoding;
                        myImage.Charset = _Charset;
                        myImage.Headers.ReplaceHeader("Content-Type", contentType);
                        myImage.Headers.ReplaceHeader("Content-Transfer-Encoding", "base64");

                        string extension = contentType;
                        pos = extension.IndexOf('/');
                        if (pos != -1)
                            extension = extension.Substring(pos + 1);

                        if (string.Compare(extension, "jpeg", StringComparison.OrdinalIgnoreCase) == 0)
                            extension = "jpg";

                        string fileName = "";
                        string alt = "";
                        int altBegin = 0;
                        int altEnd = 0;

                        // The file name comes from the alt text's last path segment, with the
                        // extension added when it has no dot or is shorter than the extension: alt
                        // 'photos/cat' with image/jpeg gives 'cat.jpg'. Without alt the name is
                        // 'unknown' plus nIndex, as in 'unknown2.png'.
                        if (GetBetween(body, "alt", ref alt, ref altBegin, ref altEnd))
                        {
                            alt = alt.Trim("\" \t".ToCharArray());
                            pos = alt.LastIndexOfAny("/\\".ToCharArray());
                            if (pos != -1)
                                alt = alt.Substring(pos + 1);

                            alt = alt.Trim(". \t".ToCharArray());
                            if (alt.Length < extension.Length || alt.IndexOf('.') == -1)
                                alt = alt + "." + extension;

                            fileName = alt;
                        }
                        else
                        {
                            fileName = string.Format("unknown{0}.{1}", nIndex, extension);
                        }

                        byte[] content = null;
                        char[] chars = data.ToCharArray();
                        // Base64 decoding runs twice: once to learn the size, once to fill the
                        // array.
                        content = new byte[MailConstants.DecodeBase64(System.Text.Encoding.UTF8.GetBytes(chars, 0, chars.Length), ref content)];
                        MailConstants.DecodeBase64(System.Text.Encoding.UTF8.GetBytes(chars, 0, chars.Length), ref content);

                        myImage.Load(fileName, content);

                        // A part without a Content-ID gets a new GUID and inline disposition so
                        // the cid reference can resolve.
                        if (myImage.ContentID.Length == 0)
                        {
                            myImage.ContentID = System.Guid.NewGuid().ToString();
                            myImage.Headers.ReplaceHeader("Content-Disposition", "inline");
                        }

                        this.MimeParts.Add(myImage);

                        string dataCid = string.Format("=\"cid:{0}\" ", myImage.ContentID);
                        sNewImage = body.Substring(0, begin2);
                        sNewImage += dataCid;
                        sNewImage += body.Substring(end2);
                    }
                }

                return sNewImage;
            }

            string sOrigName = MailConstants.GetFileName(src);

            if (string.Compare(sTemp, 0, "file://", 0, "file://".Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // remove file:// prefix
                sTemp = sTemp.Substring("file://".Length);

                int j = 0;
                for (j = 0; j < sTemp.Length; j++)
                {
                    if (sTemp[j] != '\\' && sTemp[j] != '/')
                        break;
                }

                if (j > 0)
                    sTemp = sTemp.Substring(j);

                sTemp = sTemp.Replace("/", "\\");
            }

            bool bImport = true;

            // file path name
            string sName = MailConstants.getFullName(sTemp, baseDir);

            // Names starting with 'http' need ImportHttpPictures; everything else needs
            // ImportLocalPictures.
            if ((options & HtmlImportOptions.ImportHttpPictures) != HtmlImportOptions.ImportHttpPictures &&
                string.Compare(sName, 0, sHttp, 0, sHttp.Length, StringComparison.OrdinalIgnoreCase) == 0)
                bImport = false;

            if ((options & HtmlImportOptions.ImportLocalPictures) != HtmlImportOptions.ImportLocalPictures &&
                string.Compare(sName, 0, sHttp, 0, sHttp.Length, StringComparison.OrdinalIgnoreCase) != 0)
                bImport = false;

            if (!bImport)
                return sNewImage;

            // HTML-escaped ampersands are unescaped, and for local paths '%20' becomes a space,
            // before the source is looked up or loaded.
            string sSource = sName.Replace("&amp;", "&");

            if (string.Compare(sName, 0, sHttp, 0, sHttp.Length, StringComparison.OrdinalIgnoreCase) != 0 &&
                sName.IndexOf("%20") != -1)
            {
                sSource = sSource.Replace("%20", " ");
            }

            bool bThrowException = (options & HtmlImportOptions.ErrorThrowException) == HtmlImportOptions.ErrorThrowException;

            // A source that was already imported is reused, so an image referenced twice is
            // attached once and both tags get the same cid.
            int existAttachment = this.MimeParts.ExistSource(sSource);

            if (existAttachment == -1)
            {
                myImage = new Attachment2();
                myImage.HeaderEncoding = _AttachmentHeaderEncoding;
                myImage.Charset = _Charset;

                try
                {
                    await myImage.LoadAsync(sSource);
                }
                catch (Exception exp)
                {
                    if (bThrowException)
                        throw exp;
                    else
                        return sNewImage;
                }

                // Clashing names get a counter before the extension: with 'a.png' taken the new
                // part becomes 'a(1).png', then 'a(2).png'; a name without an extension, such as
                // 'README', becomes 'README(1)'.
                string sNameTemp = sOrigName;

                // generate the next attachment name
                int nCount = 1;
                while (this.MimeParts.ExistAttachment(sNameTemp) != -1)
                {
                    int dotpos = sOrigName.LastIndexOf('.');
                    string sMainPart = sOrigName;
                    string sExtensionPart = "";
                    if (dotpos != -1 && dotpos != sOrigName.Length - 1)
                    {
                        sMainPart = sOrigName.Substring(0, dotpos);
                        sExtensionPart = sOrigName.Substring(dotpos + 1);
                        sNameTemp = string.Format("{0}({1}).{2}", sMainPart, nCount, sExtensionPart);
                    }
                    else
                        sNameTemp = string.Format("{0}({1})", sOrigName, nCount);

                    nCount++;
                }
                myImage.Name = sNameTemp;

                this.MimeParts.Add(myImage);
            }
            else
            {
                myImage = this.MimeParts[existAttachment] as Attachment2;
            }

            if (myImage.ContentID.Length == 0)
            {
                myImage.ContentID = System.Guid.NewGuid().ToString();
                myImage.Headers.ReplaceHeader("Content-Disposition", "inline");
            }

            string cid = string.Format("=\"cid:{0}\" ", myImage.ContentID);

            sNewImage = body.Substring(0, begin2);
            sNewImage += cid;
            sNewImage += body.Substring(end2);

            return sNewImage;
        }

        /// <summary>
        /// The HTML ends up in HtmlBody after its images and stylesheets are imported as options
        /// allow; basePath resolves relative references.
        /// </summary>
        public IAsyncAction ImportHtmlAsync(string source, string basePath, HtmlImportOptions options)
        {
            return AsyncInfo.Run(token =>
            {
                _LastErrorMessage = "";
                return ReplaceImages(source, basePath, options);
            });
        }

        /// <summary>
        /// Walks the HTML tag by tag. &lt;img&gt; and &lt;v:imagedata&gt; are rewritten when either
        /// picture option is set, and &lt;link&gt; when ImportCss is set; ReplaceResource still
        /// checks the exact option for each source. After a successful rewrite the processed text
        /// and the new tag move to destHtml and scanning restarts at the start of the remainder; a
        /// failed rewrite skips past the tag. index counts successful rewrites, stylesheets
        /// included, and numbers unnamed data images.
        /// </summary>
        private async Task ReplaceImages(string content, string baseDir, HtmlImportOptions options)
        {
            try
            {
                bool bImportLocal = false;
                bool bImportCss = false;
                if ((options & HtmlImportOptions.ImportLocalPictures) == HtmlImportOptions.ImportLocalPictures)
                {
                    bImportLocal = true;
                }
                else if ((options & HtmlImportOptions.ImportHttpPictures) == HtmlImportOptions.ImportHttpPictures)
                {
                    bImportLocal = true;
                }

                if ((options & HtmlImportOptions.ImportCss) == HtmlImportOptions.ImportCss)
                {
                    bImportCss = true;
                }

                // With no import option the HTML is stored untouched.
                if (!bImportCss && !bImportLocal)
                {
                    _Html = content;
                    return;
                }

                int size = -1;

                int begin = 0;
                int begin2 = 0;
                string origHtml = content;

                string destHtml = "";

                int index = 0;

                while ((size = origHtml.IndexOf('<', begin)) != -1)
                {
                    begin2 = size;
                    begin = size + 1;

                    if ((string.Compare(origHtml, begin2, "<img", 0, "<img".Length, StringComparison.OrdinalIgnoreCase) == 0) && bImportLocal)
                    {
                        size = origHtml.IndexOf('>', begin);
                        if (size == -1)
                            break;

                        size = size + 1;

                        string tag = origHtml.Substring(begin2, size - begin2);

                        begin = size;

                        string tag2 = await ReplaceResource(tag, baseDir, options, index);

                        if (tag2.Length == 0)
                            continue;

                        index = index + 1;

                        destHtml += origHtml.Substring(0, begin2);
                        destHtml += tag2;
                        origHtml = origHtml.Substring(size);
                        begin = 0;
                        continue;
                    }

                    if ((string.Compare(origHtml, begin2, "<v:imagedata", 0, "<v:imagedata".Length, StringComparison.OrdinalIgnoreCase) == 0) && bImportLocal)
                    {
                        size = origHtml.IndexOf('>', begin);
                        if (size == -1)
                            break;

                        size = size + 1;

                        string tag = origHtml.Substring(begin2, size - begin2);

                        begin = size;

                        string tag2 = await ReplaceResource(tag, baseDir, options, index);

                        if (tag2.Length == 0)
                            continue;

                        index = index + 1;

                        destHtml += origHtml.Substring(0, begin2);
                        destHtml += tag2;
                        origHtml = origHtml.Substring(size);
                        begin = 0;

                        continue;
                    }

                    if ((string.Compare(origHtml, begin2, "<link", 0, "<link".Length, StringComparison.OrdinalIgnoreCase) == 0) && bImportCss)
                    {
                        size = origHtml.IndexOf('>', begin);
                        if (size == -1)
                            break;

                        size = size + 1;

                        string tag = origHtml.Substring(begin2, size - begin2);
                        begin = size;

                        string tag2 = await ReplaceStyleSheet(tag, baseDir);

                        if (tag2.Length == 0)
                            continue;

                        index = index + 1;

                        destHtml += origHtml.Substring(0, begin2);
                        destHtml += tag2;
                        origHtml = origHtml.Substring(size);
                        begin = 0;

                        continue;
                    }

                    // Other tags are skipped to their closing '>'; a tag without '>' ends the
                    // scan, and the rest is appended unchanged.
                    int size2 = origHtml.IndexOf('>', begin);

                    if (size2 == -1)
                        break;

                    size2 = size2 + 1;
                    begin = size2;
                }

                destHtml += origHtml;

                _Html = destHtml;
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        /// <summary>
        /// Encodes the message for a given protocol. For ExchangeWebDav the Bcc header is a plain
        /// comma-separated list with angle brackets trimmed, so '&lt;a@x&gt;' and 'b@y' give
        /// 'a@x,b@y'; ExchangeEWS gets the header-encoded list. Other protocols get EncodedContent
        /// with no Bcc value. The Bcc slot is blanked after encoding so later output does not carry
        /// it.
        /// </summary>
        public byte[] u_EncodedContent(ProtocolType protocol)
        {
            if (protocol == ProtocolType.ExchangeWebDav)
            {
                if (Bcc.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < Bcc.Count; i++)
                    {
                        MailAddress2 item = Bcc[i];
                        sb.Append(item.Address.Trim("<>".ToCharArray()));
                        if (i < Bcc.Count - 1)
                            sb.Append(",");
                    }

                    Headers.ReplaceHeader("Bcc", sb.ToString());
                }
            }
            else if (protocol == ProtocolType.ExchangeEWS)
            {
                if (Bcc.Count > 0)
                    Headers.ReplaceHeader("Bcc", Bcc.ToEncodedString(HeaderEncoding, _Charset));
            }
            else
            {
                return this.EncodedContent;
            }

            byte[] newContent = this.EncodedContent;
            Headers.ReplaceHeader("Bcc", "");

            return newContent;
        }

        internal string ResolveFilePath(string filepath)
        {
            string path = filepath;

            if (path.IndexOfAny("\\/".ToCharArray()) == -1)
            {
                path = Windows.ApplicationModel.Package.Current.InstalledLocation.Path + "\\" + path;
                path = path.Replace("/", "\\");
                return path;
            }

            if (path.IndexOf(":") == -1 && path.Length > 0)
            {
                if (path[0] == '/')
                    path = "ms-appx://" + path;
                else
                    path = "ms-appx:///" + path;
            }

            if (string.Compare(path, 0, "ms-appx:/", 0, "ms-appx:/".Length) == 0)
            {
                path = path.Substring("ms-appx:/".Length);
                int ix = 0;
                for (ix = 0; ix < path.Length; ix++)
                {
                    if (path[ix] != '\\' && path[ix] != '/')
                        break;
                }

                if (ix > 0)
                    path = path.Substring(ix);

                string parentPath = Windows.ApplicationModel.Package.Current.InstalledLocation.Path;
                path = parentPath + "\\" + path;
                path = path.Replace("/", "\\");
            }

            if (string.Compare(path, 0, "ms-appdata:///local/", 0, "ms-appdata:///local/".Length) == 0)
            {
                path = path.Substring("ms-appdata:///local/".Length);
                string parentPath = ApplicationData.Current.LocalFolder.Path;
                path = parentPath + "\\" + path;
                path = path.Replace("/", "\\");
            }
            else if (string.Compare(path, 0, "ms-appdata:///temp/", 0, "ms-appdata:///temp/".Length) == 0)
            {
                path = path.Substring("ms-appdata:///temp/".Length);
                string parentPath = ApplicationData.Current.TemporaryFolder.Path;
                path = parentPath + "\\" + path;
                path = path.Replace("/", "\\");
            }
            else if (string.Compare(path, 0, "ms-appdata:///roaming/", 0, "ms-appdata:///roaming/".Length) == 0)
            {
                path = path.Substring("ms-appdata:///roaming/".Length);
                string parentPath = ApplicationData.Current.RoamingFolder.Path;
                path = parentPath + "\\" + path;
                path = path.Replace("/", "\\");
            }

            return path;
        }

        public IAsyncAction SaveAsAsync(string fileName, bool overwrite)
        {
            return AsyncInfo.Run(token => SaveAs(fileName, overwrite));
        }

        /// <summary>
        /// Writes EncodedContent to a file after resolving the path and splitting it at the last
        /// slash. Unlike the default path of u_EncodedContent, the saved copy includes a Bcc header
        /// when Bcc is not empty; the slot is blanked again after writing. With overwrite false an
        /// existing file makes CreateFileAsync fail.
        /// </summary>
        private async Task SaveAs(string fileName, bool overwrite)
        {
            try
            {
                CheckMimeEngine();

                fileName = ResolveFilePath(fileName);

                int pos = fileName.LastIndexOfAny("\\/".ToCharArray());
                if (pos == -1)
                {
                    throw new FileNotFoundException();
                }

                string dir = fileName.Substring(0, pos);
                string file = fileName.Substring(pos + 1);

                StorageFolder parentFolder = await StorageFolder.GetFolderFromPathAsync(dir);
                StorageFile oFile = await parentFolder.CreateFileAsync(file,
                    overwrite ? CreationCollisionOption.ReplaceExisting : CreationCollisionOption.FailIfExists);

                if (this.Bcc.Count > 0)
                    this.Headers.ReplaceHeader("Bcc", this.Bcc.ToEncodedString(this.HeaderEncoding, _Charset));

                byte[] buffer = this.EncodedContent;
                await FileIO.WriteBytesAsync(oFile, buffer);
                this.Headers.ReplaceHeader("Bcc", "");
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        /// <summary>
        /// Copies bytes at offset and advances it, growing buffer to exactly the needed length when
        /// it is too small. EncodedContent sizes the buffer beforehand, so growth happens only when
        /// that size falls short.
        /// </summary>
        private static void AppendBytes(byte[] bytes, ref byte[] buffer, ref int offset)
        {
            if (bytes.Length + offset > buffer.Length)
            {
                byte[] newbytes = new byte[bytes.Length + offset];
                System.Buffer.BlockCopy(buffer, 0, newbytes, 0, offset);
                buffer = newbytes;
            }
            System.Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
            offset += bytes.Length;
        }

        /// <summary>
        /// Writes a part and, recursively, its children. For the top part the generated headers are
        /// split at their Content-Type slot and the part's own headers are written in that place. A
        /// leaf then writes its encoded content; a multipart writes the preamble (top level only),
        /// each child between '--boundary' lines, and a final '--boundary--'.
        /// </summary>
        private void BuildMessageContent(IMimePartPtr pMimePart, bool isTopMime, ref byte[] buffer, ref int offset)
        {
            string sCrLf = MailConstants.CRLF;
            Encoding enc = System.Text.Encoding.GetEncoding(_Charset);

            int contentTypePos = -1;
            HeaderCollection2 tempHeader = null;
            if (isTopMime)
            {
                tempHeader = GenerateHeader();
                contentTypePos = tempHeader.SearchKey("Content-Type");

                if (contentTypePos == -1)
                    AppendBytes(enc.GetBytes(tempHeader.ToString()), ref buffer, ref offset);
                else
                    AppendBytes(enc.GetBytes(tempHeader.ToString(0, contentTypePos)), ref buffer, ref offset);
            }

            AppendBytes(enc.GetBytes(pMimePart.Headers.ToString()), ref buffer, ref offset);

            if (contentTypePos != -1)
                AppendBytes(enc.GetBytes(tempHeader.ToString(contentTypePos + 1, tempHeader.Count)), ref buffer, ref offset);

            AppendBytes(enc.GetBytes(sCrLf), ref buffer, ref offset);

            MimePartList children = pMimePart.MimeParts;
            if (children.Count == 0)
            {
                AppendBytes(pMimePart.EncodedContent, ref buffer, ref offset);
                return;
            }

            if (isTopMime)
                AppendBytes(enc.GetBytes(string.Format("This is a multi-part message in MIME format.{0}", sCrLf)), ref buffer, ref offset);

            AppendBytes(enc.GetBytes(sCrLf), ref buffer, ref offset);

            int total = children.Count;
            for (int i = 0; i < total; i++)
            {
                AppendBytes(System.Text.Encoding.UTF8.GetBytes(string.Format("--{0}{1}", pMimePart.Boundary, sCrLf)), ref buffer, ref offset);

                BuildMessageContent(children[i], false, ref buffer, ref offset);

                AppendBytes(enc.GetBytes(sCrLf), ref buffer, ref offset);
            }

            AppendBytes(System.Text.Encoding.UTF8.GetBytes(string.Format("--{0}--{1}", pMimePart.Boundary, sCrLf)), ref buffer, ref offset);
        }

        /// <summary>
        /// Fills a copy of the template, so Headers itself keeps its placeholders: each empty slot
        /// gets its value from the fields, and a header already set in Headers takes precedence.
        /// Sender and Reply-To are added only when their address is set. Bcc is not filled here;
        /// only SaveAs and u_EncodedContent set it around encoding. X-DK-File is blanked and DKIM
        /// and DomainKey signatures are removed, including any copied in by LoadMessage.
        /// </summary>
        private HeaderCollection2 GenerateHeader()
        {
            HeaderCollection2 tempHeader = this.Headers.Copy();

            if (tempHeader.GetValueOfKey("From").Length == 0)
            {
                tempHeader.ReplaceHeader(new HeaderItem2("From", this.From.ToEncodedString(HeaderEncoding, Charset)));
            }

            if (tempHeader.GetValueOfKey("Sender").Length == 0 && this.Sender.Address.Length > 0)
            {
                tempHeader.ReplaceHeader(new HeaderItem2("Sender", this.Sender.ToEncodedString(HeaderEncoding, Charset)));
            }

            if (tempHeader.GetValueOfKey("Reply-To").Length == 0 && this.ReplyTo.Address.Length > 0)
            {
                tempHeader.ReplaceHeader(new HeaderItem2("Reply-To", this.ReplyTo.ToEncodedString(HeaderEncoding, Charset)));
            }

            if (tempHeader.GetValueOfKey("To").Length == 0)
            {
                tempHeader.ReplaceHeader(new HeaderItem2("To", this.To.ToEncodedString(HeaderEncoding, Charset)));
            }

            if (tempHeader.GetValueOfKey("Cc").Length == 0)
            {
                tempHeader.ReplaceHeader(new HeaderItem2("Cc", this.Cc.ToEncodedString(HeaderEncoding, Charset)));
            }

            if (tempHeader.GetValueOfKey("Subject").Length == 0)
            {
                string strSubject = this.Subject;
                tempHeader.ReplaceHeader(new HeaderItem2("Subject", MailConstants.getEncodedHeaderValue(strSubject, Charset, HeaderEncoding)));
            }

            if (tempHeader.GetValueOfKey("Message-ID").Length == 0)
            {
                string strMessageID = MessageID;
                tempHeader.ReplaceHeader("Message-ID", strMessageID);
            }

            if (tempHeader.GetValueOfKey("Date").Length == 0)
            {
                System.Globalization.CultureInfo oCh = new System.Globalization.CultureInfo("en-US");

                // en-US keeps day and month names in English; the colon in the offset is then
                // removed, so '+05:30' ends as '+0530'.
                string strDate = _systemDateTime.ToString("ddd, dd MMM yyyy HH:mm:ss zzz", oCh);
                strDate = strDate.Remove(strDate.Length - 3, 1);

                tempHeader.ReplaceHeader("Date", strDate);
            }

            if (tempHeader.GetValueOfKey("Disposition-Notification-To").Length == 0)
            {
                if (_ReadReceipt && this.From.Address.Length > 0)
                {
                    tempHeader.ReplaceHeader(new HeaderItem2("Disposition-Notification-To", this.From.ToEncodedString(HeaderEncoding, Charset)));
                }
            }

            tempHeader.ReplaceHeader("X-DK-File", "");

            tempHeader.RemoveKey("DKIM-Signature");

            tempHeader.RemoveKey("DomainKey-Signature");

            return tempHeader;
        }

        /// <summary>
        /// Counts the bytes BuildMessageContent writes, piece by piece and in the same order; a
        /// change to the layout there needs the same change here, or AppendBytes has to grow the
        /// buffer.
        /// </summary>
        internal int GetMessageSize(IMimePartPtr pMimePart, bool isTopMime)
        {
            string sCrLf = MailConstants.CRLF;
            Encoding enc = System.Text.Encoding.GetEncoding(_Charset);

            int nSize = 0;

            int contentTypePos = -1;
            HeaderCollection2 tempHeader = null;
            if (isTopMime)
            {
                tempHeader = GenerateHeader();

                contentTypePos = tempHeader.SearchKey("Content-Type");

                if (contentTypePos == -1)
                {
                    nSize += enc.GetBytes(tempHeader.ToString()).Length;
                }
                else
                {
                    nSize += enc.GetBytes(tempHeader.ToString(0, contentTypePos)).Length;
                }
            }
            nSize += pMimePart.Headers.ToString().Length;

            if (contentTypePos != -1)
            {
                nSize += tempHeader.ToString(contentTypePos + 1, tempHeader.Count).Length;
            }
            nSize += sCrLf.Length;

            MimePartList children = pMimePart.MimeParts;
            if (children.Count == 0)
            {
                nSize += pMimePart.EncodedLength;
                return nSize;
            }

            if (isTopMime)
            {
                nSize += "This is a multi-part message in MIME format.\r\n".Length;
            }

            nSize += sCrLf.Length;

            int total = children.Count;

            for (int i = 0; i < total; i++)
            {
                nSize += "--".Length;
                nSize += pMimePart.Boundary.Length;
                nSize += sCrLf.Length;

                nSize += GetMessageSize(children[i], false);

                nSize += sCrLf.Length;
            }
            nSize += "--".Length;
            nSize += pMimePart.Boundary.Length;
            nSize += "--".Length;
            nSize += sCrLf.Length;
            return nSize;
        }

        /// <summary>
        /// Assembles the part tree to encode, and returns null before setup has completed. It also
        /// changes the message itself: TextBody may be filled from the HTML or set to a single
        /// space, and both bodies get CRLF line breaks unless base64 is used.
        /// </summary>
        internal IMimePartPtr BuildMessage()
        {
            if (!_SendersAdded || !_RecipentsAdded || !_BodyAdded || !_ReadReceiptAdded || !_HeadersFilled)
                return null;

            Encoding enc = System.Text.Encoding.GetEncoding(_Charset);
            IMimePartPtr tempMsg = new MimePart();
            IMimePartPtr rootPart = new MimePart();

            string textContentType = string.Format("text/plain;{0}charset=\"{1}\"", MailConstants.CRLFTAB, _Charset);
            string htmlContentType = string.Format("text/html;{0}charset=\"{1}\"", MailConstants.CRLFTAB, _Charset);

            if (_Html.Length > 0 && _Text.Length == 0 && _bAutoTextBody)
            {
                _Text = GetTextView(_Html);
            }

            if (_Html.Length > 0 && _TransferEncoding != ContentTransferEncoding.EncodingBase64)
            {
                _Html = NormalizeLineBreaks(_Html);
            }

            if (_Text.Length > 0 && _TransferEncoding != ContentTransferEncoding.EncodingBase64)
            {
                _Text = NormalizeLineBreaks(_Text);
            }

            bool hasBody = true;

            IMimePartPtr objICalendar = null;

            string ICSMethod = "";

            // The first attachment whose name ends in .ics is picked and its METHOD value read; no
            // METHOD, or a non-empty ReportType, means no calendar part.
            if (_bAutoCalendar && hasBody)
            {
                string strExt = "";

                int total = MimeParts.Count;

                for (int nIndex = 0; nIndex < total; nIndex++)
                {
                    objICalendar = MimeParts[nIndex];

                    strExt = objICalendar.Name;
                    int nFound = strExt.LastIndexOf('.');
                    if (nFound != -1)
                    {
                        strExt = strExt.Substring(nFound);
                    }

                    if (string.Compare(strExt, ".ics", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        break;
                    }

                    objICalendar = null;
                }

                if (objICalendar != null)
                {
                    int begin = 0;
                    int end = 0;

                    MailConstants.GetBetween((ByteCursor)objICalendar.UnencodeContent, "METHOD", ref ICSMethod, ref begin, ref end);
                }
            }

            if (ICSMethod.Length == 0 || _ReportType.Length > 0)
                objICalendar = null;

            // A calendar with other attachments but no body gets a one-space text body so that a
            // body part is still built.
            if (objICalendar != null && MimeParts.Count > 1
                    && _Text.Length == 0 && _Html.Length == 0)
            {
                _Text = " ";
            }

            // Text and HTML go into one container with boundary level 0, followed by the calendar
            // part when there is one.
            if (_Text.Length > 0 && _Html.Length > 0)
            {
                IMimePartPtr plainView = new MimePart();
                plainView.TransferEncoding = this.TransferEncoding;
                plainView.Headers.ReplaceHeader(new HeaderItem2("Content-Type", textContentType));
                plainView.UnencodeContent = enc.GetBytes(_Text);
                plainView.Charset = _Charset;

                tempMsg.MimeParts.Add(plainView);

                IMimePartPtr htmlView = new MimePart();
                htmlView.TransferEncoding = this.TransferEncoding;
                htmlView.Headers.ReplaceHeader(new HeaderItem2("Content-Type", htmlContentType));
                htmlView.UnencodeContent = enc.GetBytes(_Html);
                htmlView.Charset = _Charset;

                tempMsg.MimeParts.Add(htmlView);

                if (objICalendar != null)
                {
                    IMimePartPtr calendarPart = new MimePart();
                    calendarPart.TransferEncoding = ContentTransferEncoding.Encoding7bit;
                    calendarPart.Headers.ReplaceHeader(new HeaderItem2("Content-Type", string.Format("text/calendar; charset={0}; method={1}",
                        _Charset, ICSMethod)));
                    calendarPart.UnencodeContent = objICalendar.UnencodeContent;
                    calendarPart.Charset = _Charset;
                    tempMsg.MimeParts.Add(calendarPart);
                }

                tempMsg.Boundary = string.Format(_MimeSplitor, "0");
            }
            else if (_Html.Length > 0 && _Text.Length == 0)
            {
                // HTML alone is itself the body part; with a calendar, both are wrapped in a new
                // level-0 container.
                tempMsg.Headers.ReplaceHeader(new HeaderItem2("Content-Type", htmlContentType));
                tempMsg.TransferEncoding = this.TransferEncoding;
                tempMsg.Charset = _Charset;
                tempMsg.UnencodeContent = enc.GetBytes(_Html);

                if (objICalendar != null)
                {
                    IMimePartPtr calendarPart = new MimePart();
                    calendarPart.TransferEncoding = ContentTransferEncoding.Encoding7bit;
                    calendarPart.Headers.ReplaceHeader(new HeaderItem2("Content-Type", string.Format("text/calendar; charset={0}; method={1}",
                        _Charset, ICSMethod)));
                    calendarPart.UnencodeContent = objICalendar.UnencodeContent;
                    calendarPart.Charset = _Charset;
                    IMimePartPtr bodyPart = tempMsg;
                    tempMsg = new MimePart();
                    tempMsg.MimeParts.Add(bodyPart);
                    tempMsg.MimeParts.Add(calendarPart);
                    tempMsg.Boundary = string.Format(_MimeSplitor, "0");
                }
            }
            else
            {
                // Otherwise the body is a text part, even an empty one; it counts as absent only
                // when the text is empty and attachments exist.
                tempMsg.Headers.ReplaceHeader(new HeaderItem2("Content-Type", textContentType));
                tempMsg.TransferEncoding = this.TransferEncoding;
                tempMsg.Charset = _Charset;
                tempMsg.UnencodeContent = enc.GetBytes(_Text);
                if (_Text.Length == 0 && MimeParts.Count > 0)
                {
                    hasBody = false;
                }

                if (objICalendar != null && hasBody)
                {
                    IMimePartPtr calendarPart = new MimePart();
                    calendarPart.TransferEncoding = ContentTransferEncoding.Encoding7bit;
                    calendarPart.Headers.ReplaceHeader(new HeaderItem2("Content-Type", string.Format("text/calendar; charset={0}; method={1}",
                        _Charset, ICSMethod)));
                    calendarPart.UnencodeContent = objICalendar.UnencodeContent;
                    calendarPart.Charset = _Charset;
                    IMimePartPtr bodyPart = tempMsg;
                    tempMsg = new MimePart();
                    tempMsg.MimeParts.Add(bodyPart);
                    tempMsg.MimeParts.Add(calendarPart);
                    tempMsg.Boundary = string.Format(_MimeSplitor, "0");
                }
            }

            // In related mode the body and every part with a Content-ID form a level-2 container,
            // used only when at least one such part exists; parts without a Content-ID follow at
            // the root. Without related mode the body is followed by all parts in their order.
            if (_RelatedMode)
            {
                if (hasBody)
                {
                    IMimePartPtr relatedPart = new MimePart();
                    relatedPart.MimeParts.Add(tempMsg);

                    // put html attachment body into related mime-part
                    for (int i = 0; i < MimeParts.Count; i++)
                    {
                        IMimePartPtr item = MimeParts[i];
                        if (item.ContentID.Length > 0)
                            relatedPart.MimeParts.Add(item);
                    }

                    if (relatedPart.MimeParts.Count > 1)
                    {
                        relatedPart.Boundary = string.Format(_MimeSplitor, "2");
                        rootPart.MimeParts.Add(relatedPart);
                    }
                    else
                    {
                        rootPart.MimeParts.Add(tempMsg);
                    }
                }

                // other attachment body into the final mime-part
                for (int i = 0; i < MimeParts.Count; i++)
                {
                    IMimePartPtr item = MimeParts[i];
                    if (item.ContentID.Length == 0)
                        rootPart.MimeParts.Add(item);
                }
            }
            else
            {
                if (hasBody)
                    rootPart.MimeParts.Add(tempMsg);

                for (int i = 0; i < MimeParts.Count; i++)
                {
                    rootPart.MimeParts.Add(MimeParts[i]);
                }
            }

            // This case arises when the .ics file is the only part and there is no body: the
            // root's first entry, that attachment, is replaced by an inline text/calendar part.
            if (objICalendar != null && !hasBody)
            {
                rootPart.MimeParts.RemoveAt(0);
                IMimePartPtr calendarPart = new MimePart();
                calendarPart.TransferEncoding = ContentTransferEncoding.Encoding7bit;
                calendarPart.Headers.ReplaceHeader(new HeaderItem2("Content-Type", string.Format("text/calendar; charset={0}; method={1}",
                    _Charset, ICSMethod)));
                calendarPart.UnencodeContent = objICalendar.UnencodeContent;
                calendarPart.Charset = _Charset;
                rootPart.MimeParts.Add(calendarPart);
            }

            rootPart.ReportType = _ReportType;

            // The root gets boundary level 1 but is replaced by its only child when it has just
            // one, so a text-only message without attachments is a single text/plain part.
            rootPart.Boundary = string.Format(_MimeSplitor, "1");
            if (rootPart.MimeParts.Count == 1)
            {
                rootPart = rootPart.MimeParts[0];
            }

            return rootPart;
        }

        /// <summary>
        /// Every read builds the tree again, sizes the buffer with GetMessageSize and fills it with
        /// BuildMessageContent.
        /// </summary>
        public byte[] EncodedContent
        {
            get
            {
                IMimePartPtr mailMessage = BuildMessage();

                int expectSize = GetMessageSize(mailMessage, true);

                byte[] content = new byte[expectSize];
                int offset = 0;

                BuildMessageContent(mailMessage, true, ref content, ref offset);

                return content;
            }
        }

        public string Charset
        {
            get
            {
                return _Charset;
            }
            set
            {
                // GetEncoding throws for an unknown name, so an invalid charset is rejected before
                // being stored in lower case.
                if (value == null)
                    throw new System.ArgumentNullException("Charset");

                System.Text.Encoding.GetEncoding(value);

                _Charset = value.ToLower();
            }
        }

        public MailAddress2 Sender
        {
            get
            {
                return _Sender;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("Sender");

                _Sender = value;
            }
        }

        public MailAddress2 From
        {
            get
            {
                return _From;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("From");

                _From = value;
            }
        }

        public MailAddress2 ReturnPath
        {
            get
            {
                return _ReturnPath;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("ReturnPath");

                _ReturnPath = value;
            }
        }

        public AddressCollection2 To
        {
            get
            {
                return _To;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("To");

                _To = value;
            }
        }

        public AddressCollection2 Cc
        {
            get
            {
                return _Cc;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("Cc");

                _Cc = value;
            }
        }

        public AddressCollection2 Bcc
        {
            get
            {
                return _Bcc;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("Bcc");

                _Bcc = value;
            }
        }

        public MailAddress2 ReplyTo
        {
            get
            {
                return _ReplyTo;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("ReplyTo");

                _ReplyTo = value;
            }
        }

        public string Subject
        {
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("Subject");

                _Subject = value;
            }
            get
            {
                return _Subject;
            }
        }

        public string TextBody
        {
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("TextBody");

                _Text = value;
            }
            get
            {
                return _Text;
            }
        }

        public IAsyncAction ImportTextBodyAsync(string fileName, HtmlOptions options)
        {
            return AsyncInfo.Run(token =>
            {
                _LastErrorMessage = "";
                return ImportTextBody(fileName, options);
            });
        }

        /// <summary>
        /// Loads a file into the text body using the current charset; with ConvertHtmlToText the
        /// content is reduced to text by GetTextView.
        /// </summary>
        private async Task ImportTextBody(string source, HtmlOptions options)
        {
            try
            {
                Encoding enc = System.Text.Encoding.GetEncoding(_Charset);

                _Text = await MailConstants.LoadFileContent(source, enc);

                if ((options & HtmlOptions.ConvertHtmlToText) == HtmlOptions.ConvertHtmlToText)
                {
                    _Text = GetTextView(_Text);
                }
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        public IAsyncAction ImportHtmlBodyAsync(string fileName, HtmlImportOptions options)
        {
            return AsyncInfo.Run(token =>
            {
                _LastErrorMessage = "";
                return ImportHtmlBody(fileName, options);
            });
        }

        private async Task ImportHtmlBody(string source, HtmlImportOptions options)
        {
            try
            {
                Encoding enc = System.Text.Encoding.GetEncoding(_Charset);
                string html = await MailConstants.LoadFileContent(source, enc);

                string local = "http";
                string baseUri = "";

                int pos = source.LastIndexOfAny(new char[] { '\\', '/' });
                if (pos > 0 && source[pos - 1] == '/')
                    pos = -1;

                if (pos == -1)
                {
                    baseUri = source;
                }
                else
                {
                    baseUri = source.Substring(0, pos);
                }

                if (string.Compare(source, 0, local, 0, local.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    html = string.Format("<base href=\"{0}\">", baseUri) + html;
                }

                await ImportHtmlAsync(html, baseUri, options);
            }
            catch (Exception ep)
            {
                _LastErrorMessage = ep.Message;
                throw ep;
            }
        }

        public string HtmlBody
        {
            get
            {
                return _Html;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("HtmlBody");

                _Html = value;
            }
        }

        /// <summary>
        /// The live template: values put into its slots here override what GenerateHeader would
        /// derive, and setting Style rebuilds it.
        /// </summary>
        public HeaderCollection2 Headers
        {
            get
            {
                return _mailHeader;
            }
        }

        /// <summary>
        /// The same list the attachment methods use; LoadMessage replaces it with a new list.
        /// </summary>
        public MimePartList MimeParts
        {
            get
            {
                return _Children;
            }
        }
    }
}
