// Stand-in for Microsoft SQL Server: one client connection speaking TDS 7.4 as System.Data.SqlClient uses it
// without encryption: PRELOGIN, LOGIN7, SQL batch, RPC (sp_executesql or a procedure by name), transaction
// manager requests, and answers as COLMETADATA/ROW/DONE tokens, errors as ERROR tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Reads client messages packet by packet and builds each answer in a fresh TdsWriter. The
    /// answer is sent split to the packet size agreed at login. Batches and RPCs both pass through
    /// one Run helper, which brackets execution with database.Enter and Exit and tells them whether
    /// this session holds a transaction. An open transaction is rolled back when the connection
    /// ends.
    /// </summary>
    internal sealed class TdsSession
    {
        private static long transactionCounter;

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly Database database;
        private int packetSize = 4096;
        private byte[] transactionId;

        public TdsSession(TcpClient client, Database database)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.database = database;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    TdsWriter w = new TdsWriter();
                    try
                    {
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: Login(message, w); break;
                            case 0x01: Batch(message, w); break;
                            case 0x03: Rpc(message, w); break;
                            case 0x0E: TransactionRequest(message, w); break;
                            case 0x06: w.Done(0xFD, 0x0020, 0, 0); break;
                            default: throw new NotSupportedException("Unsupported TDS message type " + type);
                        }
                    }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        w = new TdsWriter();
                        Error(w, ex.Message);
                        w.Done(0xFD, 0x0002, 0, 0);
                    }
                    Send(w.ToArray());
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            finally
            {
                if (transactionId != null)
                {
                    database.EndTransaction(false);
                }
                client.Close();
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadExactly(body, body.Length)) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] data)
        {
            int max = packetSize - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        private static void PreLogin(TdsWriter w)
        {
            // options: VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off), terminator
            byte[][] data = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[] { 0x00 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                w.Byte(tokens[i]);
                w.UShortBE(offset);
                w.UShortBE(data[i].Length);
                offset += data[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] d in data) w.Bytes(d);
        }

        private void Login(byte[] message, TdsWriter w)
        {
            // Only the packet size is read from LOGIN7. User name, password and database are
            // ignored and every login succeeds, whereas SQL Server authenticates the login and can
            // refuse it.
            int requested = BitConverter.ToInt32(message, 8);
            if (requested >= 512 && requested <= 32767) packetSize = requested;
            w.EnvChange(1, Utf16("master"), Utf16("master"), true);
            w.EnvChange(7, TdsWriter.Collation, new byte[0], false);
            // LOGINACK: interface SQL, TDS 7.4, program name, version
            TdsWriter ack = new TdsWriter();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("SQL Server stand-in");
            ack.Bytes(new byte[] { 16, 0, 0, 0 });
            byte[] body = ack.ToArray();
            w.Byte(0xAD);
            w.UShort(body.Length);
            w.Bytes(body);
            w.EnvChange(4, Utf16(packetSize.ToString()), Utf16(packetSize.ToString()), true);
            w.Done(0xFD, 0, 0, 0);
        }

        private static byte[] Utf16(string s)
        {
            return Encoding.Unicode.GetBytes(s);
        }

        private static int SkipAllHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private void Batch(byte[] message, TdsWriter w)
        {
            int pos = SkipAllHeaders(message);
            string sql = Encoding.Unicode.GetString(message, pos, message.Length - pos);
            Run(w, false, results => database.Execute(sql, new Dictionary<string, object>(), results));
        }

        private void Rpc(byte[] message, TdsWriter w)
        {
            TdsReader r = new TdsReader(message, SkipAllHeaders(message));
            int nameLength = r.UShort();
            string procName = nameLength == 0xFFFF ? "#" + r.UShort() : r.Unicode(nameLength);
            r.UShort();
            object statement = null;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (!r.End)
            {
                string name = r.Unicode(r.Byte());
                byte status = r.Byte();
                object value = r.TypedValue();
                if (statement == null) statement = value;
                if ((status & 0x02) == 0 && name.Length > 0)
                {
                    parameters[name.ToLowerInvariant()] = value;
                }
            }
            if (procName == "#10")
            {
                // sp_executesql: @stmt, @params, then the statement's parameters
                string sql = (string)statement;
                Run(w, true, results => database.Execute(sql, parameters, results));
            }
            else
            {
                Run(w, true, results => database.ExecuteProcedure(procName, parameters, results));
            }
        }

        private void Run(TdsWriter w, bool rpc, Action<List<StatementResult>> execute)
        {
            List<StatementResult> results = new List<StatementResult>();
            string error = null;
            database.Enter(transactionId != null);
            try
            {
                execute(results);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                database.Exit(transactionId != null);
            }
            byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
            for (int i = 0; i < results.Count; i++)
            {
                StatementResult result = results[i];
                bool more = rpc || error != null || i < results.Count - 1;
                if (result.Columns != null)
                {
                    w.Columns(result.Columns);
                    foreach (object[] row in result.Rows) w.Row(result.Columns, row);
                }
                w.Done(doneToken, (more ? 0x0001 : 0) | 0x0010, result.Columns != null ? 0xC1 : 0xC3, result.Count);
            }
            if (error != null)
            {
                Error(w, error);
            }
            if (rpc)
            {
                w.Byte(0x79);
                w.Int(error == null ? 0 : -6);
                w.Done(0xFE, error == null ? 0 : 0x0002, 0xE0, 0);
            }
            else if (error != null || results.Count == 0)
            {
                w.Done(0xFD, error == null ? 0 : 0x0002, 0, 0);
            }
        }

        private static void Error(TdsWriter w, string text)
        {
            TdsWriter e = new TdsWriter();
            // Every error goes out as number 50000, severity 16, state 1, carrying the exception's
            // message. SQL Server reports each error under its own number and severity.
            e.Int(50000);
            e.Byte(1);
            e.Byte(16);
            e.UShort(text.Length);
            e.Bytes(Utf16(text));
            e.BVarChar("stand-in");
            e.BVarChar("");
            e.Int(1);
            byte[] body = e.ToArray();
            w.Byte(0xAA);
            w.UShort(body.Length);
            w.Bytes(body);
        }

        private void TransactionRequest(byte[] message, TdsWriter w)
        {
            int request = BitConverter.ToUInt16(message, SkipAllHeaders(message));
            // Only begin (5), commit (7) and rollback (8) are acted on. The isolation level in a
            // begin request is ignored, and other requests such as a save point get just a DONE,
            // while SQL Server carries them out.
            if (request == 5)
            {
                database.Enter(false);
                database.BeginTransaction();
                transactionId = BitConverter.GetBytes(System.Threading.Interlocked.Increment(ref transactionCounter));
                w.EnvChange(8, transactionId, new byte[0], false);
            }
            else if ((request == 7 || request == 8) && transactionId != null)
            {
                database.EndTransaction(request == 7);
                w.EnvChange(request == 7 ? (byte)9 : (byte)10, new byte[0], transactionId, false);
                transactionId = null;
            }
            w.Done(0xFD, 0, 0, 0);
        }
    }
}
